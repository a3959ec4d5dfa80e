using Godot;



/*
    [Este es el script que ayuda a reconocer los "ITEMS" del juego, tiene un tipo de item]
*/

public partial class Item : Control
{
	[Export] public TipoItem Tipo;

	/// <summary>
	/// Wires the child Button named "Item" in code, so each Item scene needs that child node.
	/// </summary>
	public override void _Ready()
	{
		GetNode<Button>("Item").Connect("pressed", new Callable(this, MethodName._on_item_pressed));
	}

	public void _on_item_pressed()
	{
		/*
		    [ Manda a llamar la opcion que se esta seleccionando para podder determinar los eventos a interactuar]
		*/
		
		if(Game.sala.itemSelected != null)
		{
			Game.sala.itemSelected.AddThemeColorOverride("color", new Color(0, 0, 0));
		}
		Game.sala.itemSelected = this;
		AddThemeColorOverride("color", new Color(1,0,0));
	}
}

using Godot;


/*
    [Este es el script que solo muestra la opcion de Jugar]
*/

public partial class Menu : Control
{
	
	/// <summary>
	/// Both buttons replace the whole current scene, so nothing from the menu carries over into the
	/// loaded one.
	/// </summary>
	public void _on_start_pressed()
	{
		PackedScene GameScene = (PackedScene)ResourceLoader.Load("res://Escenas/main.tscn");
		GetTree().ChangeSceneToPacked(GameScene);
	}

	public void _on_Creditos_pressed()
	{
		PackedScene GameScene = (PackedScene)ResourceLoader.Load("res://Escenas/Creditos.tscn");
		GetTree().ChangeSceneToPacked(GameScene);
	}


}

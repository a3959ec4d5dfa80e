/*
 * Inventory buttons with single selection: on ready each sets its Click texture from Tipo; each
 * press updates the shared Game.sala.itemSelected, tinting the chosen item yellow and restoring
 * white on the one replaced or deselected, then shows a room label only while a Filtro is
 * selected.
 */
using Godot; 
using System;

public enum TipoItem{
	NoItem,
	Filtro,
	LlaveCajaF = 3,
	Destornillador = 5,

	Tarjeta = 10,
}

public partial class Item : Control
{
	[Export] public TipoItem Tipo;
	public override void _Ready(){
		switch(Tipo){
		case TipoItem.NoItem:
		GetNode<TextureButton>("Click").TextureNormal = null;
		break;
		case TipoItem.Filtro:
		GetNode<TextureButton>("Click").TextureNormal = ResourceLoader.Load<Texture2D>("res://Res/PNGs/Mascara.webp");
		break;
		case TipoItem.LlaveCajaF:
		GetNode<TextureButton>("Click").TextureNormal = ResourceLoader.Load<Texture2D>("res://Res/PNGs/Asset_p1_llave.png");
		break;
		case TipoItem.Destornillador:
		GetNode<TextureButton>("Click").TextureNormal = ResourceLoader.Load<Texture2D>("res://Res/PNGs/Asset_p2_destornillador.png");
		break;
		case TipoItem.Tarjeta:
		GetNode<TextureButton>("Click").TextureNormal = ResourceLoader.Load<Texture2D>("res://Res/PNGs/Blanco.png");
		break;

		}
	}
	public void _on_item_pressed(){
		// Another item was selected: untint it before this one takes over.
		if (Game.sala.itemSelected != null && !Game.sala.itemSelected.Equals(this)){
			Game.sala.itemSelected.Modulate = new Color(1,1,1,1);
			Game.sala.itemSelected = this;
			Modulate = new Color(1,1,0,1);

		}else if (Game.sala.itemSelected != null && Game.sala.itemSelected.Equals(this)){
			// Pressing the selected item again clears the selection.
			Game.sala.itemSelected.Modulate = new Color(1,1,1,1);
			Game.sala.itemSelected = null;
		
		}else if (Game.sala.itemSelected == null){
			Game.sala.itemSelected = this;
			Modulate = new Color(1,1,0,1);
		}

		// Checked after every branch, so deselecting or picking another item hides the label.
		if(Game.sala.itemSelected != null && Game.sala.itemSelected.Tipo == TipoItem.Filtro){
			Game.sala.GetNode<Label>("Control/3/Nota2/ClaveP").Visible = true;
		} else {
			Game.sala.GetNode<Label>("Control/3/Nota2/ClaveP").Visible = false;
		}
	}
}

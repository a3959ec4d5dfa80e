/*
 * Runs an escape-room scene with a countdown, four room views cycled by arrow buttons, and puzzle
 * actions chosen by integer codes sent from scene buttons. _Ready sets the static sala to this
 * instance and draws two random six-digit codes. Those codes are shown only inside notes and are
 * checked against text fields for the safe and the door. tempAtras holds the open close-up panel;
 * while it is set, _Process shows the back button and hides the arrows. Picked-up items are
 * instanced from Item.tscn into the Grid inventory.
 */
using Godot;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Game : Node
{
	/// <summary>
	/// Room views; _Ready and the arrow handlers index 0 to 3, so at least four entries are needed.
	/// </summary>
	[Export] public Godot.Control[] N;
	[Export] public AudioStream[] audios;
	/// <summary>
	/// Indexed 0 to 5; index 0 plays on success and 1 on failure throughout.
	/// </summary>
	[Export] public AudioStream[] fxs;

	public Item itemSelected = null;
	public static Game sala { get; set; }
	/// <summary>
	/// Open close-up panel, or null when none; cases 13, 14 and 15 hide it first, so they expect a
	/// panel already open.
	/// </summary>
	Godot.Control tempAtras;
	TextureButton atrasBtn;
	Label time;
	GridContainer Grid;
	TextureRect F;
	PackedScene _item;
	int index = 0;

	bool PuertaAbierta = false;
		/// <summary>
		/// Countdown in seconds: 3 * 60 + 28 = 208.
		/// </summary>
		double _time = 3 * 60 +  28;
	AudioStreamPlayer audio;
	AudioStreamPlayer fx;
	string claveCajaF;
	string clavePuerta;

	public override void _Ready()
	{
		Game.sala = this;
		F = GetNode<TextureRect>("Control/Fondo");
		Grid = GetNode<GridContainer>("Control/Items/Grid");
		time = GetNode<Label>("Control/Fondo/Negro/Time");
		_item = GD.Load<PackedScene>("res://Tscns/Item.tscn");
		index = 0;
		N[0].Visible = true;

		audio = GetNode<AudioStreamPlayer>("Audio");
		fx = GetNode<AudioStreamPlayer>("FX");
		audio.Stream = audios[0];
		audio.Play();
		atrasBtn = GetNode<TextureButton>("Control/D");

		var rdm = new RandomNumberGenerator();
		rdm.Randomize();
		// RandiRange is inclusive, so each code is always a six-digit string.
		claveCajaF = rdm.RandiRange(111111, 999999).ToString();
		clavePuerta = rdm.RandiRange(111111, 999999).ToString();
	}
	public void _on_r_pressed()
	{
		N[index].Visible = false;
		index++;
		// Wraps 3 back to 0, so the four views form a loop.
		if (index > 3)
			index = 0;
		N[index].Visible = true;
	}
	public void _on_l_pressed()
	{
		N[index].Visible = false;
		index--;
		if (index < 0)
			index = 3;
		N[index].Visible = true;
	}
	public void _on_Atras_pressed()
	{
		// Expects an open panel; setting null lets _Process bring the arrows back.
		tempAtras.Visible = false;
		tempAtras = null;
	}
	public void _on_buttonElement_pressed(int i)
	{
		switch (i)
		{
			case 1://---> Caja Fuerte
				tempAtras = GetNode<Godot.Control>("Control/1/CajaFuerte");
				tempAtras.Visible = true;
				break;
			case 2://---> Caja Fuerte --> CF
				// Exact string match; a wrong entry clears the field.
				if (GetNode<LineEdit>("Control/1/CajaFuerte/1/Panel/LineEdit").Text.Equals(claveCajaF))
				{
					GetNode<Control>("Control/1/CajaFuerte/1").Visible = false;
					GetNode<Control>("Control/1/CajaFuerte/2").Visible = true;
					fx.Stream = fxs[0];
					fx.Play();
				}
				else
				{
					GetNode<LineEdit>("Control/1/CajaFuerte/1/Panel/LineEdit").Text = "";
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;
			case -1://---> Caja Fuerte --> CF error
				fx.Stream = fxs[1];
				fx.Play();
				break;

			case 4://---> Cajon
                tempAtras = GetNode<Godot.Control>("Control/1/Cajon");
				tempAtras.Visible = true;
				fx.Stream = fxs[2];
				fx.Play();
				break;
			case 5://---> Cajon --> Destornillador
				// Adds a screwdriver only when the inventory has none, so pressing again does not
				// duplicate it.
				if (ParseNodeItem(Grid.GetChildren())
				.Where(x => x.Tipo == TipoItem.Destornillador).Count() <= 0)
				{
					fx.Stream = fxs[0];
					fx.Play();
					var tempD = _item.Instantiate<Item>();
					tempD.Tipo = TipoItem.Destornillador;
					Grid.AddChild(tempD);
				}
				else
				{
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;

			case 6://---> Ventilacion --> Destornillador
				if (itemSelected != null && itemSelected.Tipo == TipoItem.Destornillador)
				{
					// Freeing the vent button removes it for the rest of the scene.
					GetNode<TextureButton>("Control/2/Vantilacion").QueueFree();
					fx.Stream = fxs[0];
					fx.Play();
				}
				else
				{
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;

			case 7://---> Nota --> CajaF
				if (itemSelected != null && itemSelected.Tipo == TipoItem.LlaveCajaF)
				{
					tempAtras = GetNode<Godot.Control>("Control/3/InBaul");
					tempAtras.Visible = true;
					fx.Stream = fxs[3];
					fx.Play();
				}
				else
				{
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;

			case 8://---> Pantalla
				if (!PuertaAbierta)
				{
					tempAtras = GetNode<Godot.Control>("Control/4/InLector");
					tempAtras.Visible = true;
				}
				else
				{
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;
			case 9://---> Pantalla --> Lector-P
				// Needs the right code and a closed door; with the right code but no card
				// selected, the break leaves the typed text in place.
				if (GetNode<LineEdit>("Control/4/InLector/Panel/LineEdit").Text.Equals(clavePuerta) && !PuertaAbierta)
				{
					if(itemSelected == null || itemSelected.Tipo != TipoItem.Tarjeta){
						fx.Stream = fxs[1];
						fx.Play();
						break;
					}
					// Closes the reader panel here so the arrows return once the door opens.
					PuertaAbierta = true;
					tempAtras.Visible = false;
					tempAtras = null;
					fx.Stream = fxs[0];
					fx.Play();
				}
				else
				{
					GetNode<LineEdit>("Control/4/InLector/Panel/LineEdit").Text = "";
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;

			case 11://---> Salida
				if (PuertaAbierta)
				{
					GetTree().ChangeSceneToFile("res://Tscns/Final.tscn");
				}
				else
				{
					fx.Stream = fxs[1];
					fx.Play();
				}
				break;
			case 12://---> Cajon --> Tarjeta
				// The card is granted only while the screwdriver is the selected item.
				if(itemSelected == null || itemSelected.Tipo != TipoItem.Destornillador){
					fx.Stream = fxs[1];
					fx.Play();
				}else{
					var tempTarjeta = _item.Instantiate<Item>();
					tempTarjeta.Tipo = TipoItem.Tarjeta;
					Grid.AddChild(tempTarjeta);
				}
				break;
			case 13://---> nota
				fx.Stream = fxs[4];
				fx.Play();
				tempAtras.Visible = false;
				// The safe code is written into the note just before it is shown.
				GetNode<Label>("Control/1/Nota/ClaveF").Text = claveCajaF;
				tempAtras = GetNode<Godot.Control>("Control/1/Nota");
				tempAtras.Visible = true;
				break;
			case 14://---> inBaul
				fx.Stream = fxs[4];
				fx.Play();
				tempAtras.Visible = false;
				tempAtras = GetNode<Godot.Control>("Control/3/Nota1");
				tempAtras.Visible = true;
				break;
			case 15://---> Nota1
				fx.Stream = fxs[4];
				fx.Play();
				GetNode<Label>("Control/3/Nota2/ClaveP").Text = clavePuerta;
				tempAtras.Visible = false;
				tempAtras = GetNode<Godot.Control>("Control/3/Nota2");
                tempAtras.Visible = true;
				break;
		}
	}
	/// <summary>
	/// OfType keeps only Item nodes and skips any other Grid children.
	/// </summary>
	private IEnumerable<Item> ParseNodeItem(Godot.Collections.Array<Node> nodes)
	{
		return nodes.OfType<Item>();
	}
	public void _on_buttonItem_pressed(int i)
	{
		switch (i)
		{
			// i is a TipoItem value cast to int; the matched cases free the world object so it
			// cannot be picked up again.
			case (int)TipoItem.LlaveCajaF://---> Llave
				GetNode("Control/1/CajaFuerte/2/Llave").QueueFree();
				fx.Stream = fxs[5];
				fx.Play();
				break;
			case (int)TipoItem.Tarjeta://---> FondoV --> Tarjeta
				fx.Stream = fxs[4];
				fx.Play();
				GetNode("Control/2/FondoV/Tarjeta").QueueFree();
				break;

		}
		// Runs for every i, matched or not, adding that item type to the inventory.
		var tempItem = _item.Instantiate<Item>();
		tempItem.Tipo = (TipoItem)i;
		Grid.AddChild(tempItem);
	}
	public void _on_Exit_pressed()
	{
		// Quitting is left to _on_exit_finished, not done here.
		GetNode<AudioStreamPlayer>("Exit").Play();
	}
	public void _on_exit_finished()
	{
		GetTree().Quit();
	}
	public override void _Process(double delta)
	{
		_time -= delta;
		// Example: _time = 125.7 gives 2 minutes and 5 seconds; (int)125.7 = 125 is odd, so the
		// text is "02 05", and the colon blinks each second.
		var nMinutes = (int)(_time / 60);
		var nSecons = (int)(_time - nMinutes * 60);
		time.Text = (nMinutes < 10 ? "0" + nMinutes : "" + nMinutes) + ((int)_time % 2 == 0 ? ":" : " ") + (nSecons < 10 ? "0" + nSecons : "" + nSecons);

		// Checking the current stream moves the music through 0, 1, 2, 3 once each, and stops it
		// restarting every frame of the matching second.
		if (nMinutes == 2 & nSecons == 22 && audio.Stream.Equals(audios[0]))
		{
			audio.Stream = audios[1];
			audio.Play();
		}else if (nMinutes == 1 & nSecons == 16 && audio.Stream.Equals(audios[1]))
		{
			audio.Stream = audios[2];
			audio.Play();
		}else if (nMinutes == 0 & nSecons == 10 && audio.Stream.Equals(audios[2]))
		{
			audio.Stream = audios[3];
			audio.Play();
		}else if(nMinutes == 0 & nSecons == 0 && _time < 0){
			GetTree().ReloadCurrentScene();
		}

		// Acts only when the panel state and the button disagree, so the nodes are not toggled
		// every frame.
		if (tempAtras != null && !atrasBtn.Visible)
		{
			atrasBtn.Visible = true;
			GetNode<Control>("Control/R").Visible = false;
			GetNode<Control>("Control/L").Visible = false;
		}
		else if (tempAtras == null && atrasBtn.Visible)
		{
			atrasBtn.Visible = false;
			GetNode<Control>("Control/R").Visible = true;
			GetNode<Control>("Control/L").Visible = true;
		}
	}
}

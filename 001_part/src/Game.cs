/*
 * Runs a point-and-click room where six panels in N are shown one at a time, with index recording
 * the current one. The left and right handlers look through N for a visible panel and hide the one
 * being left. Item objects store themselves in itemSelected through the static sala, and the
 * keypad checks it for the screwdriver. Key presses build claveCajaF, which is checked only when
 * key 3 is pressed.
 */
using Godot;

/*
    SCRIPT ENCARGADO DE LA INTERACCION ENTRE ITEMS
*/

public enum TipoItem
{
	NoItem = 0,
	Filtro = 1,
	LlaveCajaF = 3,
	Destornillador = 5,
	Tarjeta = 10
}


public partial class Game : Node
{
	[Export] public Godot.Control[] N;
	[Export] public AudioStream[] audios,fxs;
	public static Game sala { get; set; }
	public Item itemSelected;
	private bool tempAtras;
	private bool atrasBtn;
	private double time;
	private Godot.Control Grid;
	private Godot.Control F; //Caja Fuerte Control

	Item _item;
	int index;
	bool PuertaAbierta;
	double _time;
	AudioStreamPlayer audio, fx;
	int claveCajaF, clavePuerta;

	public override void _Ready()
	{
		/*
			[Manda a llamar lo que se va a reproducir en el juego]
		*/
		
		sala = this;
		// Every handler refers to panels by these positions, so the order must stay fixed: 1 is
		// Envejecido, 2 CajaFuerte and 5 Informate.
		N = new Godot.Control[6]
		{
			GetNode<Godot.Control>("Info"),
			GetNode<Godot.Control>("Envejecido"),
			GetNode<Godot.Control>("CajaFuerte"),
			GetNode<Godot.Control>("Gaveta"),
			GetNode<Godot.Control>("Puerta"),
			GetNode<Godot.Control>("Informate")
		};
		audio = GetNode<AudioStreamPlayer>("AudioStreamPlayer");
		fx = GetNode<AudioStreamPlayer>("fx");
		Grid = GetNode<Godot.Control>("Grid");
		F = GetNode<Godot.Control>("D/F");
		audio.Stream = audios[0];
		audio.Play();
	}


	/*  
		INTERACCION "IZQUIERDA"
	*/
	public void _on_r_pressed()
	{
		Control aux;
		int pos;
		bool pasar = false, back=false;
		// This is captured before index changes so the panel being left can be hidden.
		aux = N[index];
		if(index == 5)
		{
			F.Visible = false;
			index = 2;
		}
		else
		{	
			pos = 0;
			// Finds the lowest-index visible panel, starting from 0; the loop ends only once it
			// finds one.
			while(!pasar)
			{
				if(pos == 6)
				{
					pos = 0;
				}
				else
				{
					if(N[pos].Visible == true)
					{
						pasar = true;
						back = false;
					}
					else
					{
						pos++;
					}
				}
			}
			// While the door is closed, leaving panel 1 always leads to panel 4.
			if(index == 1 && !PuertaAbierta)
			{
				pos = 4;
			}
			if(back == false && pos != index)
			{
				aux.Visible= false;
				index = pos;
			}
		}
	}
	/* 
		INTERACCION "DERECHA"
	*/
	public void _on_l_pressed()
	{
		Control aux;
		int pos;
		bool pasar = false, back = false;
		aux = N[index];
		if(index == 4 && !PuertaAbierta)
		{
			pos = 1;
		}
		else
		{
			pos = index;
			while(!pasar)
			{
				// Searches downward from index; reaching 0 jumps to 5, so this search never picks
				// panel 0.
				if(pos == 0)
				{
					pos = 5;
				}
				else
				{
					if(N[pos].Visible == true)
					{
						pasar = true;
					}
					else
					{
						pos--;
					}
				}
			}
			// Reaching panel 5 shows the safe overlay F but leaves index and the current panel
			// unchanged.
			if(pos == 5)
			{
				F.Visible = true;
				back = true;
			}
		}
		if(back == false && pos != index)
		{
			aux.Visible = false;
			index = pos;
		}

	}

	/*  
		INTERACCION "ATRAS"
	*/
	public void _on_Atras_pressed()
	{
		if(atrasBtn == false){
			fx.Stream = fxs[0];
			tempAtras = false;
			// Starts a 10-second countdown, after which _Process applies tempAtras to panel 0.
			time = 10;
			fx.Play();
		}
	}


	/*
		INTERACCION DE EL BOTON DE ITEM CON SU PROPIOS EVENTOS
	*/
	public void _on_buttonElement_pressed(int i)
	{
		_item = N[1].GetNode<Item>($"S/Sobre{i}");
		_item.Visible = false;
		itemSelected = null;
	}

	/*
		INTERACCION DENTRO DEL MENU DE CLAVES PARA LA "CAJA FUERTE"
	*/

	public void _on_buttonItem_pressed(int i)
	{
		_item = F.GetNode<Item>($"M/Clave{i}");
		if(i == 4) 
		{
			if(itemSelected != null && itemSelected.Tipo == TipoItem.Destornillador)
			{
				F.Visible = false;
				F.GetNode<AnimationPlayer>("QuitarTapa").Play("QuitarTapa");
				audio.Stream = audios[2];
				audio.Play();
			}
		}else
		{
			_item.AddThemeColorOverride("color", new Color(1, 0, 0));
			if(i!= 1)
			{
				// Animation names are one higher than the key except for key 1; for example, key 2
				// plays txF2/F3.
				N[2].GetNode<AnimationPlayer>($"Frente/Flappy/txF{i}/F{i+1}").Play($"F{i+1}");
			}
			else
			{
				N[2].GetNode<AnimationPlayer>($"Frente/Flappy/txF{i}/F{i}").Play($"F{i}");
			}
			if(i==1)
			{
				N[3].Visible = true;
			}
			if(i!= 3)
			{
				// Appends the key as a digit: 12 followed by key 5 gives 125, while key 3 adds 3,
				// so 12 followed by 3 gives 15.
				claveCajaF = claveCajaF * 10 + i;
			}
			else
			{
				claveCajaF = claveCajaF + 3;
			}
			// Any total other than the two codes turns every label white and resets to 0.
			if(i==3)
			{
				// With 1239 the code resets to 1, so later keys continue from that prefix.
				if(claveCajaF==1239)
				{
					N[2].GetNode<AnimationPlayer>("Frente/Flappy/txF6/F6").Play("F6");
					claveCajaF = 1;
				}
				else if(claveCajaF ==3201)
				{
					_item?.AddThemeColorOverride("color", new Color(0, 1, 0));
					F.GetNode<AnimationPlayer>("Open").Play("Open");
				}
				else
				{
					foreach(Control label in F.GetNode<GridContainer>("M").GetChildren())
					{
						label.AddThemeColorOverride("color", new Color(1,1,1));
					}
					N[2].GetNode<AnimationPlayer>("Frente/Flappy").Play("Limpieza");
					claveCajaF = 0;
				}
			}

		}
	}



	public void _on_Exit_pressed()
	{
		audio.Stream = audios[3];
		audio.Play();
		index = 5;
		N[5].Visible = false;
	}

	public void _on_exit_finished()
	{
		PackedScene GameScene = (PackedScene)ResourceLoader.Load("res://Escenas/Final.tscn");
		GetTree().ChangeSceneToPacked(GameScene);
	}

	public override void _Process(double delta)
	{
		if(time <= 0){
			// Once time is at or below zero, this runs every frame, so panel 0 keeps following
			// tempAtras.
			N[0].Visible = tempAtras;
		}else{
			time -= delta;
		}
	}
}

// Start de 001_part: hace lo del editor de Godot y sus .tscn, registra las escenas y corre el bucle en el menú.
using System;
using System.Linq;
using Godot;

public partial class Item
{
	// Sustituye al miembro que genera Godot para Item.
	public class MethodName
	{
		public static readonly string _on_item_pressed = "_on_item_pressed";
	}
}

public static class Inicio
{
	/// <summary>
	/// Makes n streams with no file behind them, named after the list and index: Sonidos("audios",
	/// 4) gives audios[0] to audios[3], which the sound players print when they play.
	/// </summary>
	static AudioStream[] Sonidos(string nombre, int n) => Enumerable.Range(0, n).Select(i => new AudioStream { ResourcePath = $"{nombre}[{i}]" }).ToArray();

	/// <summary>
	/// Each object is an Item node with a Button child named Item, so the console presses it as
	/// "&lt;path&gt;/Item"; with no type given it stays NoItem.
	/// </summary>
	static void Objeto(Node padre, string path, TipoItem tipo = TipoItem.NoItem)
	{
		var item = padre.Build<Item>(path);
		item.Tipo = tipo;
		item.Build<Button>("Item");
	}

	/// <summary>
	/// Must run before Open or Run, since the loader only resolves registered paths; calling it
	/// again replaces each entry, so tests can call it once per test.
	/// </summary>
	public static void Escenas()
	{
		PackedScene.Register("res://Escenas/Menu.tscn", () => new Menu { Name = "Menu" });
		PackedScene.Register("res://Escenas/Creditos.tscn", () => new Control { Name = "Creditos" });
		PackedScene.Register("res://Escenas/Final.tscn", () => new Final { Name = "Final" });
		PackedScene.Register("res://Escenas/main.tscn", () =>
		{
			var g = new Game { Name = "Game", audios = Sonidos("audios", 4), fxs = Sonidos("fxs", 1) };
			foreach (var vista in new[] { "Info", "Envejecido", "CajaFuerte", "Gaveta", "Puerta", "Informate" })
			{
				g.Build<Control>(vista);
			}
			Objeto(g, "Envejecido/S/Sobre1");
			Objeto(g, "Envejecido/S/Sobre2");
			g.Build<AnimationPlayer>("CajaFuerte/Frente/Flappy");
			// Each entry is appended to txF under Flappy, so "5/F6" builds txF5 holding an
			// AnimationPlayer named F6.
			foreach (var f in new[] { "1/F1", "2/F3", "3/F4", "5/F6", "6/F6" })
			{
				g.Build<AnimationPlayer>("CajaFuerte/Frente/Flappy/txF" + f);
			}
			g.Build<AudioStreamPlayer>("AudioStreamPlayer");
			g.Build<AudioStreamPlayer>("fx");
			Objeto(g, "Grid/Destornillador", TipoItem.Destornillador);
			// The keypad panel starts hidden; the five Clave items inside its grid get no type.
			g.Build<Control>("D/F", false);
			g.Build<GridContainer>("D/F/M");
			for (int i = 1; i <= 5; i++)
			{
				Objeto(g, $"D/F/M/Clave{i}");
			}
			g.Build<AnimationPlayer>("D/F/QuitarTapa");
			g.Build<AnimationPlayer>("D/F/Open");
			return g;
		});
	}

	public static void Main()
	{
		Escenas();
		SceneTree.Tree.Run("res://Escenas/Menu.tscn", Console.In);
	}
}

// Start de 002_part: hace lo del editor de Godot y sus .tscn, registra las escenas y corre el bucle en el menú.
using System;
using System.Linq;
using Godot;

public static class Inicio
{
	static AudioStream[] Sonidos(string nombre, int n) => Enumerable.Range(0, n).Select(i => new AudioStream { ResourcePath = $"{nombre}[{i}]" }).ToArray();

	public static void Escenas()
	{
		PackedScene.Register("res://Tscns/Menu.tscn", () =>
		{
			var m = new Menu { Name = "Menu" };
			// btn and btn2 are the players the tests expect to sound for the start and credits
			// buttons.
			m.Build<AudioStreamPlayer>("btn");
			m.Build<AudioStreamPlayer>("btn2");
			return m;
		});
		PackedScene.Register("res://Tscns/Creditos.tscn", () => new Control { Name = "Creditos" });
		PackedScene.Register("res://Tscns/Final.tscn", () => new Final { Name = "Final" });
		// Every instance wires its own Click button to _on_item_pressed on the item, so pressing
		// "…/Click" reaches the Item; copies added to one parent come out as Item, Item2, Item3
		// through the stub's AddChild.
		PackedScene.Register("res://Tscns/Item.tscn", () =>
		{
			var item = new Item { Name = "Item" };
			item.Build<TextureButton>("Click").Connect("pressed", new Callable(item, "_on_item_pressed"));
			return item;
		});
		PackedScene.Register("res://Tscns/Main.tscn", () =>
		{
			var g = new Game { Name = "Game", audios = Sonidos("audios", 4), fxs = Sonidos("fxs", 6) };
			g.Build<TextureRect>("Control/Fondo");
			g.Build<Label>("Control/Fondo/Negro/Time").Text = "03:28";
			g.Build<GridContainer>("Control/Items/Grid");
			// N holds the rooms Control/1 to Control/4 in order, and i == 1 makes only the first
			// visible at start.
			g.N = Enumerable.Range(1, 4).Select(i => g.Build<Control>($"Control/{i}", i == 1)).ToArray();
			// These sub-views start hidden and hang from the room nodes that N already holds.
			foreach (var c in new[] { "1/CajaFuerte", "1/Nota", "1/Cajon", "3/InBaul", "3/Nota1", "3/Nota2", "4/InLector" })
			{
				g.Build<Control>("Control/" + c, false);
			}
			// Building this path adds the missing 1 and Panel levels as visible Controls, while
			// CajaFuerte/2 below starts hidden until the right code is typed.
			g.Build<LineEdit>("Control/1/CajaFuerte/1/Panel/LineEdit");
			g.Build<Control>("Control/1/CajaFuerte/2", false);
			g.Build<TextureButton>("Control/1/CajaFuerte/2/Llave");
			g.Build<Label>("Control/1/Nota/ClaveF");
			g.Build<TextureButton>("Control/2/Vantilacion");
			g.Build<TextureButton>("Control/2/FondoV/Tarjeta");
			g.Build<Label>("Control/3/Nota2/ClaveP", false);
			g.Build<LineEdit>("Control/4/InLector/Panel/LineEdit");
			// D starts hidden while R and L show.
			g.Build<TextureButton>("Control/D", false);
			g.Build<TextureButton>("Control/R");
			g.Build<TextureButton>("Control/L");
			g.Build<AudioStreamPlayer>("Audio");
			g.Build<AudioStreamPlayer>("FX");
			g.Build<AudioStreamPlayer>("Exit");
			return g;
		});
	}

	public static void Main()
	{
		Escenas();
		SceneTree.Tree.Run("res://Tscns/Menu.tscn", Console.In);
	}
}

// Sustituto del motor Godot: el árbol de escenas y el bucle que hace de ventana y ratón.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Godot
{
	public class SceneTree
	{
		public static readonly SceneTree Tree = new();
		public Node CurrentScene { get; private set; }
		public bool Quitting { get; private set; }
		internal readonly List<Node> Borrar = new();
		PackedScene actual, siguiente;

		public void ChangeSceneToFile(string path) => ChangeSceneToPacked(ResourceLoader.Load<PackedScene>(path));

		/// <summary>
		/// A null scene keeps any pending change, where Godot reports an error instead.
		/// </summary>
		public void ChangeSceneToPacked(PackedScene scene) => siguiente = scene ?? siguiente;

		public void ReloadCurrentScene() => siguiente = actual;

		public void Quit() => Quitting = true;

		internal static void Proteger(Action accion)
		{
			try
			{
				accion();
			}
			catch (Exception e)
			{
				GD.PrintErr((e is TargetInvocationException ? e.InnerException : e).ToString());
			}
		}

		public void Open(string path)
		{
			Quitting = false;
			Borrar.Clear();
			siguiente = null;
			Cargar(ResourceLoader.Load<PackedScene>(path));
		}

		/// <summary>
		/// The old scene is only replaced: it is not freed and gets no exit-tree notification, as
		/// it would in Godot.
		/// </summary>
		void Cargar(PackedScene escena)
		{
			actual = escena;
			CurrentScene = escena.Instantiate<Node>();
			CurrentScene.Entrar();
		}

		// Un cuadro: _Process en orden del árbol, luego borrados y cambio de escena.
		public void Frame(double delta = 1.0 / 60)
		{
			Procesar(CurrentScene, delta);
			foreach (var n in Borrar)
			{
				n.Parent?.Hijos.Remove(n);
			}
			Borrar.Clear();
			if (siguiente != null)
			{
				var escena = siguiente;
				siguiente = null;
				Cargar(escena);
			}
		}

		static void Procesar(Node n, double delta)
		{
			Proteger(() => n._Process(delta));
			foreach (var h in n.Hijos.ToList())
			{
				Procesar(h, delta);
			}
		}

		public void Command(string line)
		{
			var p = line.Trim().Split(' ', 3);
			switch (p[0])
			{
				case "":
					return;
				case "press":
					CurrentScene.GetNode(p[1])?.EmitSignal("pressed");
					break;
				case "type":
					if (CurrentScene.GetNode(p[1]) is LineEdit e)
					{
						e.Text = p.Length > 2 ? p[2] : "";
					}
					break;
				case "wait":
					for (int i = (int)Math.Round(double.Parse(p[1]) * 60); i > 0 && !Quitting; i--)
					{
						Frame();
					}
					return;
				default:
					new Callable(CurrentScene, p[0]).Call(p.Skip(1).Select(a => (object)int.Parse(a)).ToArray());
					break;
			}
			Frame();
		}

		public void Print(Node n = null, string sangria = "")
		{
			n ??= CurrentScene;
			if (n is Control { Visible: false } || n != CurrentScene && n is not Control)
			{
				return;
			}
			var linea = sangria + n.Name;
			var texto = n switch { Label l => l.Text, LineEdit e => e.Text, Button b => b.Text, _ => "" };
			if (texto != "")
			{
				linea += $" \"{texto}\"";
			}
			if (n.GetType().GetField("Tipo")?.GetValue(n) is { } tipo)
			{
				linea += $" {tipo}";
			}
			if (n is TextureButton { TextureNormal: { } t })
			{
				linea += $" {t.ResourcePath}";
			}
			if (n is Control c)
			{
				if (c.Modulate != new Color(1, 1, 1))
				{
					linea += $" modulate {c.Modulate}";
				}
				foreach (var (nombre, color) in c.Colores)
				{
					linea += $" {nombre} {color}";
				}
			}
			Console.WriteLine(linea);
			foreach (var h in n.Hijos)
			{
				Print(h, sangria + "  ");
			}
		}

		// El bucle principal: órdenes por la entrada estándar, escena impresa tras cada una.
		public void Run(string path, TextReader input)
		{
			Open(path);
			Print();
			string line;
			while (!Quitting && (line = input.ReadLine()) != null)
			{
				Proteger(() => Command(line));
				Print();
			}
		}
	}
}

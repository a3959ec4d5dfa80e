// Sustituto del motor Godot: nodos, controles y señales que llaman los scripts y los starts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Godot
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
	}

	public class Node
	{
		public string Name { get; set; } = "";
		internal Node Parent;
		internal readonly List<Node> Hijos = new();
		internal bool Dentro;
		readonly Dictionary<string, List<Callable>> senales = new();

		public virtual void _Ready()
		{
		}

		public virtual void _Process(double delta)
		{
		}

		public SceneTree GetTree() => SceneTree.Tree;

		public Godot.Collections.Array<Node> GetChildren() => new(Hijos);

		internal Node Find(string path)
		{
			Node n = this;
			foreach (var parte in path.Split('/'))
			{
				n = n?.Hijos.FirstOrDefault(h => h.Name == parte);
			}
			return n;
		}

		public Node GetNode(string path)
		{
			var n = Find(path);
			if (n == null)
			{
				GD.PrintErr($"Node not found: \"{path}\" (relative to \"{Name}\")");
			}
			return n;
		}

		public T GetNode<T>(string path) where T : class => (T)(object)GetNode(path);

		public void AddChild(Node node)
		{
			var nombre = node.Name;
			for (int k = 2; Hijos.Any(h => h.Name == node.Name); k++)
			{
				node.Name = nombre + k;
			}
			node.Parent = this;
			Hijos.Add(node);
			if (Dentro)
			{
				node.Entrar();
			}
		}

		internal void Entrar()
		{
			Dentro = true;
			foreach (var h in Hijos.ToList())
			{
				h.Entrar();
			}
			SceneTree.Proteger(_Ready);
		}

		public void QueueFree() => SceneTree.Tree.Borrar.Add(this);

		/// <summary>
		/// Any signal name and repeated connections are accepted here, so one emit runs a callable
		/// once per connection; Godot rejects undeclared signals and duplicate connections.
		/// </summary>
		public void Connect(string signal, Callable callable)
		{
			if (!senales.TryGetValue(signal, out var lista))
			{
				senales[signal] = lista = new();
			}
			lista.Add(callable);
		}

		public void EmitSignal(string signal, params object[] args)
		{
			foreach (var c in senales.GetValueOrDefault(signal, new()).ToList())
			{
				c.Call(args);
			}
		}

		// Para los starts: crea el nodo en la ruta, con Control para las partes que faltan.
		public T Build<T>(string path, bool visible = true) where T : Node, new()
		{
			int i = path.LastIndexOf('/');
			var padre = i < 0 ? this : Find(path[..i]) ?? Build<Control>(path[..i]);
			var n = new T { Name = path[(i + 1)..] };
			if (n is Control c)
			{
				c.Visible = visible;
			}
			padre.AddChild(n);
			return n;
		}
	}

	public readonly struct Callable
	{
		readonly Node target;
		readonly string method;

		public Callable(Node target, string method)
		{
			this.target = target;
			this.method = method;
		}

		public void Call(params object[] args)
		{
			var m = target.GetType().GetMethod(method);
			if (m == null)
			{
				GD.PrintErr($"Method not found: {method}");
				return;
			}
			var t = target;
			SceneTree.Proteger(() => m.Invoke(t, args.Length == 0 ? null : args));
		}
	}

	public class Control : Node
	{
		public bool Visible { get; set; } = true;
		public Color Modulate { get; set; } = new Color(1, 1, 1);
		internal readonly Dictionary<string, Color> Colores = new();

		public void AddThemeColorOverride(string name, Color color) => Colores[name] = color;
	}

	public class Label : Control
	{
		public string Text { get; set; } = "";
	}

	public class LineEdit : Control
	{
		public string Text { get; set; } = "";
	}

	public class Button : Control
	{
		public string Text { get; set; } = "";
	}

	public class TextureButton : Control
	{
		public Texture2D TextureNormal { get; set; }
	}

	public class TextureRect : Control
	{
	}

	public class GridContainer : Control
	{
	}

	public class AnimationPlayer : Node
	{
		public string CurrentAnimation { get; private set; } = "";

		/// <summary>
		/// Only the name is recorded and printed; no animation runs and animation_finished is never
		/// emitted, unlike Godot.
		/// </summary>
		public void Play(string name = "")
		{
			CurrentAnimation = name;
			GD.Print($"[{Name}] anima {name}");
		}
	}

	public class AudioStreamPlayer : Node
	{
		public AudioStream Stream { get; set; }
		public bool Playing { get; private set; }

		/// <summary>
		/// Playing never goes back to false and finished is never emitted, unlike Godot, where
		/// playback stops at the stream's end.
		/// </summary>
		public void Play()
		{
			Playing = true;
			GD.Print($"[{Name}] suena {Stream?.ResourcePath}");
		}
	}
}

namespace Godot.Collections
{
	public class Array<T> : System.Collections.Generic.List<T>
	{
		public Array(System.Collections.Generic.IEnumerable<T> items) : base(items)
		{
		}
	}
}

// Sustituto del motor Godot: recursos, escenas, carga, azar y colores.
using System;
using System.Collections.Generic;
using System.IO;

namespace Godot
{
	public class Resource
	{
		public string ResourcePath { get; set; } = "";
	}

	public class AudioStream : Resource
	{
	}

	public class Texture2D : Resource
	{
	}

	public class PackedScene : Resource
	{
		internal static readonly Dictionary<string, Func<Node>> Escenas = new();
		internal Func<Node> Construir;

		// Para los starts: hace de la escena del editor en esa ruta.
		public static void Register(string path, Func<Node> construir) => Escenas[path] = construir;

		public T Instantiate<T>() where T : class => (T)(object)Construir();
	}

	public static class ResourceLoader
	{
		public static Resource Load(string path) => Load<Resource>(path);

		public static T Load<T>(string path) where T : Resource
		{
			Resource r = null;
			if (PackedScene.Escenas.TryGetValue(path, out var construir))
			{
				r = new PackedScene { Construir = construir };
			}
			else if (path.StartsWith("res://") && File.Exists(Path.Combine(AppContext.BaseDirectory, path[6..])))
			{
				// An existing file gives an empty T here, with no content read; Godot loads the
				// file's data.
				r = Activator.CreateInstance<T>();
			}
			if (r == null)
			{
				GD.PrintErr($"Cannot open file '{path}'.");
				return null;
			}
			r.ResourcePath = path;
			return (T)r;
		}
	}

	public static class GD
	{
		public static T Load<T>(string path) where T : Resource => ResourceLoader.Load<T>(path);

		public static void Print(string what) => Console.WriteLine(what);

		public static void PrintErr(string what) => Console.WriteLine("ERROR: " + what);
	}

	public class RandomNumberGenerator
	{
		Random random = new();

		public void Randomize() => random = new Random();

		public int RandiRange(int from, int to) => random.Next(from, to + 1);
	}

	public readonly record struct Color(float R, float G, float B, float A = 1)
	{
		public override string ToString() => $"({R}, {G}, {B}, {A})";
	}
}

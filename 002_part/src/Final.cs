/*
 * Subtracts each frame's elapsed seconds from a three-second countdown, then loads the menu scene.
 */
using Godot;

public partial class Final : Control
{
	private double tiempoFinal = 3;
	public override void _Process(double delta)
	{
		tiempoFinal -= delta;
		if (tiempoFinal <= 0)
		{

			GetTree().ChangeSceneToFile("res://Tscns/Menu.tscn");
		}
	}
}

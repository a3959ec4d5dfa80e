using Godot;

/*
    [Este es el script que se ejecuta cuando el minijuego termina y muestra la alerta cuado te lo terminaste]
*/

public partial class Final : Control
{
	/// <summary>
	/// Declared here but not read.
	/// </summary>
	double tiempoFinal;

	public override void _Process(double delta)
	
	{
	}
}

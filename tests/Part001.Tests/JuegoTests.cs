/*
 * Drives the first part's scenes through the single shared SceneTree with the same commands the
 * console loop reads, then checks visibility, colors, animations and sounds. Each test builds a
 * fresh Game through Jugar. Game's private fields are read or set by reflection. Every command but
 * wait runs one frame afterwards, and wait runs 60 frames per second.
 */
using System.Reflection;
using Godot;
using Xunit;

public class JuegoTests
{
	static readonly SceneTree t = SceneTree.Tree;

	/// <summary>
	/// Start is clicked by calling _on_start_pressed on the Menu by name; the Game is current on
	/// return only because Command runs a frame after the call, and that frame loads the pending
	/// scene.
	/// </summary>
	static Game Jugar()
	{
		Inicio.Escenas();
		t.Open("res://Escenas/Menu.tscn");
		Assert.IsType<Menu>(t.CurrentScene);
		t.Command("_on_start_pressed");
		return Assert.IsType<Game>(t.CurrentScene);
	}

	static Control V(string path) => t.CurrentScene.GetNode<Control>(path);

	/// <summary>
	/// A wrong field name gives null here, and the later GetValue or SetValue throws.
	/// </summary>
	static FieldInfo Campo(string nombre) => typeof(Game).GetField(nombre, BindingFlags.NonPublic | BindingFlags.Instance);

	static AudioStreamPlayer Audio(string nombre) => t.CurrentScene.GetNode<AudioStreamPlayer>(nombre);

	[Fact]
	public void MenuLlevaAlJuegoYALosCreditos()
	{
		var g = Jugar();
		Assert.Same(g, Game.sala);
		Assert.Same(g.audios[0], Audio("AudioStreamPlayer").Stream);
		Assert.True(Audio("AudioStreamPlayer").Playing);
		t.Open("res://Escenas/Menu.tscn");
		t.Command("_on_Creditos_pressed");
		Assert.Equal("Creditos", t.CurrentScene.Name);
	}

	[Fact]
	public void VistasTecladoYSalida()
	{
		var g = Jugar();
		// The asserts pin Game's own navigation order: two right presses leave index 1 and a third
		// gives 4.
		t.Command("_on_r_pressed");
		t.Command("_on_r_pressed");
		Assert.Equal(1, Campo("index").GetValue(g));
		t.Command("_on_r_pressed");
		Assert.Equal(4, Campo("index").GetValue(g));
		Assert.False(V("Envejecido").Visible);
		t.Command("_on_l_pressed");
		Assert.Equal(1, Campo("index").GetValue(g));
		Assert.False(V("Puerta").Visible);
		t.Command("_on_l_pressed");
		Assert.True(V("D/F").Visible);
		Assert.Equal(1, Campo("index").GetValue(g));
		t.Command("_on_Exit_pressed");
		Assert.Same(g.audios[3], Audio("AudioStreamPlayer").Stream);
		Assert.False(V("Informate").Visible);
		t.Command("_on_r_pressed");
		Assert.False(V("D/F").Visible);
		Assert.Equal(2, Campo("index").GetValue(g));
		t.Command("_on_r_pressed");
		t.Command("_on_l_pressed");
		Assert.True(V("CajaFuerte").Visible);
		t.Command("_on_exit_finished");
		Assert.IsType<Final>(t.CurrentScene);
	}

	[Fact]
	public void AtrasEsperaDiezSegundos()
	{
		var g = Jugar();
		t.Command("_on_Atras_pressed");
		Assert.Same(g.fxs[0], Audio("fx").Stream);
		// wait 9.5 runs Math.Round(570) frames of 1/60 s and wait 0.6 adds 36 more, so Info must
		// still show at 570 frames and be hidden by 606, just past ten seconds.
		t.Command("wait 9.5");
		Assert.True(V("Info").Visible);
		t.Command("wait 0.6");
		Assert.False(V("Info").Visible);
	}

	[Fact]
	public void ObjetosYSobres()
	{
		var g = Jugar();
		var sobre = V("Envejecido/S/Sobre1");
		t.Command("press Envejecido/S/Sobre1/Item");
		Assert.Same(sobre, g.itemSelected);
		// Colores holds only what AddThemeColorOverride stored, so reading "color" throws
		// KeyNotFoundException if the code never set it.
		Assert.Equal(new Color(1, 0, 0), sobre.Colores["color"]);
		t.Command("press Grid/Destornillador/Item");
		Assert.Equal(new Color(0, 0, 0), sobre.Colores["color"]);
		Assert.Equal(new Color(1, 0, 0), V("Grid/Destornillador").Colores["color"]);
		t.Command("_on_buttonElement_pressed 1");
		Assert.False(sobre.Visible);
		Assert.Null(g.itemSelected);
	}

	[Fact]
	public void TecladoDeLaCajaFuerte()
	{
		var g = Jugar();
		var flappy = t.CurrentScene.GetNode<AnimationPlayer>("CajaFuerte/Frente/Flappy");
		// Key 1 drives txF1/F1 and key 5 drives txF5/F6, the pairs Inicio built under Flappy.
		t.Command("_on_buttonItem_pressed 1");
		Assert.Equal(new Color(1, 0, 0), V("D/F/M/Clave1").Colores["color"]);
		Assert.Equal("F1", flappy.GetNode<AnimationPlayer>("txF1/F1").CurrentAnimation);
		t.Command("_on_buttonItem_pressed 5");
		Assert.Equal("F6", flappy.GetNode<AnimationPlayer>("txF5/F6").CurrentAnimation);
		t.Command("_on_buttonItem_pressed 3");
		Assert.All(V("D/F/M").GetChildren(), c => Assert.Equal(new Color(1, 1, 1), ((Control)c).Colores["color"]));
		Assert.Equal("Limpieza", flappy.CurrentAnimation);
		Assert.Equal(0, Campo("claveCajaF").GetValue(g));

		// claveCajaF is written by reflection to reach later branches without pressing every key
		// first; the asserts fix what key 3 does from 1236 and from 3198.
		Campo("claveCajaF").SetValue(g, 1236);
		t.Command("_on_buttonItem_pressed 3");
		Assert.Equal("F6", flappy.GetNode<AnimationPlayer>("txF6/F6").CurrentAnimation);
		Assert.Equal(1, Campo("claveCajaF").GetValue(g));
		Campo("claveCajaF").SetValue(g, 3198);
		t.Command("_on_buttonItem_pressed 3");
		Assert.Equal(new Color(0, 1, 0), V("D/F/M/Clave3").Colores["color"]);
		Assert.Equal("Open", t.CurrentScene.GetNode<AnimationPlayer>("D/F/Open").CurrentAnimation);

		var tapa = t.CurrentScene.GetNode<AnimationPlayer>("D/F/QuitarTapa");
		t.Command("_on_l_pressed");
		// Key 4 only removes the cover while the screwdriver is selected, so the first press
		// leaves D/F shown and QuitarTapa unplayed.
		t.Command("_on_buttonItem_pressed 4");
		Assert.True(V("D/F").Visible);
		Assert.Equal("", tapa.CurrentAnimation);
		t.Command("press Grid/Destornillador/Item");
		t.Command("_on_buttonItem_pressed 4");
		Assert.False(V("D/F").Visible);
		Assert.Equal("QuitarTapa", tapa.CurrentAnimation);
		Assert.Same(g.audios[2], Audio("AudioStreamPlayer").Stream);
	}
}

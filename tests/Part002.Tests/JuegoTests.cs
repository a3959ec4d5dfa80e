/*
 * Drives the second part's scenes through the shared SceneTree with console commands and checks
 * rooms, inventory, labels, sounds and the clock. Jugar re-registers the scenes and opens the
 * menu, so every test starts from a new Game. Sounds are checked by which AudioStream sits on the
 * FX player, since the stub never clears Playing. Inventory items are the Grid's children, named
 * Item, Item2 and so on by the stub's AddChild.
 */
using System.Linq;
using Godot;
using Xunit;

public class JuegoTests
{
	static readonly SceneTree t = SceneTree.Tree;

	static Game Jugar()
	{
		Inicio.Escenas();
		t.Open("res://Tscns/Menu.tscn");
		t.Command("_on_start_pressed");
		return Assert.IsType<Game>(t.CurrentScene);
	}

	/// <summary>
	/// A missing node prints an error and gives null, so Visible on it throws
	/// NullReferenceException.
	/// </summary>
	static T V<T>(string path) where T : class => t.CurrentScene.GetNode<T>(path);

	static bool Visible(string path) => V<Control>(path).Visible;

	/// <summary>
	/// Checks only the last stream set on FX; a sound set earlier still passes until something
	/// replaces it.
	/// </summary>
	static void Sono(AudioStream s) => Assert.Same(s, V<AudioStreamPlayer>("FX").Stream);

	static Item[] Inventario() => V<Control>("Control/Items/Grid").GetChildren().Cast<Item>().ToArray();

	[Fact]
	public void MenuLlevaAlJuegoYALosCreditos()
	{
		Inicio.Escenas();
		t.Open("res://Tscns/Menu.tscn");
		// btn is fetched before the scene change, because afterwards paths resolve against the
		// Game and "btn" no longer exists there.
		var btn = V<AudioStreamPlayer>("btn");
		t.Command("_on_start_pressed");
		Assert.True(btn.Playing);
		var g = Assert.IsType<Game>(t.CurrentScene);
		Assert.Same(g, Game.sala);
		Assert.True(Visible("Control/1"));
		Assert.Same(g.audios[0], V<AudioStreamPlayer>("Audio").Stream);
		Assert.Equal("03:28", V<Label>("Control/Fondo/Negro/Time").Text);
		t.Command("_on_buttonElement_pressed 1");
		t.Command("_on_buttonElement_pressed 13");
		t.Command("_on_buttonElement_pressed 15");
		// The regex requires six digits with no leading zero in both code labels.
		Assert.Matches("^[1-9][0-9]{5}$", V<Label>("Control/1/Nota/ClaveF").Text);
		Assert.Matches("^[1-9][0-9]{5}$", V<Label>("Control/3/Nota2/ClaveP").Text);

		t.Open("res://Tscns/Menu.tscn");
		btn = V<AudioStreamPlayer>("btn2");
		t.Command("_on_Creditos_pressed");
		Assert.True(btn.Playing);
		Assert.Equal("Creditos", t.CurrentScene.Name);
	}

	[Fact]
	public void VistasDanLaVuelta()
	{
		var g = Jugar();
		// Four right presses come back to room 1, and one left press from room 1 wraps to room 4.
		for (int i = 0; i < 4; i++)
		{
			t.Command("_on_r_pressed");
		}
		Assert.Equal(new[] { true, false, false, false }, g.N.Select(n => n.Visible));
		t.Command("_on_l_pressed");
		Assert.Equal(new[] { false, false, false, true }, g.N.Select(n => n.Visible));
	}

	[Fact]
	public void CajaFuerteYAtras()
	{
		var g = Jugar();
		t.Command("_on_buttonElement_pressed 1");
		Assert.True(Visible("Control/1/CajaFuerte"));
		Assert.True(Visible("Control/D"));
		Assert.False(Visible("Control/R") || Visible("Control/L"));
		t.Command("_on_buttonElement_pressed -1");
		Sono(g.fxs[1]);
		t.Command("_on_buttonElement_pressed 13");
		Assert.False(Visible("Control/1/CajaFuerte"));
		Assert.True(Visible("Control/1/Nota"));
		var clave = V<Label>("Control/1/Nota/ClaveF").Text;
		t.Command("_on_Atras_pressed");
		Assert.False(Visible("Control/1/Nota") || Visible("Control/D"));
		Assert.True(Visible("Control/R") && Visible("Control/L"));

		t.Command("_on_buttonElement_pressed 1");
		// type splits into at most three parts, so everything after the path becomes the text; a
		// wrong code empties the field and sets fxs[1].
		t.Command("type Control/1/CajaFuerte/1/Panel/LineEdit 1");
		t.Command("_on_buttonElement_pressed 2");
		Assert.Equal("", V<LineEdit>("Control/1/CajaFuerte/1/Panel/LineEdit").Text);
		Sono(g.fxs[1]);
		Assert.False(Visible("Control/1/CajaFuerte/2"));
		t.Command("type Control/1/CajaFuerte/1/Panel/LineEdit " + clave);
		t.Command("_on_buttonElement_pressed 2");
		Assert.True(Visible("Control/1/CajaFuerte/2"));
		Sono(g.fxs[0]);
	}

	[Fact]
	public void CajonInventarioYVentilacion()
	{
		var g = Jugar();
		t.Command("_on_buttonElement_pressed 4");
		Assert.True(Visible("Control/1/Cajon"));
		Sono(g.fxs[2]);
		t.Command("_on_buttonElement_pressed 5");
		t.Command("_on_buttonElement_pressed 5");
		Sono(g.fxs[1]);
		var destornillador = Assert.Single(Inventario());
		Assert.Equal(TipoItem.Destornillador, destornillador.Tipo);
		Assert.Equal("res://Res/PNGs/Asset_p2_destornillador.png", V<TextureButton>("Control/Items/Grid/Item/Click").TextureNormal.ResourcePath);

		t.Command("_on_buttonElement_pressed 6");
		Sono(g.fxs[1]);
		t.Command("press Control/Items/Grid/Item/Click");
		Assert.Same(destornillador, g.itemSelected);
		Assert.Equal(new Color(1, 1, 0), destornillador.Modulate);
		t.Command("_on_buttonElement_pressed 12");
		var tarjeta = Inventario()[1];
		Assert.Equal(TipoItem.Tarjeta, tarjeta.Tipo);
		t.Command("press Control/Items/Grid/Item2/Click");
		Assert.Same(tarjeta, g.itemSelected);
		Assert.Equal(new Color(1, 1, 1), destornillador.Modulate);
		// Picking up the card again gives fxs[1] and leaves two items, so the card is never added
		// twice.
		t.Command("_on_buttonElement_pressed 12");
		Sono(g.fxs[1]);
		Assert.Equal(2, Inventario().Length);
		t.Command("press Control/Items/Grid/Item2/Click");
		Assert.Null(g.itemSelected);
		Assert.Equal(new Color(1, 1, 1), tarjeta.Modulate);

		t.Command("_on_buttonItem_pressed 1");
		Assert.Equal("res://Res/PNGs/Mascara.webp", V<TextureButton>("Control/Items/Grid/Item3/Click").TextureNormal.ResourcePath);
		t.Command("press Control/Items/Grid/Item3/Click");
		Assert.True(Visible("Control/3/Nota2/ClaveP"));
		t.Command("press Control/Items/Grid/Item/Click");
		Assert.False(Visible("Control/3/Nota2/ClaveP"));
		t.Command("_on_buttonElement_pressed 6");
		// Find is used instead of GetNode so an expected absence prints no error; freed nodes
		// leave the tree in the frame Command runs.
		Assert.Null(t.CurrentScene.Find("Control/2/Vantilacion"));
		Sono(g.fxs[0]);
	}

	[Fact]
	public void LlaveBaulPuertaYSalida()
	{
		var g = Jugar();
		t.Command("_on_buttonItem_pressed 3");
		Assert.Null(t.CurrentScene.Find("Control/1/CajaFuerte/2/Llave"));
		Sono(g.fxs[5]);
		Assert.Equal("res://Res/PNGs/Asset_p1_llave.png", V<TextureButton>("Control/Items/Grid/Item/Click").TextureNormal.ResourcePath);
		t.Command("_on_buttonElement_pressed 7");
		Sono(g.fxs[1]);
		Assert.False(Visible("Control/3/InBaul"));
		t.Command("press Control/Items/Grid/Item/Click");
		t.Command("_on_buttonElement_pressed 7");
		Assert.True(Visible("Control/3/InBaul"));
		Sono(g.fxs[3]);
		t.Command("_on_buttonElement_pressed 14");
		Assert.False(Visible("Control/3/InBaul"));
		Assert.True(Visible("Control/3/Nota1"));
		t.Command("_on_buttonElement_pressed 15");
		Assert.True(Visible("Control/3/Nota2"));
		Assert.False(Visible("Control/3/Nota1"));
		var clave = V<Label>("Control/3/Nota2/ClaveP").Text;

		t.Command("_on_buttonItem_pressed 10");
		Assert.Null(t.CurrentScene.Find("Control/2/FondoV/Tarjeta"));
		Sono(g.fxs[4]);
		Assert.Equal(TipoItem.Tarjeta, Inventario()[1].Tipo);
		t.Command("_on_buttonElement_pressed 11");
		Sono(g.fxs[1]);
		t.Command("_on_buttonElement_pressed 8");
		Assert.True(Visible("Control/4/InLector"));
		t.Command("type Control/4/InLector/Panel/LineEdit 1");
		t.Command("_on_buttonElement_pressed 9");
		Assert.Equal("", V<LineEdit>("Control/4/InLector/Panel/LineEdit").Text);
		Sono(g.fxs[1]);
		t.Command("type Control/4/InLector/Panel/LineEdit " + clave);
		// The right code alone keeps the reader open; it opens only with the card, Item2,
		// selected, not the key in Item.
		t.Command("_on_buttonElement_pressed 9");
		Sono(g.fxs[1]);
		Assert.True(Visible("Control/4/InLector"));
		t.Command("press Control/Items/Grid/Item/Click");
		t.Command("_on_buttonElement_pressed 9");
		Assert.True(Visible("Control/4/InLector"));
		t.Command("press Control/Items/Grid/Item2/Click");
		t.Command("_on_buttonElement_pressed 9");
		Sono(g.fxs[0]);
		Assert.False(Visible("Control/4/InLector"));
		t.Command("_on_buttonElement_pressed 8");
		Sono(g.fxs[1]);
		Assert.False(Visible("Control/4/InLector"));
		t.Command("_on_buttonElement_pressed 11");
		Assert.IsType<Final>(t.CurrentScene);
		// wait 3.1 is 186 frames, enough for the Final scene to hand back to the Menu.
		t.Command("wait 3.1");
		Assert.IsType<Menu>(t.CurrentScene);
	}

	[Fact]
	public void RelojMusicaYFinDelTiempo()
	{
		var g = Jugar();
		var reloj = V<Label>("Control/Fondo/Negro/Time");
		var audio = V<AudioStreamPlayer>("Audio");
		// wait 0.5 is 30 frames and wait 64 is 3840; the asserts pin the label to "03 27", "03:26"
		// and "02:22" at those points.
		t.Command("wait 0.5");
		Assert.Equal("03 27", reloj.Text);
		t.Command("wait 1");
		Assert.Equal("03:26", reloj.Text);
		t.Command("wait 64");
		Assert.Equal("02:22", reloj.Text);
		Assert.Same(g.audios[1], audio.Stream);
		t.Command("wait 66");
		Assert.Same(g.audios[2], audio.Stream);
		t.Command("wait 66");
		Assert.Same(g.audios[3], audio.Stream);
		t.Command("wait 11");
		// After time runs out, Game.sala is a new Game that is also the current scene.
		Assert.NotSame(g, Game.sala);
		Assert.Same(Game.sala, t.CurrentScene);
	}

	[Fact]
	public void SalirTerminaElPrograma()
	{
		Jugar();
		t.Command("_on_Exit_pressed");
		Assert.True(V<AudioStreamPlayer>("Exit").Playing);
		t.Command("_on_exit_finished");
		// Quitting stays set on the shared tree, which is why Open clears it before the next test.
		Assert.True(t.Quitting);
	}
}

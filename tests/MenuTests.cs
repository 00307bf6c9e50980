/*
 * Tests for music, ambient areas, menus, help tips, credits and a JSON enumerator. All but
 * LitJsonTests build on SceneTest and are driven by Host frames: Host.Frame advances one step and
 * Host.Run advances a span. Host.Played, Drawn, LoadedLevel and OpenedURL record what the scripts
 * did. Music tests check that one MusicPlayer survives scene loads and picks tracks by level code.
 * Menu tests call handlers by reflection and check clicks, loads and the chosen world. Help and
 * credits tests check draw rects against the default 1280x720 screen or a screen they set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

public class MusicTests : SceneTest
{
	[Fact]
	public void OnePlayerLastsAcrossScenesAndSwitchesMenuCreditsAndLevelTracksWithAFadeAndAPauseToggle()
	{
		// Playing is asserted right after the clip is set, with no frame run in between.
		MusicPlayer player = Music();
		player.audio.clip = player.Menu;
		Assert.True(player.audio.isPlaying);
		// A second player made before the scene load must be destroyed after one frame, so only
		// the first stays as MusicPlayer.musicPlayer.
		MusicPlayer second = Music();
		Application.LoadLevel("MainMenu");
		Host.Frame(0.02f);
		Assert.False(second);
		Assert.Same(player, MusicPlayer.musicPlayer);

		// With the fade flag, Menu still plays at 0.2 s while the volume drops from 0.3 into 0.1
		// to 0.25. By 0.5 s Credits plays at the full 0.3 and the component has disabled itself.
		player.ChangeMenuTrack("Credits", true);
		Host.Run(0.2f);
		Assert.Same(player.Menu, player.audio.clip);
		Assert.InRange(player.audio.volume, 0.1f, 0.25f);
		Host.Run(0.3f);
		Assert.Same(player.Credits, player.audio.clip);
		Assert.Equal(0.3f, player.audio.volume);
		Assert.False(player.enabled);
		// Without the fade flag the clip changes at once, with no frame run.
		player.ChangeMenuTrack("Menu", false);
		Assert.Same(player.Menu, player.audio.clip);
		// The world digit of the level code picks the set: W4 gives Mountain, W5 Desert and W1
		// Backyard. W1L10 checks that a two-digit level number still reads as world 1.
		player.ChangePlayTrack("W4L1", false);
		Assert.Contains(player.audio.clip, player.Mountain);
		player.ChangePlayTrack("W5L8", false);
		Assert.Contains(player.audio.clip, player.Desert);
		player.ChangePlayTrack("W1L10", false);
		Assert.Contains(player.audio.clip, player.Backyard);

		// PauseMusic toggles: the first call pauses and the second resumes.
		player.PauseMusic();
		Assert.False(player.audio.isPlaying);
		player.PauseMusic();
		Assert.True(player.audio.isPlaying);
		// With audio off, a fade request still swaps the clip at once and leaves the player
		// disabled.
		GameSettings.AudioEnabled = false;
		player.ChangeMenuTrack("Credits", true);
		Assert.Same(player.Credits, player.audio.clip);
		Assert.False(player.enabled);
	}

	[Fact]
	public void AnAmbientAreaSwitchesTheTrackAndLeavesOnlyItsLightRigOn()
	{
		MusicPlayer player = Music();
		BGMSwitch ambient = Obj("Ambient", Vector3.zero).AddComponent<BGMSwitch>();
		// Each rig is a parent with two child lights, and Lit needs the parent and both children
		// active.
		ambient.ChangeLights = true;
		ambient.GreenLight = Rig("Green");
		ambient.IceLight = Rig("Ice");
		ambient.DesertLight = Rig("Desert");
		// The area's trigger has radius 1 at x=10, so the marble at the origin starts outside it.
		GameObject area = Obj("IceArea", new Vector3(10, 0, 0));
		Trigger<SphereCollider>(area);
		area.AddComponent<BGMArea>().Ambient = BGMType.Ice;
		ambient.Areas = new[] { area.GetComponent<BGMArea>() };
		GameObject marble = Obj("Marble", Vector3.zero, null, "Player");
		marble.AddComponent<SphereCollider>();
		Host.Frame(0.02f);
		// Before the marble enters any area, the green rig is the one lit.
		Assert.True(Lit(ambient.GreenLight) && !Lit(ambient.IceLight) && !Lit(ambient.DesertLight));
		marble.transform.position = area.transform.position;
		Host.Frame(0.02f);
		// The Ice ambient plays from the Mountain set and lights only the ice rig.
		Assert.Equal(BGMType.Ice, ambient.CurrentAmbient);
		Assert.Contains(player.audio.clip, player.Mountain);
		Assert.True(!Lit(ambient.GreenLight) && Lit(ambient.IceLight) && !Lit(ambient.DesertLight));
		// Leaving and re-entering the same area must not add another played sound, since the
		// ambient is already Ice.
		int played = Host.Played.Count;
		marble.transform.position = Vector3.zero;
		Host.Frame(0.02f);
		marble.transform.position = area.transform.position;
		Host.Frame(0.02f);
		Assert.Equal(played, Host.Played.Count);
	}

	static GameObject Rig(string name)
	{
		GameObject rig = Obj(name, Vector3.zero);
		Obj("Sun", Vector3.zero, rig.transform);
		Obj("Fill", Vector3.zero, rig.transform);
		return rig;
	}

	/// <summary>
	/// Checks children 0 and 1, the Sun and Fill objects that Rig adds in that order.
	/// </summary>
	static bool Lit(GameObject rig) { return rig.active && rig.transform.GetChild(0).gameObject.active && rig.transform.GetChild(1).gameObject.active; }
}

public class MenuTests : SceneTest
{
	[Fact]
	public void AnOpenWorldLoadsLevelSelectAndALockedOneOnlyClicks()
	{
		// Execute02 to Execute05 are looked up by name, so world w maps to method Execute0(w+1).
		GUIManager menu = Obj("Menu", Vector3.zero).AddComponent<GUIManager>();
		menu.SelectClick = Sound("Select");
		menu.DisabledClick = Sound("Disabled");
		GameSettings.CurrentWorld = 0;
		// Worlds 1 to 4 all start locked, so each handler only plays the disabled click and keeps
		// world 0.
		for (int world = 1; world < 5; world++)
		{
			typeof(GUIManager).GetMethod("Execute0" + (world + 1)).Invoke(menu, null);
			Assert.Same(menu.DisabledClick, Host.Played.Last());
			Assert.Null(Host.LoadedLevel);
			Assert.Equal(0, GameSettings.CurrentWorld);
		}
		for (int world = 1; world < 5; world++)
		{
			// Opening the world in the loaded save is what lets the same handler select it and
			// load LevelSelect.
			GameSettings.LoadedGame.OpenWorlds[world] = true;
			typeof(GUIManager).GetMethod("Execute0" + (world + 1)).Invoke(menu, null);
			Assert.Same(menu.SelectClick, Host.Played.Last());
			Assert.Equal("LevelSelect", Host.LoadedLevel);
			Assert.Equal(world, GameSettings.CurrentWorld);
		}
		// Execute01 sets the world back to 0 after world 4 was chosen.
		menu.Execute01();
		Assert.Equal(0, GameSettings.CurrentWorld);
	}

	/// <summary>
	/// Builds a help screen for the level and checks its first frame: background over the full
	/// 1280x720 screen, tip centered at 0.8 of the height, and no load yet.
	/// </summary>
	static HelpsScript Helps(string level, float delay = 5)
	{
		// Reset clears Drawn and LoadedLevel, so Drawn[0] and Drawn[1] are this screen's draws
		// even when called in a loop.
		Host.Reset();
		GameSettings.LevelToLoad = level;
		HelpsScript helps = Obj("Helps", Vector3.zero).AddComponent<HelpsScript>();
		helps.Background = Image(1600, 900);
		// Tip i is 100*i wide and 400 tall, so the tips can be told apart by texture and each has
		// a different width ratio.
		helps.HelpsArray = Enumerable.Range(1, 7).Select(i => Image(100 * i, 400)).ToArray();
		helps.Delay = delay;
		Host.Frame(0.02f);
		Assert.Equal(new Rect(0, 0, 1280, 720), Host.Drawn[0].rect);
		Texture tip = Host.Drawn[1].texture;
		Assert.Equal(ScreenUtil.CenterImageHeightRatio(tip, 0.8f), Host.Drawn[1].rect);
		// The tip height is 0.8*720=576, so a 300-wide tip is drawn 576*300/400=432 wide.
		Assert.Equal(576 * tip.width / 400f, Host.Drawn[1].rect.width);
		Assert.Null(Host.LoadedLevel);
		return helps;
	}

	[Fact]
	public void AListedLevelForcesItsTipAnyOtherGetsARandomOneAndAKeyTouchOrTheTimerLoadsTheLevel()
	{
		// W1L4 is a level with a fixed tip, HelpsArray[2].
		HelpsScript helps = Helps("W1L4");
		Assert.Same(helps.HelpsArray[2], Host.Drawn[1].texture);
		// A Return key press loads the level on the next frame.
		Host.PressKey(KeyCode.Return);
		Host.Frame(0.02f);
		Assert.Equal("W1L4", Host.LoadedLevel);

		var tips = new HashSet<Texture>();
		// Eight seeds must give more than two different tips, showing the pick is random.
		// ForceHelps stays false for a level without a fixed tip.
		for (int seed = 0; seed < 8; seed++)
		{
			UnityEngine.Random.seed = seed;
			helps = Helps("W1L5");
			Assert.False(GameSettings.ForceHelps);
			tips.Add(Host.Drawn[1].texture);
		}
		Assert.True(tips.Count > 2);
		// A touch on the last screen built also loads its level.
		Host.Touch();
		Host.Frame(0.02f);
		Assert.Equal("W1L5", Host.LoadedLevel);

		// With Delay 1, nothing loads at 0.96 s, but the level loads by 1.06 s.
		Helps("W2L4", 1);
		Host.Run(0.96f);
		Assert.Null(Host.LoadedLevel);
		Host.Run(0.1f);
		Assert.Equal("W2L4", Host.LoadedLevel);
	}

	static void Near(Rect expected, Rect actual)
	{
		// Compares x, y, width and height one by one within 0.01, since the rects hold thirds and
		// ninths.
		Assert.Equal(new[] { expected.x, expected.y, expected.width, expected.height }, new[] { actual.x, actual.y, actual.width, actual.height }, (a, b) => Mathf.Abs(a - b) < 0.01f);
	}

	[Fact]
	public void TheCreditsAreLaidOutFromTheScreenScrollAndWrapAndTheWebButtonOpensTheAddress()
	{
		// The 1280x800 screen differs from the 720-tall images, so the layout must scale by
		// height.
		Host.SetScreen(1280, 800);
		CreditsScript credits = Obj("Credits", Vector3.zero).AddComponent<CreditsScript>();
		credits.skin = new GUISkin();
		credits.Fonts = new[] { new Font(), new Font(), new Font(), new Font() };
		credits.AvailableFonts = new[] { 20, 40, 60, 80 };
		credits.Background = credits.Foreground = Image(1280, 720);
		credits.GameLogo = Image(400, 200);
		credits.CGLogo = Image(200, 200);
		credits.WebCredits = "Web";
		credits.ManaCredits = new[] { "Code", "Art" };
		credits.TaltezoCredits = new[] { "Music" };
		credits.TextSpeed = 0.1f;
		credits.CreditsRenew = 1.5f;
		credits.StartingPosition = 0.2f;
		credits.CGLogoScale = 0.25f;
		credits.GameLogoScale = 0.5f;
		Host.Frame(0);
		// At height 800, the title, normal and job styles get fonts 3, 2 and 1 of the four
		// offered.
		Assert.Same(credits.Fonts[3], credits.skin.GetStyle("C_Title").font);
		Assert.Same(credits.Fonts[2], credits.skin.GetStyle("C_Normal").font);
		Assert.Same(credits.Fonts[1], credits.skin.GetStyle("C_Job").font);
		// The 1280x720 background scaled to height 800 is 1422.22 wide, centered at
		// x=(1280-1422.22)/2=-71.11.
		Near(new Rect(-71.11f, 0, 1422.22f, 800), Host.Drawn[0].rect);
		// CGLogo is 0.25*800=200 square, centered at x=(1280-200)/2=540. It starts at
		// y=800+0.2*800=960, below the screen.
		Near(new Rect(540, 960, 200, 200), Host.Drawn[1].rect);
		Rect web = Host.Drawn.Single(d => d.text == "Web").rect;
		Near(new Rect(160, 1510, 960, 160), web);
		Near(new Rect(80, 44.44f, 1120, 133.33f), Host.Drawn.Last().rect);
		// Ten 0.1 s frames move it from y=960 to y=160, 800 px in one second.
		Host.Run(10, 0.1f);
		Assert.InRange(Host.Drawn[1].rect.y, 159.5f, 160.5f);
		// Eighteen more frames would take it far above the top, so ending at y=880 shows the
		// credits wrapped back to the bottom.
		Host.Run(18, 0.1f);
		Assert.InRange(Host.Drawn[1].rect.y, 879.5f, 880.5f);
		Assert.Null(Host.OpenedURL);
		web = Host.Drawn.Single(d => d.text == "Web").rect;
		// The click lands just inside the web line's rect as drawn this frame, 1 px right of and
		// 20 px below its corner.
		Host.Click(new Vector2(web.x + 1, web.y + 20));
		Host.Frame(0.1f);
		Assert.Equal("www.game-studio.example", Host.OpenedURL);
	}
}

public class LitJsonTests
{
	[Fact]
	public void TheOrderedDictionaryEnumeratorWalksJsonDataPairsInOrder()
	{
		// Two pairs in insertion order: the enumerator must report them in that order and stop
		// after the second.
		var pairs = new List<KeyValuePair<string, JsonData>> { new("a", new JsonData(1)), new("b", new JsonData("x")) };
		IDictionaryEnumerator walk = new OrderedDictionaryEnumerator(pairs.GetEnumerator());
		Assert.True(walk.MoveNext());
		Assert.Equal("a", walk.Key);
		Assert.Equal(1, (int)(JsonData)walk.Value);
		Assert.True(walk.MoveNext());
		// Entry pairs the same key with the same JsonData instance the list holds.
		Assert.Equal(new DictionaryEntry("b", pairs[1].Value), walk.Entry);
		Assert.Equal(walk.Entry, walk.Current);
		Assert.False(walk.MoveNext());
	}
}

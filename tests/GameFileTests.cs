/*
 * Scene tests for persistence, the pause menu and purchases. Each test compares the in-memory
 * GameSettings.LoadedGame with what Saved() or a new AchievementsManager reads back. Purchases go
 * through OuyaBuyHelper.Instance, with OuyaSDK.SetBought deciding whether an item counts as paid.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveFileTests : SceneTest
{
	[Fact]
	public void ASavedGameAndAnUnlockedAchievementReadBackAndAnUnreadableFileGivesANewGame()
	{
		// A new game already has the first world and first mission open, and player.sav exists
		// before any explicit save.
		Assert.True(GameSettings.LoadedGame.OpenWorlds[0] && GameSettings.LoadedGame.OpenMissions[0]);
		Assert.True(File.Exists(Path.Combine(DataPath, "player.sav")));
		GameSettings.LoadedGame.Stars[3] = true;
		GameSettings.LoadedGame.OpenMissions[7] = true;
		GameSettings.SaveGame();
		Assert.True(Saved().Stars[3] && Saved().OpenMissions[7]);

		AchievementsHelper.UnlockAchievement(AchievementsValues.WrongFloor.Number, AchievementsValues.WrongFloor.ID, AchievementsValues.WrongFloor.Info);
		AchievementsFile read = new AchievementsManager().LoadAchievements();
		Assert.True(read.AchievementsUnlocked[AchievementsValues.WrongFloor.Number]);
		Assert.Equal("WrongFloor", read.UnlockedID[AchievementsValues.WrongFloor.Number]);
		// Unlocking writes the achievement's Info text as the last log line.
		Assert.Equal(AchievementsValues.WrongFloor.Info, Host.Log.Last());
		Assert.Equal(1, read.AchievementsUnlocked.Count(u => u));

		// Five arbitrary bytes and an empty file stand where both save files were; loading must
		// then give a new game with only the first world and mission open and no achievements.
		File.WriteAllBytes(Path.Combine(DataPath, "player.sav"), new byte[] { 1, 2, 3, 4, 5 });
		File.WriteAllBytes(Path.Combine(DataPath, "achievements.sav"), new byte[0]);
		SaveFile fresh = Saved();
		Assert.True(fresh.OpenWorlds[0] && fresh.OpenMissions[0]);
		Assert.False(fresh.Stars[3] || fresh.OpenMissions[7] || fresh.Buyed);
		Assert.False(new AchievementsManager().LoadAchievements().AchievementsUnlocked.Any(u => u));
	}
}

public class PauseTests : SceneTest
{
	[Fact]
	public void PauseStopsTimeAndMusicResumeRestoresThemAndQuitResetsUncollectedGems()
	{
		Level(4);
		Gem(CollectibleType.Sapphire, 9, new Vector3(3, 0, 0));
		Spawn();
		// Rolling over the sapphire marks index 9 as collected during the level.
		MoveMarble(new Vector3(3, 0, 0));
		Assert.True(GameSettings.LoadedGame.Sapphires[9]);
		PauseScript pause = GameObject.Find("PauseMenu").GetComponent<PauseScript>();
		AudioSource music = MusicPlayer.musicPlayer.audio;
		Assert.True(music.isPlaying);
		// Clicks go one pixel inside the button's corner so they land inside its rectangle.
		Host.Click(new Vector2(pause.PauseButton.x + 1, pause.PauseButton.y + 1));
		Host.Frame(0.02f);
		Assert.Equal(0, Time.timeScale);
		Assert.False(music.isPlaying);
		Vector3 at = Marble.transform.position;
		Marble.rigidbody.velocity = new Vector3(5, 0, 0);
		// With time scale 0 the marble must not move during 1 second despite its velocity.
		Host.Run(1);
		Assert.True(Marble.transform.position == at);
		Assert.True(Drew("Resume") && Drew("Quit"));
		Host.Click(new Vector2(pause.PauseButton.x + 1, pause.PauseButton.y + 1));
		Host.Frame(0.02f);
		Assert.Equal(1, Time.timeScale);
		Assert.True(music.isPlaying);
		// The Quit button disappears only on the frame after resuming.
		Host.Frame(0.02f);
		Assert.False(Drew("Quit"));

		Host.Click(new Vector2(pause.PauseButton.x + 1, pause.PauseButton.y + 1));
		Host.Frame(0.02f);
		Host.Click(new Vector2(pause.QuitButton.x + 1, pause.QuitButton.y + 1));
		Host.Frame(0.02f);
		Assert.Equal("MainMenu", Host.LoadedLevel);
		Assert.Equal(1, Time.timeScale);
		// Quitting before the level ends clears the collected sapphire, sets time scale back to 1
		// and keeps the music player alive.
		Assert.False(GameSettings.LoadedGame.Sapphires[9]);
		Assert.True(MusicPlayer.musicPlayer);
	}
}

public class PurchaseTests : SceneTest
{
	/// <summary>
	/// Each test starts with music playing and one frame already run.
	/// </summary>
	public PurchaseTests()
	{
		Music();
		Host.Frame(0.02f);
	}

	[Fact]
	public void AnUnpaidPurchaseLeavesTheGameUnboughtWhereItWas()
	{
		GameSettings.CurrentLevelNumber = 11;
		// Both the string and the Purchasable overload are tried; with nothing paid, neither may
		// save, record a receipt or load a level.
		OuyaBuyHelper.Instance.BuyPurchasable("unlock");
		OuyaBuyHelper.Instance.BuyPurchasable(new OuyaSDK.Purchasable("unlock"));
		Host.Frame(0.02f);
		Assert.False(Saved().Buyed || GameSettings.LoadedGame.Buyed);
		Assert.Null(Saved().Receipt);
		Assert.Null(Host.LoadedLevel);
		Assert.Empty(OuyaBuyHelper.Instance.Receipts);
	}

	[Fact]
	public void ABoughtUnlockAtLevelElevenSavesTheReceiptOpensWorldTwoAndLoadsItsHelps()
	{
		// The bought flag is cleared in finally so it can't carry into other tests when an
		// assertion fails.
		OuyaSDK.SetBought("unlock", true);
		try
		{
			GameSettings.CurrentLevelNumber = 11;
			OuyaBuyHelper.Instance.BuyPurchasable("unlock");
			SaveFile saved = Saved();
			// Buying at level 11 opens world index 1 and mission 12, selects that world, sets W2L0
			// to load after the Helps scene and keeps a 199 cent receipt.
			Assert.True(saved.Buyed && saved.OpenWorlds[1] && saved.OpenMissions[12]);
			Assert.Equal("unlock", saved.Receipt.identifier);
			Assert.Equal(199, saved.Receipt.priceInCents);
			Assert.Equal(1, GameSettings.CurrentWorld);
			Assert.Equal("W2L0", GameSettings.LevelToLoad);
			Assert.Equal("Helps", Host.LoadedLevel);
			Assert.Equal("unlock", OuyaBuyHelper.Instance.Receipts.Single().identifier);

			// Bought at level 4 instead, the purchase returns to MainMenu.
			GameSettings.CurrentLevelNumber = 4;
			OuyaBuyHelper.Instance.BuyPurchasable("unlock");
			Assert.Equal("MainMenu", Host.LoadedLevel);
		}
		finally
		{
			OuyaSDK.SetBought("unlock", false);
		}
	}
}

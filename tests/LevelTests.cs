/*
 * Scene tests for level start, goal and loss. They cover the Ready and Go marquee, the camera
 * follow, balloon marbles, clearing and unlocking missions and worlds, the trial ending at level
 * 11, respawn with a limited number of tries, and beacons that restore power-ups after a loss.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : SceneTest
{
	[Fact]
	public void LevelStartShowsReadyThenGoAndSpawnsTheMarbleTheCameraFollows()
	{
		Host.SetScreen(1000, 900);
		Level().SpawnPoint = new Vector3(1, 2, 3);
		Host.Frame(0.02f);
		GameObject marquee = GameObject.Find("ReadyTexture");
		Assert.Same(Manager.ReadyTexture, marquee.guiTexture.texture);
		// On a 1000 by 900 screen the 800 by 400 Ready image is centred: x (1000-800)/2 = 100, y
		// (900-400)/2 = 250.
		Assert.Equal(new Rect(100, 250, 800, 400), marquee.guiTexture.pixelInset);
		// The marble appears between 1.9 and 2 seconds after start, together with the Go image.
		Host.Run(1.9f);
		Assert.Null(Marble);
		Host.Run(0.1f);
		Assert.Same(Manager.GogoTexture, marquee.guiTexture.texture);
		// The narrower Go image centres at x (1000-400)/2 = 300.
		Assert.Equal(new Rect(300, 250, 400, 400), marquee.guiTexture.pixelInset);
		Assert.Equal(MarbleType.Normal, Marble.GetComponent<MarbleScript>().CurrentType);
		Assert.True(Marble.transform.position == new Vector3(1, 2, 3));
		CameraFollowScript camera = Camera.main.GetComponent<CameraFollowScript>();
		// On spawn the camera sits exactly at the marble plus its offset; after a jump of the
		// marble it needs time to catch up, which the 3 second run checks to within 0.01.
		Assert.True(camera.transform.position == Marble.transform.position + camera.Offset);
		Host.Run(1);
		Assert.False(marquee);
		Marble.transform.position = new Vector3(5, 2, 3);
		Host.Run(3);
		Assert.True(Vector3.Distance(camera.transform.position, Marble.transform.position + camera.Offset) < 0.01f);
	}

	[Fact]
	public void ABalloonLevelStartsWithABalloonMarbleThatFloatsUpToTheLevelsHeight()
	{
		Level(0, MarbleType.Balloon);
		Spawn();
		Assert.Equal(MarbleType.Balloon, Marble.GetComponent<MarbleScript>().CurrentType);
		Host.Run(3);
		// A balloon marble is expected to rise to y 4 within 3 seconds, to three decimals.
		Assert.Equal(4, Marble.transform.position.y, 3);
	}
}

public class GoalTests : SceneTest
{
	[Fact]
	public void ReachingTheGoalClearsSavesOpensTheNextMissionAndLoadsResults()
	{
		Level(3);
		Spawn();
		Host.Frame(0.02f);
		// The Pause button is drawn while playing and no longer after the results scene loads.
		Assert.True(Drew("Pause"));
		MoveMarble(Goal.transform.position);
		Assert.Equal("results", Host.LoadedLevel);
		Assert.False(Drew("Pause"));
		Assert.True(GameSettings.MissionCleared);
		// Clearing takes a screenshot at the current screen width.
		Assert.Equal(Screen.width, GameSettings.ScreenShot.width);
		SaveFile saved = Saved();
		Assert.True(saved.ClearedMissions[3] && saved.OpenMissions[4]);
		Assert.False(saved.OpenWorlds[1]);
		Assert.Null(Marble);
	}

	[Theory]
	[InlineData(59, false, false)]
	[InlineData(23, false, false)]
	[InlineData(23, true, true)]
	public void ClearingOpensANewWorldOnlyWhenBoughtAndNoMissionAfterTheLast(int level, bool bought, bool worldOpens)
	{
		GameSettings.LoadedGame.Buyed = bought;
		Level(level);
		Spawn();
		MoveMarble(Goal.transform.position);
		Assert.True(Saved().ClearedMissions[level]);
		Assert.Equal(worldOpens, Saved().OpenWorlds[2]);
		Assert.Equal("results", Host.LoadedLevel);
	}

	[Fact]
	public void TheTrialEndsAtLevelElevenWhenNotBought()
	{
		Level(11);
		Spawn();
		MoveMarble(Goal.transform.position);
		// Unbought, clearing level 11 unlocks ItsNiceToPlayOutside and waits 3 seconds before
		// loading CompleteGameIncludes instead of results.
		Assert.True(Unlocked(AchievementsValues.ItsNiceToPlayOutside));
		Assert.Null(Host.LoadedLevel);
		Host.Run(3);
		Assert.Equal("CompleteGameIncludes", Host.LoadedLevel);
		Assert.False(Saved().OpenWorlds[1]);

		// After a host reset on the same data path, a second clear of level 11 loads
		// CompleteGameIncludes at once, without the wait.
		Host.Reset();
		Host.SetPersistentDataPath(DataPath);
		Level(11);
		Spawn();
		MoveMarble(Goal.transform.position);
		Assert.Equal("CompleteGameIncludes", Host.LoadedLevel);
	}
}

public class LossTests : SceneTest
{
	[Fact]
	public void ALostMarbleRespawnsUntilTheTriesRunOutThenGemsResetAndResultsLoad()
	{
		// Three tries: the fall, the balloon death and the metal death bring the count to 2, 1 and
		// then 0.
		Level(2, tries: 3).SpawnPoint = new Vector3(0, 1, 0);
		Manager.RespawnAsStartType = false;
		Gem(CollectibleType.Ruby, 4, new Vector3(5, 0, 0));
		Spawn();
		MoveMarble(new Vector3(5, 0, 0));
		Assert.True(GameSettings.LoadedGame.Rubies[4]);
		// Falling right after the spawn unlocks TheJitters; the marble is removed the next frame
		// and respawns at the spawn point 2 seconds later.
		MoveMarble(new Vector3(0, -30, 0));
		Assert.True(Unlocked(AchievementsValues.TheJitters));
		Host.Frame(0.02f);
		Assert.Null(Marble);
		Host.Run(2);
		Assert.True(Marble.transform.position == new Vector3(0, 1, 0));
		Assert.Equal(2, Manager.NumberOfTries);

		GameObject wall = Obj("Wall", new Vector3(-5, 0, 0));
		wall.AddComponent<BoxCollider>();
		wall.AddComponent<DeathWall>();
		// With RespawnAsStartType off, the marble respawns as the type it had when it died; here a
		// balloon that keeps the max height 6 passed in.
		Manager.PowerUpAcquired(MarbleType.Balloon, 0, MarbleType.Normal, 6);
		Host.Frame(0.02f);
		MoveMarble(wall.transform.position);
		Host.Run(2.1f);
		Assert.Equal(6, Marble.GetComponent<BalloonControls>().MaxHeight);
		// The respawned metal marble reverts to Normal after 5 more seconds, the 5 passed with the
		// power-up.
		Manager.PowerUpAcquired(MarbleType.Metal, 5, MarbleType.Normal, 0);
		Host.Frame(0.02f);
		MoveMarble(wall.transform.position);
		Host.Run(2.1f);
		Assert.Equal(MarbleType.Metal, Marble.GetComponent<MarbleScript>().CurrentType);
		Host.Run(5);
		Assert.Equal(MarbleType.Normal, Marble.GetComponent<MarbleScript>().CurrentType);
		Assert.Equal(0, Manager.NumberOfTries);
		// A death with no tries left loads results after 2 seconds and clears the collected ruby.
		MoveMarble(wall.transform.position);
		Host.Frame(0.02f);
		Assert.Null(Marble);
		Host.Run(2);
		Assert.Equal("results", Host.LoadedLevel);
		Assert.False(GameSettings.LoadedGame.Rubies[4]);
	}

	[Fact]
	public void ALossLateInTheLevelGivesNoJittersAndBeaconsBringBackTheirObjects()
	{
		Level();
		GameObject beacon = Obj("Beacon", new Vector3(7, 0, 0));
		PowerUpBeacon powerUp = beacon.AddComponent<PowerUpBeacon>();
		powerUp.Type = MarbleType.Crystal;
		powerUp.CrystalShard = Host.Prefab("Shard");
		Obj("Pickup", Vector3.zero, powerUp.CrystalShard.transform).AddComponent<MarblePowerUpScript>();
		Spawn();
		Host.Run(10);
		// After 10 seconds of play a fall no longer counts as TheJitters.
		MoveMarble(new Vector3(0, -30, 0));
		Assert.False(Unlocked(AchievementsValues.TheJitters));
		Host.Run(0.2f);
		// Within 0.2 seconds the beacon is gone and replaced by a crystal shard at its position,
		// whose pickup is marked to regenerate; the manager's regenerable list is empty.
		Assert.False(beacon);
		Assert.Empty(Manager.RegenerablePowerUps);
		GameObject shard = GameObject.Find("Shard(Clone)");
		Assert.True(shard.transform.position == new Vector3(7, 0, 0));
		Assert.True(shard.GetComponentInChildren<MarblePowerUpScript>().Regenerate);
	}
}

/*
 * Tests for pickups in a built level: gems, power-ups, power-downs and stars. Each test presets
 * the loaded save, builds the scene with SceneTest.Level and places pickups as trigger children of
 * a named root. It then runs Spawn and teleports the marble onto each pickup with MoveMarble,
 * which runs one frame. Results are read back from disk through Saved and Unlocked, so each
 * assertion checks what was written, not only the in-memory game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GemTests : SceneTest
{
	[Fact]
	public void APickedGemIsMarkedInTheSaveAndTheLastGemClearsACollectAllLevel()
	{
		// Level 5 with collectAll has no goal, so the results load can only come from picking
		// every gem.
		Level(5, collectAll: true);
		// The gem number indexes the save's array for its type: Diamonds[10], then Sapphires[20].
		CollectibleScript first = Gem(CollectibleType.Diamond, 10, new Vector3(3, 0, 0));
		Gem(CollectibleType.Sapphire, 20, new Vector3(6, 0, 0));
		Spawn();
		MoveMarble(new Vector3(3, 0, 0));
		Assert.True(GameSettings.LoadedGame.Diamonds[10]);
		// A destroyed Unity object compares as false, so this checks that the pickup removed
		// itself.
		Assert.False(first);
		Assert.NotNull(GameObject.Find("Sparkles(Clone)"));
		// One of the two gems is still left, so no results yet.
		Assert.Null(Host.LoadedLevel);
		MoveMarble(new Vector3(6, 0, 0));
		Assert.True(Saved().Sapphires[20] && Saved().ClearedMissions[5]);
		Assert.Equal("results", Host.LoadedLevel);
		// One sapphire is not a whole set, so its achievement stays locked.
		Assert.False(Unlocked(AchievementsValues.AsBlueAsTheOcean));
	}

	[Fact]
	public void TheLastGemOfAWholeSetUnlocksItsAchievementAndDelaysTheResults()
	{
		// Rubies 1 to 19 are preset, so picking ruby 0 completes all 20.
		for (int i = 1; i < 20; i++) GameSettings.LoadedGame.Rubies[i] = true;
		Level(0, collectAll: true);
		Gem(CollectibleType.Ruby, 0, new Vector3(3, 0, 0));
		Spawn();
		MoveMarble(new Vector3(3, 0, 0));
		Assert.True(Unlocked(AchievementsValues.RedIsMyFavoriteColor));
		Assert.True(Saved().Rubies.All(r => r));
		// With an achievement unlocked, the results load waits: it is still pending at once and
		// loaded after 3.1 s.
		Assert.Null(Host.LoadedLevel);
		Host.Run(3.1f);
		Assert.Equal("results", Host.LoadedLevel);
	}

	[Fact]
	public void AGemInsideADroneBubbleOrSoonAfterACannonHitUnlocksItsAchievement()
	{
		Level();
		Gem(CollectibleType.Diamond, 1, new Vector3(3, 0, 0));
		Gem(CollectibleType.Diamond, 2, new Vector3(6, 0, 0));
		Gem(CollectibleType.Diamond, 3, new Vector3(9, 0, 0));
		Spawn();
		MarbleScript marble = Marble.GetComponent<MarbleScript>();
		// Neither the gem taken after 3.1 s nor the one taken right after a second TryHarder(1,
		// 100) unlocks AFriendOfMine. Only the last gem, taken with the marble kinematic after the
		// calls with 101 and 102, unlocks both achievements.
		marble.TryHarder(1, 100);
		Host.Run(3.1f);
		MoveMarble(new Vector3(3, 0, 0));
		Assert.False(Unlocked(AchievementsValues.AFriendOfMine));
		marble.TryHarder(1, 100);
		MoveMarble(new Vector3(6, 0, 0));
		Assert.False(Unlocked(AchievementsValues.AFriendOfMine));
		marble.TryHarder(1, 101);
		Host.Run(1.3f);
		marble.TryHarder(1, 102);
		Host.Run(2.5f);
		Assert.False(Unlocked(AchievementsValues.CanWePickUpSomething));
		Marble.rigidbody.isKinematic = true;
		MoveMarble(new Vector3(9, 0, 0));
		Assert.True(Unlocked(AchievementsValues.AFriendOfMine));
		Assert.True(Unlocked(AchievementsValues.CanWePickUpSomething));
	}
}

public class PowerUpTests : SceneTest
{
	/// <summary>
	/// Builds a pickup as the levels hold it, with script and trigger on a child named Pickup. It
	/// returns the root so a test can check the whole pickup was removed.
	/// </summary>
	static GameObject PowerUp(MarbleType type, Vector3 position, float duration = -1, float height = 0)
	{
		GameObject root = Obj(type + "PowerUp", position);
		GameObject child = Obj("Pickup", Vector3.zero, root.transform);
		Trigger<SphereCollider>(child);
		MarblePowerUpScript powerUp = child.AddComponent<MarblePowerUpScript>();
		powerUp.Type = type;
		powerUp.Duration = duration;
		powerUp.Height = height;
		return root;
	}

	[Fact]
	public void MetalKeepsPositionAndVelocityLastsItsDurationThenRevertsAndBalloonFloatsToItsHeight()
	{
		// The level starts Crystal, so when the metal power-up ends the marble must go back to
		// Crystal, not Normal.
		Level(0, MarbleType.Crystal);
		GameObject metal = PowerUp(MarbleType.Metal, new Vector3(3, 0, 0), 1);
		PowerUp(MarbleType.Metal, new Vector3(3, 0, 10), 1);
		PowerUp(MarbleType.Balloon, new Vector3(20, 0, 40), -1, 6);
		Spawn();
		Marble.rigidbody.velocity = new Vector3(1, 0, 0);
		// The velocity set before the pickup must survive the swap to the metal marble, and the
		// marble must stay within 0.1 of the pickup.
		MoveMarble(new Vector3(3, 0, 0));
		Host.Frame(0.02f);
		Assert.Equal(MarbleType.Metal, Marble.GetComponent<MarbleScript>().CurrentType);
		Assert.True(Marble.rigidbody.velocity == new Vector3(1, 0, 0));
		Assert.True(Vector3.Distance(Marble.transform.position, new Vector3(3, 0, 0)) < 0.1f);
		Assert.False(metal);
		// The second metal pickup, about 0.54 s in, restarts the 1 s duration. About 0.92 s after
		// it the marble is still metal, though about 1.46 s have passed since the first pickup. By
		// about 1.12 s it has reverted.
		Host.Run(0.5f);
		MoveMarble(new Vector3(3, 0, 10));
		Host.Frame(0.02f);
		Host.Run(0.9f);
		Assert.Equal(MarbleType.Metal, Marble.GetComponent<MarbleScript>().CurrentType);
		Host.Run(0.2f);
		Assert.Equal(MarbleType.Crystal, Marble.GetComponent<MarbleScript>().CurrentType);

		Marble.rigidbody.velocity = Vector3.zero;
		MoveMarble(new Vector3(20, 0, 40));
		Host.Frame(0.02f);
		Assert.Equal(6, Marble.GetComponent<BalloonControls>().MaxHeight);
		// Height 6 set MaxHeight 6, so after 5 s of rising at 3 the marble rests at y=6 with no
		// vertical speed.
		Marble.rigidbody.velocity = new Vector3(0, 3, 0);
		Host.Run(5);
		Assert.Equal(6, Marble.transform.position.y, 3);
		Assert.Equal(0, Marble.rigidbody.velocity.y);
	}

	[Fact]
	public void APowerDownTurnsTheMarbleNormalAndARegeneratingPickupLeavesABeacon()
	{
		// The marble starts Mini and the power-down removes only Balloon, so touching it as Mini
		// changes nothing.
		Level(0, MarbleType.Mini);
		GameObject down = Obj("PowerDown", new Vector3(-3, 0, 0));
		Trigger<SphereCollider>(down);
		down.AddComponent<PowerDownScript>().RemovePowerUp = MarbleType.Balloon;
		GameObject tank = PowerUp(MarbleType.Balloon, new Vector3(3, 0, 0), -1, 5);
		MarblePowerUpScript pickup = tank.GetComponentInChildren<MarblePowerUpScript>();
		// Regenerate makes the taken pickup leave a beacon that records its type and height and
		// registers with the manager.
		pickup.Regenerate = true;
		pickup.Beacon = Host.Prefab("Beacon");
		pickup.Beacon.AddComponent<PowerUpBeacon>();
		Spawn();
		MoveMarble(new Vector3(-3, 0, 0));
		Assert.Equal(MarbleType.Mini, Marble.GetComponent<MarbleScript>().CurrentType);
		MoveMarble(new Vector3(3, 0, 0));
		Host.Frame(0.02f);
		PowerUpBeacon beacon = GameObject.Find("Beacon(Clone)").GetComponent<PowerUpBeacon>();
		Assert.Equal(MarbleType.Balloon, beacon.Type);
		Assert.Equal(5, beacon.BalloonHeight);
		Assert.Contains(beacon, Manager.RegenerablePowerUps.Cast<PowerUpBeacon>());
		// Now that the marble is Balloon, the same power-down turns it Normal.
		MoveMarble(new Vector3(-3, 0, 0));
		Host.Frame(0.02f);
		Assert.Equal(MarbleType.Normal, Marble.GetComponent<MarbleScript>().CurrentType);
	}
}

public class StarTests : SceneTest
{
	/// <summary>
	/// Same child-trigger layout as the other pickups. The root is named Star plus its number,
	/// which the test looks up after the pickup.
	/// </summary>
	static StarScript Star(int number, Vector3 position)
	{
		GameObject root = Obj("Star" + number, position);
		GameObject child = Obj("Pickup", Vector3.zero, root.transform);
		Trigger<SphereCollider>(child);
		StarScript star = child.AddComponent<StarScript>();
		star.StarNumber = number;
		return star;
	}

	[Fact]
	public void AStarIsSavedAtOnceAndCountsTowardsTheStarAchievementsAndACollectedStarIsRemoved()
	{
		// Stars 0 to 3 are preset, so star 0 is removed when the level spawns and star 4 makes
		// five.
		for (int i = 0; i < 4; i++) GameSettings.LoadedGame.Stars[i] = true;
		Level();
		StarScript collected = Star(0, new Vector3(-3, 0, 0));
		Star(4, new Vector3(3, 0, 0));
		Spawn();
		Assert.False(collected);
		MoveMarble(new Vector3(3, 0, 0));
		Assert.True(Saved().Stars[4]);
		// Five stars unlock IHaveSoManyStars but not APieceOfSky.
		Assert.True(Unlocked(AchievementsValues.IHaveSoManyStars));
		Assert.False(Unlocked(AchievementsValues.APieceOfSky));
		Assert.False(GameObject.Find("Star4"));

		// Presetting stars 5 to 8 makes star 9 the tenth, which unlocks StarCollector. One frame
		// runs before the marble touches it.
		for (int i = 5; i < 9; i++) GameSettings.LoadedGame.Stars[i] = true;
		Star(9, new Vector3(6, 0, 0));
		Host.Frame(0.02f);
		MoveMarble(new Vector3(6, 0, 0));
		Assert.True(Unlocked(AchievementsValues.StarCollector));
	}
}

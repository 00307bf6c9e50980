/*
 * Tests for level pieces: a regenerating mine, a warp with an axis restriction, timed helpers for
 * killing, texture scrolling, sound and screen sleep, and the store helper's product and receipt
 * lists. The mine and warp tests build a level through SceneTest.Level and drive the marble with
 * MoveMarble. The timed test runs Host frames on bare objects. The store test works on the
 * helper's shared Instance, so it sets the bought state back before it ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MineTests : SceneTest
{
	[Fact]
	public void AMineBlowsTheMarbleAfterItsFuseAndComesBackWithItsFuseAfterTheNextLoss()
	{
		Level();
		// The mine is a prefab whose beacon respawns that same prefab. The instance placed at x=5
		// gets the short fuse and regeneration.
		GameObject prefab = Host.Prefab("Mine");
		Trigger<SphereCollider>(prefab, 0.5f);
		MineScript mine = prefab.AddComponent<MineScript>();
		mine.Explosion = Host.Prefab("Boom");
		mine.Beacon = Host.Prefab("MineBeacon");
		mine.Beacon.AddComponent<ObjectBeacon>().RespawnObject = prefab;
		mine = ((GameObject)Object.Instantiate(prefab, new Vector3(5, 0, 0), Quaternion.identity)).GetComponent<MineScript>();
		mine.FuseSet = MineScript.MineSet.Short;
		mine.Regenerate = true;
		Spawn();
		// Marble radius 0.5 plus trigger radius 0.5 puts x=4.5 at the edge of reach. The short
		// fuse blows between 0.9 and 1.1 s, removing marble and mine and leaving the explosion.
		MoveMarble(new Vector3(4.5f, 0, 0));
		Host.Run(0.9f);
		Assert.True(Marble && mine);
		Host.Run(0.2f);
		Assert.False(Marble || mine);
		Assert.NotNull(GameObject.Find("Boom(Clone)"));
		ObjectBeacon beacon = GameObject.Find("MineBeacon(Clone)").GetComponent<ObjectBeacon>();
		Assert.Equal(MineScript.MineSet.Short, beacon.MineFuse);
		// After 2 s the beacon is registered with the manager as a regenerable obstacle.
		Host.Run(2);
		Assert.Contains(beacon, Manager.RegenerableObstacles.Cast<ObjectBeacon>());
		// Dropping the marble to y=-30 is the next loss. Within 0.2 s the beacon is gone and a
		// mine is back at x=5 with its fuse and regeneration.
		MoveMarble(new Vector3(0, -30, 0));
		Host.Run(0.2f);
		Assert.False(beacon);
		MineScript back = GameObject.Find("Mine(Clone)").GetComponent<MineScript>();
		Assert.True(back.transform.position == new Vector3(5, 0, 0));
		Assert.True(back.Regenerate && back.FuseSet == MineScript.MineSet.Short);
	}
}

public class LevelPieceTests : SceneTest
{
	[Fact]
	public void AWarpMovesTheMarbleStopsItAndResetsPowerUpsAndAnAxisRestrictionHoldsWhileInside()
	{
		Level();
		GameObject warp = Obj("Warp", new Vector3(5, 0, 0));
		Trigger<SphereCollider>(warp);
		WarpScript script = warp.AddComponent<WarpScript>();
		script.Destination = new Vector3(50, 3, 0);
		script.RemoveVelocity = script.ResetPowerUps = true;
		GameObject beacon = Obj("Beacon", new Vector3(-5, 0, 0));
		beacon.AddComponent<PowerUpBeacon>().Type = MarbleType.Normal;
		GameObject axis = Obj("Axis", new Vector3(0, 0, 5));
		Trigger<SphereCollider>(axis);
		// While the marble is inside, the restriction adds its flag to the marble's own
		// constraint.
		axis.AddComponent<RestrictAxisScript>().ApplyConstrains = RigidbodyConstraints.FreezePositionZ;
		Spawn();
		Marble.rigidbody.constraints = RigidbodyConstraints.FreezeRotationX;
		MoveMarble(new Vector3(0, 0, 5));
		Assert.Equal(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePositionZ, Marble.rigidbody.constraints);
		Marble.rigidbody.velocity = new Vector3(4, 0, 0);
		// Entering the warp clears all constraints, places the marble exactly at the destination
		// and zeroes its 4 m/s velocity. With ResetPowerUps it also removes the power-up beacon
		// within 0.2 s.
		MoveMarble(new Vector3(5, 0, 0));
		Assert.Equal(RigidbodyConstraints.None, Marble.rigidbody.constraints);
		Assert.True(Marble.transform.position == new Vector3(50, 3, 0));
		Assert.True(Marble.rigidbody.velocity == Vector3.zero);
		Host.Run(0.2f);
		Assert.False(beacon);
	}

	[Fact]
	public void TimedPiecesKillPlayScrollAndKeepTheScreenAwake()
	{
		GameObject spark = Obj("Spark", Vector3.zero);
		// TTL 1: the object is still there at 0.95 s and gone by 1.05 s.
		spark.AddComponent<KillScript>().TTL = 1;
		GameObject water = Obj("Water", Vector3.zero);
		water.AddComponent<Renderer>();
		OffsetUVScript uv = water.AddComponent<OffsetUVScript>();
		// At Framerate 20 the water offset is (0, 0.25) after 0.1 s.
		uv.Framerate = 20;
		GameObject loud = Obj("Loud", Vector3.zero);
		loud.AddComponent<AudioSource>().clip = Sound("Bird");
		loud.AddComponent<SFXPlayer>();
		NoSleepingScreenScript awake = Obj("Awake", Vector3.zero).AddComponent<NoSleepingScreenScript>();
		Host.Run(0.1f);
		Assert.Equal(new Vector2(0, 0.25f), water.renderer.material.GetTextureOffset("_MainTex"));
		Assert.True(loud.audio.isPlaying);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// EnableSleep hands the timeout back to the system setting.
		awake.EnableSleep();
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
		Host.Run(0.85f);
		Assert.True(spark);
		Host.Run(0.1f);
		Assert.False(spark);

		// With audio off, a new SFXPlayer does not start its clip.
		GameSettings.AudioEnabled = false;
		GameObject quiet = Obj("Quiet", Vector3.zero);
		quiet.AddComponent<AudioSource>();
		quiet.AddComponent<SFXPlayer>();
		Host.Frame(0.02f);
		Assert.False(quiet.audio.isPlaying);
	}

	[Fact]
	public void TheBuyHelperKeepsTheProductsListAndAsksTheStoreForReceipts()
	{
		OuyaBuyHelper helper = OuyaBuyHelper.Instance;
		// The second success replaces the product list rather than adding to it.
		helper.OuyaGetProductsOnSuccess(new List<OuyaSDK.Product> { new OuyaSDK.Product { identifier = "old" } });
		helper.OuyaGetProductsOnSuccess(new List<OuyaSDK.Product> { new OuyaSDK.Product { identifier = "unlock" } });
		Assert.Equal("unlock", helper.Products.Single().identifier);
		Assert.Empty(helper.Receipts);
		// Receipts follow the store's bought flag. The flag is cleared in finally because Instance
		// and the flag outlive this test.
		OuyaSDK.SetBought("unlock", true);
		try
		{
			Assert.Equal("unlock", helper.Receipts.Single().identifier);
		}
		finally
		{
			OuyaSDK.SetBought("unlock", false);
		}
		Assert.Empty(helper.Receipts);
	}
}

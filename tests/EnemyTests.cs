/*
 * Scene tests for two enemies: a drone that catches the marble in a bubble, carries it to a drop
 * point over a shredder and walks back, and a zeppelin that chases a balloon marble inside its
 * area and falls after an attack or on spikes. Each class builds its enemy in a setup method from
 * named objects, trigger colliders and timed animation clips, then advances simulated time with
 * Host.Frame, Run and RunUntil and asserts on state enums, positions and achievements. Drone()
 * must run before Spawn, while Zeppelin() calls Spawn itself.
 */
using UnityEngine;
using Xunit;

public class DroneTests : SceneTest
{
	DroneScript drone;
	GameObject dropPoint;

	/// <summary>
	/// The area box is centred at z 10 with depth 30, so it spans z -5 to 25 and x -20 to 20. The
	/// drone starts at (0,0,20) facing 180 degrees, the pose the return test expects it to settle
	/// back into. The shredder trigger of radius 3 hangs 2 units below the drop point.
	/// </summary>
	void Drone()
	{
		GameObject area = Obj("DroneArea", new Vector3(0, 0, 10));
		Trigger<BoxCollider>(area).size = new Vector3(40, 10, 30);
		dropPoint = Obj("DropPoint", new Vector3(15, 0, 20));
		Clip(dropPoint, "Shred", 2);
		GameObject shredder = Obj("Shredder", new Vector3(0, -2, 0), dropPoint.transform);
		Trigger<SphereCollider>(shredder, 3);
		shredder.AddComponent<BoxCollider>();
		shredder.AddComponent<DroneShredderScript>();
		GameObject g = Obj("Drone", new Vector3(0, 0, 20), null, "Drone");
		g.transform.eulerAngles = new Vector3(0, 180, 0);
		drone = g.AddComponent<DroneScript>();
		g.GetComponent<SphereCollider>().radius = 1;
		foreach (string clip in new[] { "StartWalk", "EndWalk", "StartLiftWalk", "EndLiftWalk", "Celebrate" }) Clip(g, clip, 0.5f);
		foreach (string clip in new[] { "Shoot", "Lift", "Drop", "Flinch" }) Clip(g, clip, 1);
		GameObject beam = Obj("BeamTrigger", Vector3.zero, g.transform);
		Trigger<SphereCollider>(beam, 5).enabled = false;
		beam.AddComponent<DroneBeamTriggerScript>();
		GameObject emitter = Obj("BeamEmitter", Vector3.zero, g.transform);
		Trigger<SphereCollider>(emitter, 8).enabled = false;
		emitter.AddComponent<ParticleSystem>();
		DroneBeamEmitterScript beamEmitter = emitter.AddComponent<DroneBeamEmitterScript>();
		beamEmitter.Delay = 0.2f;
		// The prefab is named Bubble, so its instance appears as Bubble(Clone), the name the carry
		// test searches for.
		beamEmitter.DroneBubble = Host.Prefab("Bubble");
		beamEmitter.DroneBubble.AddComponent<DroneBubbleScript>();
		Obj("MarblePoint", new Vector3(0, 1, 0), g.transform);
		Obj("DeathEmitter", Vector3.zero, g.transform).AddComponent<ParticleSystem>();
		drone.RotationFactor = 180;
		drone.AssignedArea = area.AddComponent<DroneAreaScript>();
		drone.DropPoint = dropPoint;
		drone.StartBeacon = Host.Prefab("DroneBeacon");
		Trigger<SphereCollider>(drone.StartBeacon, 1);
		drone.StartBeacon.AddComponent<DroneBeaconScript>();
	}

	[Fact]
	public void TheDroneCatchesCarriesAndDropsTheMarbleIntoTheShredderThenReturnsAndSettles()
	{
		// Spawning at z 2 puts the marble inside the area box; the test then expects the drone to
		// go from StartWalk to Shooting without any input.
		Level().SpawnPoint = new Vector3(0, 0, 2);
		Drone();
		Spawn();
		Assert.Equal(DroneState.StartWalk, drone.CurrentState);
		RunUntil(() => drone.CurrentState == DroneState.Shooting);
		RunUntil(() => GameObject.Find("Bubble(Clone)") != null, 1);
		// One frame after the bubble appears is enough for the marble to report it is inside one.
		Host.Frame(0.02f);
		Assert.True(Marble.GetComponent<MarbleScript>().DroneBubble());
		RunUntil(() => drone.Carrying);
		Assert.True(Vector3.Distance(Marble.transform.position, drone.transform.Find("MarblePoint").position) < 0.2f);
		RunUntil(() => drone.CurrentState == DroneState.Partying);
		Host.Frame(0.02f);
		Assert.False(GameObject.Find("Bubble(Clone)"));
		Assert.False(Marble.rigidbody.isKinematic);
		Assert.True(Vector3.Distance(Marble.transform.position, dropPoint.transform.position) < 0.2f);
		// x -50 is outside the area's x range of -20 to 20.
		Manager.SpawnPoint = new Vector3(-50, 0, 0);
		// (15,-2,20) is the shredder's position, 2 units below the drop point, so the marble lands
		// in its trigger.
		MoveMarble(new Vector3(15, -2, 20));
		Host.Frame(0.02f);
		Assert.Null(Marble);
		Assert.True(dropPoint.animation.isPlaying);
		RunUntil(() => drone.CurrentState == DroneState.Idle);
		// The drone must end within 2 units of its start point and facing 180 degrees to two
		// decimals, so it has also turned back.
		Assert.True(Vector3.Distance(drone.transform.position, new Vector3(0, 0, 20)) < 2);
		Assert.Equal(0, AngleOperations.DeltaAngle(180, drone.transform.eulerAngles.y), 2);
		Assert.False(Unlocked(AchievementsValues.OnSecondThought));
	}

	[Fact]
	public void BreakingFreeNearTheShredderMakesTheDroneFlinchAndAFallKillsIt()
	{
		Level().SpawnPoint = new Vector3(0, 0, 2);
		Drone();
		Spawn();
		RunUntil(() => drone.Carrying);
		// This press comes while the drone is far from the drop point, and the assertion after the
		// next wait shows it still carrying.
		Host.PressKey(KeyCode.Space);
		RunUntil(() => Vector3.Distance(drone.transform.position, dropPoint.transform.position) < 2.9f);
		Assert.True(drone.Carrying);
		// A press this close to the drop point frees the marble at once: the drone flinches, the
		// marble is no longer kinematic and OnSecondThought unlocks.
		Host.PressKey(KeyCode.Space);
		Host.Frame(0.02f);
		Assert.Equal(DroneState.Flinching, drone.CurrentState);
		Assert.False(drone.Carrying || Marble.rigidbody.isKinematic);
		Assert.True(Unlocked(AchievementsValues.OnSecondThought));
		// Flinch is a 1 second clip, so the state must change within 1.1 seconds; the drone then
		// catches the marble again.
		RunUntil(() => drone.CurrentState != DroneState.Flinching, 1.1f);
		RunUntil(() => drone.Carrying);
		// A downward speed of 6 is enough to switch the drone to Dying within one frame.
		drone.rigidbody.velocity = new Vector3(0, -6, 0);
		Host.Frame(0.02f);
		Assert.Equal(DroneState.Dying, drone.CurrentState);
		Assert.True(drone.transform.Find("DeathEmitter").particleSystem.isPlaying);
		Host.Run(0.6f);
		// Both the drone and its area are expected to be destroyed; Unity's object comparison
		// makes destroyed objects test as false.
		Assert.False(drone || drone.AssignedArea);
		Assert.False(Marble.rigidbody.isKinematic);
	}
}

public class ZeppelinTests : SceneTest
{
	static readonly Vector3 Home = new Vector3(0, 10, 30);
	ZeppelinScript zeppelin;

	void Zeppelin()
	{
		// The spawn at x 60 is outside the zeppelin area, which spans x -20 to 20, so the zeppelin
		// starts idle and bobbing.
		Level(0, MarbleType.Balloon).SpawnPoint = new Vector3(60, 10, 0);
		// The balloon height matches the zeppelin's y of 10, so the marble stays in its plane.
		Manager.BalloonHeight = 10;
		GameObject area = Obj("ZeppelinArea", new Vector3(0, 10, 15));
		Trigger<BoxCollider>(area).size = new Vector3(40, 20, 40);
		GameObject g = Obj("Zeppelin", Home);
		g.transform.eulerAngles = new Vector3(0, 180, 0);
		g.AddComponent<SphereCollider>().radius = 2;
		g.AddComponent<Rigidbody>();
		g.AddComponent<AudioSource>();
		Clip(g, "Deinflate", 1);
		Obj("joint1", new Vector3(0, 0, -2.8f), g.transform);
		GameObject trigger = Obj("ZeppelinTrigger", new Vector3(0, 0, 4), g.transform);
		Trigger<SphereCollider>(trigger, 1);
		trigger.AddComponent<ZeppelinTrigger>();
		zeppelin = g.AddComponent<ZeppelinScript>();
		zeppelin.AreaTrigger = area.AddComponent<ZeppelinAreaTrigger>();
		zeppelin.RotationFactor = 3;
		zeppelin.Speed = 5;
		zeppelin.AttackSpeed = 10;
		zeppelin.AttackTime = 0.5f;
		zeppelin.Explosion = Host.Prefab("Explosion");
		Spawn();
	}

	[Fact]
	public void TheZeppelinBobsAtHomeChasesABalloonGoesHomeWithoutItAndAnAttackEndsInItsFall()
	{
		Zeppelin();
		Assert.True(zeppelin.animation.IsPlaying("Bob"));
		MoveMarble(new Vector3(10, 10, 0));
		Assert.Equal(ZeppelinState.TurningLeft, zeppelin.CurrentState);
		Assert.False(zeppelin.animation.isPlaying);
		Host.Run(0.2f);
		// The expected heading is the angle of the horizontal offset from Home (0,30) to the
		// marble (10,0), that is x 10 and z -30.
		Assert.Equal(AngleOperations.RotationAngle(new Vector2(10, -30)), zeppelin.transform.eulerAngles.y, 1);
		Host.Run(1.5f);
		Assert.Equal(ZeppelinState.Moving, zeppelin.CurrentState);
		Assert.True(Vector3.Distance(zeppelin.transform.position, Home) > 4);
		// Leaving the area makes the zeppelin drop its target and fly back, reaching Home exactly
		// within 15 seconds.
		MoveMarble(new Vector3(60, 10, 0));
		Assert.Equal(ZeppelinFlag.Inactive, zeppelin.CurrentFlag);
		RunUntil(() => zeppelin.CurrentState == ZeppelinState.Idle, 15);
		Assert.True(zeppelin.transform.position == Home);
		Assert.True(zeppelin.animation.IsPlaying("Bob"));

		MoveMarble(new Vector3(0, 10, 10));
		Host.Run(0.5f);
		// Touching the trigger in front of the zeppelin starts the attack and its 1 second
		// Deinflate clip; after 1.1 seconds gravity is on and the fall ends in an explosion.
		MoveMarble(zeppelin.transform.Find("ZeppelinTrigger").position);
		Assert.Equal(ZeppelinState.Attacking, zeppelin.CurrentState);
		Assert.True(zeppelin.animation.IsPlaying("Deinflate"));
		Host.Run(1.1f);
		Assert.True(zeppelin.rigidbody.useGravity);
		Host.Run(1);
		Assert.False(zeppelin || zeppelin.AreaTrigger);
		Assert.NotNull(GameObject.Find("Explosion(Clone)"));
		Assert.False(Unlocked(AchievementsValues.CactusHugger));
	}

	[Fact]
	public void SpikesKillTheZeppelin()
	{
		Zeppelin();
		// The Spike-tagged cactus at z 28 lies within the zeppelin's sphere of radius 2 around
		// Home at z 30, so contact comes on the first frame.
		GameObject spike = Obj("Cactus", new Vector3(0, 10, 28), null, "Spike");
		spike.AddComponent<BoxCollider>();
		Host.Frame(0.02f);
		Assert.Equal(ZeppelinState.Dying, zeppelin.CurrentState);
		Host.Run(1);
		Assert.False(zeppelin);
		Assert.True(Unlocked(AchievementsValues.CactusHugger));
	}
}

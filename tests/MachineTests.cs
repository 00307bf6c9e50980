/*
 * Scene tests for level machinery: a cannon turret that locks on, tracks and fires, crusher panels
 * started in sequence by a controller, doors opened from either side or by a switch, and a lift
 * with a caller. Helpers build each machine from named objects, trigger colliders and animation
 * clips whose lengths set the timings the tests wait on. Distances and angles in the assertions
 * follow from the positions given to these helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CannonTests : SceneTest
{
	static readonly Vector3 Base = new Vector3(0, 0, 30);

	/// <summary>
	/// The turret at Base senses the marble within radius 10. The barrel is a child turned 90
	/// degrees locally and fires balls with a 5 second lifetime that explode with force 500 over
	/// radius 3 and leave a Puff.
	/// </summary>
	static GameObject Cannon(float yaw)
	{
		GameObject turret = Obj("Turret", Base);
		turret.transform.eulerAngles = new Vector3(0, yaw, 0);
		Trigger<SphereCollider>(turret, 10);
		Clip(turret, "Shoot", 0.5f);
		CannonTurretScript script = turret.AddComponent<CannonTurretScript>();
		script.Lock = Sound("Lock");
		script.Unlock = Sound("Unlock");
		GameObject barrel = Obj("J_Base", Vector3.zero, turret.transform);
		barrel.transform.localEulerAngles = new Vector3(0, 90, 0);
		Obj("CannonMuzzleB", Vector3.zero, barrel.transform).AddComponent<ParticleSystem>();
		Obj("FiringPointB", Vector3.zero, barrel.transform);
		CannonBarrelScript cannon = barrel.AddComponent<CannonBarrelScript>();
		cannon.MinForce = 5;
		cannon.CannonBall = Host.Prefab("Ball");
		cannon.CannonBall.AddComponent<SphereCollider>().radius = 0.2f;
		cannon.CannonBall.AddComponent<Rigidbody>();
		cannon.CannonBall.AddComponent<Renderer>();
		CannonBallScript ball = cannon.CannonBall.AddComponent<CannonBallScript>();
		ball.TTL = 5;
		ball.ExplosionForce = 500;
		ball.ExplosionRadius = 3;
		ball.Particles = Host.Prefab("Puff");
		return turret;
	}

	static float Yaw(GameObject g) { return g.transform.eulerAngles.y; }
	/// <summary>
	/// Gives the point at a distance from Base along a yaw, where 0 is +z and 90 is +x: At(90, 20)
	/// is (20, 0, 30), outside the trigger radius.
	/// </summary>
	static Vector3 At(float yaw, float distance) { return Base + new Vector3(Mathf.Sin(yaw * Mathf.Deg2Rad), 0, Mathf.Cos(yaw * Mathf.Deg2Rad)) * distance; }

	[Fact]
	public void TheTurretLocksOnFollowsAndReturnsAndTheBarrelFiresBallsWhoseBlastPushesTheMarble()
	{
		// The marble spawns at x 100, far from the turret, and the diamond gem sits 20 units from
		// that spawn.
		Level().SpawnPoint = new Vector3(100, 0, 0);
		Gem(CollectibleType.Diamond, 0, new Vector3(100, 0, 20));
		GameObject turret = Cannon(0);
		Spawn();
		MoveMarble(At(0, 5));
		Assert.Equal("Lock", Host.Played.Last().name);
		Assert.Equal(0, AngleOperations.DeltaAngle(0, Yaw(turret)), 3);
		// The turret must follow the marble to 40 degrees within one frame.
		MoveMarble(At(40, 5));
		Host.Frame(0.02f);
		Assert.Equal(40, Yaw(turret), 2);

		MoveMarble(At(0, 5));
		Host.Frame(0.02f);
		// No ball has appeared after about 1.9 seconds; by 2.5 seconds one is flying at 10 along
		// +z while the muzzle particles play.
		Host.Run(1.9f);
		Assert.Null(GameObject.Find("Ball(Clone)"));
		Host.Run(0.6f);
		GameObject ball = GameObject.Find("Ball(Clone)");
		Assert.True(ball.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, 10));
		Assert.True(turret.GetComponentInChildren<ParticleSystem>().isPlaying);
		// The ball explodes within half a second, leaving a Puff and pushing the marble along +z.
		Host.Run(0.5f);
		Assert.False(ball);
		Assert.NotNull(GameObject.Find("Puff(Clone)"));
		Assert.True(Marble.rigidbody.velocity.z > 1);
		MoveMarble(new Vector3(100, 0, 20));
		// Collecting the gem after the blast unlocks AFriendOfMine.
		Assert.True(Unlocked(AchievementsValues.AFriendOfMine));

		MoveMarble(At(0, 5));
		Marble.rigidbody.velocity = Vector3.zero;
		// A metal marble must stay at rest through another shot.
		Marble.GetComponent<MarbleScript>().CurrentType = MarbleType.Metal;
		Host.Run(2.5f);
		Assert.True(Marble.rigidbody.velocity == Vector3.zero);

		// At(90, 20) leaves the radius, so the turret plays Unlock and swings back: between 60 and
		// 80 degrees after 0.2 seconds and at 0 after 1 second.
		MoveMarble(At(90, 20));
		Assert.Equal("Unlock", Host.Played.Last().name);
		Host.Run(0.2f);
		Assert.InRange(Yaw(turret), 60, 80);
		Host.Run(0.8f);
		Assert.Equal(0, AngleOperations.DeltaAngle(0, Yaw(turret)), 3);
	}

	[Theory]
	[InlineData(350, 10, 0)]
	[InlineData(10, 330, 0)]
	[InlineData(100, 60, 90)]
	public void TheTurretTurnsTheShortWay(float facing, float target, float after)
	{
		Level().SpawnPoint = new Vector3(100, 0, 0);
		GameObject turret = Cannon(facing);
		Spawn();
		MoveMarble(At(target, 5));
		Host.Run(0.08f);
		Assert.InRange(AngleOperations.DeltaAngle(after, Yaw(turret)), 0, 2.5f);
		Host.Run(0.5f);
		Assert.Equal(0, AngleOperations.DeltaAngle(target, Yaw(turret)), 2);
	}
}

public class CrusherTests : SceneTest
{
	/// <summary>
	/// The panel is a child of an object with the given name, because the controller stores the
	/// parents. Clips: Idle 1, Release 0.5, Stay 0.5, Retreat 1 second.
	/// </summary>
	static CrusherPanelScript Panel(string name)
	{
		GameObject panel = Obj("Panel", Vector3.zero, Obj(name, Vector3.zero).transform);
		Clip(panel, "Idle", 1);
		Clip(panel, "Release", 0.5f);
		Clip(panel, "Stay", 0.5f);
		Clip(panel, "Retreat", 1);
		panel.AddComponent<AudioSource>();
		CrusherPanelScript script = panel.AddComponent<CrusherPanelScript>();
		script.SwingFX = Sound("Swing");
		script.HitFX = Sound("Hit");
		script.RetractFX = Sound("Retract");
		return script;
	}

	/// <summary>
	/// Reverse and SelfStart share one flag, so a reverse controller also starts without the
	/// marble.
	/// </summary>
	static CrusherController Controller(bool reverse, params CrusherPanelScript[] panels)
	{
		GameObject g = Obj("Crushers", new Vector3(0, 0, 10));
		Trigger<BoxCollider>(g);
		CrusherController controller = g.AddComponent<CrusherController>();
		controller.Crushers = panels.Select(p => p.transform.parent).ToArray();
		controller.ActivationDelta = 0.5f;
		controller.Reverse = reverse;
		controller.SelfStart = reverse;
		return controller;
	}

	[Fact]
	public void TheMarbleStartsTheSequenceAndEachPanelCyclesWithItsSounds()
	{
		Level();
		CrusherPanelScript first = Panel("A"), second = Panel("B");
		CrusherController controller = Controller(false, first, second);
		Spawn();
		// Panels start 0.5 seconds apart, and the controller is destroyed once both run. The first
		// panel then cycles Idle 1 s, Release with Swing, Stay with Hit, Retreat with Retract for
		// 1 s, and Idle again.
		MoveMarble(new Vector3(0, 0, 10));
		Host.Run(0.5f);
		Assert.True(first.animation.IsPlaying("Idle") && !second.animation.isPlaying);
		Host.Run(0.5f);
		Assert.True(second.animation.IsPlaying("Idle"));
		Assert.False(controller);
		Host.Run(0.5f);
		Assert.True(first.animation.IsPlaying("Release"));
		Assert.Same(first.SwingFX, first.audio.clip);
		Host.Run(0.5f);
		Assert.True(first.animation.IsPlaying("Stay"));
		Assert.Same(first.HitFX, first.audio.clip);
		Host.Run(0.5f);
		Assert.True(first.animation.IsPlaying("Retreat"));
		Assert.Same(first.RetractFX, first.audio.clip);
		Host.Run(1);
		Assert.True(first.animation.IsPlaying("Idle"));
		Host.Run(1);
		Assert.True(first.animation.IsPlaying("Release"));
	}

	[Fact]
	public void AReverseSequenceStartsByItselfAndRunsBackOnceAllPanelsAreIdle()
	{
		CrusherPanelScript first = Panel("A"), second = Panel("B"), half = Panel("A");
		// The first panel's other half is a separate panel that must be idle together with it.
		first.Side = second.Side = CrusherSide.Vertical;
		first.OtherHalf = half.gameObject;
		CrusherController controller = Controller(true, first, second);
		Host.Run(2.6f);
		Assert.True(first.animation.IsPlaying("Retreat"));
		Assert.Same(first.HitFX, first.audio.clip);
		// An object tagged Player entering the trigger leaves the self-started controller in
		// place.
		Obj("Marble", new Vector3(0, 0, 10), null, "Player").AddComponent<SphereCollider>();
		Host.Run(1.5f);
		Assert.True(controller);
		Assert.Same(first.RetractFX, first.audio.clip);
		Host.Run(1.5f);
		Assert.True(second.animation.IsPlaying("Release") && first.animation.IsPlaying("Idle") && half.animation.IsPlaying("Idle"));
		Host.Run(0.5f);
		Assert.True(first.animation.IsPlaying("Release"));
		// After 3.5 more seconds the first panel is releasing again while the second is idle.
		Host.Run(3.5f);
		Assert.True(first.animation.IsPlaying("Release") && second.animation.IsPlaying("Idle"));
	}
}

public class DoorTests : SceneTest
{
	DoorScript door;
	DoorTriggerScript lower, upper;

	void Door()
	{
		Transform frame = Obj("Door", new Vector3(0, 0, 10)).transform;
		GameObject leaf = Obj("Leaf", Vector3.zero, frame);
		// Both open clips last 2 seconds and carry the Close event that starts the matching close
		// clip.
		Clip(leaf, "OpenCW", 2, "Close");
		Clip(leaf, "OpenCCW", 2, "Close");
		Clip(leaf, "CloseCW", 1);
		Clip(leaf, "CloseCCW", 1);
		door = leaf.AddComponent<DoorScript>();
		// The door field must be set before these calls, since each trigger copies it. The frame
		// sits at z 10, so the lower trigger is at z 7 and the upper at z 13.
		lower = Trigger(frame, "LowerTrigger", -3, false);
		upper = Trigger(frame, "UpperTrigger", 3, true);
		lower.OtherTrigger = upper;
		upper.OtherTrigger = lower;
	}

	DoorTriggerScript Trigger(Transform frame, string name, float z, bool ccw)
	{
		GameObject g = Obj(name, new Vector3(0, 0, z), frame);
		Trigger<BoxCollider>(g);
		DoorTriggerScript trigger = g.AddComponent<DoorTriggerScript>();
		trigger.Door = door;
		trigger.CCW = ccw;
		return trigger;
	}

	[Fact]
	public void ATriggerOpensTheDoorItsWaySwitchesOffTheOtherAndTheClipEventClosesIt()
	{
		Level();
		Door();
		Spawn();
		MoveMarble(new Vector3(0, 0, 7));
		Assert.True(door.animation.IsPlaying("OpenCW"));
		// Opening from one side disables the other side's trigger until the close starts 2 seconds
		// later.
		Assert.False(upper.collider.enabled);
		MoveMarble(Vector3.zero);
		Host.Run(1.9f);
		Assert.True(door.animation.IsPlaying("OpenCW"));
		Host.Run(0.1f);
		Assert.True(door.animation.IsPlaying("CloseCW"));
		Assert.True(upper.collider.enabled);
		MoveMarble(new Vector3(0, 0, 13));
		Assert.True(door.animation.IsPlaying("OpenCCW"));
		Assert.False(lower.collider.enabled);
		Host.Run(1.1f);
		MoveMarble(new Vector3(0, 0, 7));
		Host.Run(1);
		Assert.True(door.animation.IsPlaying("CloseCCW"));
	}

	[Fact]
	public void ASwitchTakesOverTheTriggersAndOpensItsDoorsOnce()
	{
		Level();
		Door();
		GameObject g = Obj("Switch", new Vector3(10, 0, 0));
		Trigger<SphereCollider>(g);
		SwitchScript button = g.AddComponent<SwitchScript>();
		button.ActivatedObject = new[] { door };
		button.CCW = true;
		Spawn();
		// With a switch present both triggers start disabled, so the marble at z 7 opens nothing.
		Assert.False(lower.collider.enabled || upper.collider.enabled);
		MoveMarble(new Vector3(0, 0, 7));
		Assert.False(door.animation.isPlaying);
		MoveMarble(new Vector3(10, 0, 0));
		// The switch opens the door counter-clockwise and is then destroyed.
		Assert.True(door.animation.IsPlaying("OpenCCW"));
		Assert.False(button);
	}
}

public class LiftTests : SceneTest
{
	[Fact]
	public void TheLiftMovesWithItsStepsClipSettlesOnArrivalAndACallWithinThreeSecondsIsTheWrongFloor()
	{
		Level();
		GameObject lift = Obj("Lift", new Vector3(0, 0, 10));
		GameObject platform = Obj("Platform", new Vector3(0, 0.5f, 0), lift.transform);
		GameObject board = Obj("Trigger", new Vector3(0, 1, 0), lift.transform);
		Trigger<BoxCollider>(board);
		board.AddComponent<LiftTriggerScript>();
		Clip(lift, "LoopUp6", 1);
		Clip(lift, "LoopUp12", 2);
		Clip(lift, "LoopDown12", 3);
		LiftScript script = lift.AddComponent<LiftScript>();
		// Twelve steps select the 12-step clips: LoopUp12 lasts 2 seconds and LoopDown12 lasts 3.
		script.UpSteps = script.DownSteps = LiftSteps.Twelve;
		script.CurrentPosition = LiftPosition.Down;
		GameObject call = Obj("Caller", new Vector3(10, 0, 0));
		Trigger<SphereCollider>(call);
		LiftCallerScript caller = call.AddComponent<LiftCallerScript>();
		caller.Lift = script;
		caller.TriggerPosition = LiftPosition.Down;
		Spawn();
		MoveMarble(new Vector3(0, 1, 10));
		Assert.True(script.animation.IsPlaying("LoopUp12") && script.IsInTransit());
		// The platform is moved by hand to where the clip would leave it; on arrival the lift
		// absorbs the offset, y 0 + (12.53 - 0.5) = 12.03, and the platform goes back to 0.5.
		platform.transform.localPosition = new Vector3(0, 12.53f, 0);
		Host.Run(1.9f);
		Assert.True(script.IsInTransit());
		Host.Run(0.1f);
		Assert.Equal(LiftPosition.Up, script.CurrentPosition);
		Assert.True(lift.transform.position == new Vector3(0, 12.03f, 10));
		Assert.True(platform.transform.localPosition == new Vector3(0, 0.5f, 0));
		Assert.False(script.animation.isPlaying);
		// Calling the lift down right after it arrived up unlocks WrongFloor.
		MoveMarble(new Vector3(10, 0, 0));
		Assert.True(script.animation.IsPlaying("LoopDown12"));
		Assert.True(Unlocked(AchievementsValues.WrongFloor));
		platform.transform.localPosition = new Vector3(0, -11.4f, 0);
		Host.Run(3);
		Assert.Equal(LiftPosition.Down, script.CurrentPosition);
		Assert.True(lift.transform.position == new Vector3(0, 0, 10));
	}
}

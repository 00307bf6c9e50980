using System.Linq;
using UnityEngine;
using Xunit;

public class CannonTests : SceneTest
{
	static readonly Vector3 Base = new Vector3(0, 0, 30);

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
	static Vector3 At(float yaw, float distance) { return Base + new Vector3(Mathf.Sin(yaw * Mathf.Deg2Rad), 0, Mathf.Cos(yaw * Mathf.Deg2Rad)) * distance; }

	[Fact]
	public void TheTurretLocksOnFollowsAndReturnsAndTheBarrelFiresBallsWhoseBlastPushesTheMarble()
	{
		Level().SpawnPoint = new Vector3(100, 0, 0);
		Gem(CollectibleType.Diamond, 0, new Vector3(100, 0, 20));
		GameObject turret = Cannon(0);
		Spawn();
		MoveMarble(At(0, 5));
		Assert.Equal("Lock", Host.Played.Last().name);
		Assert.Equal(0, AngleOperations.DeltaAngle(0, Yaw(turret)), 3);
		MoveMarble(At(40, 5));
		Host.Frame(0.02f);
		Assert.Equal(40, Yaw(turret), 2);

		MoveMarble(At(0, 5));
		Host.Frame(0.02f);
		Host.Run(1.9f);
		Assert.Null(GameObject.Find("Ball(Clone)"));
		Host.Run(0.6f);
		GameObject ball = GameObject.Find("Ball(Clone)");
		Assert.True(ball.GetComponent<Rigidbody>().velocity == new Vector3(0, 0, 10));
		Assert.True(turret.GetComponentInChildren<ParticleSystem>().isPlaying);
		Host.Run(0.5f);
		Assert.False(ball);
		Assert.NotNull(GameObject.Find("Puff(Clone)"));
		Assert.True(Marble.rigidbody.velocity.z > 1);
		MoveMarble(new Vector3(100, 0, 20));
		Assert.True(Unlocked(AchievementsValues.AFriendOfMine));

		MoveMarble(At(0, 5));
		Marble.rigidbody.velocity = Vector3.zero;
		Marble.GetComponent<MarbleScript>().CurrentType = MarbleType.Metal;
		Host.Run(2.5f);
		Assert.True(Marble.rigidbody.velocity == Vector3.zero);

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

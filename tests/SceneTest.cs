/*
 * Base for scene tests: each instance resets Host and the static game settings, points persistent
 * data at a fresh temporary folder and seeds Random with 7, so runs repeat. Helpers build objects,
 * triggers, clips, sounds and textures, and assemble a full level with marble prefabs for every
 * type. Spawn then runs the level's start, and MoveMarble teleports the Player-tagged object and
 * runs one frame. Saved and Unlocked reload from disk, and Dispose resets Host again and deletes
 * the folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's runs are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, a new data folder and a new game, and builds what a level
/// scene holds on the engine stand-in.
/// </summary>
public abstract class SceneTest : IDisposable
{
	/// <summary>
	/// A new GUID for each test instance keeps save files apart between tests.
	/// </summary>
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "marble-tests", Guid.NewGuid().ToString("N"));
	protected LevelManager Manager;
	protected GameObject Goal;

	protected SceneTest()
	{
		Host.Reset();
		Host.SetPersistentDataPath(DataPath);
		// Static settings outlive a test, so every one the tests touch is put back here.
		GameSettings.LoadedGame = null;
		GameSettings.Achievements = null;
		GameSettings.AudioEnabled = true;
		GameSettings.ForceHelps = false;
		GameSettings.CurrentLevelNumber = 0;
		// Without this, the previous test's player would still be the static instance.
		MusicPlayer.musicPlayer = null;
		UnityEngine.Random.seed = 7;
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}

	protected static GameObject Obj(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		// Passing false keeps local values, so the position set below is relative to the parent,
		// or to the world when the parent is null.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	protected static T Trigger<T>(GameObject g, float radius = 1) where T : Collider
	{
		T c = g.AddComponent<T>();
		c.isTrigger = true;
		SphereCollider sphere = c as SphereCollider;
		// Only sphere colliders take the radius; a BoxCollider keeps its default size.
		if (sphere != null) sphere.radius = radius;
		return c;
	}

	protected static AnimationClip Clip(GameObject g, string name, float length, string eventName = null)
	{
		AnimationClip clip = new AnimationClip { length = length };
		// The event fires at the clip's end time.
		if (eventName != null) clip.AddEvent(new AnimationEvent { time = length, functionName = eventName });
		(g.animation ?? g.AddComponent<Animation>()).AddClip(clip, name);
		return clip;
	}

	protected static AudioClip Sound(string name) { return new AudioClip { name = name }; }
	protected static Texture2D Image(int width, int height) { return new Texture2D(width, height); }
	/// <summary>
	/// A new manager reads the file, so this sees only achievements already written to disk.
	/// </summary>
	protected static bool Unlocked(AchievementsValues.Achievement a) { return new AchievementsManager().LoadAchievements().AchievementsUnlocked[a.Number]; }
	protected static SaveFile Saved() { return new SaveManager().LoadGame(); }
	protected static GameObject Marble { get { return GameObject.FindWithTag("Player"); } }
	protected static bool Drew(string text) { return Host.Drawn.Any(d => d.text == text); }

	protected static void RunUntil(Func<bool> done, float seconds = 30)
	{
		// Steps 0.02 s frames until done or the time limit, then fails if done never became true.
		for (float t = 0; t < seconds && !done(); t += 0.02f) Host.Frame(0.02f);
		Assert.True(done());
	}

	protected static void MoveMarble(Vector3 to)
	{
		Marble.transform.position = to;
		Host.Frame(0.02f);
	}

	protected static GameObject MarblePrefab(MarbleType type)
	{
		GameObject g = Host.Prefab(type + "Marble");
		g.tag = "Player";
		g.AddComponent<SphereCollider>().radius = 0.5f;
		g.AddComponent<Rigidbody>();
		g.AddComponent<MarbleScript>().CurrentType = type;
		// Metal and Balloon marbles carry their extra scripts; the power-up tests read
		// BalloonControls.MaxHeight.
		if (type == MarbleType.Metal) g.AddComponent<MetalMarbleScript>();
		if (type == MarbleType.Balloon) g.AddComponent<BalloonControls>();
		return g;
	}

	protected static MusicPlayer Music()
	{
		GameObject g = new GameObject("Music");
		g.AddComponent<AudioSource>().volume = 0.3f;
		MusicPlayer music = g.AddComponent<MusicPlayer>();
		music.Menu = Sound("Menu");
		music.Credits = Sound("Credits");
		music.Backyard = new[] { Sound("Backyard0"), Sound("Backyard1") };
		music.Desert = new[] { Sound("Desert0"), Sound("Desert1") };
		music.Mountain = new[] { Sound("Mountain0"), Sound("Mountain1") };
		return music;
	}

	/// <summary>A level scene: the manager and its marbles, the camera, the pause menu, the music and the goal at (20, 0, 0).</summary>
	protected LevelManager Level(int number = 0, MarbleType start = MarbleType.Normal, int tries = 3, bool collectAll = false)
	{
		Manager = Obj("Manager", Vector3.zero, null, "Manager").AddComponent<LevelManager>();
		Manager.LevelNumber = number;
		Manager.LevelCode = "W1L" + number;
		Manager.NumberOfTries = tries;
		Manager.StartType = start;
		Manager.BalloonHeight = 4;
		Manager.CollectAll = collectAll;
		Manager.ReadyTexture = Image(400, 200);
		Manager.GogoTexture = Image(200, 200);
		// Every type has its own prefab, so power-ups can swap the marble to any of them.
		Manager.Marble = MarblePrefab(MarbleType.Normal);
		Manager.CrystalMarble = MarblePrefab(MarbleType.Crystal);
		Manager.MetalMarble = MarblePrefab(MarbleType.Metal);
		Manager.MiniMarble = MarblePrefab(MarbleType.Mini);
		Manager.BalloonMarble = MarblePrefab(MarbleType.Balloon);
		GameObject camera = Obj("Camera", Vector3.zero, null, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollowScript>();
		Obj("PauseMenu", Vector3.zero).AddComponent<PauseScript>();
		Music();
		// A collect-all level gets no goal, so finishing it takes every gem.
		if (!collectAll)
		{
			Goal = Obj("Goal", new Vector3(20, 0, 0), null, "LevelGoal");
			Trigger<BoxCollider>(Goal);
			Goal.AddComponent<GoalScript>();
		}
		return Manager;
	}

	/// <summary>Runs the level's start until the marble has spawned.</summary>
	protected static void Spawn() { Host.Run(2.1f); }

	/// <summary>A gem as the levels hold it: the script and its trigger on a child of the gem's root.</summary>
	protected static CollectibleScript Gem(CollectibleType type, int number, Vector3 position)
	{
		GameObject root = Obj("Gem", position);
		GameObject child = Obj("Pickup", Vector3.zero, root.transform);
		Trigger<SphereCollider>(child);
		CollectibleScript gem = child.AddComponent<CollectibleScript>();
		gem.Gem = type;
		gem.GemNumber = number;
		gem.Emitter = Host.Prefab("Sparkles");
		gem.Pickup = Sound("Pickup");
		return gem;
	}
}

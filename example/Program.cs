// The start: does the host's part for one level, as the engine does when it loads a level scene,
// then rolls the marble through two gems, a star and the goal and prints what came back.
// Usage: dotnet run --project example [save folder]
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string folder = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "example-save");
		Host.Reset();
		Host.SetPersistentDataPath(folder);
		Host.SetScreen(1280, 720);
		Console.WriteLine((File.Exists(Path.Combine(folder, "player.sav")) ? "Starting from the saved game in " : "A new game in ") + folder);
		bool starBefore = GameSettings.LoadedGame.Stars[0];

		BuildLevel();
		Host.Run(2.1f);
		GameObject marble = GameObject.FindWithTag("Player");
		Console.WriteLine("The marble spawned at " + marble.transform.position);
		// The player rolls the marble along the track: through a gem, the star, a gem and the goal.
		marble.rigidbody.velocity = new Vector3(5, 0, 0);
		for (int frame = 0; frame < 500 && Host.LoadedLevel == null; frame++)
		{
			Host.Frame(0.02f);
		}

		SaveFile save = new SaveManager().LoadGame();
		Console.WriteLine("Diamonds 0 and 1 in the save: " + save.Diamonds[0] + ", " + save.Diamonds[1]);
		Console.WriteLine("Star 0 in the save: " + save.Stars[0] + (starBefore ? " (collected before, so removed at the level's start)" : ""));
		foreach (string unlocked in Host.Log)
		{
			Console.WriteLine("Achievement unlocked: " + unlocked);
		}
		Console.WriteLine("Mission 0 cleared: " + save.ClearedMissions[0] + "; mission 1 open: " + save.OpenMissions[1]);
		Console.WriteLine("Level loaded: " + Host.LoadedLevel);
	}

	/// <summary>
	/// What the level scene holds: the manager and its marbles, the camera, the pause menu, the
	/// music, two gems, a star and the goal along the x axis.
	/// </summary>
	static void BuildLevel()
	{
		GameObject manager = new GameObject("Manager") { tag = "Manager" };
		LevelManager level = manager.AddComponent<LevelManager>();
		level.LevelName = "Backyard";
		level.LevelCode = "W1L0";
		level.NextLevelCode = "W1L1";
		level.NumberOfTries = 3;
		level.ReadyTexture = new Texture2D(400, 200);
		level.GogoTexture = new Texture2D(200, 200);
		level.Marble = MarblePrefab(MarbleType.Normal);
		level.CrystalMarble = MarblePrefab(MarbleType.Crystal);
		level.MetalMarble = MarblePrefab(MarbleType.Metal);
		level.MiniMarble = MarblePrefab(MarbleType.Mini);
		level.BalloonMarble = MarblePrefab(MarbleType.Balloon);

		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollowScript>();
		new GameObject("PauseMenu").AddComponent<PauseScript>();
		GameObject music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = new AudioClip { name = "Menu" };
		music.AddComponent<MusicPlayer>();

		Pickup<CollectibleScript>("Diamond", 5).GemNumber = 0;
		Pickup<StarScript>("Star", 10).StarNumber = 0;
		Pickup<CollectibleScript>("Diamond", 15).GemNumber = 1;
		GameObject goal = new GameObject("Goal") { tag = "LevelGoal" };
		goal.transform.position = new Vector3(20, 0, 0);
		goal.AddComponent<BoxCollider>().isTrigger = true;
		goal.AddComponent<GoalScript>();
	}

	static GameObject MarblePrefab(MarbleType type)
	{
		GameObject marble = Host.Prefab(type + " Marble");
		marble.tag = "Player";
		marble.AddComponent<SphereCollider>();
		marble.AddComponent<Rigidbody>();
		marble.AddComponent<MarbleScript>().CurrentType = type;
		if (type == MarbleType.Metal) marble.AddComponent<MetalMarbleScript>();
		if (type == MarbleType.Balloon) marble.AddComponent<BalloonControls>();
		return marble;
	}

	/// <summary>A gem or a star: its script and trigger on a child of the pickup's root.</summary>
	static T Pickup<T>(string name, float x) where T : MonoBehaviour
	{
		GameObject root = new GameObject(name);
		root.transform.position = new Vector3(x, 0, 0);
		GameObject child = new GameObject(name + " Pickup");
		child.transform.SetParent(root.transform, false);
		child.AddComponent<SphereCollider>().isTrigger = true;
		T script = child.AddComponent<T>();
		CollectibleScript gem = script as CollectibleScript;
		if (gem != null) gem.Emitter = Host.Prefab("Sparkles");
		return script;
	}
}

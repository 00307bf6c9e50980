using UnityEngine;

/// <summary>
/// Settings and progress shared by every scene. The save and the achievements are read from their
/// files the first time they are used.
/// </summary>
public static class GameSettings
{
	public static bool AudioEnabled = true;

	public static string CurrentLevelName;
	public static string CurrentLevelCode;
	public static int CurrentLevelNumber;
	public static string NextLevelCode;
	public static bool MissionCleared;
	public static int CurrentWorld;

	public static string LevelToLoad;
	public static bool ForceHelps;
	public static HelpsEnum Helps;

	public static Texture2D ScreenShot;

	private static SaveFile loadedGame;
	private static AchievementsFile achievements;

	public static SaveFile LoadedGame
	{
		get
		{
			if(loadedGame == null)
			{
				loadedGame = new SaveManager().LoadGame();
			}
			return loadedGame;
		}
		set
		{
			loadedGame = value;
		}
	}

	public static AchievementsFile Achievements
	{
		get
		{
			if(achievements == null)
			{
				achievements = new AchievementsManager().LoadAchievements();
			}
			return achievements;
		}
		set
		{
			achievements = value;
		}
	}

	/// <summary>
	/// Writes the loaded game to the save file.
	/// </summary>
	public static void SaveGame()
	{
		new SaveManager().SaveGame(LoadedGame);
	}
}

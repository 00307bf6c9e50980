using UnityEngine;

public static class AchievementsHelper
{
	/// <summary>
	/// Marks the achievement's slot unlocked with its id, writes the achievements file and shows
	/// the achievement's text.
	/// </summary>
	public static void UnlockAchievement(int number, string id, string info)
	{
		GameSettings.Achievements.AchievementsUnlocked[number] = true;
		GameSettings.Achievements.UnlockedID[number] = id;
		new AchievementsManager().SaveAchievements(GameSettings.Achievements);
		Debug.Log(info);
	}
}

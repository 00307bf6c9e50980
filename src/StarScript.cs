/*
 * Handles one collectible star, indexed by StarNumber in the loaded save. A star already collected
 * removes its parent object on Start. A player touch plays a sound, marks the star, checks the
 * star-count achievements, saves, and removes the parent.
 */
using UnityEngine;

public class StarScript : MonoBehaviour 
{
	public int StarNumber;
	public AudioClip Collect;
	public bool test = true;

	void Start () 
	{
		if(GameSettings.LoadedGame.Stars[StarNumber])
		{
			Destroy(transform.parent.gameObject);
		}
	}

	void OnTriggerEnter(Collider other) 
	{
	    if (other.tag == "Player") 
	    {	    	
	    	if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(Collect, Vector3.zero);
			}
	    	
	    	// Marking comes before the achievement check so the new star is counted, and before
	    	// SaveGame so the save includes it.
	    	GameSettings.LoadedGame.Stars[StarNumber] = true;
			CheckForAchievements();
	    	GameSettings.SaveGame();
	    	Destroy(transform.parent.gameObject);
	    }
	}
	
	private void CheckForAchievements()
	{
		int stars = 0;
		
		// Counts every collected star in the save; the checks below match exact totals of 1, 5 and
		// 10, at the pickup that reaches each total.
		for(int i = 0; i<GameSettings.LoadedGame.Stars.Length; i++)
		{
			if(GameSettings.LoadedGame.Stars[i])
			{
				stars++;
			}
		}
		
		//A Piece of Sky
		if(stars == 1 && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.APieceOfSky.Number])
		{
			AchievementsHelper.UnlockAchievement(
				AchievementsValues.APieceOfSky.Number, 
				AchievementsValues.APieceOfSky.ID, 
				AchievementsValues.APieceOfSky.Info);
		}
		
		//I Have So Many Stars
		if(stars == 5 && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.IHaveSoManyStars.Number])
		{
			AchievementsHelper.UnlockAchievement(
				AchievementsValues.IHaveSoManyStars.Number, 
				AchievementsValues.IHaveSoManyStars.ID, 
				AchievementsValues.IHaveSoManyStars.Info);
		}
		
		//Star Collector
		if(stars == 10 && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.StarCollector.Number])
		{
			AchievementsHelper.UnlockAchievement(
				AchievementsValues.StarCollector.Number, 
				AchievementsValues.StarCollector.ID, 
				AchievementsValues.StarCollector.Info);
		}

	}
}

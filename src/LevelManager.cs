/*
 * Runs one level: publishes its identity to GameSettings, shows a ready marquee, spawns the
 * player's marble after two seconds, and swaps or respawns it as the marble scripts report
 * power-ups, falls and deaths. Collectibles register through AddCollectible and report pickup
 * through RemoveCollectible. The level clears when a goal reports in or, with CollectAll, when
 * every registered collectible is picked up. Gems are marked in the loaded save at pickup and
 * taken back if the level ends or is left uncleared. Achievement checks, the tries counter and the
 * move to the results or purchase scene all run from here.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour {
	
	//these are being assigned through the inspector	
	public string LevelName;
	public string LevelCode;
	public int LevelNumber;
	public string NextLevelCode;
	/// <summary>
	/// Respawns left: -1 means unlimited, a positive value counts down on each respawn, and 0 sends
	/// the player to results on the next loss.
	/// </summary>
	public int NumberOfTries;
	public Vector3 SpawnPoint;
	
	public MarbleType StartType;
	/// <summary>
	/// When true, respawns use StartType; when false, they reuse the type the marble had when it
	/// was lost.
	/// </summary>
	public bool RespawnAsStartType = true;
	/// <summary>
	/// Height given to a balloon at respawn; MarbleDestroyed overwrites it with the height a lost
	/// balloon reported.
	/// </summary>
	public float BalloonHeight;
	
	public AudioClip SpawnMarbleFX;
	public AudioClip SpawnMiniFX;
	public AudioClip SpawnCrystalFX;
	public AudioClip SpawnMetalFX;
	public AudioClip SpawnBalloonFX;
	
	public Texture2D ReadyTexture;
	public Texture2D GogoTexture;
	
	/// <summary>
	/// When true, the level clears once the collectible counter returns to zero; when false, a
	/// LevelGoal object ends it instead.
	/// </summary>
	public bool CollectAll;
	private int collectibles = 0;
	public GameObject Marble;
	public GameObject CrystalMarble;
	public GameObject BalloonMarble;
	public GameObject MetalMarble;
	public GameObject MiniMarble;
	
	/// <summary>
	/// The live marble, read by PowerUpAcquired, OutOfWorld and MarbleDestroyed, so those must not
	/// run before the first spawn two seconds after Start.
	/// </summary>
	private GameObject currentMarble;
	private MarbleType currentType;
	
	/// <summary>
	/// Metal power-up time left and revert type, read back from a lost metal marble so its respawn
	/// resumes them; starts at -1, the duration InitialSpawn passes.
	/// </summary>
	private float remainingDuration = -1;
	private MarbleType formerMetalType;
	
	private GameObject marquee;
	private GameObject levelGoal;
	
	/// <summary>
	/// Collectible numbers in registration order; AddCollectible returns the index that
	/// RemoveCollectible later uses here.
	/// </summary>
	private ArrayList localDiamonds = new ArrayList();
	private ArrayList localSapphires = new ArrayList();
	private ArrayList localRubies = new ArrayList();
	
	/// <summary>
	/// Nothing in this class adds to these lists; every beacon in them gets QueueRespawn when the
	/// marble is lost.
	/// </summary>
	public ArrayList RegenerablePowerUps = new ArrayList();
	public ArrayList RegenerableObstacles = new ArrayList();
	
	private bool aFriendOfMine = false;
	/// <summary>
	/// Set once a gem-set achievement unlocks in this level; changes how clearing is timed and how
	/// ResetCollectibles undoes pickups.
	/// </summary>
	private bool iHasAchievement = false;
	
	private float unlockTime = 0;
	
	// Use this for initialization
	void Start () {
		// MissionCleared starts false here and only ClearLevel sets it.
		GameSettings.CurrentLevelName = this.LevelName;
		GameSettings.CurrentLevelCode = this.LevelCode;
		GameSettings.CurrentLevelNumber = this.LevelNumber;
		GameSettings.NextLevelCode = this.NextLevelCode;
		GameSettings.MissionCleared = false;
		CreateReady();
		this.Invoke("InitialSpawn", 2);
		if(!CollectAll)
		{
			// Without CollectAll, an object tagged LevelGoal must exist; it gets this manager so
			// it can report the finish.
			levelGoal = GameObject.FindGameObjectWithTag("LevelGoal");
			levelGoal.GetComponent<GoalScript>().SetManager(this);
		}
	}

	
	/// <summary>
	/// Replaces the marble with the power-up type at the same position and velocity. Balloons go
	/// through SpawnBalloonMarble; other types pass powerUp true, so SpawnGroundMarbles uses the
	/// power-up rather than StartType.
	/// </summary>
	public void PowerUpAcquired(MarbleType powerUp, float duration, MarbleType revertTo, float balloonHeight)
	{
		Vector3 origin = currentMarble.transform.position;
		Vector3 vel = currentMarble.rigidbody.velocity;
		Destroy (currentMarble);
		if(powerUp == MarbleType.Balloon)
		{
			SpawnBalloonMarble(origin, vel, false, balloonHeight);
		}
		else
		{
			SpawnGroundMarbles(powerUp, origin, vel, duration, revertTo, false, false, true );	
		}
	}
	
	public void OutOfWorld(MarbleType current)
	{
		foreach(PowerUpBeacon beacon in RegenerablePowerUps)
		{
			beacon.QueueRespawn();	
		}
		foreach(ObjectBeacon beacon in RegenerableObstacles)
		{
			beacon.QueueRespawn();	
		}
		// Subtracting the two seconds before InitialSpawn, this fires when the fall comes within
		// 10 seconds of the first spawn: a fall at 11.5 s after load counts, one at 12.5 s does
		// not.
		if(Time.timeSinceLevelLoad - 2 <= 10 && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.TheJitters.Number])
		{
			AchievementsHelper.UnlockAchievement(AchievementsValues.TheJitters.Number, AchievementsValues.TheJitters.ID, AchievementsValues.TheJitters.Info);		
		}
		Camera.main.GetComponent<CameraFollowScript>().DetachCamera();
		Destroy(currentMarble);
		currentType = current;
		// Unity defers Destroy to the end of the frame, so the metal marble's time and revert type
		// can still be read here for ReSpawn.
		if(currentType == MarbleType.Metal)
		{
			currentMarble.GetComponent<MetalMarbleScript>().GetParameters(out remainingDuration, out formerMetalType);	
		}
		Invoke("ReSpawn", 2.0f);	
	}
	
	/// <summary>
	/// Same respawn path as OutOfWorld without the achievement or camera detach; a lost balloon's
	/// height becomes the next balloon's height.
	/// </summary>
	public void MarbleDestroyed(MarbleType current, float balloonheight)
	{
		foreach(PowerUpBeacon beacon in RegenerablePowerUps)
		{
			beacon.QueueRespawn();	
		}
		foreach(ObjectBeacon beacon in RegenerableObstacles)
		{
			beacon.QueueRespawn();	
		}	
		if(current.Equals(MarbleType.Balloon)){
			this.BalloonHeight = balloonheight;
		}
		currentType = current;
		if(currentType == MarbleType.Metal)
		{
			currentMarble.GetComponent<MetalMarbleScript>().GetParameters(out remainingDuration, out formerMetalType);
		}
		Invoke("ReSpawn", 2.0f);	
	}
	
	
	private void InitialSpawn()
	{
        marquee.guiTexture.texture = GogoTexture;
        marquee.guiTexture.pixelInset = ScreenUtil.CenterImageXDisplaceY(GogoTexture, 0.44444445f, 0.5f);
		InvokeRepeating("MarqueeAlpha", 0.05f, 0.05f);
		if(StartType == MarbleType.Balloon)
		{
			SpawnBalloonMarble(SpawnPoint, Vector3.zero, true, BalloonHeight);	
		}
		else
		{
			// With respawn and powerUp false, SpawnGroundMarbles uses StartType; -1 and Normal are
			// the metal duration and revert type.
			SpawnGroundMarbles(StartType, SpawnPoint, Vector3.zero, -1, MarbleType.Normal, true, false, false );	
		}
	}
	
	/// <summary>
	/// With NumberOfTries 3, three losses each respawn and count down to 0, and the fourth loss
	/// goes to results; -1 never counts down. Other negative values match neither branch, so
	/// nothing happens.
	/// </summary>
	private void ReSpawn()
	{
		if(NumberOfTries > 0 || NumberOfTries == -1)
		{		
			// A balloon start always respawns as a balloon; otherwise only when RespawnAsStartType
			// is off and the lost marble was a balloon.
			if(StartType == MarbleType.Balloon || (!RespawnAsStartType && currentType == MarbleType.Balloon))
			{
				SpawnBalloonMarble(SpawnPoint, Vector3.zero, true, BalloonHeight);	
			}
			else
			{
				SpawnGroundMarbles(currentType, SpawnPoint, Vector3.zero, remainingDuration, formerMetalType, true, true, false );
			}
			if(NumberOfTries > 0)
				NumberOfTries--;	
		}
		else if (NumberOfTries == 0)
		{
			//no more resets for you
			if(!GameSettings.LoadedGame.ClearedMissions[LevelNumber])
			{
				// On a final loss in a never-cleared level, this attempt's gems are taken back
				// before results.
				ResetCollectibles();
			}
			GoToResults();	
		}		
	}
	
	/// <summary>
	/// Type chosen: StartType on a first spawn, StartType or the given type on a respawn per
	/// RespawnAsStartType, and always the given type for a power-up. Balloon is not in the switch;
	/// callers send balloons to SpawnBalloonMarble.
	/// </summary>
	private void SpawnGroundMarbles( MarbleType type, Vector3 position, Vector3 velocity, float duration, MarbleType revertTo, bool resetCamera, bool respawn, bool powerUp )
	{
		GameObject marble = null;
		MarbleType _type;
		if(!respawn)
		{
			_type = StartType;
		}
		else
		{
			if(RespawnAsStartType)
			{
				_type = StartType;
			}
			else
			{
				_type = type;	
			}
		}
		if(powerUp)
		{
			_type = type;	
		}
		switch(_type)
		{
		case MarbleType.Normal:
			PlayFX(this.SpawnMarbleFX);
			marble = Instantiate(Marble, position, Quaternion.identity) as GameObject;
			break;
		case MarbleType.Crystal:
			PlayFX(this.SpawnCrystalFX);
			marble = Instantiate(CrystalMarble, position , Quaternion.identity) as GameObject;
			break;
		case MarbleType.Metal:
			PlayFX(this.SpawnMetalFX);
			marble = Instantiate(MetalMarble, position , Quaternion.identity) as GameObject;
			marble.GetComponent<MetalMarbleScript>().SetParameters(duration, revertTo);	
			break;
		case MarbleType.Mini:
			PlayFX(this.SpawnMiniFX);
			marble = Instantiate(MiniMarble, position , Quaternion.identity) as GameObject;
			break;
		}
		// The new marble keeps the given velocity, becomes currentMarble and gets this manager for
		// its reports; the camera resets only when asked.
		marble.rigidbody.velocity = velocity;
		currentMarble = marble;
		marble.GetComponent<MarbleScript>().SetManager(this);
		Camera.main.GetComponent<CameraFollowScript>().SetFollowed(marble.transform, resetCamera);
	}
	
	
	private void SpawnBalloonMarble( Vector3 position, Vector3 velocity, bool resetCamera, float height )
	{
		PlayFX(this.SpawnBalloonFX);
		GameObject marble = Instantiate(BalloonMarble, position , Quaternion.identity) as GameObject;
		marble.rigidbody.velocity = velocity;
		currentMarble = marble;
		marble.GetComponent<MarbleScript>().SetManager(this);
		marble.GetComponent<BalloonControls>().MaxHeight = height;
		Camera.main.GetComponent<CameraFollowScript>().SetFollowed(marble.transform, resetCamera);
	}

	/// <summary>
	/// Cancelling the pending ResetFriend first makes each call restart the full three-second
	/// window.
	/// </summary>
	public void AFriendOfMine()
	{
		aFriendOfMine = true;
		CancelInvoke("ResetFriend");
		Invoke("ResetFriend", 3);
	}
	
	void ResetFriend()
	{
		aFriendOfMine = false;
	}
	
	/// <summary>
	/// Zero x and y scale makes the GUITexture draw at its pixelInset size.
	/// </summary>
	private void CreateReady()
	{
		marquee = new GameObject("ReadyTexture");
		marquee.AddComponent("GUITexture");
		marquee.transform.localScale = new Vector3(0,0,1);
		marquee.transform.position = new Vector3(0,0,1);
		marquee.guiTexture.texture = ReadyTexture;
        marquee.guiTexture.pixelInset = ScreenUtil.CenterImageXDisplaceY(ReadyTexture, 0.44444445f, 0.5f);
	}
	

	
	/// <summary>
	/// Lowers alpha by 0.05 every 0.05 seconds; from alpha 1 that is 20 ticks, about one second,
	/// before the marquee is destroyed.
	/// </summary>
	private void MarqueeAlpha()
	{
		this.marquee.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, this.marquee.guiTexture.color.a - 0.05f);
		if(this.marquee.guiTexture.color.a <= 0)
		{
			this.CancelInvoke("MarqueeAlpha");
			Destroy(marquee);
		}
	}
	
	/// <summary>
	/// Counts a registering collectible and stores its number in its type's list. The returned
	/// index, e.g. 2 for the third ruby, is what RemoveCollectible must get back.
	/// </summary>
	public int AddCollectible(CollectibleType type, int collectibleNumber)
	{
		this.collectibles++;
		int position = 0;
		switch(type)
		{
		case CollectibleType.Diamond:
			localDiamonds.Add(collectibleNumber);
			position = localDiamonds.Count - 1;
			break;
		case CollectibleType.Sapphire:
			localSapphires.Add(collectibleNumber);
			position = localSapphires.Count - 1;
			break;
		case CollectibleType.Ruby:
			localRubies.Add(collectibleNumber);
			position = localRubies.Count - 1;
			break;	
		}
		return position;
	}
	
	/// <summary>
	/// On pickup: marks the collectible in the save by its stored number, checks gem-set and friend
	/// achievements, then clears a CollectAll level once the count hits zero.
	/// </summary>
	public void RemoveCollectible(CollectibleType type, int thePosition)
	{
        this.collectibles--;
        switch (type)
        {
        case CollectibleType.Diamond:
            GameSettings.LoadedGame.Diamonds[(int)localDiamonds[thePosition]] = true;
            break;
        case CollectibleType.Sapphire:
            GameSettings.LoadedGame.Sapphires[(int)localSapphires[thePosition]] = true;
            break;
        case CollectibleType.Ruby:
            GameSettings.LoadedGame.Rubies[(int)localRubies[thePosition]] = true;
            break;
        }
        CheckCollectibleCompletions(type);
		
		if(aFriendOfMine && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.AFriendOfMine.Number])
		{
			AchievementsHelper.UnlockAchievement(AchievementsValues.AFriendOfMine.Number, AchievementsValues.AFriendOfMine.ID, AchievementsValues.AFriendOfMine.Info);
		}
		
		// If a gem-set achievement unlocked in this same frame, the clear waits three seconds in
		// DelayResults; otherwise it happens at once.
		if(this.collectibles == 0 && this.CollectAll)
		{
			if(!iHasAchievement)
			{
				ClearLevel();	
			}
			else if(iHasAchievement && unlockTime != Time.time)
			{
				ClearLevel();
			}
			else
			{
				StartCoroutine("DelayResults");	  
			}
		}
	}

    private IEnumerator DelayResults()
    {
        yield return new WaitForSeconds(3);
        ClearLevel();
    }
    #region collectibles cumulation verification
		
	/// <summary>
	/// Resets the current collectibles.
	/// </summary>
	void ResetCollectibles()
	{
		// Without an achievement this level, each gem marked in this attempt is set back to false.
		// After one, the unlock already called SaveGame, so LoadedGame is replaced by
		// SaveManager.LoadGame's result instead.
		if(!iHasAchievement)
		{
			
			
			foreach(int item in localDiamonds)
			{
				GameSettings.LoadedGame.Diamonds[item] = false;	
			}
			foreach(int item in localSapphires)
			{
				GameSettings.LoadedGame.Sapphires[item] = false;
			}
			foreach(int item in localRubies)
			{
				GameSettings.LoadedGame.Rubies[item] = false;
			}
		}
		else
		{
			SaveManager sm = new SaveManager();
			GameSettings.LoadedGame = sm.LoadGame();
		}
	}
	
	public void LeavingScene()
	{
		if(!GameSettings.LoadedGame.ClearedMissions[LevelNumber])
		{
			ResetCollectibles();
		}	
	}
	/// <summary>
	/// Checks the collectible completions.
	/// </summary>
	void CheckCollectibleCompletions(CollectibleType gemType)
	{
		// A set counts as cleared only if every entry is true; the loop stops at the first false,
		// and an empty array leaves the flag false.
		bool diamondsCleared = false;
		bool sapphiresCleared = false;
		bool rubiesCleared = false;
		
		switch(gemType)
		{
		case CollectibleType.Diamond:
			for (int i = 0; i < GameSettings.LoadedGame.Diamonds.Length; i++)
			{
				if(GameSettings.LoadedGame.Diamonds[i])
				{
					diamondsCleared = true;
				}
				else
				{
					diamondsCleared = false;
					break;	
				}
			}
			if(diamondsCleared && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.ILoveDiamonds.Number])
			{
				UnlockDiamondAchievement();
			}
			break;
		case CollectibleType.Sapphire:
			for (int i = 0; i < GameSettings.LoadedGame.Sapphires.Length; i++)
			{
				if(GameSettings.LoadedGame.Sapphires[i])
				{
					sapphiresCleared = true;
				}
				else
				{
					sapphiresCleared = false;
					break;	
				}
			}
			if(sapphiresCleared && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.AsBlueAsTheOcean.Number])
			{
				UnlockSapphireAchievement();
			}
			break;
		case CollectibleType.Ruby:
			for (int i = 0; i < GameSettings.LoadedGame.Rubies.Length; i++)
			{
				if(GameSettings.LoadedGame.Rubies[i])
				{
					rubiesCleared = true;
				}
				else
				{
					rubiesCleared = false;
					break;	
				}
			}
			if(rubiesCleared && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.RedIsMyFavoriteColor.Number])
			{
				UnlockRubyAchievement();
			}
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Unlocks the diamond achievement.
	/// </summary>
	void UnlockDiamondAchievement()
	{
		// These flags delay a same-frame clear and make ResetCollectibles reload the save instead
		// of unmarking gems.
		iHasAchievement = true;
		unlockTime = Time.time;
		
		GameSettings.SaveGame();
		AchievementsHelper.UnlockAchievement(AchievementsValues.ILoveDiamonds.Number, AchievementsValues.ILoveDiamonds.ID, AchievementsValues.ILoveDiamonds.Info);	
	}
	
	void UnlockSapphireAchievement()
	{
		iHasAchievement = true;
		unlockTime = Time.time;
		GameSettings.SaveGame();
		AchievementsHelper.UnlockAchievement(AchievementsValues.AsBlueAsTheOcean.Number, AchievementsValues.AsBlueAsTheOcean.ID, AchievementsValues.AsBlueAsTheOcean.Info);	
	}
	
	void UnlockRubyAchievement()
	{
		iHasAchievement = true;
		unlockTime = Time.time;
		GameSettings.SaveGame();
		AchievementsHelper.UnlockAchievement(AchievementsValues.RedIsMyFavoriteColor.Number, AchievementsValues.RedIsMyFavoriteColor.ID, AchievementsValues.RedIsMyFavoriteColor.Info);	
	}
	
	
	/// <summary>
	/// Clears the level.
	/// </summary>
	public void ClearLevel()
	{
		GameSettings.LoadedGame.ClearedMissions[this.LevelNumber] = true;
		
		// Level 59 opens no next mission.
		if(this.LevelNumber != 59)
		{
			GameSettings.LoadedGame.OpenMissions[LevelNumber+1] = true;
		}
		
		GameSettings.LoadedGame.CheckForNewWorlds(LevelNumber);
		GameSettings.SaveGame();
		GameSettings.MissionCleared = true;
		GoToResults();
	}
	
	/// <summary>
	/// Gos to results.
	/// </summary>
	void GoToResults()
	{
		// A cleared level 11 without a purchase goes to the purchase scene instead of results;
		// after a first-time achievement unlock the scene change waits three seconds in
		// DelayPurchase.
		if(LevelNumber == 11 && !GameSettings.LoadedGame.Buyed && GameSettings.MissionCleared)
		{//if purchase is not done
			if(!GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.ItsNiceToPlayOutside.Number])
			{
				AchievementsHelper.UnlockAchievement(AchievementsValues.ItsNiceToPlayOutside.Number, AchievementsValues.ItsNiceToPlayOutside.ID, AchievementsValues.ItsNiceToPlayOutside.Info);
				StartCoroutine("DelayPurchase");
			}
			else
			{
				MusicPlayer.musicPlayer.ChangeMenuTrack("Menu", true);
				Application.LoadLevel("CompleteGameIncludes");
			}
		}
		else
		{
			GameObject.Find("PauseMenu").GetComponent<PauseScript>().RemovePauseButton();
			StartCoroutine("Screenshot");
            Application.LoadLevel("results");
		}
	}

    private IEnumerator DelayPurchase()
    {
        yield return new WaitForSeconds(3);

        MusicPlayer.musicPlayer.ChangeMenuTrack("Menu", true);
        Application.LoadLevel("CompleteGameIncludes");
    }
	
	/// <summary>
	/// Screenshot saving.
	/// </summary>
	IEnumerator Screenshot()
	{
		// Waits until the frame is fully rendered, then copies the whole screen into
		// GameSettings.ScreenShot.
		yield return new WaitForEndOfFrame();
		Texture2D screenShot = new Texture2D(Screen.width, Screen.height);
		screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenShot.Apply();
		GameSettings.ScreenShot = screenShot;
	}

    /// <summary>
    /// Requeues power-up beacons only; obstacle beacons are left alone.
    /// </summary>
    public void ResetPowerUps()
    {
        foreach (PowerUpBeacon powerup in RegenerablePowerUps)
        {
            powerup.QueueRespawn();
        }
    }

    void PlayFX(AudioClip fx)
    {
        if(GameSettings.AudioEnabled)
        {
            AudioSource.PlayClipAtPoint(fx, Vector3.zero);
        }
    }

}

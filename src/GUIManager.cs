/*
 * Handles selection of five worlds. Each handler plays a click sound when
 * GameSettings.AudioEnabled is set. World 0 is always entered, while worlds 1 to 4 are entered
 * only when their GameSettings.LoadedGame.OpenWorlds flag is true. Entering stores the world index
 * in GameSettings.CurrentWorld before loading the "LevelSelect" scene.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour 
{
	public AudioClip SelectClick;
	
	public AudioClip DisabledClick;
	
	public void Execute01()
	{
		if(GameSettings.AudioEnabled)
		{
			AudioSource.PlayClipAtPoint(SelectClick, Vector3.zero);
		}
		// Unlike the other handlers, world 0 is not checked against OpenWorlds.
		GameSettings.CurrentWorld = 0;
		
		Application.LoadLevel("LevelSelect");
	}
	
	public void Execute02()
	{
		// OpenWorlds needs at least five entries for these handlers to index it.
		if(GameSettings.LoadedGame.OpenWorlds[1])
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(SelectClick, Vector3.zero);
			}
			GameSettings.CurrentWorld = 1;
			
			Application.LoadLevel("LevelSelect");
		}
		else
		{
			// For a locked world, only the disabled sound plays. CurrentWorld and the scene are
			// left unchanged.
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(DisabledClick, Vector3.zero);
			}
		}
	}
	
	public void Execute03()
	{
		if(GameSettings.LoadedGame.OpenWorlds[2])
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(SelectClick, Vector3.zero);
			}
			GameSettings.CurrentWorld = 2;
			
			Application.LoadLevel("LevelSelect");
		}
		else
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(DisabledClick, Vector3.zero);
			}
		}
	}
	
	public void Execute04()
	{
		if(GameSettings.LoadedGame.OpenWorlds[3])
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(SelectClick, Vector3.zero);
			}
			GameSettings.CurrentWorld = 3;
			
			Application.LoadLevel("LevelSelect");
		}
		else
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(DisabledClick, Vector3.zero);
			}
		}
	}
	
	public void Execute05()
	{
		if(GameSettings.LoadedGame.OpenWorlds[4])
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(SelectClick, Vector3.zero);
			}
			GameSettings.CurrentWorld = 4;
			
			Application.LoadLevel("LevelSelect");
		}
		else
		{
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(DisabledClick, Vector3.zero);
			}
		}
	}
}

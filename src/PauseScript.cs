using UnityEngine;

/// <summary>
/// On the object named "PauseMenu": a pause button that pauses and resumes the game and its music,
/// and a quit button while paused.
/// </summary>
public class PauseScript : MonoBehaviour
{
	public Rect PauseButton = new Rect(10, 10, 120, 50);
	public Rect QuitButton = new Rect(10, 70, 120, 50);

	private bool paused = false;
	private bool showPauseButton = true;

	void OnGUI()
	{
		if(showPauseButton && GUI.Button(PauseButton, paused ? "Resume" : "Pause"))
		{
			paused = !paused;
			Time.timeScale = paused ? 0 : 1;
			MusicPlayer.musicPlayer.PauseMusic();
		}
		else if(paused && GUI.Button(QuitButton, "Quit"))
		{
			GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelManager>().LeavingScene();
			paused = false;
			Time.timeScale = 1;
			Application.LoadLevel("MainMenu");
		}
	}

	public void RemovePauseButton()
	{
		showPauseButton = false;
	}
}

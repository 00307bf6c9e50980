using UnityEngine;

public class SFXPlayer : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Plays the source's clip once at start, only when audio is enabled.
		if(GameSettings.AudioEnabled)
		{
			this.audio.Play();
		}
	}
}

/*
 * Keeps one ambient zone active at a time. On Start it hands itself to every BGMArea and, when
 * ChangeLights is set, leaves only the starting zone's light rig on. Afterwards ChangeAmbient
 * swaps the lights and asks the shared MusicPlayer for that zone's track. CurrentAmbient is
 * updated last, so asking again for the same zone does nothing.
 */
using UnityEngine;

public class BGMSwitch : MonoBehaviour
{
	public BGMType CurrentAmbient;
	public BGMArea[] Areas;

	public bool ChangeLights;
	public GameObject GreenLight;
	public GameObject IceLight;
	public GameObject DesertLight;

	/// <summary>
	/// MusicPlayer.ChangePlayTrack reads the world digit at index 1 of these names, so "W2L0"
	/// selects world '2' and a random Desert clip.
	/// </summary>
	private string grassMusic = "W1L0";
	private string sandMusic = "W2L0";
	private string iceMusic = "W3L0";
	
	void Start () 
	{
		for(int i = 0; i < Areas.Length; i++)
		{
			Areas[i].SetController(this);
		}
		
		if(ChangeLights)
		{
			// Only the starting ambient's rig is left on.
			switch(CurrentAmbient)
			{
				case BGMType.Grass:
					SwitchLights(BGMType.Grass);
					break;
				
				case BGMType.Ice:
					SwitchLights(BGMType.Ice);
					break;
				
				case BGMType.Sand:
					SwitchLights(BGMType.Sand);
					break;
			}
		}
	}

	public void ChangeAmbient(BGMType newAmbient)
	{
		// Skips both lights and music when the zone is unchanged, so re-entering the same area
		// does not restart the track.
		if(!CurrentAmbient.Equals(newAmbient))
		{
			if(ChangeLights)
			{
				SwitchLights(newAmbient);
			}

			switch(newAmbient)
			{
				case BGMType.Grass:
					MusicPlayer.musicPlayer.ChangePlayTrack(grassMusic, false);
					break;
				
				case BGMType.Sand:
					MusicPlayer.musicPlayer.ChangePlayTrack(sandMusic, false);
					break;
				
				case BGMType.Ice:
					MusicPlayer.musicPlayer.ChangePlayTrack(iceMusic, false);
					break;
			}
			
			CurrentAmbient = newAmbient;
		}
	}

	/// <summary>
	/// Exactly one of the three rigs ends up active; a value outside these three cases leaves every
	/// rig as it was.
	/// </summary>
	private void SwitchLights(BGMType next)
	{
		switch(next)
		{
			case BGMType.Grass:
				ToggleLights(BGMType.Grass, true);
				ToggleLights(BGMType.Ice, false);
				ToggleLights(BGMType.Sand, false);
				break;
				
			case BGMType.Ice:
				ToggleLights(BGMType.Grass, false);
				ToggleLights(BGMType.Ice, true);
				ToggleLights(BGMType.Sand, false);
				break;
				
			case BGMType.Sand:
				ToggleLights(BGMType.Grass, false);
				ToggleLights(BGMType.Ice, false);
				ToggleLights(BGMType.Sand, true);
				break;
		}
	}

	/// <summary>
	/// Sets the rig root and its first two children, so each light object needs at least two child
	/// transforms or GetChild throws.
	/// </summary>
	private void ToggleLights(BGMType light, bool pos)
	{
		if(light == BGMType.Grass)
		{
			GreenLight.active = pos;
			GreenLight.transform.GetChild(0).gameObject.active = pos;
			GreenLight.transform.GetChild(1).gameObject.active = pos;
		}
		else if(light == BGMType.Ice)
		{
			IceLight.active = pos;
			IceLight.transform.GetChild(0).gameObject.active = pos;
			IceLight.transform.GetChild(1).gameObject.active = pos;
		}
		else if(light == BGMType.Sand)
		{
			DesertLight.active = pos;
			DesertLight.transform.GetChild(0).gameObject.active = pos;
			DesertLight.transform.GetChild(1).gameObject.active = pos;
		}
	}
}

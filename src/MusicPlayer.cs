/*
 * Plays background music through one persistent AudioSource shared via the static musicPlayer.
 * Callers name a menu track or a mission code, and the chosen clip goes into nextTrack. It is then
 * either swapped in at once or, when fading, picked up by Update. Update runs only during a fade
 * and disables itself after starting the new clip. With audio off the clip is still assigned, but
 * nothing plays.
 */
using UnityEngine;


public class MusicPlayer : MonoBehaviour 
{
	private const float MusicVolume = 0.3f;

	public AudioClip Menu;
	public AudioClip Credits;
	public AudioClip[] Backyard;
	public AudioClip[] Desert;
	public AudioClip[] Mountain;

	private AudioClip nextTrack;

	private float volume = MusicVolume;
	public static MusicPlayer musicPlayer;

	void Awake () 
	{
		// A second copy, such as one in a reloaded scene, destroys itself so only the first
		// instance survives across loads.
		if(musicPlayer != null && musicPlayer != this)
		{
			Destroy(this.gameObject);
			return;
		}
		
		musicPlayer = this;
		DontDestroyOnLoad(this.gameObject);
		
		// Update is only the fade step, so it stays off until a fade is requested.
		this.enabled = false;
		
		if(GameSettings.AudioEnabled)
		{
			this.audio.Play();
		}
	}
	
	void Update () 
	{
		// Fades at 0.5 per second: from the 0.3 default, volume reaches 0.1 after about 0.4
		// seconds, then the clip is swapped and the volume restored.
		if(volume > 0.1)
		{
			volume -= 0.5f * Time.deltaTime;
			this.audio.volume = volume;
		}
		else
		{
			this.audio.clip = nextTrack;
			this.audio.volume = MusicVolume;
			this.audio.Play();
			nextTrack = null;
			
			this.enabled = false;
		}
	}
	
	public void PauseMusic()
	{
		if(GameSettings.AudioEnabled)
		{
			if(this.audio.isPlaying)
			{
				this.audio.Pause();
			}
			else
			{
				this.audio.Play();
			}
		}
	}
	
	public void ChangeMenuTrack(string track, bool fade)
	{
		// Any other name leaves nextTrack unchanged.
		if(track.Equals("Credits"))
		{
			nextTrack = Credits;	
		}
		
		else if(track.Equals("Menu"))
		{
			nextTrack = Menu;
		}
		
		if(GameSettings.AudioEnabled)
		{
			if(fade)
			{
				this.enabled = true;
				// Starting from the current volume keeps the fade continuous instead of jumping.
				volume = this.audio.volume;
			}
			else
			{
				this.audio.Stop();
				this.audio.clip = nextTrack;
				this.audio.Play();
			}
		}
		else
		{
			this.audio.clip = nextTrack;
			nextTrack = null;
		}
		
	}
	
	public void ChangePlayTrack(string mission, bool fade)
	{
		float r = UnityEngine.Random.value;
		
		int random = -1;
		// Picks index 0 or 1 with equal odds, so each clip array needs at least two entries.
		if(r < 0.5f)
		{
			random = 0;
		}
		else
		{
			random = 1;
		}

		// Codes are read by position: "W4L10" gives world '4' and, being five characters, level
		// "10"; a four-character code like "W1L0" gives level "0".
		char world = mission[1];
		
		string level;
		if(mission.Length == 4)
		{
			level = string.Empty + mission[3];
		}
		else
		{
			level = string.Empty + mission[3] + mission[4];
		}
	
		// Worlds 1 to 3 map straight to one clip set; worlds 4 and 5 choose a set by level; any
		// other world digit leaves nextTrack unchanged.
		switch(world)
		{
			case '1':
				nextTrack = Backyard[random];
				break;
			
			case '2':
				nextTrack = Desert[random];
				break;
			
			case '3':
				nextTrack = Mountain[random];
				break;
			
			case '4':
				nextTrack = FrontierTrack(level, random);
				break;
				
			case '5':
				nextTrack = CanyonTrack(level, random);
				break;
		}

		if(GameSettings.AudioEnabled)
		{
			if(fade)
			{
				this.enabled = true;
				volume = this.audio.volume;
			}
			else
			{
				this.audio.Stop();
				this.audio.clip = nextTrack;
				this.audio.Play();
			}
		}
		else
		{
			this.audio.clip = nextTrack;
			nextTrack = null;
		}
	}

	private AudioClip FrontierTrack(string level, int random)
	{
		// Levels not listed here return null.
		AudioClip next = null;

		switch(level)
				{
					case "0":
					case "4":
					case "5":
					case "7":
					case "10":
					case "11":
						next = Backyard[random];
						break;
					
					case "1":
					case "3":
					case "6":
						next = Mountain[random];
						break;
					
					case "2":
					case "8":
					case "9":
						next = Desert[random];
						break;
				}
		return next;
	}
	
	private AudioClip CanyonTrack(string level, int random)
	{
		AudioClip next = null;

		switch(level)
				{
					case "2":
					case "3":			
					case "11":
						next = Backyard[random];
						break;
					
					case "0":
					case "1":
					case "4":
					case "5":
					case "6":
					case "9":
					case "10":
						next = Mountain[random];
						break;
					
					case "7":
					case "8":
						next = Desert[random];
						break;
				}
		return next;
	}
}

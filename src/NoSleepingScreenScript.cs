using UnityEngine;

/// <summary>
/// Keeps the device screen from dimming while this object is in the scene.
/// </summary>
public class NoSleepingScreenScript : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		DisableSleep();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void EnableSleep()
	{
		// Returns control to the operating system's sleep timeout.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	public void DisableSleep()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
}

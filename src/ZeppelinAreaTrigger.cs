/*
 * Tells a ZeppelinScript, assigned through SetZeppelin, when the player enters this area as a
 * balloon and when the player leaves it.
 */
using UnityEngine;

public class ZeppelinAreaTrigger : MonoBehaviour 
{

	public AudioClip ActivateFX;
	
	private ZeppelinScript Zeppelin;

	void Start () 
	{
		this.enabled = false;
	}

	public void SetZeppelin(ZeppelinScript zeppelin)
	{
		Zeppelin = zeppelin;
	}
	
	void OnTriggerEnter(Collider other) 
	{
	    // Entry needs a zeppelin to be set and the marble in Balloon form; exit reports for any
	    // player regardless of form.
	    if (other.tag == "Player" && other.GetComponent<MarbleScript>().CurrentType == MarbleType.Balloon 
				&& Zeppelin) 
	    {
	    	if(GameSettings.AudioEnabled)
	    	{
	    		AudioSource.PlayClipAtPoint(ActivateFX, Vector3.zero);
	    	}
	    	
	    	Zeppelin.BalloonInRange(other.transform);
	    }
	}
	
	void OnTriggerExit(Collider other) 
	{
		if (other.tag == "Player") 
	    {
	    	Zeppelin.BalloonOutOfRange();
	    }
	}
}

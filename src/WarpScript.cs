/*
 * Teleports the player to a fixed world position, optionally zeroing velocity and resetting
 * power-ups first.
 */
using UnityEngine;

public class WarpScript : MonoBehaviour 
{
	public Vector3 Destination;
	public bool RemoveVelocity;
	public bool ResetPowerUps;
	public AudioClip WarpSFX;

	void Start () 
	{
		this.enabled = false;
	}
		
	void OnTriggerEnter(Collider other) 
	{
	    if (other.tag == "Player") 
	    {
	    	if(RemoveVelocity)
	    	{
	    		// Clearing velocity before moving means the marble arrives at rest instead of
	    		// keeping its momentum.
	    		other.rigidbody.velocity = Vector3.zero;
	    	}
	    	
	    	if(ResetPowerUps)
	    	{
	    		GameObject.FindWithTag("Manager").GetComponent<LevelManager>().ResetPowerUps();
	    	}
	    	
	    	other.transform.position = Destination;
	    	
			if(GameSettings.AudioEnabled)
			{
				AudioSource.PlayClipAtPoint(WarpSFX, Vector3.zero);
			}
	    }
	}
}

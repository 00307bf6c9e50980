/*
 * Strips the player's power-up on contact. A marble already in Normal form is ignored. Otherwise
 * RemoveAll resets any form, while RemovePowerUp resets only that one form; both use the same
 * LevelManager call and an optional sound.
 */
using UnityEngine;

public class PowerDownScript : MonoBehaviour 
{
	public AudioClip SFX;
	public bool RemoveAll;
	public MarbleType RemovePowerUp;

	void Start () 
	{
		this.enabled = false;
	}
	
	void OnTriggerEnter(Collider other) 
	{
	    // GetComponent runs on any collider tagged Player, so each one needs a MarbleScript.
	    if (other.tag == "Player" && other.GetComponent<MarbleScript>().CurrentType != MarbleType.Normal ) 
	    {
			if(RemoveAll)
			{
	    		GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelManager>().PowerUpAcquired(MarbleType.Normal, -1, MarbleType.Normal, 0);

				if(GameSettings.AudioEnabled)
				{
					AudioSource.PlayClipAtPoint(SFX, Vector3.zero);
				}
			}
			else if(other.GetComponent<MarbleScript>().CurrentType == RemovePowerUp)
	    	{
	    		GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelManager>().PowerUpAcquired(MarbleType.Normal, -1, MarbleType.Normal, 0);
				
				if(GameSettings.AudioEnabled)
				{
					AudioSource.PlayClipAtPoint(SFX, Vector3.zero);
				}
	    	}
	    }
	}
}

/*
 * Moves the parent lift, with a sound, when the player enters while the lift is still; the marble
 * must leave before triggering again.
 */
using UnityEngine;

public class LiftTriggerScript : MonoBehaviour {
    public AudioClip MoveSFX;
	/// <summary>
	/// Blocks repeated moves while the marble stays inside.
	/// </summary>
	private bool marbleInTrigger = false;
	private LiftScript liftScript;
	// Use this for initialization
	void Start () {
		this.liftScript = (this.transform.parent).GetComponent<LiftScript>();
		this.enabled = false;
	}

    void OnTriggerEnter(Collider other)
    {
		if( (other.tag == "Player" )
			&& (!this.marbleInTrigger)
			&& (!this.liftScript.IsInTransit()))
		{
            if(GameSettings.AudioEnabled)
            {
                AudioSource.PlayClipAtPoint(MoveSFX, Vector3.zero);
            }
			this.marbleInTrigger = true;
            this.liftScript.MoveLift();
		}
    }
	
		
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			this.marbleInTrigger = false ;
		}
	}
}

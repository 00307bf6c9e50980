/*
 * Calls the lift when the player enters this trigger, unless the lift is already here or moving.
 */
using UnityEngine;

public class LiftCallerScript : MonoBehaviour {

	public LiftScript Lift;
	public LiftPosition TriggerPosition;

	// Use this for initialization
	void Start () {
		this.enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
    {
		if( (other.tag == "Player")
            && (TriggerPosition != Lift.CurrentPosition) 
			&& (!Lift.IsInTransit()) )
        {
	        Lift.MoveLift();
        }
    }
}

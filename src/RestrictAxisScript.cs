/*
 * Locks extra rigidbody axes on a player while inside the trigger volume.
 */
using UnityEngine;

public class RestrictAxisScript : MonoBehaviour 
{
	public RigidbodyConstraints ApplyConstrains;

	void OnTriggerEnter(Collider other) 
	{
	    if (other.tag == "Player") 
	    {
	    	other.rigidbody.constraints = other.rigidbody.constraints | ApplyConstrains;
	    }   
	}

	void OnTriggerExit(Collider other) 
	{
	    if (other.tag == "Player") 
	    {
			// Leaving clears every constraint, including any the player had before entering.
			other.rigidbody.constraints = RigidbodyConstraints.None;
	    }   
	}
}

/*
 * Destroys its own game object TTL seconds after the component starts.
 */
using UnityEngine;

public class KillScript : MonoBehaviour {

	public float TTL = 2;
	
	// Use this for initialization
	void Start () {
		this.Invoke("Kill", TTL);
	}
	
	void Kill()
	{
		if(this.gameObject)
		{
			Destroy (this.gameObject);	
		}	
	}
}

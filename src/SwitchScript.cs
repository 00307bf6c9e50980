/*
 * Acts as a one-shot switch. On Start it calls DisableSwitches on each linked door, and the first
 * player to touch it opens all of them in the CCW direction and destroys the switch.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour 
{
	public DoorScript[] ActivatedObject;
	public bool CCW;

	void Start () 
	{
		for(int i = 0; i < ActivatedObject.Length; i++)
		{
			ActivatedObject[i].DisableSwitches();
		}
	}
	
	void OnTriggerEnter(Collider other) 
	{
	    if (other.tag == "Player") 
	    {
			for(int i = 0; i < ActivatedObject.Length; i++)
			{
				ActivatedObject[i].Open(CCW);
			}
			
			Destroy(this.gameObject);
	    }
	}
}

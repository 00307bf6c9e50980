/*
 * A trigger on one side of a door: on player entry it turns off the opposite trigger for one
 * second and opens the door in its own direction.
 */
using UnityEngine;

public class DoorTriggerScript : MonoBehaviour {
	public DoorScript	Door;
	public DoorTriggerScript OtherTrigger;
	public	bool		CCW;
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player") {
			//disable other
			OtherTrigger.Disable();
			//call door to open
			Door.Open(CCW);
		}
	}
	
	public void Disable() {
		collider.enabled = false;
		Invoke("Restore", 1.0f);
	}
	
	void Restore() {
		collider.enabled = true;	
	}
}

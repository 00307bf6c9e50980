/*
 * Marks the drone's start point: it stores its position and tells a tagged Drone when the drone
 * enters or leaves this trigger.
 */
using UnityEngine;

public class DroneBeaconScript : MonoBehaviour {
	public Vector3	Position;
	
	void Start() {
		Position = transform.position;
		this.enabled = false;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Drone") {
			other.GetComponent<DroneScript>().ArrivedAtStart();
		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.tag == "Drone") {
			other.GetComponent<DroneScript>().LeftStartPoint();
		}
	}
}

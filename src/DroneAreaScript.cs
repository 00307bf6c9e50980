/*
 * An area that hands a player marble, unless Metal or Balloon, to its drone on entry. It tells the
 * drone to let go when the marble leaves, when the drone leaves, or when the marble object is
 * destroyed. SetUp must supply the drone first.
 */
using UnityEngine;

public class DroneAreaScript : MonoBehaviour {
	public AudioClip			Activate;
	
	private DroneScript 		Drone;
	
	private Transform			mar;
	private bool				triggered;
	
	void Update() {
		// Unity's null check also holds for a destroyed marble, which this poll catches.
		if (!mar && triggered) {
			Drone.ResetMarble();
			mar = null;
			triggered = false;
		}
	}
	
	public		void	SetUp(DroneScript drone) {
		Drone = drone;
	}

	public		void	DestroyArea() {
		Destroy(this.gameObject);
	}

	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player" && other.GetComponent<MarbleScript>().CurrentType != MarbleType.Metal && 
			other.GetComponent<MarbleScript>().CurrentType != MarbleType.Balloon) {
			if (GameSettings.AudioEnabled) {
       			AudioSource.PlayClipAtPoint(Activate, Vector3.zero);
			}
			mar = other.transform;
			triggered = true;
			Drone.SetMarble(other.transform);
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player" && 
    		!other.rigidbody.isKinematic || other.gameObject == Drone.gameObject) {
			Drone.ResetMarble();
			mar = null;
			triggered = false;
		}
	}
}

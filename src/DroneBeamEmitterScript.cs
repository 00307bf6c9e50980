/*
 * A drone beam that, once enabled, arms its collider after Delay seconds. It wraps the first
 * eligible marble it touches in a DroneBubble, which is handed to the drone. Disable switches it
 * off again.
 */
using UnityEngine;

public class DroneBeamEmitterScript : MonoBehaviour {
	public GameObject	DroneBubble;
	public float		Delay;
	
	private float 		elapsed = 0.0f;
	private DroneScript	drone;
	private bool		hit;
	
	// Use this for initialization
	void Start() {
		this.enabled = false;	
	}
	
	// Update is called once per frame
	void Update() {
		elapsed += Time.deltaTime;
		
		if (elapsed >= Delay) {
			// The collider is switched on only after Delay seconds; Disable turns it off again.
			collider.enabled = true;	
		}
	}
	
	public	void SetDrone(DroneScript theDrone) {
		drone = theDrone;	
	}
	
	public	void Enable() {
		particleSystem.Play();
		this.enabled = true;
		hit = false;
        elapsed = 0.0f;
	}
	
	public	void Disable() {
		this.enabled = false;
		collider.enabled = false;
		hit = false;
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player" && other.GetComponent<MarbleScript>().CurrentType != MarbleType.Metal && 
			other.GetComponent<MarbleScript>().CurrentType != MarbleType.Balloon && !hit) {
			GameObject DB = Instantiate(DroneBubble, other.transform.position, Quaternion.identity) as GameObject;
			DB.GetComponent<DroneBubbleScript>().Marble = other.transform;
			drone.SetBubble(DB.transform);
			// hit limits each activation to one bubble.
			hit = true;
		}
	}
}

/*
 * A cannon projectile that blows up on its first collision, or after TTL seconds. It spawns
 * particles, and on impact pushes nearby non-metal marbles outward. It also reports the hit to a
 * struck marble, together with the firing barrel's ID set through SetParentID.
 */
using UnityEngine;

public class CannonBallScript : MonoBehaviour {
	public float 		ExplosionForce;
	public float		ExplosionRadius;
	public float 		TTL;
	public AudioClip	Puff;
	public GameObject 	Particles;
	
	private int         parentID;
	
	// Use this for initialization
	void 	Start() {
		Invoke("TimedDestroy", TTL);
	}
	
	void OnCollisionEnter(Collision other) {
		if (GameSettings.AudioEnabled && this.renderer.isVisible && Puff) {
       		AudioSource.PlayClipAtPoint(Puff, Vector3.zero);
		}	
		
		// Unity defers Destroy to the end of the frame, so the marble notification below still
		// runs.
		DestroyCannonBall(other.contacts[0].point);
		
		if (other.gameObject.GetComponent<MarbleScript>()) {
			other.gameObject.GetComponent<MarbleScript>().TryHarder(parentID, this.GetInstanceID());
		}
	}
	
	void	TimedDestroy() {
		if (this.renderer.isVisible) {
			Instantiate(Particles, transform.position, Quaternion.identity);
		}
		Destroy(this.gameObject);
	}
	
	void	DestroyCannonBall(Vector3 location) {
		Instantiate(Particles, location, Quaternion.identity);
		ApplyForce();
		Destroy(this.gameObject);
	}
	
	void	ApplyForce() {
		// The blast is centred on the ball's position, not the contact point.
		Vector3		myPosition = transform.position;
		Collider[]	colliders = Physics.OverlapSphere(myPosition, ExplosionRadius);
		foreach (Collider col in colliders) {
			if (col.rigidbody && col.GetComponent<MarbleScript>() &&
				col.GetComponent<MarbleScript>().CurrentType != MarbleType.Metal &&
				!col.rigidbody.isKinematic) {
				col.rigidbody.AddExplosionForce (ExplosionForce, myPosition, ExplosionRadius);
			}
		}
	}
	
	public void SetParentID(int ID) {
		parentID = ID;	
	}
}

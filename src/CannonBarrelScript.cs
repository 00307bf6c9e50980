/*
 * A cannon barrel. While it has a target, it pitches toward it, and every FiringRate seconds it
 * plays the parent's Shoot animation and fires a ball after the delay given by SetTimer. Without a
 * target it rests at 315 degrees.
 */
using UnityEngine;

public class CannonBarrelScript : MonoBehaviour {
	public GameObject	CannonBall;
	public float		MaxAngle = 15.0f;
	public float		MaxForce = 30.0f;
	public float		MinForce;
	public float		FiringRate = 2.0f;
	public float		T = 1.0f;
	public AudioClip 	FireSound;
	
	private ParticleSystem	muzzle;
	private float		    firingTimer;
	private Transform	    target;
	private Transform	    firingPoint;
	private Transform	    tr;
    private float           elapsed;
	
	// Use this for initialization
	void Start () {
		tr = transform;
		muzzle = tr.FindChild("CannonMuzzleB").GetComponent<ParticleSystem>();
		firingPoint = tr.FindChild("FiringPointB");
		tr.parent.animation.Play("Shoot");
	}
	
	// Update is called once per frame
	void Update () {
		if (target) {
			float	dist = Vector3.Distance(tr.parent.position, target.position);
			// Pitch comes from distance over MaxForce*T: 15 units with MaxForce 30 and T 1 gives
			// asin(0.5), which is 30 degrees, stored as 330.
			float	angle = Mathf.Asin(dist/ (MaxForce * T) ) * Mathf.Rad2Deg;
			tr.localEulerAngles = new Vector3(tr.localEulerAngles.x, tr.localEulerAngles.y, 360.0f - angle);
		
			elapsed += Time.deltaTime;
			if (elapsed >= FiringRate) {
				tr.parent.animation.Play("Shoot");
				Invoke("Shoot", firingTimer);
				elapsed = 0.0f;
			}
		}
		else {
			tr.localEulerAngles = new Vector3(tr.localEulerAngles.x, tr.localEulerAngles.y, 315.0f);
		}
	}
	
	public void SetTimer(float animationTimer) {
		firingTimer = animationTimer;
	}
		
	public void SetTarget(Transform theTarget) {
		target = theTarget;
        // Resetting elapsed makes the first shot wait a full FiringRate after locking on.
        elapsed = 0.0f;
    }
	
	public void ResetTarget() {
		target = null;
	}
	
	void Shoot() {
		if (GameSettings.AudioEnabled && FireSound) {
       		AudioSource.PlayClipAtPoint(FireSound, Vector3.zero);
		}
		
		float f;
		// Force is distance plus 5, clamped to the range: a target 12 away gets 17, provided
		// MinForce is below that.
		if (target)
			f = Mathf.Clamp(Vector3.Distance(tr.parent.position, target.position) + 5.0f, MinForce, MaxForce);
		else
			f = MaxForce;
		
		// The launch direction is horizontal, taken from the barrel's yaw offset by 90 degrees;
		// the pitch set in Update does not enter it.
		Vector3 	dir = new Vector3(Mathf.Sin((tr.eulerAngles.y - 90.0f) * Mathf.Deg2Rad), 0.0f, Mathf.Cos((tr.eulerAngles.y - 90.0f) * Mathf.Deg2Rad));
		dir.Normalize();
		
		muzzle.Play();

		GameObject b = Instantiate(CannonBall, firingPoint.position, Quaternion.identity) as GameObject;
		b.rigidbody.AddForce(dir * f, ForceMode.Impulse);
		b.GetComponent<CannonBallScript>().SetParentID(this.GetInstanceID());
	}
}

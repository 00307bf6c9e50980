/*
 * A turret base that turns its cannon toward a player entering its trigger, and back to its
 * starting yaw when the player leaves. Aim chooses TurnLeft, TurnRight, Locked or Idle from the
 * angle still to cover. The turn states rotate a step each frame and then lock or idle, and Locked
 * tracks the target directly. The target and the Shoot clip length go to the child barrel, which
 * does the firing.
 */
using UnityEngine;

public class CannonTurretScript : MonoBehaviour {
	public float RotationFactor = 100.0f;
	public AudioClip Lock;
	public AudioClip Unlock;
	
	private Transform	tr;
	private Transform	target;
	private float		defaultAngle;
	private float		angleToTurn;
	private enum CannonStatus {
									Idle = 0,
									TurnLeft,
									TurnRight,
									Locked,
		                            Return
								  };
	private CannonStatus		current;
	private CannonBarrelScript	barrel;
	
	// Use this for initialization
	void	Start() {
		tr = transform;
		// The yaw at start is the rest direction that Return heads back to.
		defaultAngle = tr.eulerAngles.y;
		barrel = tr.FindChild("J_Base").GetComponent<CannonBarrelScript>();
		barrel.SetTimer(animation.GetClip("Shoot").length);
	}
	
	// Update is called once per frame
	void	Update () {
		// This is also true when the target object was destroyed; with no target, Aim is rerun
		// every frame toward the rest yaw.
		if (!target) {
			current = CannonStatus.Return;
			target = null;
			Aim();	
		}
		
		switch (current) {
			case CannonStatus.Locked :
				Follow();
				break;
			case CannonStatus.TurnLeft :
				TurnLeft();
				break;
			case CannonStatus.TurnRight :
				TurnRight();
				break;
		}
	}
	
	void	Follow() {
		float angle = AngleOperations.RotationAngle(new Vector2((target.position.x - tr.position.x), 
			(target.position.z - tr.position.z)));
		// Locked snaps the yaw straight to the target each frame, with no limit on turn speed.
		tr.eulerAngles = new Vector3(0, angle, 0);
	}
	
	void	TurnLeft() {
		float turn;
        // Within 2 degrees, the leftover angle is applied in one step and the turn ends.
        if (angleToTurn >= -2f && angleToTurn <= 2f) {
            turn = angleToTurn;
            tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y - turn, tr.eulerAngles.z);
            angleToTurn = 0.0f;
            if (target) {
      	      current = CannonStatus.Locked;
            }
            else {
		      current = CannonStatus.Idle;
            }
        }
		else {
			// Each frame turns RotationFactor degrees per second times the frame time: 100 at 0.02
			// s is 2 degrees, counted off angleToTurn.
			turn = RotationFactor * Time.deltaTime;
			angleToTurn -= turn;
			tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y - turn, tr.eulerAngles.z);
		}
	}
	
	void	TurnRight() {
        float turn;
        if (angleToTurn >= -2f && angleToTurn <= 2f) {
            turn = angleToTurn;
            tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y + turn, tr.eulerAngles.z);
            angleToTurn = 0.0f;
            if (target) {
                current = CannonStatus.Locked;
            }
            else {
                current = CannonStatus.Idle;
            }
        }
        else {
            turn = RotationFactor * Time.deltaTime;
            angleToTurn -= turn;
            tr.eulerAngles = new Vector3(tr.eulerAngles.x, tr.eulerAngles.y + turn, tr.eulerAngles.z);
        }
	}

	void	Aim() {
		RotationType Dir = RotationType.Zero;
		if(target) {
			Vector3 forward = target.position - tr.position;
			// Atan2 of x over z gives the yaw in Unity's convention, where 0 points along +z.
			float targetAngle = Mathf.Rad2Deg * Mathf.Atan2(forward.x, forward.z);
			angleToTurn = AngleOperations.DeltaAngle(targetAngle, tr.eulerAngles.y);
			Dir = AngleOperations.RotationDirection(targetAngle, tr.eulerAngles.y, angleToTurn);
		} else {
			angleToTurn = AngleOperations.DeltaAngle(defaultAngle, tr.eulerAngles.y);
            Dir = AngleOperations.RotationDirection(defaultAngle, tr.eulerAngles.y, angleToTurn);
        }
		switch (Dir) {
			case RotationType.CCW :
				current = CannonStatus.TurnLeft;
				break;
			case RotationType.CW :
				current = CannonStatus.TurnRight;
				break;
			// No turn is needed: lock on if there is a target, otherwise rest.
			case RotationType.Zero :
        	     if (target) {
					current = CannonStatus.Locked;
	     	     } else {
					current = CannonStatus.Idle;
             	 }
	                break;
		}		
	}
	
	void OnTriggerEnter(Collider other) {
        if(other.tag == "Player") {
			if (GameSettings.AudioEnabled) {
				AudioSource.PlayClipAtPoint(Lock, Vector3.zero);
			}
           	target = other.transform;
			// The barrel gets the target before Aim, so its firing timer restarts as the turret
			// begins turning.
			barrel.SetTarget(target);
			Aim();
       	}
	}
	
	void OnTriggerExit(Collider other) {
	    if(other.tag == "Player") {
			if (GameSettings.AudioEnabled) {
				AudioSource.PlayClipAtPoint(Unlock, Vector3.zero);
			}
			barrel.ResetTarget();
			current = CannonStatus.Return;
			target = null;
			Aim();
	    }
	}
}

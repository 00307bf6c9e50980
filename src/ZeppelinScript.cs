/*
 * Runs a zeppelin as a per-frame state machine. While idle it bobs on a looping clip built in
 * code. BalloonInRange makes it turn toward a balloon, then accelerate and chase it, and
 * BalloonOutOfRange makes it slow down and fly back to its starting beacon. When its child
 * ZeppelinTrigger calls BeginAttack, it deflates, charges forward and is destroyed by Kill. A
 * spike collision also leads to Kill. The timer field elapsed is reused by the accelerate, stop
 * and attack phases, so each phase sets it before use.
 */
using UnityEngine;

public class ZeppelinScript : MonoBehaviour
{	
	/// <summary>
	/// CurrentState selects the handler Update runs. CurrentFlag selects the target: Active chases
	/// Balloon, and Inactive heads for beacon.
	/// </summary>
	public ZeppelinState CurrentState;
	public ZeppelinFlag CurrentFlag;
	public ZeppelinAreaTrigger AreaTrigger;
	public float RotationFactor, Speed, AttackSpeed;
	public float AttackTime;
	public GameObject Explosion;
	public Transform Balloon;
	public AudioClip MoveFX, BoostFX, DeflateFX;

	private Transform tr;
	private ZeppelinTrigger trigger;
	/// <summary>
	/// courseAngle holds the degrees still left to turn and is counted down by RotationFactor each
	/// frame; elapsed is the shared phase timer.
	/// </summary>
	private float courseAngle, elapsed;
	private float accelTime = 0.5f;
	/// <summary>
	/// This is the spawn position, captured in Start, and it serves as home.
	/// </summary>
	private Vector3 beacon;
	private Transform zepMesh;

	void Start ()
	{
		tr = transform;
		CreateIdleAnim();
		animation.Play("Bob");
		AreaTrigger.SetZeppelin(this);
		AreaTrigger.collider.enabled = false;
		AreaTrigger.collider.enabled = true;

		// The child must be named ZeppelinTrigger and carry that component.
		trigger = tr.FindChild("ZeppelinTrigger").GetComponent<ZeppelinTrigger>();
		trigger.SetZeppelin(this);

		beacon = tr.position;
		zepMesh = tr.FindChild("joint1");
	}

	void Update()
	{
		// A zero timeScale freezes every state. Idle and Dying have no case here, so they do
		// nothing per frame.
		if(Time.timeScale > 0)
		{
			switch (CurrentState)
			{
				case ZeppelinState.TurningLeft:
					TurnLeft();
				break;
				case ZeppelinState.TurningRight:
					TurnRight();
				break;
				case ZeppelinState.Accelerating:
					Accelerate();
				break;
				case ZeppelinState.Moving:
					Move();
				break;
				case ZeppelinState.Stopping:
					Stop();
				break;
				case ZeppelinState.Attacking:
					Attack();
				break;
			}
		}
	}

	void TurnLeft()
	{
		//Stop the movement if balloon lost
		if(!Balloon && CurrentFlag == ZeppelinFlag.Active)
		{
			// Losing the balloon mid-turn sets the state to Idle, but the rest of this frame's
			// turn still runs. A turn back home has no balloon to lose.
			BalloonOutOfRange();
		}

		// Turning is per frame rather than scaled by deltaTime. With courseAngle 25 and
		// RotationFactor 10, the zeppelin rotates 10, then 10, then 5, the last step using
		// prevAngle, for 25 in total.
		float prevAngle = courseAngle;
		courseAngle -= RotationFactor;

		TurnRotate();

		//If it reached the desired angle
		if(courseAngle <= 0)
		{
			tr.eulerAngles = new Vector3(tr.eulerAngles.x,tr.eulerAngles.y - prevAngle,tr.eulerAngles.z);
			elapsed = 0;
			CurrentState = ZeppelinState.Accelerating;
			courseAngle = 0;
		}
		else //If it needs to continue turning
		{
			tr.eulerAngles = new Vector3(tr.eulerAngles.x,tr.eulerAngles.y - RotationFactor,tr.eulerAngles.z);
		}

		//Prepare next movement
		tr.position += new Vector3(Mathf.Sin(tr.eulerAngles.y * Mathf.Deg2Rad),0,Mathf.Cos(tr.eulerAngles.y * Mathf.Deg2Rad)) * 0.01f;
	}

	void TurnRight()
	{
		//Stop the movement if balloon lost
		if(!Balloon && CurrentFlag == ZeppelinFlag.Active)
		{
			BalloonOutOfRange();
		}

		float prevAngle = courseAngle;
		courseAngle -= RotationFactor;

		TurnRotate();

		//If it reached the desired angle
		if(courseAngle <= 0)
		{
			// This mirrors TurnLeft, adding to the yaw so the zeppelin turns clockwise.
			tr.eulerAngles = new Vector3(tr.eulerAngles.x,tr.eulerAngles.y + prevAngle,tr.eulerAngles.z);
			elapsed = 0;
			CurrentState = ZeppelinState.Accelerating;
			courseAngle = 0;
		}
		else //If it needs to continue turning
		{
			tr.eulerAngles = new Vector3(tr.eulerAngles.x,tr.eulerAngles.y + RotationFactor,tr.eulerAngles.z);
		}

		//Prepare next movement
		tr.position += new Vector3(Mathf.Sin(tr.eulerAngles.y * Mathf.Deg2Rad),0,Mathf.Cos(tr.eulerAngles.y * Mathf.Deg2Rad)) * 0.01f;
	}

	void Accelerate()
	{
		// elapsed is capped at accelTime (0.5), so the factor elapsed*2 ramps from 0 to 1; at 0.25
		// s it moves at half of Speed.
		elapsed += Time.deltaTime;
		if(elapsed >= accelTime)
			elapsed = accelTime;

		if(CurrentFlag == ZeppelinFlag.Inactive)
		{
			//Move to the beacon position
			tr.position = Vector3.MoveTowards(tr.position, beacon, Speed * (elapsed * 2) * Time.deltaTime);
		}
		else if(Balloon)
		{
			//Move to the balloon position
			tr.position = Vector3.MoveTowards(tr.position, Balloon.position, Speed * (elapsed * 2) * Time.deltaTime);
		}

		// Once full speed is reached, Move takes over, and the timer is reset.
		if(elapsed >= accelTime)
		{
			elapsed = 0;
			CurrentState = ZeppelinState.Moving;
		}
	}

	void Move()
	{
		TurnRotate();
		
		if(CurrentFlag == ZeppelinFlag.Active && Balloon)
		{
			// The heading is re-aimed every frame from the xz offset to the balloon, so the
			// zeppelin follows a moving target.
			float angle = AngleOperations.RotationAngle(new Vector2(Balloon.transform.position.x - tr.position.x, Balloon.transform.position.z - tr.position.z));
			tr.eulerAngles = new Vector3(tr.eulerAngles.x, angle,tr.eulerAngles.z);
			
			//Move to the balloon position
			tr.position = Vector3.MoveTowards(tr.position, Balloon.position, Speed * Time.deltaTime);
		}
		else if(CurrentFlag == ZeppelinFlag.Inactive)
		{
			float angle = AngleOperations.RotationAngle(new Vector2(beacon.x - tr.position.x, beacon.z - tr.position.z));
			tr.eulerAngles = new Vector3(tr.eulerAngles.x, angle,tr.eulerAngles.z);
			
			//Move to the beacon position
			tr.position = Vector3.MoveTowards(tr.position, beacon, Speed * Time.deltaTime);

			//Stop if we have arrived
			if(Vector3.Distance(tr.position,beacon) == 0)
			{
				CurrentState = ZeppelinState.Stopping;
			}
		}
	}

	void Stop()
	{
		// This is the reverse ramp. BalloonOutOfRange sets elapsed to accelTime, so the speed
		// factor falls from 1 to 0.
		elapsed -= Time.deltaTime;
		if(elapsed < 0)
			elapsed = 0;
		if(CurrentFlag == ZeppelinFlag.Inactive)
		{
			//Move to the beacon position
			tr.position = Vector3.MoveTowards(tr.position, beacon, Speed * (elapsed * 2) * Time.deltaTime);
		}
		else if(Balloon)
		{
			//Move to the balloon position
			tr.position = Vector3.MoveTowards(tr.position, Balloon.position, Speed * (elapsed * 2) * Time.deltaTime);
		}

		if(elapsed <= 0)
		{
			elapsed = 0;
			// If the zeppelin halts away from home after losing the balloon, it plots a new course
			// back to the beacon.
			if(CurrentFlag == ZeppelinFlag.Inactive && tr.position != beacon)
			{
				// Stopped away from home after losing the balloon, so it flies back.
				ReturnToBase();
			}
			else if(CurrentFlag == ZeppelinFlag.Inactive)
			{
				CurrentState = ZeppelinState.Idle;
				animation.Play("Bob");
			}
			else if(CurrentFlag == ZeppelinFlag.Active)
			{
				SetCourse();
			}
		}
	}

	void Attack()
	{
		// The zeppelin charges along its heading at AttackSpeed for AttackTime seconds, then hangs
		// in place until OnAttackEnd runs.
		elapsed -= Time.deltaTime;
		if(elapsed >= 0)
			tr.position += new Vector3(Mathf.Sin(tr.eulerAngles.y * Mathf.Deg2Rad),0,Mathf.Cos(tr.eulerAngles.y * Mathf.Deg2Rad)) * AttackSpeed * Time.deltaTime;
	}

	public void BalloonInRange(Transform balloon)
	{
		CurrentFlag = ZeppelinFlag.Active;
		Balloon = balloon;
		SetCourse();
		animation.Stop();
		// Stopping the animation can leave joint1 mid-bob, so the mesh is put back at a fixed
		// offset.
		tr.FindChild("joint1").localPosition = new Vector3(0.0f, 0.0f, -2.8f);
		PlaySFX(MoveFX,true);
	}

	public void BalloonOutOfRange()
	{
		CurrentFlag = ZeppelinFlag.Inactive;
		Balloon = null;
		audio.Stop();
		// Moving and Accelerating ease to a stop at full factor. A turn is abandoned in place: the
		// zeppelin is levelled and goes back to bobbing while Idle. Idle and Stopping are left
		// unchanged.
		if(CurrentState == ZeppelinState.Moving || CurrentState == ZeppelinState.Accelerating)
		{
			elapsed = accelTime;
			CurrentState = ZeppelinState.Stopping;
		}
		else if(CurrentState == ZeppelinState.TurningLeft || CurrentState == ZeppelinState.TurningRight)
		{
			tr.eulerAngles = new Vector3(0,tr.eulerAngles.y,0);
			zepMesh.eulerAngles = new Vector3(0, zepMesh.eulerAngles.y, 0);
			animation.Play("Bob");
			CurrentState = ZeppelinState.Idle;
		}
	}

	public void BeginAttack()
	{
		PlaySFX(BoostFX,false);
		animation.Play("Deinflate");
		elapsed = AttackTime;
		trigger.Disable();
		CurrentState = ZeppelinState.Attacking;
		// OnAttackEnd fires when the deflate clip ends, and Kill follows one second after that.
		Invoke("OnAttackEnd",animation.GetClip("Deinflate").length);
	}

	void OnCollisionEnter(Collision other)
	{
		// Dying and Attacking are excluded, so repeated contacts or a charge into spikes cannot
		// restart this sequence.
		if(other.gameObject.tag == "Spike" && CurrentState != ZeppelinState.Dying && CurrentState != ZeppelinState.Attacking)
		{
			PlaySFX(DeflateFX,false);
			Instantiate(Explosion,other.contacts[0].point,Quaternion.identity);
			CurrentState = ZeppelinState.Dying;
			trigger.Disable();
			rigidbody.useGravity = true;
			Invoke("Kill", 1.0f);
		}
	}

	void CreateIdleAnim()
	{
		// The code builds a 1-second looping "Bob" clip. Over it, joint1's y goes 0, 0.1, 0, -0.1,
		// 0, while z is held at its rest value so playing the clip does not move it. It needs tr,
		// so it runs after tr is assigned in Start.
		AnimationCurve posY = new AnimationCurve();
		AnimationCurve posZ = new AnimationCurve();
		float restPos = tr.Find("joint1").localPosition.z;
		posY.AddKey(0,0);
		posY.AddKey(0.25f,0.1f);
		posY.AddKey(0.5f,0);
		posY.AddKey(0.75f,-0.1f);
		posY.AddKey(1,0);
		posZ.AddKey(0f, restPos);
		posZ.AddKey(1f, restPos);

		AnimationClip clip = new AnimationClip();
		clip.SetCurve("joint1", typeof(Transform), "localPosition.y", posY);
		clip.SetCurve("joint1", typeof(Transform), "localPosition.z", posZ);
		clip.wrapMode = WrapMode.Loop;
		animation.AddClip(clip, "Bob");
	}

	void SetCourse()
	{
		Vector3 destination = Vector3.zero;
		if(CurrentFlag == ZeppelinFlag.Active)
		{
			if(Balloon)
				destination = Balloon.transform.position;
		}
		else
		{
			destination = beacon;
		}

		Vector3 target = destination - tr.position;
		
		// Atan2(x, z) gives a heading measured from +z toward +x, matching eulerAngles.y; for a
		// target offset (1, 0, 1), it gives 45 degrees.
		float angle = Mathf.Atan2(target.x,target.z) * Mathf.Rad2Deg;
		
		courseAngle = AngleOperations.DeltaAngle(angle,tr.eulerAngles.y);
		RotationType turning = AngleOperations.RotationDirection(angle,tr.eulerAngles.y,courseAngle);
		
		// The direction picks the turn state, and Zero skips turning straight to Accelerating.
		// Clearing elapsed gives the acceleration ramp a fresh start.
		switch (turning)
		{
			case RotationType.CCW:
				CurrentState = ZeppelinState.TurningLeft;
				break;
			case RotationType.CW:
				CurrentState = ZeppelinState.TurningRight;
				break;
			case RotationType.Zero:
				CurrentState = ZeppelinState.Accelerating;
				break;
		}
		elapsed = 0;
	}

	/// <summary>
	/// This banks the mesh about x by one third of a degree per frame: up to 11 when turning right,
	/// around 349 (-11) when turning left. While moving, it eases a bank in either range back
	/// toward level.
	/// </summary>
	void TurnRotate()
	{
		switch (CurrentState)
		{
			case ZeppelinState.Moving:
				if(zepMesh.eulerAngles.x > 348)
				{
					if(zepMesh.eulerAngles.z < 360)
						zepMesh.eulerAngles = new Vector3(zepMesh.eulerAngles.x + 0.333333f, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);
				}
				if(zepMesh.eulerAngles.x < 12)
				{
					if(zepMesh.eulerAngles.x > 0)
						zepMesh.eulerAngles = new Vector3(zepMesh.eulerAngles.x - 0.333333f, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);	
				}
			break;
			case ZeppelinState.TurningRight:
				if(zepMesh.eulerAngles.x < 11)
				{
					zepMesh.eulerAngles = new Vector3(zepMesh.eulerAngles.x + 0.333333f, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);
				}
				else
				{
					zepMesh.eulerAngles = new Vector3(11, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);
				}
			break;
			case ZeppelinState.TurningLeft:
				if(zepMesh.eulerAngles.x >= 349)
				{
					// The double modulo keeps the decremented angle inside the 0 to 360 range.
					zepMesh.eulerAngles = new Vector3(((zepMesh.eulerAngles.x - 0.333333f) % 360 + 360) % 360, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);
				}
				else
				{
					zepMesh.eulerAngles = new Vector3(349, zepMesh.eulerAngles.y, zepMesh.eulerAngles.z);
				}
			break;
		}
	}

	void OnAttackEnd()
	{
		rigidbody.useGravity = true;
		Invoke("Kill",1.0f);
	}

	void ReturnToBase()
	{
		Balloon = null;
		CurrentFlag = ZeppelinFlag.Inactive;
		SetCourse();
	}

	void Kill()
	{
		// The area trigger is destroyed first, so no more balloon range events reach this
		// zeppelin.
		Destroy(AreaTrigger.gameObject);
		Instantiate(Explosion,tr.position,Quaternion.identity);
		// Only a spike death, which sets Dying, unlocks the achievement, and only if it isn't
		// already unlocked; an attack ends in Attacking and does not.
		if(CurrentState == ZeppelinState.Dying && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.CactusHugger.Number])
		{
			AchievementsHelper.UnlockAchievement(AchievementsValues.CactusHugger.Number,
			                                     AchievementsValues.CactusHugger.ID,
			                                     AchievementsValues.CactusHugger.Info);
		}
		Destroy(gameObject);
	}

	void PlaySFX(AudioClip newClip,bool loop)
	{
		// When audio is disabled, the audio source is left untouched.
		if(GameSettings.AudioEnabled)
		{
			audio.Stop();
			audio.loop = loop;
			audio.clip = newClip;
			audio.Play();
		}
	}

	void PlayDeflate()
	{
		
	}
}

/*
 * Runs a drone as a per-frame state machine. Update dispatches on CurrentState to the turning,
 * walking, lifting, dropping or dying routine, and Invoke callbacks timed to animation clip
 * lengths move the drone on to the next state. A second field, currentFlag, holds the drone's
 * current goal: chasing the marble, picking it up, carrying it to DropPoint, returning to its
 * spawn beacon, or re-aligning to its start angle. SetCourse reads that goal and starts either a
 * turn or a walk. The public methods at the end are the entry points through which other
 * components change the drone's target or state.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(AudioSource))]
public class DroneScript : MonoBehaviour
{
    /// <summary>
    /// Walking speed in world units per second when not carrying; the start and end walk ramps
    /// accelerate to and decelerate from this value.
    /// </summary>
    private const float Speed = 6f;
    /// <summary>
    /// Walking speed in world units per second while carrying the bubble.
    /// </summary>
    private const float LoadedSpeed = 4f;
    /// <summary>
    /// Per-second change applied to every axis of localScale while dying; the negative sign makes
    /// the drone shrink.
    /// </summary>
    private const float ShrinkingRate = -1.8f;
    /// <summary>
    /// Degrees of yaw turned per second in the turning states; it is multiplied by Time.deltaTime
    /// each frame.
    /// </summary>
    public float RotationFactor=0.9f;
    public DroneState CurrentState;
    public DroneAreaScript AssignedArea;
    public GameObject DropPoint;
    public GameObject StartBeacon;
    /// <summary>
    /// Set once the lift finishes and cleared by Release; DroneShredderScript only calls LetGo
    /// while this is true.
    /// </summary>
    public bool Carrying = false;
    private DroneBeamTriggerScript beamTrigger;
    private DroneBeamEmitterScript beamEmitter;
    private Transform marble;
    private Transform bubble;
    private float startAngle;
    /// <summary>
    /// Distance to DropPoint while walking loaded; the large starting value keeps the Release
    /// achievement check (at most 3) false until WalkingLoaded has measured a real distance.
    /// </summary>
    private float shredderDist=1000000;
    private Transform tr;
    private DroneFlag currentFlag;
    private float liftingHeight;
    /// <summary>
    /// Remaining yaw to turn, counted down by the turning states until it reaches zero or below.
    /// </summary>
    private float angleToTurn;
    /// <summary>
    /// True while the drone is at its start point; ResetMarble uses it during a turn to choose
    /// between re-aligning and returning to the beacon.
    /// </summary>
    private bool atStart=true;
    private Vector3 bubbleStartPosition;
    private Vector3 bubbleDestinationPosition;
    private float bubbleDisplacementFactor;
    private float elapsedBubbleTime;
    private float bubbleAnimationTime;
    /// <summary>
    /// Guards LetGo so the final approach to DropPoint starts only once per delivery; OnDropEnd
    /// clears it.
    /// </summary>
    private bool inPosition=false;
    private DroneBeaconScript beacon;
    /// <summary>
    /// Clip lengths in seconds, indexed by DroneAnimationTimer values; they time the Invoke
    /// callbacks and set the walk acceleration rates.
    /// </summary>
    private float[] animationTimes;
    private bool marbleInPosition=false;
    private float accelerationStartWalk;
    private float decelerationEndWalk;
    /// <summary>
    /// curSpeed is the speed of the last frame and newSpeed is this frame's speed after
    /// acceleration; both are reset whenever a walk phase starts or ends.
    /// </summary>
    private float curSpeed;
    private float newSpeed;
    public AudioClip TurnFX;
    public AudioClip WalkFX;
    public AudioClip ShootFX;
    public AudioClip LiftFX;
    public AudioClip DropFX;
    public AudioClip Flinch;
    public AudioClip DieFX;
    public AudioClip CelebrateFX;
    /// <summary>
    /// Latches after the first fall so DeathTrigger runs only once.
    /// </summary>
    private bool fellDown;
    private float accelerationStartWalkLoaded;
    private float decelerationEndWalkLoaded;
	// Use this for initialization
	void Start ()
    {
        // SetAnimationTimers has to run before the rates below, because each rate divides a target
        // speed by a clip length. For example, a 0.5 s StartWalk clip gives 6 / 0.5 = 12 units/s²,
        // so the speed reaches 6 just as the clip ends.
        tr=transform;
        SetAnimationTimers();
        accelerationStartWalk=Speed/animationTimes[DroneAnimationTimer.StartWalk];
        // Negative, so adding it every frame brings Speed down to about zero over the EndWalk
        // clip.
        decelerationEndWalk=-(Speed/animationTimes[DroneAnimationTimer.EndWalk]);
        accelerationStartWalkLoaded=LoadedSpeed/animationTimes[DroneAnimationTimer.StartLiftWalk];
        decelerationEndWalkLoaded=-(LoadedSpeed/animationTimes[DroneAnimationTimer.EndLiftWalk]);
        // The spawn yaw, which the Positioning flag turns back to.
        startAngle=tr.eulerAngles.y;
        // Both beam children and the drop point's shredder get a reference back to this drone, so
        // they can call its public methods.
        beamTrigger=tr.FindChild("BeamTrigger").GetComponent<DroneBeamTriggerScript>();
        beamTrigger.SetDrone(this);
        beamEmitter=tr.FindChild("BeamEmitter").GetComponent<DroneBeamEmitterScript>();
        beamEmitter.SetDrone(this);
        AssignedArea.SetUp(this);
        // The beacon is spawned at the drone's spawn position and is the target whenever the flag
        // is Returning.
        GameObject theBeacon=Instantiate(StartBeacon,tr.position,Quaternion.identity) as GameObject;
        beacon=theBeacon.GetComponent<DroneBeaconScript>();
        DropPoint.GetComponentInChildren<DroneShredderScript>().SetDrone(this);
	}
    
    private void SetAnimationTimers()
    {
        // Nine slots, one for each clip length read below.
        animationTimes=new float[9];
        animationTimes[DroneAnimationTimer.StartWalk]=animation.GetClip("StartWalk").length;
        animationTimes[DroneAnimationTimer.EndWalk]=animation.GetClip("EndWalk").length;
        animationTimes[DroneAnimationTimer.Shoot]=animation.GetClip("Shoot").length;
        animationTimes[DroneAnimationTimer.Lift]=animation.GetClip("Lift").length;
        animationTimes[DroneAnimationTimer.StartLiftWalk]=animation.GetClip("StartLiftWalk").length;
        animationTimes[DroneAnimationTimer.EndLiftWalk]=animation.GetClip("EndLiftWalk").length;
        animationTimes[DroneAnimationTimer.Drop]=animation.GetClip("Drop").length;
        animationTimes[DroneAnimationTimer.Flinch]=animation.GetClip("Flinch").length;
        animationTimes[DroneAnimationTimer.Celebrate]=animation.GetClip("Celebrate").length;

    }

	// Update is called once per frame
	void Update ()
    {
        // States with no case here (such as Idle, Shooting, Flinching and Partying) do nothing per
        // frame; they end only through an Invoke callback or a public call.
        switch(CurrentState)
        {
            case DroneState.TurningLeft:
                TurningLeft();
                break;
            case DroneState.TurningRight:
                TurningRight();
                break;
            case DroneState.StartWalk:
                StartWalking();
                break;
            case DroneState.Walking:
                Walking();
                break;
            case DroneState.EndWalking:
                EndWalking();
                break;
            case DroneState.PickingUp:
                PickUp();
                break;
            case DroneState.TurningLeftLoaded:
                LoadedTurnLeft();
                break;
            case DroneState.TurningRightLoaded:
                LoadedTurnRight();
                break;
            case DroneState.StartWalkLoaded:
                StartWalkingLoaded();
                break;
            case DroneState.WalkingLoaded:
                WalkingLoaded();
                break;
            case DroneState.EndWalkingLoaded:
                EndWalkingLoaded();
                break;
            case DroneState.Dropping:
                Drop();
                break;
            case DroneState.Dying:
                Die();
                break;
        }
        // Falling faster than 5 units/s downward kills the drone; fellDown ensures this fires only
        // once.
        if(rigidbody.velocity.y<=-5f&&!fellDown)
        {
            fellDown=true;
            DeathTrigger();
        }

	}

    /// <summary>
    /// Turns counter-clockwise by RotationFactor·deltaTime each frame until angleToTurn goes to
    /// zero or below. The finishing frame then corrects the overshoot: with 2° left and a 3° step,
    /// angleToTurn becomes -1; the next frame subtracts -1, turning back 1°, so the net turn is 2°.
    /// </summary>
    private void TurningLeft()
    {
        float delta;
        if(angleToTurn<=0)
        {
            delta=angleToTurn;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y-delta,tr.eulerAngles.z);
            // After the turn, the drone walks toward the marble if it has one or toward the beacon
            // if returning. If it was only re-aligning, it goes idle and its flag becomes
            // Inactive.
            if(marble)
            {
                PlaySFX(WalkFX,true);
                CurrentState=DroneState.StartWalk;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("StartWalk");
                CancelInvoke();
                Invoke("OnStartWalkEnd",animationTimes[DroneAnimationTimer.StartWalk]);
            }
            else if(currentFlag==DroneFlag.Returning)
            {
                PlaySFX(WalkFX,true);
                CurrentState=DroneState.StartWalk;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("StartWalk");
                CancelInvoke();
                Invoke("OnStartWalkEnd",animationTimes[DroneAnimationTimer.StartWalk]);
            }
            else if(currentFlag==DroneFlag.Positioning)
            {
                audio.Stop();
                currentFlag=DroneFlag.Inactive;
                CurrentState=DroneState.Idle;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("Idle");
            }

            angleToTurn=0;
        }
        else
        {
            delta=RotationFactor*Time.deltaTime;
            angleToTurn-=delta;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y-delta,tr.eulerAngles.z);
        }
    }

    /// <summary>
    /// Mirrors TurningLeft with the yaw sign flipped, including the same overshoot correction on
    /// the finishing frame.
    /// </summary>
    private void TurningRight()
    {
        float delta;
        if(angleToTurn<=0)
        {
            delta=angleToTurn;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y+delta,tr.eulerAngles.z);
            if(marble)
            {
                PlaySFX(WalkFX,true);
                CurrentState=DroneState.StartWalk;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("StartWalk");
                CancelInvoke();
                Invoke("OnStartWalkEnd",animationTimes[DroneAnimationTimer.StartWalk]);
            }
            else if(currentFlag==DroneFlag.Returning)
            {
                PlaySFX(WalkFX,true);
                CurrentState=DroneState.StartWalk;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("StartWalk");
                CancelInvoke();
                Invoke("OnStartWalkEnd",animationTimes[DroneAnimationTimer.StartWalk]);
            }
            else if(currentFlag==DroneFlag.Positioning)
            {
                audio.Stop();
                currentFlag=DroneFlag.Inactive;
                CurrentState=DroneState.Idle;
                newSpeed=0;
                curSpeed=0;
                animation.CrossFade("Idle");
            }
            angleToTurn=0;
        }
        else
        {
            delta=RotationFactor*Time.deltaTime;
            angleToTurn-=delta;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y+delta,tr.eulerAngles.z); 
        }
    }

    /// <summary>
    /// Accelerates by accelerationStartWalk each frame while moving toward the beacon or marble,
    /// and re-aims the yaw at the target. If the drone is neither returning nor has a marble, it
    /// does not move, and the yaw is only flattened to zero pitch and roll.
    /// </summary>
    private void StartWalking()
    {
        // Rises from 0 to about Speed over the StartWalk clip; OnStartWalkEnd then sets Speed
        // exactly.
        float changeInSpeed=accelerationStartWalk*Time.deltaTime;
        newSpeed=curSpeed+changeInSpeed;
        float angle=tr.eulerAngles.y;
        if(currentFlag==DroneFlag.Returning)
        {
            tr.position=Vector3.MoveTowards(tr.position,beacon.Position,newSpeed*Time.deltaTime);
            angle=AngleOperations.RotationAngle(new Vector2(beacon.Position.x-tr.position.x,beacon.Position.z-tr.position.z));
        }
        else if(marble)
        {
            tr.position=Vector3.MoveTowards(tr.position,marble.position,newSpeed*Time.deltaTime);
            angle=AngleOperations.RotationAngle(new Vector2(marble.position.x-tr.position.x,marble.position.z-tr.position.z));
        }
        tr.eulerAngles=new Vector3(0,angle,0);
        curSpeed=newSpeed;
    }

    /// <summary>
    /// Moves at the constant Speed and re-aims at the target every frame, so a moving marble is
    /// tracked.
    /// </summary>
    private void Walking()
    {
        if(currentFlag==DroneFlag.Returning)
        {
            tr.position=Vector3.MoveTowards(tr.position,beacon.Position,Speed*Time.deltaTime);
            float angle=AngleOperations.RotationAngle(new Vector2(beacon.Position.x-tr.position.x,beacon.Position.z-tr.position.z));
            tr.eulerAngles=new Vector3(0,angle,0);
        }
        else if(marble)
        {
            tr.position=Vector3.MoveTowards(tr.position,marble.position,Speed*Time.deltaTime);
            float angle=AngleOperations.RotationAngle(new Vector2(marble.position.x-tr.position.x,marble.position.z-tr.position.z));
            tr.eulerAngles=new Vector3(0,angle,0);
        }
        else
        {
            // The marble was lost while chasing: the drone brakes and flags Returning, so
            // OnEndWalkEnd sets a course back to the beacon.
            CurrentState=DroneState.EndWalking;
            newSpeed=Speed;
            curSpeed=Speed;
            animation.CrossFade("EndWalk");
            CancelInvoke();
            Invoke("OnEndWalkEnd",animationTimes[DroneAnimationTimer.EndWalk]);
            currentFlag=DroneFlag.Returning;
        }
    }

    /// <summary>
    /// Decelerates toward zero over the EndWalk clip. It keeps closing on the marble when chasing;
    /// otherwise it coasts straight ahead.
    /// </summary>
    private void EndWalking()
    {
        float changeInSpeed=decelerationEndWalk*Time.deltaTime;
        newSpeed=curSpeed+changeInSpeed;
        float angle=0;
        if(marble&& currentFlag!=DroneFlag.Returning)
        {
            tr.position=Vector3.MoveTowards(tr.position,marble.position,newSpeed*Time.deltaTime);
            angle=AngleOperations.RotationAngle(new Vector2(marble.position.x-tr.position.x,marble.position.z-tr.position.z));
        }
        else
        {
            // Forward vector built from the yaw: 0° gives +Z and 90° gives (1,0,0), scaled by this
            // frame's speed.
            tr.position+=new Vector3(Mathf.Sin((tr.eulerAngles.y*Mathf.Deg2Rad)),0,Mathf.Cos((tr.eulerAngles.y*Mathf.Deg2Rad)))*(Time.deltaTime*newSpeed);
            angle=tr.eulerAngles.y;
        }
        tr.eulerAngles=new Vector3(0,angle,0);
        curSpeed=newSpeed;
    }

    /// <summary>
    /// Moves the bubble toward MarblePoint while the Lift clip plays. Because each frame lerps from
    /// the bubble's current position, the bubble closes a growing fraction of the remaining gap.
    /// For example, with a 1 s lift it closes half the gap at 0.5 s. The factor is clamped at 1,
    /// which lands the bubble exactly on the destination and sets marbleInPosition.
    /// </summary>
    private void PickUp()
    {
        if(!marbleInPosition && animation.IsPlaying("Lift"))
        {
            if(elapsedBubbleTime>animationTimes[DroneAnimationTimer.Lift])
            {
                elapsedBubbleTime=animationTimes[DroneAnimationTimer.Lift];
            }
            bubbleDisplacementFactor=elapsedBubbleTime/animationTimes[DroneAnimationTimer.Lift];
            bubble.position=Vector3.Lerp(bubble.position,bubbleDestinationPosition,bubbleDisplacementFactor);
            if(bubble.position==bubbleDestinationPosition)
            {
                marbleInPosition=true;
            }
            elapsedBubbleTime+=Time.deltaTime;
        }        
    }

    private void LoadedTurnLeft()
    {
        // Pins the bubble to the drone's MarblePoint child every frame, so it follows the drone's
        // rotation.
        bubble.position=tr.Find("MarblePoint").position;
        float delta;
        if(angleToTurn<=0)
        {
            delta=angleToTurn;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y-delta,tr.eulerAngles.z);
            PlaySFX(WalkFX,true);
            CurrentState=DroneState.StartWalkLoaded;
            newSpeed=0;
            curSpeed=0;
            animation.CrossFade("StartLiftWalk");
            CancelInvoke();
            Invoke("OnStartLoadedWalkingEnd",animationTimes[DroneAnimationTimer.StartLiftWalk]);
            angleToTurn=0;
        }
        else
        {
            delta=RotationFactor*Time.deltaTime;
            angleToTurn-=delta;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y-delta,tr.eulerAngles.z);
        }
    }


    /// <summary>
    /// Loaded mirror of TurningRight; when the turn ends, it always starts the loaded walk toward
    /// DropPoint.
    /// </summary>
    private void LoadedTurnRight()
    {
        bubble.position=tr.Find("MarblePoint").position;
        float delta;
        if(angleToTurn<=0)
        {
            delta=angleToTurn;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y+delta,tr.eulerAngles.z);
            PlaySFX(WalkFX,true);
            CurrentState=DroneState.StartWalkLoaded;
            newSpeed=0;
            curSpeed=0;
            animation.CrossFade("StartLiftWalk");
            CancelInvoke();
            Invoke("OnStartLoadedWalkingEnd",animationTimes[DroneAnimationTimer.StartLiftWalk]);
            angleToTurn=0;
        }
        else
        {
            delta=RotationFactor*Time.deltaTime;
            angleToTurn-=delta;
            tr.eulerAngles=new Vector3(tr.eulerAngles.x,tr.eulerAngles.y+delta,tr.eulerAngles.z);
        }
    }

    /// <summary>
    /// Same ramp as StartWalking but toward DropPoint, using the loaded acceleration; the bubble is
    /// kept on MarblePoint.
    /// </summary>
    private void StartWalkingLoaded()
    {
        float changeInSpeed=accelerationStartWalkLoaded*Time.deltaTime;
        newSpeed=curSpeed+changeInSpeed;
        bubble.position=tr.Find("MarblePoint").position;
        tr.position=Vector3.MoveTowards(tr.position,DropPoint.transform.position,newSpeed*Time.deltaTime);
        float angle=AngleOperations.RotationAngle(new Vector2(DropPoint.transform.position.x-tr.position.x,DropPoint.transform.position.z-tr.position.z));
        tr.eulerAngles=new Vector3(0,angle,0);
        curSpeed=newSpeed;
    }

    private void WalkingLoaded()
    {
        bubble.position=tr.Find("MarblePoint").position;
        tr.position=Vector3.MoveTowards(tr.position,DropPoint.transform.position,LoadedSpeed*Time.deltaTime);
        float angle=AngleOperations.RotationAngle(new Vector2(DropPoint.transform.position.x-tr.position.x,DropPoint.transform.position.z-tr.position.z));
        tr.eulerAngles=new Vector3(0,angle,0);
        // Stored so Release can tell whether the marble escaped within 3 units of the drop point.
        shredderDist=Vector3.Distance(tr.position,DropPoint.transform.position);
    }

    /// <summary>
    /// Brakes toward DropPoint over the EndLiftWalk clip. The bubble is no longer pinned here;
    /// OnEndLiftWalkEnd takes over its motion.
    /// </summary>
    private void EndWalkingLoaded()
    {
        float changeInSpeed=decelerationEndWalkLoaded*Time.deltaTime;
        newSpeed=curSpeed+changeInSpeed;
        tr.position=Vector3.MoveTowards(tr.position,DropPoint.transform.position,newSpeed*Time.deltaTime);
        float angle=AngleOperations.RotationAngle(new Vector2(DropPoint.transform.position.x-tr.position.x,DropPoint.transform.position.z-tr.position.z));
        tr.eulerAngles=new Vector3(0,angle,0);
        curSpeed=newSpeed;
    }

    /// <summary>
    /// Moves the bubble linearly from the fixed bubbleStartPosition to DropPoint; the
    /// elapsed/clip-length factor is clamped so it stops at 1.
    /// </summary>
    private void Drop()
    {
        if(elapsedBubbleTime>animationTimes[DroneAnimationTimer.Drop])
        {
            elapsedBubbleTime=animationTimes[DroneAnimationTimer.Drop];
        }
        bubbleDisplacementFactor=elapsedBubbleTime/animationTimes[DroneAnimationTimer.Drop];
        bubble.position=Vector3.Lerp(bubbleStartPosition,bubbleDestinationPosition,bubbleDisplacementFactor);
        elapsedBubbleTime+=Time.deltaTime;
    }

    /// <summary>
    /// Removes any bubble (first telling it NoFlinch), then waits for the Die clip to finish before
    /// shrinking. At -1.8 per second, a scale of 1 reaches the 0.1 threshold after 0.5 s; then the
    /// area and the drone are destroyed.
    /// </summary>
    private void Die()
    {
        if(bubble)
        {
            bubble.GetComponent<DroneBubbleScript>().NoFlinch();
            Destroy(bubble.gameObject);
        }
        if(!animation.isPlaying)
        {
            Vector3 change=ShrinkingRate*Time.deltaTime*Vector3.one;
            tr.localScale+=change;
            if(tr.localScale.x<=0.1f)
            {
                AssignedArea.DestroyArea();
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Invoked when the StartWalk clip ends. It switches to full-speed walking and promotes a
    /// Positioning drone that has a marble to Chasing.
    /// </summary>
    private void OnStartWalkEnd()
    {
        if(currentFlag==DroneFlag.Positioning&&marble)
        {
            currentFlag=DroneFlag.Chasing;
        }
        CurrentState=DroneState.Walking;
        newSpeed=Speed;
        curSpeed=Speed;
        animation.CrossFade("Walk");
    }

    /// <summary>
    /// Invoked when the EndWalk clip ends; the flag decides the next phase.
    /// </summary>
    private void OnEndWalkEnd()
    {
        audio.Stop();
        switch(currentFlag)
        {
            // Returning with a marble resumes the chase and re-enables the beam trigger; otherwise
            // it heads back to the beacon.
            case DroneFlag.Returning:
                if(!marble)
                {
                    SetCourse();
                }
                else
                {
                    currentFlag=DroneFlag.Chasing;
                    beamTrigger.Enable();
                    SetCourse();
                }
            break;

            // Stopping next to the marble fires the beam: the trigger is swapped for the emitter
            // until OnShootEnd.
            case DroneFlag.Chasing:
                if(marble)
                {
                    CurrentState=DroneState.Shooting;
                    PlaySFX(ShootFX,false);
                    animation.CrossFade("Shoot");
                    CancelInvoke();
                    Invoke("OnShootEnd",animationTimes[DroneAnimationTimer.Shoot]);
                    beamTrigger.Disable();
                    beamEmitter.Enable();
                    break;
                }
                else
                {
                    currentFlag=DroneFlag.Returning;
                    SetCourse();
                }
                break;

            // Records where the bubble must be lifted to, and starts the Lift clip that PickUp
            // uses as its timeline.
            case DroneFlag.PickingUp:
                marbleInPosition=false;
                bubbleDestinationPosition=tr.Find("MarblePoint").position;
                PlaySFX(LiftFX,false);
                CurrentState=DroneState.PickingUp;
                animation.CrossFade("Lift");
                CancelInvoke();
                Invoke("OnLiftEnd",animationTimes[DroneAnimationTimer.Lift]);
                break;

            case DroneFlag.Positioning:
                SetCourse();
                break;




        }
    }

    /// <summary>
    /// Restores the trigger after a shot and sets a new course for the current flag.
    /// </summary>
    private void OnShootEnd()
    {
        beamEmitter.Disable();
        beamTrigger.Enable();
        if(marble)
        {
            SetCourse();
        }
        else
        {
            SetCourse();
        }
    }

    /// <summary>
    /// After the lift, the drone carries the bubble toward DropPoint; the bubble is made breakable,
    /// and Carrying lets the shredder react.
    /// </summary>
    private void OnLiftEnd()
    {
        beamTrigger.SetToChase();
        beamTrigger.Disable();
        currentFlag=DroneFlag.Transporting;
        bubble.GetComponent<DroneBubbleScript>().Breakable=true;
        Carrying=true;
        SetCourse();
    }

    private void OnStartLoadedWalkingEnd()
    {
        // Restarts the bubble timer, which OnEndLiftWalkEnd resets again before Drop uses it.
        elapsedBubbleTime=0;
        CurrentState=DroneState.WalkingLoaded;
        newSpeed=Speed;
        curSpeed=Speed;
        animation.CrossFade("LiftWalk");        
    }

    /// <summary>
    /// Invoked when the EndLiftWalk clip ends. Making the body kinematic holds the drone still
    /// during the drop and celebration, and OnCelebrateEnd clears it. Stop before Play makes Drop
    /// start at once instead of blending.
    /// </summary>
    private void OnEndLiftWalkEnd()
    {
        audio.Stop();
        rigidbody.isKinematic=true;
        bubbleStartPosition=tr.Find("MarblePoint").position;
        bubbleDestinationPosition=DropPoint.transform.position;
        elapsedBubbleTime=0;
        CurrentState=DroneState.Dropping;
        PlaySFX(DropFX,false);
        animation.Stop();
        animation.Play("Drop");
        CancelInvoke();
        Invoke("OnDropEnd",animationTimes[DroneAnimationTimer.Drop]);   
    }

    private void OnDropEnd()
    {
        // Removes the bubble and returns the marble to physics, then celebrates for twice the
        // Celebrate clip length.
        DropMarble();
        CurrentState=DroneState.Partying;
        inPosition=false;
        animation.CrossFade("Celebrate");
        PlaySFX(CelebrateFX,true);
        Invoke("OnCelebrateEnd",animationTimes[DroneAnimationTimer.Celebrate]*2);
    }

    /// <summary>
    /// After a flinch, the drone chases again if a marble is set; otherwise it returns to the
    /// beacon.
    /// </summary>
    private void OnFlinchEnd()
    {
        if(marble)
        {
            currentFlag=DroneFlag.Chasing;
            beamTrigger.Enable();
            SetCourse();
        }
        else
        {
            currentFlag=DroneFlag.Returning;
            SetCourse();
        }
    }

    /// <summary>
    /// Ends the celebration: physics resumes and the drone walks back to its beacon with the
    /// trigger armed.
    /// </summary>
    private void OnCelebrateEnd()
    {
        animation.Stop();
        rigidbody.isKinematic=false;
        currentFlag=DroneFlag.Returning;
        beamTrigger.Enable();
        SetCourse();
    }

    /// <summary>
    /// Wakes the drone into a chase with the beam trigger armed.
    /// </summary>
    private void ExitIdle()
    {
        beamTrigger.Enable();
        currentFlag=DroneFlag.Chasing;
        SetCourse();
    }

    /// <summary>
    /// Turns the flag into a motion. It picks a target yaw, asks AngleOperations for the amount and
    /// direction to turn, then starts a turn or, with no turn needed, a walk.
    /// </summary>
    private void SetCourse()
    {
        Vector3 difference=Vector3.zero;
        float angle=0;
        RotationType turnType=RotationType.Zero;
        switch(currentFlag)
        {
            // With no marble, turnType stays Zero, so the Zero branch below runs with angleToTurn
            // unchanged.
            case DroneFlag.Chasing:
            case DroneFlag.PickingUp:
                if(marble)
                {
                    difference=marble.position-tr.position;
                    // Atan2(x, z) measures yaw from +Z toward +X, matching eulerAngles.y; a
                    // difference of (1,0,1) gives 45°.
                    angle=Mathf.Rad2Deg*(Mathf.Atan2(difference.x,difference.z));
                    angleToTurn=AngleOperations.DeltaAngle(angle,tr.eulerAngles.y);
                    turnType=AngleOperations.RotationDirection(angle,tr.eulerAngles.y,angleToTurn);
                    break;
                }
                else
                {
                    break;
                }

            case DroneFlag.Returning:
                difference=beacon.Position-tr.position;
                angle=Mathf.Rad2Deg*(Mathf.Atan2(difference.x,difference.z));
                angleToTurn=AngleOperations.DeltaAngle(angle,tr.eulerAngles.y);
                turnType=AngleOperations.RotationDirection(angle,tr.eulerAngles.y,angleToTurn);
                break;

            case DroneFlag.Positioning:

                // Positioning turns back to the spawn yaw instead of toward a point.
                angleToTurn=AngleOperations.DeltaAngle(startAngle,tr.eulerAngles.y);
                turnType=AngleOperations.RotationDirection(startAngle,tr.eulerAngles.y,angleToTurn);
                break;

            case DroneFlag.Transporting:
                difference=DropPoint.transform.position-tr.position;
                angle=Mathf.Rad2Deg*(Mathf.Atan2(difference.x,difference.z));
                angleToTurn=AngleOperations.DeltaAngle(angle,tr.eulerAngles.y);
                turnType=AngleOperations.RotationDirection(angle,tr.eulerAngles.y,angleToTurn);
                break;

        }

        // The Transporting flag chooses the lift variants of the turn clips. The turning states
        // then start the matching walk once angleToTurn runs out.
        switch(turnType)
        {
            case RotationType.CCW:
                PlaySFX(TurnFX,true);
                if(currentFlag!=DroneFlag.Transporting)
                {
                    CurrentState=DroneState.TurningLeft;
                    animation.CrossFade("TurnLeft");
                    break;
                }
                else if(currentFlag== DroneFlag.Transporting)
                {
                    CurrentState=DroneState.TurningLeftLoaded;
                    animation.CrossFade("LiftTurnLeft");
                    break;
                }
                break;
            case RotationType.CW:
                PlaySFX(TurnFX,true);
                if(currentFlag!=DroneFlag.Transporting)
                {
                    CurrentState=DroneState.TurningRight;
                    animation.CrossFade("TurnRight");
                    break;
                }
                else if(currentFlag== DroneFlag.Transporting)
                {
                    CurrentState=DroneState.TurningRightLoaded;
                    animation.CrossFade("LiftTurnRight");
                    break;
                }
                break;
            // No turn: the walk starts right away. For any flag not listed (such as Inactive,
            // Flinched or Final), only the speeds are reset.
            case RotationType.Zero:
                newSpeed=0;
                curSpeed=0;
                
                if(currentFlag== DroneFlag.Chasing || currentFlag==DroneFlag.Returning ||currentFlag==DroneFlag.PickingUp)
                {
                    PlaySFX(WalkFX,true);
                    CurrentState=DroneState.StartWalk;
                    animation.CrossFade("StartWalk");
                    CancelInvoke();
                    Invoke("OnStartWalkEnd",animationTimes[DroneAnimationTimer.StartWalk]);
                    break;
                }
                else if(currentFlag== DroneFlag.Transporting)
                {
                    CurrentState=DroneState.StartWalkLoaded;
                    animation.CrossFade("StartLiftWalk");
                    CancelInvoke();
                    Invoke("OnStartLoadedWalkingEnd",animationTimes[DroneAnimationTimer.StartLiftWalk]);
                    break;
                }
                else if(currentFlag== DroneFlag.Positioning)
                {
                    currentFlag=DroneFlag.Inactive;
                    CurrentState=DroneState.Idle;
                    animation.CrossFade("Idle");
                    break;
                }
                break;
        }
    }

    //Drone Interface
    public void SetMarble(Transform thePlayer)
    {
        // Sets the chase target. An idle or turning drone re-plans at once; a walking drone brakes
        // first, and OnEndWalkEnd then decides what to do.
        marble=thePlayer;
        if(CurrentState==DroneState.Idle||CurrentState==DroneState.TurningLeft||CurrentState==DroneState.TurningRight)
        {
            ExitIdle();
        }
        else if(CurrentState==DroneState.StartWalk||CurrentState==DroneState.Walking)
        {
            CurrentState=DroneState.EndWalking;
            newSpeed=Speed;
            curSpeed=Speed;
            animation.CrossFade("EndWalk");
            CancelInvoke();
            Invoke("OnEndWalkEnd",animationTimes[DroneAnimationTimer.EndWalk]);
        }

        // A drone that was re-aligning drops that plan, and its pending callbacks, to chase
        // instead.
        if(currentFlag==DroneFlag.Positioning)
        {
            CancelInvoke();
            ExitIdle();
        }
    }

    /// <summary>
    /// Clears the chase target and sends the drone home in a way that fits its current state: stop
    /// the beam, brake, or re-plan a turn.
    /// </summary>
    public void ResetMarble()
    {
        marble=null;
        if(CurrentState==DroneState.Shooting)
        {
            currentFlag=DroneFlag.Returning;
            beamEmitter.Disable();
        }
        else if(CurrentState==DroneState.StartWalk || CurrentState==DroneState.Walking)
        {
            currentFlag=DroneFlag.Returning;
            CurrentState=DroneState.EndWalking;
            newSpeed=Speed;
            curSpeed=Speed;
            animation.CrossFade("EndWalk");
            CancelInvoke();
            Invoke("OnEndWalkEnd",animationTimes[DroneAnimationTimer.EndWalk]);
        }
        else if(CurrentState==DroneState.TurningLeft || CurrentState==DroneState.TurningRight)
        {
            // A drone still at its start point only re-aligns; otherwise it walks back to the
            // beacon.
            if(atStart)
            {
                currentFlag=DroneFlag.Positioning;
            }
            else
            {
                currentFlag=DroneFlag.Returning;
            }
            SetCourse();
        }

        // A bubble that is still held is destroyed together with the lost marble.
        if(bubble)
        {
            Destroy(bubble.gameObject);
        }
    }

    /// <summary>
    /// Cancels any pending phase callback so nothing overrides Dying. It then disables both beams,
    /// plays the death particles and the Die clip, and Die shrinks the drone once the clip stops.
    /// </summary>
    public void DeathTrigger()
    {
        CurrentState=DroneState.Dying;
        CancelInvoke();
        PlaySFX(DieFX,false);
        beamEmitter.Disable();
        beamTrigger.Disable();
        tr.Find("DeathEmitter").GetComponent<ParticleSystem>().Play();
        animation.Stop();
        animation.Play("Die");
    }

    public void Release()
    {
        // The achievement unlocks only if the escape happens within 3 units of DropPoint and the
        // achievement is not yet unlocked.
        if(shredderDist<=3 && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.OnSecondThought.Number])
        {
            AchievementsHelper.UnlockAchievement(AchievementsValues.OnSecondThought.Number,AchievementsValues.OnSecondThought.ID,AchievementsValues.OnSecondThought.Info);
        }
        // The bubble reference is dropped here rather than destroyed, and the marble is told to
        // escape.
        bubble=null;
        if(marble)
        {
            marble.GetComponent<MarbleScript>().Escape();
        }
        Carrying=false;
        CurrentState=DroneState.Flinching;
        currentFlag=DroneFlag.Flinched;
        PlaySFX(Flinch,false);
        animation.CrossFade("Flinch");
        CancelInvoke();
        Invoke("OnFlinchEnd",animationTimes[DroneAnimationTimer.Flinch]);
        // Restores the large sentinel value so a later Release does not reuse an old distance.
        shredderDist=1000000;
    }

    private void DropMarble()
    {
        Destroy(bubble.gameObject);
        // Clearing isKinematic hands the marble's movement back to the physics engine.
        marble.rigidbody.isKinematic=false;
    }

    /// <summary>
    /// Starts the final stop at DropPoint. The bubble becomes unbreakable, and the flag Final
    /// leaves SetCourse with nothing to plan until the celebration resets it.
    /// </summary>
    public void LetGo()
    {
        if(!inPosition)
        {
            currentFlag=DroneFlag.Final;
            bubble.GetComponent<DroneBubbleScript>().Breakable=false;
            bubble.GetComponent<DroneBubbleScript>().NoFlinch();
            animation.CrossFade("EndLiftWalk");
            CurrentState=DroneState.EndWalkingLoaded;
            newSpeed=LoadedSpeed;
            curSpeed=LoadedSpeed;
            CancelInvoke();
            Invoke("OnEndLiftWalkEnd",animationTimes[DroneAnimationTimer.EndLiftWalk]);
            inPosition=true;
        }
    }

    /// <summary>
    /// Switches the beam trigger to pick-up mode and records the bubble and its start position. The
    /// Picking flag makes the next OnEndWalkEnd begin the lift.
    /// </summary>
    public void SetBubble(Transform theBubble)
    {
        beamTrigger.SetToPickUp();
        bubble=theBubble;
        currentFlag=DroneFlag.PickingUp;
        bubble.GetComponent<DroneBubbleScript>().Drone=this;
        bubbleStartPosition=bubble.position;
        elapsedBubbleTime=0;
    }

    /// <summary>
    /// Brakes next to the marble; OnEndWalkEnd then shoots if the flag is Chasing.
    /// </summary>
    public void MarbleInRange()
    {
        CurrentState=DroneState.EndWalking;
        newSpeed=Speed;
        curSpeed=Speed;
        animation.CrossFade("EndWalk");
        CancelInvoke();
        Invoke("OnEndWalkEnd",animationTimes[DroneAnimationTimer.EndWalk]);
    }

    /// <summary>
    /// Only a returning drone reacts: it brakes, then OnEndWalkEnd turns it back to its spawn yaw.
    /// </summary>
    public void ArrivedAtStart()
    {
        if(currentFlag==DroneFlag.Returning)
        {
            atStart=true;
            currentFlag=DroneFlag.Positioning;
            CurrentState=DroneState.EndWalking;
            newSpeed=Speed;
            curSpeed=Speed;
            animation.CrossFade("EndWalk");
            CancelInvoke();
            Invoke("OnEndWalkEnd",animationTimes[DroneAnimationTimer.EndWalk]);
        }
    }

    public void LeftStartPoint()
    {
        atStart=false;
    }

    /// <summary>
    /// Does nothing when audio is disabled in settings. Otherwise it replaces whatever clip the
    /// single AudioSource is playing.
    /// </summary>
    private void PlaySFX(AudioClip newClip,bool loop)
    {
        if(GameSettings.AudioEnabled)
        {
            audio.Stop();
            audio.loop=loop;
            audio.clip=newClip;
            audio.Play();
        }
    }
}

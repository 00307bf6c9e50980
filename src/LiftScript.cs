using UnityEngine;

public class LiftScript : MonoBehaviour {

    public LiftPosition CurrentPosition;
    public LiftSteps UpSteps; //I need to know from where the lift will go
    public LiftSteps DownSteps; //in order to access the proper animation times
    //and Clip names
    public AudioClip ActivateFX;

    private Transform tr;
    private float[] yDelta;
    private float UpTimer;
    private float DownTimer;
    /// <summary>
    /// These sentinels mean that end has not been reached yet. The first arrival there records the
    /// real height.
    /// </summary>
    private float downY = -100000000;
    private float upY = 100000000;
    
    private bool AchievementPossible = false;
    private bool inTransit = false;



    // Use this for initialization
    void Start()
    {
        this.tr = this.transform;
        GetTimers();
        // Stores each child's resting local height. The animation moves the children, and they are
        // put back at these heights after every trip.
        this.yDelta = new float[this.tr.childCount];
        for (int i = 0; i < this.tr.childCount; i++)
        {
            this.yDelta[i] = this.tr.GetChild(i).localPosition.y;
        }
        if (CurrentPosition == LiftPosition.Down)
        {
            downY = tr.position.y;
        }
        else
        {
            upY = tr.position.y;
        }
        // Animates in the physics loop so the moving colliders push the marble.
        animation.animatePhysics = true;
    }

    /// <summary>
    /// Get the duration of the 2 possible animations.
    /// </summary>
    void GetTimers()
    {
        // Each timer equals its clip length, and the arrival callback is invoked after that time.
        switch (this.UpSteps)
        {
            case LiftSteps.Six:
                this.UpTimer = animation.GetClip("LoopUp6").length;
                break;
            case LiftSteps.Twelve:
                this.UpTimer = animation.GetClip("LoopUp12").length;
                break;
            case LiftSteps.Eighteen:
                this.UpTimer = animation.GetClip("LoopUp18").length;
                break;
        }
        switch (this.DownSteps)
        {
            case LiftSteps.Six:
                this.DownTimer = animation.GetClip("LoopDown6").length;
                break;
            case LiftSteps.Twelve:
                this.DownTimer = animation.GetClip("LoopDown12").length;
                break;
            case LiftSteps.Eighteen:
                this.DownTimer = animation.GetClip("LoopDown18").length;
                break;
        }
    }
    /// <summary>
    /// Lift has reached the bottom. Make it stop and start listening for
    /// triggers that will move it up.
    /// </summary>
    void ArrivedAtBottom()
    {
        //Fix the position of the collider. The only anomaly of this model is 
        //that the cube is not precisely centered to the pivot point. This is
        //taken into account in the code, so that the position of the lift is now exact.
        tr.position = new Vector3(tr.position.x, tr.GetChild(0).position.y - yDelta[0], tr.position.z);
        if(downY == -100000000)
        {
            downY = tr.position.y;
        }
        // Later arrivals snap to the recorded height so errors do not build up.
        if (tr.position.y != downY)
        {
            tr.position = new Vector3(tr.position.x, downY, tr.position.z);
        }    
        animation.Stop();
        for (int i = 0; i < this.tr.childCount; i++)
        {
            this.tr.GetChild(i).localPosition = new Vector3(0, this.yDelta[i], 0);
        }
        this.inTransit = false;
        this.CurrentPosition = LiftPosition.Down;
        AchievementPossible = true;
        // For 3 s after arriving, moving the lift again unlocks WrongFloor.
        this.Invoke("AchievementTimeUp", 3.0f);
    }
    /// <summary>
    /// Lift has reached the top. Make it stop and start listening for
    /// triggers that will move it down.
    /// </summary>
    void ArrivedAtTop()
    {
        //Fix the position of the collider. The only anomaly of this model is 
        //that the cube is not precisely centered to the pivot point. This is
        //taken into account in the code, so that the position of the lift is now exact.
        tr.position = new Vector3(tr.position.x, tr.GetChild(0).position.y - yDelta[0], tr.position.z);
        // The first arrival at the top records upY; later arrivals snap to it.
        if (upY == 100000000)
        {
            upY = tr.position.y;
        }
        if (tr.position.y != upY)
        {
            tr.position = new Vector3(tr.position.x, upY, tr.position.z);
        }
        animation.Stop();
        for (int i = 0; i < this.tr.childCount; i++)
        {
            this.tr.GetChild(i).localPosition = new Vector3(0, this.yDelta[i], 0);
        }
        this.inTransit = false;
        this.CurrentPosition = LiftPosition.Up;
        AchievementPossible = true;
        this.Invoke("AchievementTimeUp", 3.0f);
    }

    /// <summary>
    /// Moves the lift either up or down depending on its current possition.
    /// </summary>
    public void MoveLift()
    {
        if (GameSettings.AudioEnabled)
        {
            AudioSource.PlayClipAtPoint(ActivateFX, Vector3.zero);
        }
        // Any position other than Down makes the lift go down.
        if (this.CurrentPosition == LiftPosition.Down)
        {
            switch (this.UpSteps)
            {
                case LiftSteps.Six:
                    animation.Play("LoopUp6");         
                    break;
                case LiftSteps.Twelve:
                    animation.Play("LoopUp12");           
                    break;
                case LiftSteps.Eighteen:
                    animation.Play("LoopUp18");
                    break;
            }
            this.Invoke("ArrivedAtTop", this.UpTimer);
        }
        else
        {
            switch (this.DownSteps)
            {
                case LiftSteps.Six:
                    animation.Play("LoopDown6");           
                    break;
                case LiftSteps.Twelve:
                    animation.Play("LoopDown12");           
                    break;
                case LiftSteps.Eighteen:
                    animation.Play("LoopDown18");
                    break;
            }
            this.Invoke("ArrivedAtBottom", this.DownTimer);
        }
        // Stays true until the arrival callback, and callers refuse to move the lift while it is
        // set.
        this.inTransit = true;
        if(AchievementPossible && !GameSettings.Achievements.AchievementsUnlocked[AchievementsValues.WrongFloor.Number])
        {
            AchievementsHelper.UnlockAchievement(AchievementsValues.WrongFloor.Number, AchievementsValues.WrongFloor.ID, AchievementsValues.WrongFloor.Info);
        }
    }

    void AchievementTimeUp()
    {
        AchievementPossible = false;
    }
    /// <summary>
    /// Returns wether the lift is moving or still.
    /// </summary>
    /// <returns></returns>
    public bool IsInTransit()
    {
        return this.inTransit;
    }
}

/*
 * Reacts to the marble at a drone's drop point. A carrying drone is told to LetGo, a non-metal
 * marble that hits the shredder is destroyed, and both cases start the parent's shredding
 * animation, which stops after 5 seconds.
 */
using UnityEngine;

public class DroneShredderScript : MonoBehaviour
{
    public AudioClip ActivateFX;
    private DroneScript drone;
	// Use this for initialization
	void Start ()
    {
        // Disabling the component does not stop Unity from sending the trigger and collision
        // messages below.
        enabled=false;
	}
    
    private void OnTriggerEnter(Collider other)
    {
        if(drone && other.tag=="Player" && drone.Carrying)
        {
            drone.LetGo();
            Activate();
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if(other.gameObject.tag=="Player")
        {
            if(other.gameObject.GetComponent<MarbleScript>().CurrentType!=MarbleType.Metal)
            {
                other.gameObject.GetComponent<MarbleScript>().DestroyMarble();
                
            }
            Activate();

        }
    }

    public void SetDrone(DroneScript theDrone)
    {
        drone=theDrone;
    }
    private void Activate()
    {
        // A run that is already playing is not restarted; the sound plays at the world origin.
        if(!transform.parent.animation.isPlaying)
        {
            if(GameSettings.AudioEnabled)
            {
                AudioSource.PlayClipAtPoint(ActivateFX,Vector3.zero);
            }
            transform.parent.animation.Play();
            Invoke("Deactivate",5);
        }

    }

    private void Deactivate()
    {
        transform.parent.animation.Stop();
    }



}

using UnityEngine;

/// <summary>
/// The drone's child "BeamTrigger": tells the drone when the marble comes within reach, at the
/// chase radius while chasing and at the pick-up radius while picking up.
/// </summary>
[RequireComponent(typeof(SphereCollider))]
public class DroneBeamTriggerScript : MonoBehaviour
{
	public float ChaseRadius = 5;
	public float PickUpRadius = 2;

	private DroneScript drone;

	public void SetDrone(DroneScript theDrone)
	{
		drone = theDrone;
	}

	public void Enable()
	{
		collider.enabled = true;
	}

	public void Disable()
	{
		collider.enabled = false;
	}

	public void SetToChase()
	{
		GetComponent<SphereCollider>().radius = ChaseRadius;
	}

	public void SetToPickUp()
	{
		GetComponent<SphereCollider>().radius = PickUpRadius;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && other.GetComponent<MarbleScript>().CurrentType != MarbleType.Metal &&
			other.GetComponent<MarbleScript>().CurrentType != MarbleType.Balloon)
		{
			drone.MarbleInRange();
		}
	}
}

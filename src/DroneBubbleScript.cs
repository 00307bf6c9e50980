using UnityEngine;

/// <summary>
/// The bubble the drone's beam makes: it holds the marble, kinematic, at its own position. Once
/// Breakable, the space key breaks it. A bubble that goes frees the marble, and one that goes
/// without NoFlinch makes the drone let go.
/// </summary>
public class DroneBubbleScript : MonoBehaviour
{
	public Transform Marble;
	public DroneScript Drone;
	public bool Breakable = false;

	private bool noFlinch = false;

	public void NoFlinch()
	{
		noFlinch = true;
	}

	void Update()
	{
		if(Marble)
		{
			Marble.rigidbody.isKinematic = true;
			Marble.position = transform.position;
		}
		if(Breakable && Input.GetKeyDown(KeyCode.Space))
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if(Marble)
		{
			Marble.GetComponent<MarbleScript>().Escape();
		}
		if(!noFlinch && Drone)
		{
			Drone.Release();
		}
	}
}

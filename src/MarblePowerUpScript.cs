using UnityEngine;

/// <summary>
/// A power-up pickup: the marble touching it changes type. A pickup that regenerates leaves a
/// beacon that brings it back after the marble's next loss.
/// </summary>
public class MarblePowerUpScript : MonoBehaviour
{
	public MarbleType Type;
	public float Duration = -1;
	public float Height;
	public bool Regenerate;
	public GameObject Beacon;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			if(Regenerate)
			{
				GameObject beacon = Instantiate(Beacon, transform.root.position, Quaternion.identity) as GameObject;
				beacon.GetComponent<PowerUpBeacon>().Type = Type;
				beacon.GetComponent<PowerUpBeacon>().BalloonHeight = Height;
			}
			MarbleType revertTo = other.GetComponent<MarbleScript>().CurrentType;
			if(revertTo == MarbleType.Metal)
			{
				float remaining;
				other.GetComponent<MetalMarbleScript>().GetParameters(out remaining, out revertTo);
			}
			GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelManager>().PowerUpAcquired(Type, Duration, revertTo, Height);
			Destroy(transform.root.gameObject);
		}
	}
}

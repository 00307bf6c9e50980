using UnityEngine;

/// <summary>
/// A mine: the marble touching it lights the fuse, and the blast destroys the marble within
/// BlastRadius. A mine that regenerates leaves a beacon that brings it back after the marble's
/// next loss.
/// </summary>
public class MineScript : MonoBehaviour
{
	public enum MineSet
	{
		Instant,
		Short,
		Long
	}

	public MineSet FuseSet;
	public bool Regenerate;
	public float BlastRadius = 2;
	public GameObject Explosion;
	public GameObject Beacon;

	private bool lit = false;

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !lit)
		{
			lit = true;
			switch(FuseSet)
			{
				case MineSet.Instant:
					Invoke("Blast", 0);
					break;
				case MineSet.Short:
					Invoke("Blast", 1);
					break;
				case MineSet.Long:
					Invoke("Blast", 3);
					break;
			}
		}
	}

	void Blast()
	{
		if(Regenerate)
		{
			GameObject beacon = Instantiate(Beacon, transform.position, Quaternion.identity) as GameObject;
			beacon.GetComponent<ObjectBeacon>().Type = ObjectBeacon.ObjectType.Mine;
			beacon.GetComponent<ObjectBeacon>().MineFuse = FuseSet;
		}
		Instantiate(Explosion, transform.position, Quaternion.identity);
		foreach(Collider hit in Physics.OverlapSphere(transform.position, BlastRadius))
		{
			if(hit.tag == "Player")
			{
				hit.GetComponent<MarbleScript>().DestroyMarble();
			}
		}
		Destroy(gameObject);
	}
}

/*
 * Detects the player for the zeppelin: a Player-tagged collider entering it calls BeginAttack on
 * the zeppelin set by SetZeppelin.
 */
using UnityEngine;

public class ZeppelinTrigger : MonoBehaviour
{
	private ZeppelinScript zeppelin;
	void Start()
	{
		enabled = false;
	}

	public void SetZeppelin(ZeppelinScript theZeppelin)
	{
		zeppelin = theZeppelin;
	}

	public void Disable()
	{
		// This turns off the collider itself, which stops trigger events.
		collider.enabled = false;
	}

	public void Enable()
	{
		collider.enabled = true;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
			zeppelin.BeginAttack();
	}
}

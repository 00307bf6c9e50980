using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On every marble: reports its loss to the level manager, once, and counts the cannon ball hits
/// for AFriendOfMine.
/// </summary>
public class MarbleScript : MonoBehaviour
{
	public MarbleType CurrentType;
	public float OutOfWorldY = -20;

	private LevelManager manager;
	private bool lost = false;
	private List<int> countedBalls = new List<int>();

	public void SetManager(LevelManager theManager)
	{
		manager = theManager;
	}

	void Update()
	{
		if(!lost && transform.position.y < OutOfWorldY)
		{
			lost = true;
			manager.OutOfWorld(CurrentType);
		}
	}

	public void DestroyMarble()
	{
		if(!lost)
		{
			lost = true;
			float balloonHeight = 0;
			if(CurrentType == MarbleType.Balloon)
			{
				balloonHeight = GetComponent<BalloonControls>().MaxHeight;
			}
			manager.MarbleDestroyed(CurrentType, balloonHeight);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// A cannon ball's hit; each ball counts once.
	/// </summary>
	public void TryHarder(int cannonID, int ballID)
	{
		if(!countedBalls.Contains(ballID))
		{
			countedBalls.Add(ballID);
			manager.AFriendOfMine();
		}
	}

	/// <summary>
	/// A drone bubble holds the marble by making it kinematic.
	/// </summary>
	public bool DroneBubble()
	{
		return rigidbody.isKinematic;
	}

	public void Escape()
	{
		rigidbody.isKinematic = false;
	}
}

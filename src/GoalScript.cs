using UnityEngine;

/// <summary>
/// The level's goal: the marble reaching it clears the level, once.
/// </summary>
public class GoalScript : MonoBehaviour
{
	private LevelManager manager;
	private bool reached = false;

	public void SetManager(LevelManager theManager)
	{
		manager = theManager;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player" && !reached)
		{
			reached = true;
			manager.ClearLevel();
		}
	}
}

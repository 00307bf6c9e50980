using UnityEngine;

/// <summary>
/// The metal marble lasts its duration, then turns back into the marble it was. A duration of -1
/// lasts.
/// </summary>
public class MetalMarbleScript : MonoBehaviour
{
	private float remaining = -1;
	private MarbleType revertType = MarbleType.Normal;

	public void SetParameters(float duration, MarbleType revertTo)
	{
		remaining = duration;
		revertType = revertTo;
	}

	public void GetParameters(out float duration, out MarbleType revertTo)
	{
		duration = remaining;
		revertTo = revertType;
	}

	void Update()
	{
		if(remaining > 0)
		{
			remaining -= Time.deltaTime;
			if(remaining <= 0)
			{
				remaining = -1;
				LevelManager manager = GameObject.FindGameObjectWithTag("Manager").GetComponent<LevelManager>();
				manager.PowerUpAcquired(revertType, -1, MarbleType.Normal, manager.BalloonHeight);
			}
		}
	}
}

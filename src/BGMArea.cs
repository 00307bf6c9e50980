using UnityEngine;

/// <summary>
/// An ambient area: the marble entering it switches the music and lights to its ambient.
/// </summary>
public class BGMArea : MonoBehaviour
{
	public BGMType Ambient;

	private BGMSwitch controller;

	public void SetController(BGMSwitch theController)
	{
		controller = theController;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			controller.ChangeAmbient(Ambient);
		}
	}
}

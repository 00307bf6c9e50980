using UnityEngine;

/// <summary>
/// On the main camera: follows the marble at an offset.
/// </summary>
public class CameraFollowScript : MonoBehaviour
{
	public Vector3 Offset = new Vector3(0, 6, -8);
	public float Smoothing = 4;

	private Transform followed;

	/// <summary>
	/// A reset jumps to the target; otherwise the camera eases there.
	/// </summary>
	public void SetFollowed(Transform target, bool reset)
	{
		followed = target;
		if(reset)
		{
			transform.position = target.position + Offset;
		}
	}

	public void DetachCamera()
	{
		followed = null;
	}

	void LateUpdate()
	{
		if(followed)
		{
			transform.position = Vector3.Lerp(transform.position, followed.position + Offset, Smoothing * Time.deltaTime);
		}
	}
}

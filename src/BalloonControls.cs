using UnityEngine;

/// <summary>
/// The balloon marble floats up to MaxHeight, a world height, and no higher.
/// </summary>
public class BalloonControls : MonoBehaviour
{
	public float MaxHeight;
	public float RiseSpeed = 2;

	void Update()
	{
		Vector3 position = transform.position;
		float height = Mathf.Min(position.y + RiseSpeed * Time.deltaTime, MaxHeight);
		transform.position = new Vector3(position.x, height, position.z);
		if(height >= MaxHeight && rigidbody.velocity.y > 0)
		{
			rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z);
		}
	}
}

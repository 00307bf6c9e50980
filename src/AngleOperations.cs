using UnityEngine;

/// <summary>
/// Yaw helpers, in degrees measured from +Z toward +X as eulerAngles.y is.
/// </summary>
public static class AngleOperations
{
	/// <summary>
	/// The yaw, 0 to 360, of the direction (x, z).
	/// </summary>
	public static float RotationAngle(Vector2 direction)
	{
		float angle = Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
		return angle < 0 ? angle + 360 : angle;
	}

	/// <summary>
	/// The size of the shortest turn between two yaws, 0 to 180.
	/// </summary>
	public static float DeltaAngle(float target, float current)
	{
		float delta = (target - current) % 360;
		if(delta > 180)
		{
			delta -= 360;
		}
		else if(delta < -180)
		{
			delta += 360;
		}
		return Mathf.Abs(delta);
	}

	/// <summary>
	/// Zero when no turn is needed, CW when adding delta to current reaches target, else CCW.
	/// </summary>
	public static RotationType RotationDirection(float target, float current, float delta)
	{
		if(delta < 0.1f)
		{
			return RotationType.Zero;
		}
		if(DeltaAngle(target, current + delta) <= DeltaAngle(target, current - delta))
		{
			return RotationType.CW;
		}
		return RotationType.CCW;
	}
}

/*
 * Nine static integer indices, 0 to 8, one for each drone action such as walking, lifting,
 * dropping or celebrating.
 */
using UnityEngine;

public class DroneAnimationTimer {
	public static int	StartWalk = 0;
	public static int	EndWalk = 1;
	public static int	Shoot = 2;
	public static int	Lift = 3;
	public static int	StartLiftWalk = 4;
	public static int	EndLiftWalk = 5;
	public static int	Drop = 6;
	public static int	Flinch = 7;
	public static int	Celebrate = 8;
}

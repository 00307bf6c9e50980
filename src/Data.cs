/*
 * Declares game-wide enums and one interface, with no logic of their own. ZeppelinScript drives
 * its state machine from ZeppelinState and ZeppelinFlag, and it reads RotationType as the turning
 * direction that AngleOperations returns.
 */
using UnityEngine;

public enum AchievementType {
	Platinum,
	Gold,
	Silver,
	Bronze
}

public enum AnalogTypes
{
	Left = 0,
	Right,
	DPad,
	LTRT,
	none
};

public enum AxisTypes
{
	Horizontal = 0,
	Vertical,
	DPadH,
	DPadV,
	none
};

public enum BGMType
{
	Grass = 0,
	Ice,
	Sand
}

public enum CollectibleType
{
	Diamond,
	Ruby,
	Sapphire
}

public enum CrusherSide
{
	Horizontal,
	Vertical
}

public enum DroneFlag
{
	Inactive = 0,
	Chasing,
	PickingUp,
	Transporting,
	Flinched,
	Returning,
	Positioning,
	Final
}


public enum DroneState
{
	Idle = 0,
	TurningLeft,
	TurningRight,
	StartWalk,
	Walking,
	EndWalking,
	Shooting,
	PickingUp,
	TurningLeftLoaded,
	TurningRightLoaded,
	StartWalkLoaded,
	WalkingLoaded,
	EndWalkingLoaded,
	Flinching,
	Dropping,
	Partying,
	Dying
}

public enum HelpsEnum
{
	Balloon = 0,
	Bubbles,
	DeZone,
	FauxGravity,
	Lift,
	Rubies,
	Xs
}

/// <summary>
/// Both methods return bool, and each implementer decides what the result means.
/// </summary>
public interface IActivable
{
	bool Activate();
	bool DeActivate();
}

public enum JoystickType
{
	ps3 = 0,
	ps2,
	xbox,
	ouya,
	usb,
	none
};

public enum LiftPosition
{
	Up,
	Down
}

/// <summary>
/// The members carry explicit values 0 to 2, so their int values stay fixed even if the members are
/// reordered.
/// </summary>
public enum LiftSteps
{
	Six = 0,
	Twelve = 1,
	Eighteen = 2
}

public enum MarbleType
{
	Normal,
	Crystal,
	Balloon,
	Metal,
	Mini
}

public enum ScreenMovementAxis
{
	Horizontal,
	Vertical
}

public enum Tweens
{
	Spring,
	Linear,
	EaseInOutQuad
}

public enum ZeppelinFlag
{
	Inactive,
	Active
}

public enum ZeppelinState
{
	Idle = 0,
	TurningLeft,
	TurningRight,
	Accelerating,
	Moving,
	Stopping,
	Attacking,
	Dying
}

public enum RotationType
{
	CW = 0,
	CCW,
	Zero
}

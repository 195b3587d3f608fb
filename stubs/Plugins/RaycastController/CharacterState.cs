// Stand-in for the raycast platform controller's CharacterState: what the character is doing, as RaycastCharacterController2D.State reports it.
public enum CharacterState
{
	IDLE,
	WALKING,
	RUNNING,
	JUMPING,
	DOUBLE_JUMPING,
	FALLING,
	DASHING,
	AIMING,
	AIMING_WALK
}

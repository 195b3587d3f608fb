/*
 * Turns a flying enemy to face its target, or its direction of travel when it has none, and tilts
 * two turbine bones of its Spine skeleton. SetComponents caches both bones and their starting
 * rotations, and Update eases each found bone toward that start plus an offset.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class FRDirectionChecker : EnemyDirectionChecker
{
	private Spine.Bone frontTurbineBone;
	private Spine.Bone backTurbineBone;
	private bool	   initializedRotations;
	private float	   frontTurbineInitialRotation;
	private float	   backTurbineInitialRotation;
	private GameObject Target;
	public float	   SmoothRotation;

	protected override void SetComponents()
	{
		CurrentDirection = GetDirectionFromString(StartingDirection);
		enemyManager = GetComponent<EnemyManager>();

		// A bone missing from the skeleton stays null and is skipped in Update.
		frontTurbineBone = enemyManager.Skeleton.skeleton.FindBone("FR_turbine_front");
		if (frontTurbineBone != null)
		{
			frontTurbineInitialRotation = frontTurbineBone.rotation;
		}

		backTurbineBone = enemyManager.Skeleton.skeleton.FindBone("FR_turbine_back");
		if (backTurbineBone != null)
		{
			backTurbineInitialRotation = backTurbineBone.rotation;
		}
	}

	//Llamado en el update, controla la dirección del enemigo
	protected override void Update()
	{
		// Tilt offset in degrees: 20 while moving sideways, 0 when Movement.x is exactly zero.
		float rotationRelative = 20f;

		if (enemyManager.Movement.x == 0)
		{
			rotationRelative = 0;
		}

		// With no target, facing changes only when the sign of movement disagrees with it.
		if (enemyManager.Target.Value == null) //Si todavía no tiene objetivo, la dirección que marca el movimiento
		{
			if (enemyManager.Movement.x < 0 && CurrentDirection != GetDirectionFromString("Left"))
			{
				CurrentDirection = GetDirectionFromString("Left");
				CheckOrientation();
			}
			else if (enemyManager.Movement.x > 0 && CurrentDirection != GetDirectionFromString("Right"))
			{
				CurrentDirection = GetDirectionFromString("Right");
				CheckOrientation();
			}
		}
		else
		{
			if (transform.position.x < enemyManager.Target.Value.transform.position.x)
			{
				CurrentDirection = GetDirectionFromString("Right");
				CheckOrientation();
			}
			else
			{
				CurrentDirection = GetDirectionFromString("Left");
				CheckOrientation();
			}

			// With a target, moving right flips the tilt sign.
			if (enemyManager.Movement.x > 0)
			{
				rotationRelative = -rotationRelative;
			}
		}

		// For example, Movement.x 0.8 with a target gives -20, then -40.
		if (enemyManager.Movement.x > 0.5 || enemyManager.Movement.x < -0.5)
		{
			rotationRelative = rotationRelative * 2;
		}

		if (frontTurbineBone != null)
		{
			// Each frame closes a SmoothRotation fraction of the gap; 1 snaps to the goal.
			frontTurbineBone.rotation = Mathf.Lerp(frontTurbineBone.rotation, rotationRelative + frontTurbineInitialRotation, SmoothRotation);
		}

		if (backTurbineBone != null)
		{
			backTurbineBone.rotation = Mathf.Lerp(backTurbineBone.rotation, rotationRelative + backTurbineInitialRotation, SmoothRotation);
		}
	}
}

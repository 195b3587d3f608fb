/*
 * Moves a bullet in a straight line at the FSM Speed, along a direction that the AddForce methods
 * aim at the FSM Target.
 */
using UnityEngine;
using System;

/// <summary>
/// Spheric bullet.
/// </summary>
public class SphericBullet : BulletBase {

	Vector3							    direction;

	//UNITY METHODS//

	void Update()
	{
		// Direction is unit length, so Speed is distance per second; until an AddForce call finds
		// a target, direction is zero and the bullet stays put.
		this.transform.position += speed.Value * direction * Time.deltaTime;
	}

	//END UNITY METHODS//
    protected override void SetPlaymaker()
    {
        mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
        type = mainFSM.FsmVariables.FindFsmString("Type");
        speed = mainFSM.FsmVariables.FindFsmFloat("Speed");
    }

	public void AddForceWithVariance(float offsetY)
	{
		HutongGames.PlayMaker.FsmGameObject target = mainFSM.FsmVariables.FindFsmGameObject("Target");
		if (target.Value != null)
		{
			// Offsets move the aim point before normalizing, changing angle but not speed; with no
			// target the old direction is kept.
			direction = new Vector3(target.Value.transform.position.x - transform.position.x, target.Value.transform.position.y - transform.position.y + offsetY, 0).normalized;
		}
	}

	public void AddForceWithVarianceRandom(float offsetY, float range)
	{
		HutongGames.PlayMaker.FsmGameObject target = mainFSM.FsmVariables.FindFsmGameObject("Target");
		// Range 2 shifts the aim height by between -2 and 2.
		float newRange = UnityEngine.Random.Range(-range, range);

		if (target.Value != null)
		{
			direction = new Vector3(target.Value.transform.position.x - transform.position.x, target.Value.transform.position.y + newRange - transform.position.y + offsetY, 0).normalized;
		}
	}

	public void AddForceWithBothVariance(float offsetX, float offsetY)
	{
		HutongGames.PlayMaker.FsmGameObject target = mainFSM.FsmVariables.FindFsmGameObject("Target");
		if (target.Value != null)
		{
			direction = new Vector3(target.Value.transform.position.x - transform.position.x + offsetX, target.Value.transform.position.y - transform.position.y + offsetY, 0).normalized;
		}
	}

	public void StopToHide()
	{
		// Zero speed leaves the position unchanged in Update.
		speed = 0f;
	}
}

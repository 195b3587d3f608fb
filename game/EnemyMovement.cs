/*
 * Provides enemy movement input and aims the arm bone of a Spine skeleton. Awake takes the sibling
 * EnemyManager, finds "parent_aiming_bone" when a skeleton exists, and reads the Main FSM's
 * Target. The AimTarget methods turn the enemy toward that target through the
 * EnemyDirectionChecker, then rotate the bone so the arms point at it, with optional random spread
 * and extra height. MovementToPursue and DistanceToTarget return a horizontal step direction and a
 * horizontal distance.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class EnemyMovement : RaycastCharacterInput {
	
	protected GameManager gameManager;

	protected EnemyManager enemyManager;		
	/// <summary>
	/// Stays null without a skeleton, and the aim methods need it set.
	/// </summary>
	private Spine.Bone armsParentBone;	
	private float armsParentRotation;
	private Vector3 targetDirection;	

    protected FsmGameObject target;

	protected virtual void Awake () {
		this.gameManager = GameManager.Instance;
		this.SetComponents();			
		this.SetPlaymaker();
	}

	protected virtual void SetComponents () {
		enemyManager = this.GetComponent<EnemyManager>();
		if(enemyManager.Skeleton) {
			armsParentBone = enemyManager.Skeleton.skeleton.FindBone("parent_aiming_bone");
		}
	}	

	protected virtual void SetPlaymaker () {		
		target = enemyManager.MainFSM.FsmVariables.FindFsmGameObject("Target");		
	}

	/// <summary>
	/// Returns -1 when posA is left of posB and 1 when it is right, but 0 within 0.2 units: posA 3
	/// and posB 5 give -1, while posA 5.1 and posB 5 give 0.
	/// </summary>
	public float MovementToPursue(float posA, float posB) {
		float movement = 0;
		float distanceX = Mathf.Abs(posA - posB);
		if(posA < posB && distanceX > 0.2f) {
			movement = -1;
		}
		else if(posA > posB && distanceX > 0.2f){
			movement = 1;
		}
		return movement;
	}

	/// <summary>
	/// Same rule applied to the x positions of two objects; returns 0 if either one is null.
	/// </summary>
	public float MovementToPursue(GameObject targetA, GameObject targetB) {
		float movement = 0;
		if(targetA != null && targetB != null) {
			float distanceX = Mathf.Abs(targetA.transform.position.x - targetB.transform.position.x);
			if(targetA.transform.position.x < targetB.transform.position.x && distanceX > 0.2f) {
				movement = -1;
			}
			else if(targetA.transform.position.x > targetB.transform.position.x && distanceX > 0.2f){
				movement = 1;
			}
		}
		return movement;
	}

	/// <summary>
	/// Horizontal distance only; a null target gives 0, the same as being level with it.
	/// </summary>
	public float DistanceToTarget(GameObject target) {
		float distance = 0;
		if(target != null) {
			distance = Mathf.Abs(this.transform.position.x - target.transform.position.x);
		}
		return distance;
	}

	public void AimTarget() {
		// Target left of the enemy turns it left, right turns it right, and equal x keeps the
		// facing. Turning happens before the bone rotation, so the flip state that the rotation
		// reads is current.
		if(this.target.Value != null) {
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x < this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Left");
			}
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x > this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Right");
			}		
			// Variance 0 aims with no random spread.
			RotateBone(armsParentBone, 0);
		}
	}

	public void AimTargetWithVariance(float variance) {
		if(this.target.Value != null) {
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x < this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Left");
			}
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x > this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Right");
			}		
			RotateBone(armsParentBone, variance);
		}
	}

	public void AimTargetWithVarianceAndExtraHeight(float variance, float extraHeight) {
		if(this.target.Value != null) {
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x < this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Left");
			}
			if(this.enemyManager.DirectionChecker != null)
			if(this.target.Value.transform.position.x > this.transform.position.x) {
				this.enemyManager.DirectionChecker.ChangeDirection("Right");
			}		
			this.RotateBoneWithExtraHeight(armsParentBone, variance, extraHeight);
		}
	}

	/// <summary>
	/// Bone world coordinates are relative to the skeleton, so they are scaled by the transform and
	/// offset by its position to get a point in the scene.
	/// </summary>
	private void RotateBone(Spine.Bone bone, float variance) {
		float objectPosX = (bone.WorldX * this.transform.localScale.x) + this.transform.position.x;
		float objectPosY = (bone.WorldY * this.transform.localScale.y) + this.transform.position.y;
		Vector2 objetPos = new Vector2(objectPosX, objectPosY);

		float distanceX = this.target.Value.transform.position.x - objetPos.x;
		// Aims 0.5 units above the target's origin.
		float distanceY = (this.target.Value.transform.position.y + 0.5f) - objetPos.y;
		Vector2 distance = new Vector2(distanceX, distanceY);

		float angle = Mathf.Atan2(distance.y, distance.x)*Mathf.Rad2Deg;
		// The parent's world rotation is the bone's world rotation minus its local rotation, so
		// subtracting it turns the scene angle into a local one.
		float globalBoneRotation = bone.WorldRotation - bone.Rotation;		
		float localRotationTarget = angle - globalBoneRotation;
		// Adds a uniform offset within half the variance either side, so variance 10 gives up to 5
		// degrees each way.
		localRotationTarget = localRotationTarget + UnityEngine.Random.Range(0,variance)-variance/2;
		// When the skeleton is mirrored, the local angle is reflected, so 30 becomes 150.
		if(enemyManager.Skeleton.skeleton.FlipX) {
			localRotationTarget = 180-localRotationTarget;
		}
		
		bone.Rotation = localRotationTarget;		
	}

	private void RotateBoneWithExtraHeight(Spine.Bone bone, float variance, float extraHeight) {
		float objectPosX = (bone.WorldX * this.transform.localScale.x) + this.transform.position.x;
		float objectPosY = (bone.WorldY * this.transform.localScale.y) + this.transform.position.y;
		Vector2 objetPos = new Vector2(objectPosX, objectPosY);

		float distanceX = this.target.Value.transform.position.x - objetPos.x;
		// Works like RotateBone, except that the aim point is raised by extraHeight on top of the
		// 0.5 offset.
		float distanceY = (this.target.Value.transform.position.y + 0.5f + extraHeight) - objetPos.y;
		Vector2 distance = new Vector2(distanceX, distanceY);

		float angle = Mathf.Atan2(distance.y, distance.x)*Mathf.Rad2Deg;
		float globalBoneRotation = bone.WorldRotation - bone.Rotation;		
		float localRotationTarget = angle - globalBoneRotation;
		localRotationTarget = localRotationTarget + UnityEngine.Random.Range(0,variance)-variance/2;
		if(enemyManager.Skeleton.skeleton.FlipX) {
			localRotationTarget = 180-localRotationTarget;
		}
		
		bone.Rotation = localRotationTarget;		
	}
}

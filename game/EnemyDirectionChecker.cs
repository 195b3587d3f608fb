/*
 * Keeps an enemy's facing, stored as CurrentDirection with 1 for right and -1 for left, and flips
 * its Spine skeleton to match. Awake reads the sibling EnemyManager and StartingDirection, then
 * applies the orientation. Update follows either the actual change in x or the movement input.
 * ChangeDirection, FaceTo and FaceToTarget let other code turn the enemy, and FlippedAim is set
 * when it turns while in AimWalking.
 */
using UnityEngine;
using System;

public class EnemyDirectionChecker : DirectionChecker2D {
	/// <summary>
	/// When true, facing follows the change in x position between frames instead of the movement
	/// input.
	/// </summary>
	public bool DirectionOrientation;
	/// <summary>
	/// Swaps the flipX value used for each direction.
	/// </summary>
	public bool Invert;
	public string StartingDirection = "Right";

	protected GameManager gameManager;	
	protected EnemyManager enemyManager;
	/// <summary>
	/// X position from the previous Update, used only when DirectionOrientation is set.
	/// </summary>
	private float lastPosition;		

	protected virtual void Awake () {
		this.gameManager = GameManager.Instance;
		this.SetComponents();
		this.CheckOrientation();
	}	

	protected virtual void SetComponents () {
		this.enemyManager = this.GetComponent<EnemyManager>();
		this.CurrentDirection = GetDirectionFromString(this.StartingDirection);
		this.lastPosition = this.enemyManager.transform.position.x;
	}		

	protected virtual void Update () {
		if(this.DirectionOrientation) {
			if(this.enemyManager.transform.position.x < this.lastPosition && this.CurrentDirection != GetDirectionFromString("Left")) {
				this.CurrentDirection = GetDirectionFromString("Left");
				this.CheckOrientation();
			}
			else if(this.enemyManager.transform.position.x > this.lastPosition && this.CurrentDirection != GetDirectionFromString("Right")){
				this.CurrentDirection = GetDirectionFromString("Right");
				this.CheckOrientation();
			}
			// Updated every frame so the comparison is always one frame back; an enemy that has
			// not moved keeps its facing.
			this.lastPosition = this.enemyManager.transform.position.x;
		}
		else
		if(!enemyManager.State.Equals("AimWalking") && !enemyManager.State.Equals("aiming")){	
			if(this.enemyManager.Movement.x < 0 && this.CurrentDirection != GetDirectionFromString("Left")) {
				this.CurrentDirection = GetDirectionFromString("Left");
				this.CheckOrientation();
			}
			else if(this.enemyManager.Movement.x > 0 && this.CurrentDirection != GetDirectionFromString("Right")){
				this.CurrentDirection = GetDirectionFromString("Right");
				this.CheckOrientation();
			}
		}
	}

	public void ChangeDirection (string newDirectionString) {		
		int newDirection = this.GetDirectionFromString (newDirectionString);	
		//If actual direction is different to the new direction and is aiming
		//then I know that the animation will be to the wrong direction since the animation system cannot change it.
		//I need to let the aiming system know that the character needs to flip its aiming.
		if(this.CurrentDirection != newDirection && enemyManager.State.Equals("AimWalking")) {
			enemyManager.FlippedAim = true;
		}
		else {
			enemyManager.FlippedAim = false;
		}
		this.CurrentDirection = newDirection;		
		this.CheckOrientation();
	}

	public void CheckOrientation () {
		if(this.enemyManager.Skeleton) {
			// With Invert off, right is unflipped and left is flipped; any other direction value
			// leaves flipX as it is.
			if(this.CurrentDirection == 1) {
				if(this.Invert) {
					this.enemyManager.Skeleton.skeleton.flipX = true;			 
				}
				else {					
					this.enemyManager.Skeleton.skeleton.flipX = false;
				}
			}
			else if(this.CurrentDirection == -1) {				
				if(this.Invert) {
					this.enemyManager.Skeleton.skeleton.flipX = false;					
				}
				else {					
					this.enemyManager.Skeleton.skeleton.flipX = true;
				}
			}	
		}
	}

	public int GetDirectionFromString (string direction) {
		int newDirection = 0;
		if(direction.Equals("Left")) {
			newDirection = -1;
		}
		else if(direction.Equals("Right")){
			newDirection = 1;
		}
		else {
			// Any other string returns the opposite of the current direction, so "Flip" while
			// facing 1 gives -1.
			newDirection = this.CurrentDirection*-1;				
		}
		return newDirection;
	}

	/// <summary>
	/// Turns only when dir points opposite to the current facing, and dir 0 changes nothing; any
	/// facing other than 1 is handled as left here.
	/// </summary>
	public void FaceTo (float dir) {
		if(this.CurrentDirection == 1){
			if(dir < 0) {
				this.ChangeDirection("Left");
			}
		}
		else if(dir > 0){
			this.ChangeDirection("Right");					
		}			
	}

	public void FaceToTarget(GameObject target) {
		if(target != null) {
			float targetPosition = target.transform.position.x;
			float selfPosition = this.gameObject.transform.position.x;
			// Equal x counts as left.
			if(targetPosition > selfPosition) {
				this.ChangeDirection("Right");
			}
			else {
				this.ChangeDirection("Left");
			}
		}
	}
}

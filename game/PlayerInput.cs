using UnityEngine;
using InControl;
using HutongGames.PlayMaker;
using Spine;
using Structs;

/**
 * This class extends RaycastCharacterInput, the raycast input class, in order to
 * identificate the player requests and to move and act in accord.
 * 
 * NOTICE
 * The bullet lauch is resolved in a PlaymakerFSM "Weapon" by the send function,
 * the INPUT part is commited here.
 */
public class PlayerInput : RaycastCharacterInput
{
	public Transform AimTransform;
	
	private GameManager gameManager;
	private PlayerManager playerManager;
	
	private Bone headBone;
	private Bone bodyBone;
	private Bone shoulderBackBone;
	private Bone shoulderFrontBone;
	
	private bool initializedRotations = false;
	private float headRotation;
	private float bodyRotation;
	private float shoulderBackRotation;
	private float shoulderFrontRotation;
	private float angle;
	
	private Vector3 targetDirection;
	
	private bool canCover;
	
	public bool CanJump = true;
	public bool CanDash = true;
	public bool CanAim = true;
	public bool CanReload = true;
	public bool CanAction = true;
	public bool CanMove = true;
	public bool CanChangeGem = true;
	
	private bool jumpReady = true;
	private bool dashReady = true;
	
	private GameObject coverage;
	
	private FsmGameObject targetPosition;
	private DirectionX playerSide;
	private string coverSide = "Left";
	
	private float timeExplosive;
	
	public float MaxRotationAngleUp = 60;
	public float MaxRotationAngleDown = 60;
	
	public float SmoothAim = 0.3f;
	
	public float ExplosiveAddonMaxLimit = 7.0f;
	public float ExplosiveMax = 20;
	public float ExplosiveAddonTime = 10;
	public float ExplosiveFinalTimeFactor = 1.1f;
	
	public float SmoothLaserDistanceMin = 0.005f;
	
	/**
	 * Starts the PlayerInput needed components and sets 
	 * the device to use as an active device.
	 */
	void Start()
	{
		// Set the GameManager
		gameManager = GameManager.Instance;
		
		SetComponents();
		SetPlaymaker();
	}
	
	/**
	 * Sets the skeleton animation component reference.
	 */
	private void SetComponents()
	{
		// Set the PlayerManager
		playerManager = gameManager.MainGameDirector.PlayerManager;
		
		// Set the Bone references
		headBone = playerManager.Skeleton.skeleton.FindBone("head");
		bodyBone = playerManager.Skeleton.skeleton.FindBone("main_body");
		shoulderBackBone = playerManager.Skeleton.skeleton.FindBone("shoulder_back");
		shoulderFrontBone = playerManager.Skeleton.skeleton.FindBone("shoulder_front");
	}
	
	/**
	 * Sets the playermaker needed references.
	 */
	private void SetPlaymaker() {
		
		targetPosition = playerManager.MainFSM.FsmVariables.FindFsmGameObject("TargetPosition");
	}
	
	// Update is called once per frame
	/**
	 * Checks for gun gem and bullet switching on every frame.
	 */
	void Update()
	{
		CheckGunItems();
	}
	
	/**
	 * Idle actions input control.
	 */
	public void CheckIdleActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			// This allow the 360 movement.
			CheckMovement();
	
			//Jumping
			if (CheckJump()) {
				// In the else-if chain the first match wins: jump beats the cover action, reload,
				// dash and drawing the gun.
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Action.WasPressed && CanAction) {
				CheckCoverage();
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed && CanAim) {
				// Grab gun
				playerManager.MainFSM.SendEvent("GrabbingGun");
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				// Explode
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Idle actions input control when the player is covered.
	 */
	public void CheckIdleCoveredActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
	
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Action.WasPressed && CanAction) {
				// The tutorial triggers get the Cover event as well, so they can track progress.
				if (gameManager.MainGameDirector.IsTutorial) {
					GameObject triggers = GameObject.Find("ControlTriggers");
					
					if (triggers != null) {
						PlayMakerFSM triggersFSM = PlayMakerFSM.FindFsmOnGameObject(triggers, "Main");
						triggersFSM.SendEvent("Cover");
					}
				}
				
				playerManager.MainFSM.SendEvent("Cover");
			}
			
			// Reload
			if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed && CanAim) {
				// Grab gun
				playerManager.MainFSM.SendEvent("GrabbingGun");
			} else {
				CheckMovementCovered();
			}
				
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Walking actions input control.
	 */
	public void CheckWalkingActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			
			// This allow the 360 movement.
			CheckMovement();
	
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Action.WasPressed && CanAction) {
				CheckCoverage();
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed && CanAim) {
				// Grab gun
				playerManager.MainFSM.SendEvent("GrabbingGun");
			} else {
				AdjustAnimationTimeScale();
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Running actions input control.
	 */
	public void CheckRunningActions()
	{	
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			
			// This allow the 360 movement.
			CheckMovement();
	
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Action.WasPressed && CanAction) {
				CheckCoverage();
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed && CanAim) {
				// Grab gun
				playerManager.MainFSM.SendEvent("GrabbingGun");
			} else {
				AdjustAnimationTimeScale();
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Aiming actions input control.
	 */
	public void CheckAimingActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			
			// If the player is not covered, he can move to the left or right.
			// If the player is covered, he cannot move and should not be able
			// to change direction.
			if (!playerManager.Covered.Value) {
				// This allow the 360 movement.
				CheckMovement();
				
				//Jumping
				if ( CheckJump() ) {
					jumpButtonDown = true;
				} else if ( CheckDash() ) {
					// Dashing
					dashButtonDown = true;
				}
				
				// Check the x of correct movement in order to display the movement.
				if (x != 0) {
					playerManager.MainFSM.SendEvent("AimWalk");
				}
			}
			
			// Reload
			if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (!gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed) {
				// End the Aiming mode
				playerManager.MainFSM.SendEvent("HolsteringGun");
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed) {
				// Make the player shoot or explode
				
				if (CheckExplode()) {
					playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
				} else {
					playerManager.MainFSM.SendEvent("Shoot");
				}
			}
			
			CheckStrength();
		} else if (gameManager.GameState != GameState.RadialMenu) {
			// End the Aiming mode
			playerManager.MainFSM.SendEvent("HolsteringGun");
		}
	}
	
	/**
	 * Reloading actions input control.
	 */
	public void CheckReloadingActions(float walkGunDivisor)
	{
		// When the character is not covered
		if (playerManager.Controller.controllerActive 
				&& gameManager.GameState == GameState.Play
				&& !playerManager.Covered.Value) {
			
			// This allow the 360 movement.
			CheckMovement();
			
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Action.WasPressed && CanAction) {
				CheckCoverage();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed) {
				// While the gun is held during a reload, the walk speed is scaled.
				x *= walkGunDivisor;
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Reloading actions input control when the player is covered.
	 */
	public void CheckReloadingCoveredActions()
	{
		if (playerManager.Controller.controllerActive 
				&& gameManager.GameState == GameState.Play
				&& playerManager.Covered.Value) {
			
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			}
				
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Walking with gun actions input control.
	 */
	public void CheckAimWalkingActions(float walkGunDivisor)
	{
		//When the player is walking with gun
		
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			// If the player is not covered, he can move to the left or right.
			// If the player is covered, he cannot move and should not be able
			// to change direction.
			if (!playerManager.Covered.Value) {
				// This allow the 360 movement.
				CheckMovement();
				
				//Jumping
				if ( CheckJump() ) {
					jumpButtonDown = true;
				} else if ( CheckDash() ) {
					// Dashing
					dashButtonDown = true;
				}
	
				x *= walkGunDivisor;
				
				// Once scaled movement stops, the animation goes back from aim-walk to plain
				// aiming.
				if (x == 0) {
					playerManager.PlayerAnimator.CharacterAnimationEvent(CharacterState.AIMING, CharacterState.AIMING_WALK );
				}
			}
			
			// Reload
			if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			} else if (!gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed) {
				// End the Aiming mode
				playerManager.MainFSM.SendEvent("HolsteringGun");
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed) {
				// Make the player shoot or explode
				if (CheckExplode()) {
					playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
				} else {
					playerManager.MainFSM.SendEvent("Shoot");
				}
			} else {
				AdjustAnimationTimeScale();
			}
			
			CheckStrength();
		} else if (gameManager.GameState != GameState.RadialMenu) {
			// End the Aiming mode
			playerManager.MainFSM.SendEvent("HolsteringGun");
		}
	}
	
	/**
	 * Falling actions input control.
	 */
	public void CheckFallingActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			// This allow the 360 movement.
			CheckMovement();
	
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				CheckReload();
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Grabbing gun actions input control.
	 */
	public void CheckGrabbingGunActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			// This allow the 360 movement.
			CheckMovement();
			
			// The coverage collider is switched off while the gun is drawn. CoverageActivation
			// turns it back on.
			if (coverage) {
				coverage.GetComponent<Collider2D>().enabled = false;
			}
			
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				// Reload
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Grabbing gun actions input control when the player is covered.
	 */
	public void CheckGrabbingGunCoveredActions()
	{
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play) {
			// Jumping
			if (CheckJump()) {
				jumpButtonDown = true;
			} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
				// Reload
				CheckReload();
			} else if (CheckDash()) {
				// Dashing
				dashButtonDown = true;
			}
			
			// Explode
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
				playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/**
	 * Controlling player actions input control.
	 */
	public void CheckControllingActions()
	{
		
		if (playerManager.Controller.controllerActive && gameManager.GameState == GameState.Play && !gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed) {
			// End the Aiming mode
			playerManager.MainFSM.SendEvent("HolsteringGun");
		}
	}
	
	/**
	 * Resets the angle of aiming.
	 */
	public void ResetAiming() {
		// This makes the next AimRight or AimLeft call set the pose directly from the rest
		// rotations instead of lerping.
		initializedRotations = false;
			
		if (!initializedRotations) {
			headRotation = -8.59f;
			bodyRotation = 88.34f;
			shoulderBackRotation = -94.08f;
			shoulderFrontRotation = 241.08f;
		}
	}
	
	/**
	 * Checks and sets the angle of aiming.
	 */
	public void CheckAiming() {
		if (gameManager.GameState == GameState.Play) {
			// flipX set means the character faces left, which uses the 0..360 angle handling.
			if (!playerManager.Skeleton.skeleton.flipX) {
				CheckLaserDistance();
					
				AimRight();
			} else {
				CheckLaserDistance();
				
				AimLeft();
			}
		}
	}
	
	/**
	 * Sets the aim smoothing according to the distance to the laser dot.
	 */
	private void CheckLaserDistance() {
		if (playerManager.GunManager.LaserManager.DotRenderer.isVisible) {
			float dist = Mathf.Abs(AimTransform.position.x - (playerManager.GunManager.LaserManager.LaserDot.transform.position.x));
			// Smoothing grows as the laser dot gets nearer the aim origin. For example, a max
			// distance of 10 and a dot 0.25 away gives 10 * 0.005 / 0.25 = 0.2. A distance of 0
			// gives infinity, and the clamp below turns that into 0.4.
			SmoothAim = playerManager.GunManager.LaserManager.LaserMaxDistance * SmoothLaserDistanceMin / dist;
			SmoothAim = Mathf.Clamp(SmoothAim, 0f, 0.4f);
		} else {
			// With no visible dot, the fastest smoothing is used.
			SmoothAim = 0.4f;
		}
	}
	
	/**
	 * Sets the angle of aiming when aiming to the right (default).
	 */
	private void AimRight() {
		if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource) {
			if (initializedRotations) {
				// Just update the rotations when the value process
				// is greater than a fixed value and out of deadzone
				if ((Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y) + Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X)) > 0.3f
						|| Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X) > 0.3f) {
					angle = Mathf.Atan2(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y, gameManager.InputIncontrol.PlayerInputScheme.Aim.X) * Mathf.Rad2Deg;
				}
			}
		} else {
			if (initializedRotations) {
				Vector3 target = Input.mousePosition;
				// Screen points need a depth before they can be turned into world points. 50 is
				// the distance from the camera at which the mouse is projected.
				target.z = 50f;
				
				targetDirection = Camera.main.ScreenToWorldPoint(target);
					
				angle = Mathf.Atan2(targetDirection.y - AimTransform.position.y, targetDirection.x - AimTransform.position.x) * Mathf.Rad2Deg;
			}
		}
		
		// The first call after a reset sets the pose directly. Later calls lerp towards it.
		if (!initializedRotations) {
			// The aim angle is spread over the bones: the body takes a quarter, both shoulders
			// three quarters, and the head angle/3 - angle/4, which is a twelfth. At 60 degrees
			// that is body +15, shoulders +45 and head +5, each added to its rest rotation.
			headBone.Rotation = angle / 3 - angle / 4 + headRotation;
			headBone.UpdateWorldTransform();
			bodyBone.Rotation = angle / 4 + bodyRotation;
			bodyBone.UpdateWorldTransform();
			shoulderBackBone.Rotation = angle - angle / 4 + shoulderBackRotation;
			shoulderBackBone.UpdateWorldTransform();
			shoulderFrontBone.Rotation = angle - angle / 4 + shoulderFrontRotation;
			shoulderFrontBone.UpdateWorldTransform();
			
			initializedRotations = true;
		} else {
			if ((Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y) + Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X)) > 0.3f || Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X) > 0.3f
				|| gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.KeyBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.MouseBindingSource) {
				// Flip if it is too near the half
				// of direction change
				if (angle < -90 || angle > 90) {
					if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource) {
						playerManager.DirectionChecker.ChangeDirection("Left");
					} else {
						float dist = Mathf.Abs(targetDirection.x - AimTransform.position.x);
						
						// With the mouse, the turn needs at least 0.1 of horizontal distance. This
						// stops the facing flipping back and forth while the cursor sits right
						// above or below the aim origin.
						if (dist >= 0.1f) {
							playerManager.DirectionChecker.ChangeDirection("Left");
						}
					}
				} else {
					// Clamp rotations to the max and min
					angle = Mathf.Clamp(angle, (0 - MaxRotationAngleDown) + 15, MaxRotationAngleUp);
					
					headBone.Rotation = Mathf.Lerp(headBone.Rotation, angle / 3 - angle / 4 + headRotation, SmoothAim);
					headBone.UpdateWorldTransform();
					bodyBone.Rotation = Mathf.Lerp(bodyBone.Rotation, angle / 4 + bodyRotation, SmoothAim);
					bodyBone.UpdateWorldTransform();
					shoulderBackBone.Rotation = Mathf.Lerp(shoulderBackBone.Rotation, angle - angle / 4 + shoulderBackRotation, SmoothAim);
					shoulderBackBone.UpdateWorldTransform();
					shoulderFrontBone.Rotation = Mathf.Lerp(shoulderFrontBone.Rotation, angle - angle / 4 + shoulderFrontRotation, SmoothAim);
					shoulderFrontBone.UpdateWorldTransform();
				}
			}
		}
	}
	
	/**
	 * Sets the angle of aiming when aiming to the left.
	 */
	private void AimLeft() {
		// Get the angle.
		if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource) {
			if (initializedRotations) {
				// Just update the rotations when the value process
				// is greater than a fixed value and out of deadzone
				if ((Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y) + Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X)) > 0.3f
						|| Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X) > 0.3f) {
					angle = Mathf.Atan2(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y, gameManager.InputIncontrol.PlayerInputScheme.Aim.X) * Mathf.Rad2Deg;
				}
			}
		} else {
			if (initializedRotations) {
				Vector3 target = Input.mousePosition;
				target.z = 50f;
				
				targetDirection = Camera.main.ScreenToWorldPoint(target);
				
				angle = Mathf.Atan2(targetDirection.y - AimTransform.position.y, targetDirection.x - AimTransform.position.x) * Mathf.Rad2Deg;
			}
		}
		
		// Transform angle measure in order to make it useful
		// to the animation system.
		if (angle < 0) {
			angle += 360;
		} else if (angle == 0 &&  gameManager.InputIncontrol.PlayerInputScheme.Aim.X != 1) {
			angle += 180;
		}
		
		if (!initializedRotations) {
			// Resetting angle to a basic 0 if it is 180
			if (angle == 180) {
				angle = 0;
			} else if(angle > 180) {
				angle -= 360;
			}
			
			// Set default aiming position
			headBone.Rotation = angle / 3 - angle / 4 + headRotation;
			headBone.UpdateWorldTransform();
			bodyBone.Rotation = angle / 4 + bodyRotation;
			bodyBone.UpdateWorldTransform();
			shoulderBackBone.Rotation = angle - angle / 4 + shoulderBackRotation;
			shoulderBackBone.UpdateWorldTransform();
			shoulderFrontBone.Rotation = angle - angle / 4 + shoulderFrontRotation;
			shoulderFrontBone.UpdateWorldTransform();
			
			initializedRotations = true;
		} else {
			if ((Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.Y) + Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X)) > 0.3f || Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Aim.X) > 0.3f
				|| gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.KeyBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.MouseBindingSource) {
				// Flip if it is too near the half 
				// of direction change
				if (angle < 90 || angle > 270) {
					if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource) {
						playerManager.DirectionChecker.ChangeDirection("Right");
					} else {
						float dist = Mathf.Abs(targetDirection.x - AimTransform.position.x);
						
						if (dist >= 0.1f) {
							playerManager.DirectionChecker.ChangeDirection("Right");
						}
					}
				} else {
					// Clamp rotations to the max and min
					angle = Mathf.Clamp(angle, 180 - MaxRotationAngleUp, 180 + MaxRotationAngleDown - 15);
					
					angle = 180 - angle;
					
					headBone.Rotation = Mathf.Lerp(headBone.Rotation, angle / 3 - angle / 4 + headRotation, SmoothAim);
					headBone.UpdateWorldTransform();
					bodyBone.Rotation = Mathf.Lerp(bodyBone.Rotation, angle / 4 + bodyRotation, SmoothAim);
					bodyBone.UpdateWorldTransform();
					shoulderBackBone.Rotation = Mathf.Lerp(shoulderBackBone.Rotation, angle - angle / 4 + shoulderBackRotation, SmoothAim);
					shoulderBackBone.UpdateWorldTransform();
					shoulderFrontBone.Rotation = Mathf.Lerp(shoulderFrontBone.Rotation, angle - angle / 4 + shoulderFrontRotation, SmoothAim);
					shoulderFrontBone.UpdateWorldTransform();
				}
			}
		}
	}
	
	/**
	 * Checks if a coverage is near enough in order to permit the
	 * player accesss to it.
	 */
	private void CheckCoverage() {
		// If the conditions are accomplished the player recives an input here in the classs and
		// a event is sent to get the button pressed animation and the Covering PlayMaker script.
		if (canCover && (coverage != null)) {
			PlayMakerFSM fsm = PlayMakerFSM.FindFsmOnGameObject(coverage, "Main");
			
			if (!fsm.FsmVariables.FindFsmBool("Taken").Value) {
				GetSide();
	
				if (CheckSlide()) {
					coverage.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "button_press_animation", false);
					playerManager.MainFSM.SendEvent("Slide");
				} else {
					coverage.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "button_press_animation", false);
					float dir;
					// A negative dir means the target is to the right, so x becomes +1. Within 0.1
					// the cover happens at once. Otherwise the "Going" event hands over to
					// GoTarget, and the x set here persists because CheckMovement skips the
					// "Going" state.
					dir = (transform.position.x - targetPosition.Value.transform.position.x);
					
					if (Mathf.Abs(dir) <= 0.1f) {
						DoCover();
					} else {
						if (Mathf.Sign(dir) == -1) {
							x = 1;
						} else {
							x = -1;
						}
						
						playerManager.MainFSM.SendEvent("Going");
					}
				}
			}
		}
	}
	
	/**
	 * Get the side of the coverage (right or left side).
	 */
	private void GetSide(){
		float dir;
		
		dir = (transform.position.x - coverage.transform.position.x);
		
		// Mathf.Sign(0) is 1, so a player exactly level with the coverage counts as the right
		// side.
		if (Mathf.Sign(dir) == 1) {
			playerSide = DirectionX.Right;
		} else {
			playerSide = DirectionX.Left;
		}
		
		GetTargetSide();
	}
	
	/**
	 * Get the side of the coverage the player will cover.
	 */
	public void GetTargetSide() {
		// The player is sent to the side of the coverage opposite where they stand, if that child
		// exists, and otherwise to the near side.
		Transform left = coverage.gameObject.transform.FindChild("Left");
		Transform right = coverage.gameObject.transform.FindChild("Right");
		
		if (playerSide.Equals(DirectionX.Right)) {
			if (left != null) {
				coverSide = "Left";
				targetPosition.Value = left.gameObject;
			} else {
				coverSide = "Right";
				targetPosition.Value = right.gameObject;
			}
		} else {
			if (right != null) {
				coverSide = "Right";
				targetPosition.Value = right.gameObject;
			} else {
				coverSide = "Left";
				targetPosition.Value = left.gameObject;
			}
		}
	}
	
	/**
	 * Set the slide covering is possible or not.
	 */
	private bool CheckSlide() {
		bool slide = true;
		
		return slide;
	}
	
	/**
	 * Set the player side position the coverage equaling the two
	 * x positions.
	 */
	private void DoCover() {
		if (gameManager.MainGameDirector.IsTutorial) {
			GameObject triggers = GameObject.Find("ControlTriggers");
			
			if (triggers != null) {
				PlayMakerFSM triggersFSM = PlayMakerFSM.FindFsmOnGameObject(triggers, "Main");
				triggersFSM.SendEvent("Cover");
			}
		}
		
		playerManager.Controller.movement.runSpeed = playerManager.NormalSpeed;
		
		// X position offset
		if (targetPosition.Value.name.Equals("Left")) {
			// A target named "Left" means the player stands left of the coverage, so they face
			// right towards it.
			playerManager.DirectionChecker.ChangeDirection("Right");
		} else {
			playerManager.DirectionChecker.ChangeDirection("Left");
		}
		
		// The main FSM reads the coverage from this variable when it handles the Cover event, so
		// it is set before the event is sent.
		playerManager.MainFSM.FsmVariables.FindFsmGameObject("Coverage").Value = coverage;
		
		playerManager.MainFSM.SendEvent("Cover");
		// Clearing the target stops GoTarget from steering on later frames.
		targetPosition.Value = null;
	}
	
	/**
	 * Enables or disables the coverage on the controller.
	 */
	public void CoverageActivation(bool active) {
		if (coverage != null) {
			coverage.GetComponent<Collider2D>().enabled = active;
		}
	}
	
	/**
	 * Sets the canCover boolean variable.
	 */
	public void CanCover(bool canCover)
	{
		this.canCover = canCover;
	}
	
	/**
	 * Sets the controller coverage to null.
	 */
	public void ResetCoverage()
	{
		coverage = null;
	}
	
	/**
	 * Sets the controller coverage.
	 */
	public void SetCoverage(GameObject coverage)
	{
		this.coverage = coverage;
	}
	
	/**
	 * Jumping actions input control.
	 */
	public void CheckJumpingActions()
	{
		// This allow the 360 movement.
		CheckMovement();
	
		// Jumping
		if (CheckJump()) {
			jumpButtonDown = true;
		} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
			CheckReload();
		}
		
		// Explode
		if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
			playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/**
	 * Double jumping actions input control.
	 */
	public void CheckDoubleJumpingActions()
	{
		// This allow the 360 movement.
		CheckMovement();
	
		// Jumping
		if (CheckJump()) {
			jumpButtonDown = true;
		} else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed && CanReload) {
			CheckReload();
		}
		
		// Explode
		if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
			playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/**
	 * Dashing actions input control.
	 */
	public void CheckDashingActions()
	{		
		// Explode
		if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
			playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/**
	 * Final dashing actions input control.
	 */
	public void CheckFinalDashingActions()
	{
		// The controller is forced to IDLE before the follow-up event is chosen, so the next state
		// starts from idle.
		playerManager.Controller.State = CharacterState.IDLE;
		
		if (gameManager.InputIncontrol.PlayerInputScheme.GrabGun.IsPressed) {
			// GrabGun
			if (playerManager.IsDashWithGun) {
				playerManager.MainFSM.SendEvent("Aim");
			} else {
				playerManager.MainFSM.SendEvent("GrabbingGun");
			}
		} else if (playerManager.IsDashWithGun) {
			playerManager.MainFSM.SendEvent("HolsteringGun");
		} else {
			// Idle
			playerManager.MainFSM.SendEvent("Idle");
		}
	}
	
	/**
	 * Checks the gun items changing (gem and bullets).
	 */
	private void CheckGunItems()
	{
		// Gem and bullet switching is blocked while a bullet is being controlled or the radial
		// menu is open. If both buttons are pressed on the same frame, the gem change wins.
		if (playerManager.Controller.controllerActive && !playerManager.State.Equals("ControllingBullet") && gameManager.GameState != GameState.RadialMenu && CanChangeGem) {
			if (gameManager.InputIncontrol.PlayerInputScheme.ChangeAddon.WasPressed) {
				playerManager.GunManager.ChangeGem(true);
			} else if (gameManager.InputIncontrol.PlayerInputScheme.ChangeBullet.WasPressed) {
				playerManager.GunManager.ChangeBullet(true);
			}
		}
	}
	
	/**
	 * Checks the gun charge of energy.
	 */
	private void CheckStrength() {
		// Charging runs only while aiming with the explosive gem, only until Strength reaches
		// ExplosiveMax, and only while no explosive bullet is in flight.
		if (playerManager.GunManager.GetActualGem().Type == GemType.Explosive 
				&& playerManager.GunManager.Strength < ExplosiveMax && playerManager.ExplosiveBullet == null) {
			
			// A Strength of 1 or less means a fresh charge, so the timer restarts and the ease
			// begins again from its starting value of 1.
			if (playerManager.GunManager.Strength <= 1) {
				timeExplosive = 0;
			}
			
			// Past ExplosiveAddonMaxLimit the timer is also multiplied every frame, so the charge
			// speeds up towards the end.
			if (playerManager.GunManager.Strength >= ExplosiveAddonMaxLimit) {
				timeExplosive += Time.deltaTime;
				timeExplosive *= ExplosiveFinalTimeFactor;
			} else {
				timeExplosive += Time.deltaTime;
			}
			// The clamp keeps t/d inside 0..1, so EaseExplosive never goes past b + c.
			timeExplosive = Mathf.Clamp(timeExplosive, 0, ExplosiveAddonTime);
			
			playerManager.GunManager.Strength = EaseExplosive(timeExplosive, 1, ExplosiveMax, ExplosiveAddonTime);
		}
	}
	
	/**
	 * Function for calculating the charge of energy factor.
	 * @param t Current time
	 * @param b Starting value
	 * @param c Offset
	 * @param d Duration of process
	 * @return new value
	 */
	public float EaseExplosive(float t, float b , float c, float d) {
		// The time is normalised to t/d and fed into t^5 - 3t^4 + 5t^3 - 3t^2 + t. This gives 0 at
		// t = 0 and 1 at t = 1, so the result runs from b to b + c. For example, with b = 1, c =
		// 20 and half the duration gone, the polynomial is 0.21875 and the result is 5.375.
		float ts = (t /= d) * t;
		float tc = ts * t;
		return b + c * (tc * ts + -3 * ts * ts + 5 * tc + -3 * ts + t);
	}
	
	/**
	 * Function for character movement.
	 */
	private void CheckMovement() {
		// While Dash is held and dashing is allowed, x is left alone, so the dash keeps its
		// direction.
		if (!gameManager.InputIncontrol.PlayerInputScheme.Dash.IsPressed || !CanDash) {
			// In the "Going" state x is driven by the cover approach, and reading the stick would
			// overwrite it.
			if (!playerManager.State.Equals("Going") && CanMove) {
				x = gameManager.InputIncontrol.PlayerInputScheme.Move.X;
				
				if (x > 0) {
					// The vertical stick amount adds to the horizontal one, so a diagonal push
					// still reaches running speed. For example, X 0.6 and Y 0.4 give 1.0.
					x += Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Move.Y);
				} else if (x < 0) {
					x -= Mathf.Abs(gameManager.InputIncontrol.PlayerInputScheme.Move.Y);
				}
					
				// Values past 0.9 snap to full, in line with the 0.9 run threshold in MovementFix.
				if (x < -0.9f) {
					x = -1;
				} else if (x > 0.9f) {
					x = 1;
				}
				
				MovementFix();
			}
		}
	}
	
	/**
	 * Movement covered.
	 */
	private void CheckMovementCovered() {
		if (CanMove) {
			// Pushing away from the covered side, past a 0.3 deadzone, sends Cover again to the
			// main FSM.
			if (coverSide.Equals("Left")) {
				if (gameManager.InputIncontrol.PlayerInputScheme.Move.X < -0.3f && CanMove) {
					playerManager.MainFSM.SendEvent("Cover");
				}
			} else {
				if (gameManager.InputIncontrol.PlayerInputScheme.Move.X > 0.3f && CanMove) {
					playerManager.MainFSM.SendEvent("Cover");
				}
			}
		}
	}
	
	/**
	 * Checks the movement when a change of state happens in order
	 * to send the correct state change message to the animation system.
	 */
	private void MovementFix() {
		if (playerManager.State.Equals("Idle")) {
			float val = Mathf.Abs(x);
			
			// A magnitude below 0.9 starts walking and 0.9 or more starts running. Zero leaves the
			// character idle.
			if (val > 0f && val < 0.9f) {
				playerManager.PlayerAnimator.CharacterAnimationEvent(CharacterState.WALKING, CharacterState.IDLE);
			} else if (val >= 0.9f) {
				playerManager.PlayerAnimator.CharacterAnimationEvent(CharacterState.RUNNING, CharacterState.IDLE);
			}
		} else if (playerManager.State.Equals("Walking")) {
			float val = Mathf.Abs(x);
			
			if (val == 0f) {
				playerManager.PlayerAnimator.CharacterAnimationEvent(CharacterState.IDLE, CharacterState.WALKING);
			}
		} else if (playerManager.State.Equals("Running")) {
			float val = Mathf.Abs(x);
			
			if (val == 0f) {
				playerManager.PlayerAnimator.CharacterAnimationEvent(CharacterState.IDLE, CharacterState.RUNNING);
			}
		}
	}
	
	/**
	 * Checks if the jump button is pressed.
	 */
	private bool CheckJump()
	{
		bool result = false;
		
		if (CanJump && gameManager.GameState == GameState.Play) {
			// The Jump button has to be released before another jump counts. jumpReady only
			// re-arms while CanJump is set and the game is in Play.
			if (gameManager.InputIncontrol.PlayerInputScheme.Jump.WasPressed && jumpReady) {
				jumpReady = false;
				result = true;
			} else if (!gameManager.InputIncontrol.PlayerInputScheme.Jump.IsPressed && !jumpReady) {
				jumpReady = true;
			}
		}
		
		return result;
	}
	
	/**
	 * Checks if the dash button is pressed.
	 */
	private bool CheckDash()
	{
		bool result = false;
		
		if (CanDash && gameManager.GameState == GameState.Play) {
			// A dash needs a horizontal stick direction. Pressing Dash with the stick centred does
			// nothing and keeps dashReady armed.
			if (gameManager.InputIncontrol.PlayerInputScheme.Dash.IsPressed && dashReady) {
				float move = gameManager.InputIncontrol.PlayerInputScheme.Move.X;
				
				if (move < -0f) {
					result = true;
					dashReady = false;
					dashDirection = "Left";
				} else if (move > 0f) {
					result = true;
					dashReady = false;
					dashDirection = "Right";
				}
			} else if (!gameManager.InputIncontrol.PlayerInputScheme.Dash.IsPressed && !dashReady) {
				dashReady = true;
			}
		}
		
		return result;
	}
	
	/**
	 * Checks if the explosive bullet can explode.
	 */
	private bool CheckExplode()
	{
		
		bool result = false;
		// An explosion needs a bullet already in flight and the explosive gem still selected.
		// Otherwise Shoot fires normally in the aiming states.
		if ((playerManager.ExplosiveBullet != null) && (playerManager.GunManager.GetActualGem().Type == GemType.Explosive ))
		{
			result=true;
		}
		
		return result;
	}
	
	/**
	 * Checks if the reload button is pressed and is not full.
	 */
	private void CheckReload() {
		if (gameManager.MainGameDirector.IsTutorial) {
			playerManager.MainFSM.SendEvent("Reload");
			
			GameObject triggers = GameObject.Find("ControlTriggers");
			
			if (triggers != null) {
				PlayMakerFSM triggersFSM = PlayMakerFSM.FindFsmOnGameObject(triggers, "Main");
				triggersFSM.SendEvent("Reload");
			}
		} else if (playerManager.GunManager.Bullets != playerManager.GunManager.MaxBullets || playerManager.GunManager.Grenades != playerManager.GunManager.MaxGrenades) {
			playerManager.MainFSM.SendEvent("Reload");
		}
	}
	
	/**
	 * Adjust the animation speed when the character is walking or running.
	 */
	private void AdjustAnimationTimeScale() {
		// Animation speed follows the stick but never drops below 0.6, so slow walking stays
		// visibly animated.
		playerManager.Skeleton.timeScale = Mathf.Abs(x);
		playerManager.Skeleton.timeScale = Mathf.Clamp(playerManager.Skeleton.timeScale, 0.6f, 1);
	}
	
	/**
	 * Makes the character go to the target position.
	 */
	public void GoTarget() {
		// GoTarget does nothing until a target has been set.
		if (targetPosition.Value != null) {
			float dir;
			dir = (transform.position.x - targetPosition.Value.transform.position.x);
			
			if (coverage != null) {
				playerManager.Controller.movement.runSpeed = playerManager.NormalSpeed;
			}
			
			if (Mathf.Sign(dir) == -1) {
				x = 1;
			} else {
				x = -1;
			}
			
			// Within 0.5 the character snaps onto the target x instead of overshooting it at run
			// speed.
			if (Mathf.Abs(dir) <= 0.5f) {
				transform.position = new Vector3(targetPosition.Value.transform.position.x, transform.position.y, transform.position.z);
				
				if (coverage != null) {
					DoCover();
				} else {
					// Without a coverage this was a plain move target, so the FSM is told it was
					// reached.
					targetPosition.Value = null;
					playerManager.MainFSM.SendEvent("TargetReached");
				}
			}
		}
	}
	
	/**
	 * Makes the character go to the target position.
	 */
	public void GoTargetSlide() {
		float dir;
		dir = (transform.position.x - targetPosition.Value.transform.position.x);
		
		// Sign times -1 steers towards the target. At a distance of 0, Sign returns 1, but the
		// snap below happens on the same call.
		x = Mathf.Sign(dir) * -1;
		
		// Sliding uses SlideSpeed. DoCover sets runSpeed back to NormalSpeed.
		playerManager.Controller.movement.runSpeed = playerManager.SlideSpeed;
		
		if (Mathf.Abs(dir) <= 0.3f) {
			transform.position = new Vector3(targetPosition.Value.transform.position.x, transform.position.y, transform.position.z);
			
			DoCover();
		}
		
		// Explode
		if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed && CheckExplode()) {
			playerManager.ExplosiveBullet.SendMessage("Explode", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/**
	 * Toogle the jump option.
	 */
	public void EnableJump(bool enable)
	{
		CanJump = enable;
	}
	
	#region Get&Set
	public float Angle {
		get {
			return this.angle;
		}
		set {
			angle = value;
		}
	}
	
	public float GetAngle() {
		return this.angle;
	}
	
	public GameObject Coverage {
		get {
			return this.coverage;
		}
		set {
			coverage = value;
		}
	}
	
	public FsmGameObject TargetPosition {
		get {
			return this.targetPosition;
		}
		set {
			targetPosition = value;
		}
	}
	#endregion
}

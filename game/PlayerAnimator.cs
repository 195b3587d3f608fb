/*
 * Drives the player's Spine skeleton animation and keeps the string state on PlayerManager in step
 * with it. At Start it subscribes to the character controller's animation events and the
 * skeleton's completion events, and turns them into named events on the main state machine. The
 * public methods each switch to one animation: they return early if State already holds their own
 * name, then set State and timeScale and start a clip. Track 0 carries the full-body clip, and
 * track 1 carries reload and holster overlays. The Combine methods keep a matching mixed loop on
 * track 0 while an overlay runs.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour {

    private GameManager gameManager;
    private PlayerManager playerManager;

    int currentDirection;

    /// <summary>
    /// Read by Idle, Walk, Run, IdleCovered, Cover and DeathByBullet to decide whether to hide,
    /// reset or activate the gun sprite.
    /// </summary>
    bool showGunSprite = true;
    #region Getters and Setters

    public bool ShowGunSprite
    {
        get
        {
            return showGunSprite;
        }
        set
        {
            showGunSprite = value;
        }
    }

    #endregion
    // Use this for initialization
    void Start () {
        // The singleton must be read before SetComponents, because it reaches PlayerManager
        // through gameManager.
        gameManager = GameManager.Instance;

        SetComponents();
        // Runs after SetComponents because both subscriptions go through playerManager.
        SetEvents();
    }

    #region Components & Events
    void SetComponents()
    {
        playerManager = gameManager.MainGameDirector.PlayerManager;
    }

    void SetEvents()
    {
        // Each subscription is skipped when its source is null, so a player without a controller
        // or skeleton simply never receives those events.
        if (playerManager.Controller != null)
        {
            playerManager.Controller.CharacterAnimationEvent += CharacterAnimationEvent;
        }
        if (playerManager.Skeleton != null)
        {
            playerManager.Skeleton.state.Complete += AnimationCompleted;
        }
    }
    #endregion

	/// <summary>
	/// Maps each controller state to a state-machine event, and does nothing once the player is
	/// dead. A landing from FALLING with a pending target position sends Going instead of the plain
	/// state, so the move toward the target resumes. While Reloading or HolsteringGun, the movement
	/// states do not change the FSM state. Instead a Combine method swaps the track 0 loop so the
	/// track 1 overlay keeps playing.
	/// </summary>
	public void CharacterAnimationEvent(CharacterState state, CharacterState previousState)
    {
        if (!playerManager.IsDeath)
        {
            switch (state)
            {

                case CharacterState.IDLE:
                    // Landing with a target set: for example, a tap target is still held in
                    // TargetPosition, so the player keeps going toward it instead of stopping.
                    if(previousState == CharacterState.FALLING && playerManager.PlayerInput.TargetPosition.Value != null)
                    {
                        playerManager.MainFSM.SendEvent("Going");
                    }
                    else
                    {
                        if (!playerManager.State.Equals("Reloading") && !playerManager.State.Equals("HolsteringGun"))
                        {
                            playerManager.MainFSM.SendEvent("Idle");
                        }

                        else
                        {
                            // Leaves the reload or holster overlay on track 1 running and only
                            // changes the legs to the standing mix loop.
                            CombineStop();
                        }
                    }

                    // The landing dust plays whenever the previous state was falling, whichever of
                    // the branches above was taken.
                    if (previousState == CharacterState.FALLING)
                    {
                        playerManager.CreateFallingDustFX();
                    }
                    break;
                case CharacterState.WALKING:
                    if (previousState == CharacterState.FALLING && playerManager.PlayerInput.TargetPosition.Value != null)
                    {
                        playerManager.MainFSM.SendEvent("Going");
                    }
                    else
                    {
                        if (!playerManager.State.Equals("Reloading") && !playerManager.State.Equals("HolsteringGun"))
                        {
                            playerManager.MainFSM.SendEvent("Walk");
                        }

                        else
                        {
                            CombineWalk();
                        }
                    }

                    if (previousState == CharacterState.FALLING)
                    {
                        playerManager.CreateFallingDustFX();
                    }
                    break;
                case CharacterState.RUNNING:
                    if (previousState == CharacterState.FALLING && playerManager.PlayerInput.TargetPosition.Value != null)
                    {
                        playerManager.MainFSM.SendEvent("Going");
                    }
                    else
                    {
                        if (!playerManager.State.Equals("Reloading") && !playerManager.State.Equals("HolsteringGun"))
                        {
                            // No event is sent when already Running, so repeated RUNNING
                            // notifications do not restart anything.
                            if (!playerManager.State.Equals("Running"))
                            {
                                // An automatic move toward a target stays in Going rather than
                                // being turned into a plain Run.
                                if (playerManager.State.Equals("Going"))
                                {
                                    playerManager.MainFSM.SendEvent("Going");
                                }
                                else
                                {
                                    playerManager.MainFSM.SendEvent("Run");
                                }
                            }
                        }

                        else
                        {
                            CombineRun();
                        }
                    }
                    if (previousState == CharacterState.FALLING)
                    {
                        playerManager.CreateFallingDustFX();
                    }
                    break;
                case CharacterState.AIMING:
                    // Aiming states have no FALLING landing check; only the reload and holster
                    // guard applies.
                    if (!playerManager.State.Equals("Reloading") && !playerManager.State.Equals("HolsteringGun"))
                    {
                        playerManager.MainFSM.SendEvent("Aim");
                    }

                    else
                    {
                        CombineStop();
                    }
                    break;
                case CharacterState.AIMING_WALK:

                    if (!playerManager.State.Equals("Reloading") && !playerManager.State.Equals("HolsteringGun"))
                    {
                        playerManager.MainFSM.SendEvent("AimWalk");
                    }

                    else
                    {
                        CombineWalk();
                    }
                    break;
                // Jump, double jump and dash events are forwarded even during a reload or holster.
                case CharacterState.JUMPING:
                    playerManager.MainFSM.SendEvent("Jump");
                    break;
                case CharacterState.DOUBLE_JUMPING:
                    playerManager.MainFSM.SendEvent("DoubleJump");
                    break;
                case CharacterState.DASHING:
                    playerManager.MainFSM.SendEvent("Dash");
                    break;
                case CharacterState.FALLING:
                    // Falling is suppressed only while Reloading; during HolsteringGun the Fall
                    // event is still sent.
                    if (!playerManager.State.Equals("Reloading"))
                        playerManager.MainFSM.SendEvent("Fall");
                    break;

            }
        }
	}

    /// <summary>
    /// Forwards Spine completion events to the FSM. While Reloading, only completions on track 1
    /// (the reload overlay) count. This matters because the looping mix clip on track 0 raises
    /// Complete at the end of every loop and would otherwise end the reload early. When the player
    /// is dead, every completion is forwarded.
    /// </summary>
    void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if(!playerManager.IsDeath)
        {
            if (!playerManager.State.Equals("Reloading"))
            {
                playerManager.MainFSM.SendEvent("AnimationCompleted");
            }
            else
            {
                if (trackIndex == 1)
                {
                    playerManager.MainFSM.SendEvent("AnimationCompleted");
                }
            }
        }
        else
        {
            playerManager.MainFSM.SendEvent("AnimationCompleted");
        }
       
    }

    #region Animaciones
    /// <summary>
    /// Plays a clip on track 0 at normal speed without touching State, so the string guards in the
    /// other methods do not see this change.
    /// </summary>
    public void SetAnimation(string animation, bool isLoop)
    {
        playerManager.Skeleton.timeScale = 1f;
        playerManager.Skeleton.state.SetAnimation(0, animation, isLoop);
    }

    /// <summary>
    /// Guarded so that repeated calls during the respawn clip do not restart it or count twice.
    /// </summary>
    public void Respawn()
    {
        if (!playerManager.State.Equals("Respawn"))
        {
            gameManager.PlayerIsDead = false;
            // Track 0 is cleared and slots go back to setup pose, so attachments changed by a
            // death clip do not carry into the respawn.
            playerManager.Skeleton.state.ClearTrack(0);
            playerManager.State = "Respawn";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            playerManager.Skeleton.state.SetAnimation(0,"respawn",false);

            // Persisted respawn counter: a missing key reads as 0 and is stored as 1, and a stored
            // 3 becomes 4.
            int numberOfRespawns = gameManager.SaveGameManager.GetInt("NumRespawns", 0);
            numberOfRespawns++;
            gameManager.SaveGameManager.SetInt("NumRespawns", numberOfRespawns);

        }
    }

    public void Idle()
    {
        // Also skipped while GrabbingGun, so the draw clip is not cut off by an idle request.
        if (!playerManager.State.Equals("Idle") && !playerManager.State.Equals("GrabbingGun"))
        {
            // Removes any reload or holster overlay before the idle loop starts.
            playerManager.Skeleton.state.ClearTrack(1);
            // Unlike the other methods, this also pushes IDLE back into the controller so its
            // state agrees with the animation.
            playerManager.Controller.State = CharacterState.IDLE;
            playerManager.State = "Idle";
            playerManager.Skeleton.timeScale = 1f;

            if (showGunSprite)
            {
                playerManager.HideGunAferTakeOffWeapon();
            }

            playerManager.Skeleton.state.SetAnimation(0, "idle", true);
        }
    }

    public void Walk()
    {
        if (!playerManager.State.Equals("Walking"))
        {
            // Clears track 1 so an overlay does not play over the walk loop.
            playerManager.Skeleton.state.ClearTrack(1);
            playerManager.State = "Walking";
            playerManager.Skeleton.timeScale = 1f;

            if (showGunSprite)
            {
                playerManager.HideGunAferTakeOffWeapon();
            }

            playerManager.Skeleton.state.SetAnimation(0, "walking", true);
        }
    }

    public void Run()
    {
        if (!playerManager.State.Equals("Running"))
        {
            playerManager.Skeleton.state.ClearTrack(1);
            playerManager.State = "Running";
            playerManager.Skeleton.timeScale = 1f;

            // In scenes whose name contains C02, the gas mask run is used, and the gun-hiding step
            // in the other branch is skipped.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("C02"))
            {
                playerManager.Skeleton.state.SetAnimation(0, "running_with_gasmask", true);
            }
            else
            {
                if (showGunSprite)
                {
                    playerManager.HideGunAferTakeOffWeapon();
                }

                playerManager.Skeleton.state.SetAnimation(0, "running", true);
            }



        }
    }

    /// <summary>
    /// Draws the weapon at 1.5x speed. Bones and slots are reset first so the clip starts from a
    /// clean pose. The higher speed stays in effect until another method sets timeScale again.
    /// </summary>
    public void TakeOnWeapon()
    {
        if(!playerManager.State.Equals("GrabbingGun"))
        {
            playerManager.State = "GrabbingGun";
            playerManager.Skeleton.timeScale = 1.5f;
            playerManager.Skeleton.skeleton.SetBonesToSetupPose();
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            playerManager.Skeleton.state.SetAnimation(0, "grabbing_gun", false);
        }
    }

    /// <summary>
    /// Plays the holster on track 1 without clearing track 0, so the current leg animation
    /// continues underneath. CharacterAnimationEvent then uses the Combine methods to pick the
    /// legs.
    /// </summary>
    public void TakeOffWeapon()
    {
        if(!playerManager.State.Equals("HolsteringGun"))
        {
            playerManager.State = "HolsteringGun";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(1, "holstering_while_running", false);
        }
    }

    /// <summary>
    /// Only the normal skin gets the aiming head attachment. The final call leaves the looping
    /// mix_stop as the track 0 entry.
    /// </summary>
    public void Aim()
    {
        if (!playerManager.State.Equals("Aiming"))
        {
            playerManager.Skeleton.state.ClearTrack(1);
            playerManager.State = "Aiming";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "aiming", false);

            if(playerManager.Skeleton.skeleton.skin.name.Equals("normal"))
            {
                playerManager.Skeleton.skeleton.SetAttachment("head", "head_aiming");
            }
            
            playerManager.Skeleton.state.SetAnimation(0, "mix_stop", true);
        }
    }

    /// <summary>
    /// The mixed walking loop serves as the aim-walk animation, with no separate overlay.
    /// </summary>
    public void AimingWalk()
    {
        if(!playerManager.State.Equals("AimWalking"))
        {
            playerManager.Skeleton.state.ClearTrack(1);
            playerManager.State = "AimWalking";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "mix_walking", true);
        }
    }

    public void Shoot()
    {
        if(!playerManager.State.Equals("Shooting"))
        {
            playerManager.State = "Shooting";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "shooting", false);
        }
    }

    /// <summary>
    /// Chooses the reload overlay from the state before the reload, which is why State is only set
    /// to Reloading at the end. When aiming, the armed reload plays over the current aim. Otherwise
    /// the legs first switch to the mixed walk or run loop that matches the movement, then the
    /// holstered reload plays on track 1.
    /// </summary>
    public void Reload()
    {
        if(!playerManager.State.Equals("Reloading"))
        {
            playerManager.Skeleton.timeScale = 1f;
            if(playerManager.State.Equals("Aiming") || playerManager.State.Equals("AimWalking"))
            {
                playerManager.Skeleton.state.SetAnimation(1, "recharging", false);
            }
            else
            {
                if(playerManager.State.Equals("Walking"))
                {
                    CombineWalk();
                }
                else if (playerManager.State.Equals("Running"))
                {
                    CombineRun();
                }

                playerManager.Skeleton.state.SetAnimation(1, "recharging_holstered", false);
            }

            // Set last. Setting it earlier would make the Aiming, Walking and Running checks above
            // always fail.
            playerManager.State = "Reloading";
        }
    }


    /// <summary>
    /// Starts the standing mix loop only when track 0 is empty or playing another clip. This way
    /// the repeated movement events during a reload do not restart the loop at its first frame. The
    /// null check comes first so an empty track never has its animation name read.
    /// </summary>
    public void CombineStop()
    {
        if (playerManager.Skeleton.state.GetCurrent(0) == null || !playerManager.Skeleton.state.GetCurrent(0).animation.name.Equals("mix_stop"))
        {
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "mix_stop", true);
        }
    }

    /// <summary>
    /// Same pattern as CombineStop for the mixed walking loop.
    /// </summary>
    public void CombineWalk()
    {
        if (playerManager.Skeleton.state.GetCurrent(0) == null || !playerManager.Skeleton.state.GetCurrent(0).animation.name.Equals("mix_walking"))
        {
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "mix_walking", true);
        }
    }

    /// <summary>
    /// Same pattern as CombineStop for the mixed running loop.
    /// </summary>
    public void CombineRun()
    {
        if (playerManager.Skeleton.state.GetCurrent(0) == null || !playerManager.Skeleton.state.GetCurrent(0).animation.name.Equals("mix_running"))
        {
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "mix_running", true);
        }
    }

    /// <summary>
    /// Starts an automatic run toward the target position, first turning to face it. It then clears
    /// every track and resets bones and slots so no overlay or attachment survives into the run.
    /// </summary>
    public void Going()
    {
        if (!playerManager.State.Equals("Going"))
        {
            if (playerManager.PlayerInput.TargetPosition.Value != null)
            {
                float distanceBetweenPlayerAndTarget = playerManager.PlayerInput.TargetPosition.Value.transform.position.x - transform.position.x;

                // Mathf.Sign returns 1 for zero too. Target x 5 with player x 2 gives 3, so Right;
                // target x 2 with player x 5 gives -3, so Left; equal x also gives Right.
                if (Mathf.Sign(distanceBetweenPlayerAndTarget) == 1f)
                {
                    playerManager.DirectionChecker.ChangeDirection("Right");
                }
                else
                {
                    playerManager.DirectionChecker.ChangeDirection("Left");
                }
            }

            playerManager.State = "Going";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.ClearTracks();
            playerManager.Skeleton.skeleton.SetBonesToSetupPose();
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Contains("C02"))
            {
                playerManager.Skeleton.state.SetAnimation(0, "running_with_gasmask", true);
            }
            else
            {
                playerManager.Skeleton.state.SetAnimation(0, "running", true);
            }
        }
    }

    public void ControllingBullet()
    {
        if(!playerManager.State.Equals("ControllingBullet"))
        {
            playerManager.State = "ControllingBullet";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0,"rcbullet_idle",true);
        }
    }

    public void Falling()
    {
        if(!playerManager.State.Equals("Fall"))
        {
            playerManager.State = "Fall";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "falling", false);
        }
    }

    /// <summary>
    /// Clears all tracks so no overlay stays over the cover pose. Slots are reset only when the gun
    /// sprite is in use.
    /// </summary>
    public void IdleCovered()
    {
        if(!playerManager.State.Equals("IdleCovered"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.State = "IdleCovered";
            playerManager.Skeleton.timeScale = 1f;

            if(showGunSprite)
            {
                playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            }
            
            playerManager.Skeleton.state.SetAnimation(0, "cover_idle",true);
        }
    }

    /// <summary>
    /// Runs at 1.5x speed and does not clear tracks, unlike the ducking variant below.
    /// </summary>
    public void TakeOffWeaponCovered()
    {
        if (!playerManager.State.Equals("TakeOffWeaponCovered"))
        {
            playerManager.State = "TakeOffWeaponCovered";
            playerManager.Skeleton.timeScale = 1.5f;
            playerManager.Skeleton.state.SetAnimation(0, "covering_while_holstering",false);
        }
    }

    /// <summary>
    /// Clears all tracks and resets slots before the 1.5x holster clip.
    /// </summary>
    public void TakeOffWeaponDucking()
    {
        if (!playerManager.State.Equals("TakeOffWeaponDucking"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.State = "TakeOffWeaponDucking";
            playerManager.Skeleton.timeScale = 1.5f;
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            playerManager.Skeleton.state.SetAnimation(0, "holstering_while_ducking", false);
        }
    }

    public void Cover()
    {
        if (!playerManager.State.Equals("Covering"))
        {
            playerManager.Skeleton.state.ClearTracks();

            if(showGunSprite)
            {
                playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            }

            playerManager.State = "Covering";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "cover", false);
        }
    }

    public void Uncover()
    {
        if (!playerManager.State.Equals("Uncovering"))
        {
            playerManager.State = "Uncovering";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "uncover", false);
        }
    }

    public void Slide()
    {
        if (!playerManager.State.Equals("Sliding"))
        {
            playerManager.State = "Sliding";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "running_to_slide", false);
        }
    }

    /// <summary>
    /// Unlike Reload, this plays on track 0 and replaces the cover pose. The Aiming check must run
    /// before State is overwritten, for the same reason as in Reload.
    /// </summary>
    public void ReloadCovered()
    {
        if (!playerManager.State.Equals("ReloadingCovered"))
        {
            playerManager.Skeleton.timeScale = 1f;

            if (playerManager.State.Equals("Aiming"))
            {
                playerManager.Skeleton.state.SetAnimation(0, "recharging_while_covering", false);
            }
            else
            {
                playerManager.Skeleton.state.SetAnimation(0, "recharging_holstered_covering", false);
            }
          
            
            playerManager.State = "ReloadingCovered";
        }
    }

    public void TakeOnWeaponDucking()
    {
        if(!playerManager.State.Equals("TakeOnWeaponDucking"))
        {
            playerManager.State = "TakeOnWeaponDucking";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "standingup_while_aiming", false);
        }
    }

    /// <summary>
    /// The first jump clears all tracks and resets the pose, so any overlay or attachment change is
    /// dropped.
    /// </summary>
    public void Jumping()
    {
        if (!playerManager.State.Equals("Jump"))
        {
            playerManager.State = "Jump";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.ClearTracks();
            playerManager.Skeleton.skeleton.SetBonesToSetupPose();
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();
            playerManager.Skeleton.state.SetAnimation(0, "jump", false);
        }
    }

    /// <summary>
    /// The double jump reuses the jump clip. It starts a new entry on track 0 without clearing
    /// other tracks or the pose.
    /// </summary>
    public void DoubleJumping()
    {
        if (!playerManager.State.Equals("DoubleJump"))
        {
            playerManager.State = "DoubleJump";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "jump", false);
        }
    }

    /// <summary>
    /// Picks a dash clip from the dash direction and the skeleton's flip, so left and right name
    /// the side in the skeleton's own frame. Left with flipX plays the right clip. Left without
    /// flipX plays the left clip. Right without flipX plays the right clip. Every other case,
    /// including an unrecognised direction, plays the left clip. The armed variants are chosen when
    /// the dash starts from Aiming or AimWalking.
    /// </summary>
    public void Dashing()
    {
        if (!playerManager.State.Equals("Dash"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.Skeleton.skeleton.SetBonesToSetupPose();
            playerManager.Skeleton.skeleton.SetSlotsToSetupPose();

            if (playerManager.State.Equals("Aiming") || playerManager.State.Equals("AimWalking"))
            {
                playerManager.Skeleton.timeScale = 1f;
                if (playerManager.PlayerInput.dashDirection.Equals("Left") && playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_right_withgun", false);
                }
                else if (playerManager.PlayerInput.dashDirection.Equals("Left") && !playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_left_withgun", false);
                }
                else if (playerManager.PlayerInput.dashDirection.Equals("Right") && !playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_right_withgun", false);
                }
                else
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_left_withgun", false);
                }

                // Records which variant started, for other code to read.
                playerManager.IsDashWithGun = true;
            }
            else 
            {
                playerManager.Skeleton.timeScale = 1f;

                if (playerManager.PlayerInput.dashDirection.Equals("Left") && playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_right_nogun", false);
                }
                else if (playerManager.PlayerInput.dashDirection.Equals("Left") && !playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_left_nogun", false);
                }
                else if (playerManager.PlayerInput.dashDirection.Equals("Right") && !playerManager.Skeleton.skeleton.FlipX)
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_right_nogun", false);
                }
                else
                {
                    playerManager.Skeleton.state.SetAnimation(0, "dash_left_nogun", false);
                }

                playerManager.IsDashWithGun = false;
            }  

            // Set last so the Aiming check above still sees the state from before the dash.
            playerManager.State = "Dash";
        }
    }

    public void DeathByBullet()
    {
        if (!playerManager.State.Equals("DeathByBullet"))
        {
            // Resets bones and slots rather than clearing tracks before the death clip.
            playerManager.Skeleton.skeleton.SetToSetupPose();
            playerManager.State = "DeathByBullet";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "death_shot", false);

            // When the gun sprite setting is off, ActivateGunSprite is called with false as the
            // bullet death starts.
            if(!showGunSprite)
            {
                playerManager.ActivateGunSprite(false);
            }
        }
    }

    /// <summary>
    /// Clears every track, including a reload or holster overlay, so only the death clip plays.
    /// </summary>
    public void DeathByRobot()
    {
        if (!playerManager.State.Equals("DeathByRobot"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.State = "DeathByRobot";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "death_by_robot", false);
        }
    }

    public void DeathByZombie()
    {
        if(!playerManager.State.Equals("DeathByZombie"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.State = "DeathByZombie";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "death_by_zombie", false);
        }
    }

    public void DeathByExplosion()
    {
        if (!playerManager.State.Equals("DeathByExplosion"))
        {
            playerManager.Skeleton.state.ClearTracks();
            playerManager.State = "DeathByExplosion";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "death_by_explosion", false);
        }
    }

    /// <summary>
    /// Resets to setup pose like DeathByBullet, with no gun sprite handling.
    /// </summary>
    public void DeathBySpecial()
    {
        if (!playerManager.State.Equals("DeathBySpecial"))
        {
            playerManager.Skeleton.skeleton.SetToSetupPose();
            playerManager.State = "DeathBySpecial";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "paralyzing_death", false);
        }
    }

    public void DeathByCrush()
    {
        if (!playerManager.State.Equals("DeathByCrush"))
        {
            playerManager.Skeleton.skeleton.SetToSetupPose();
            playerManager.State = "DeathByCrush";
            playerManager.Skeleton.timeScale = 1f;
            playerManager.Skeleton.state.SetAnimation(0, "rise_crushed", false);
        }
    }
    #endregion
}

/*
 * Keeps the player's facing, stored as 1 for right and -1 for left, in step with input and the
 * skeleton's flipX. Update flips the facing when horizontal input opposes it, but not while
 * aiming, dashing, holding the dash button with a dash available, or in pause or debug level
 * selection. ChangeDirection lets other code force a side. CheckOrientation applies the flip and
 * notifies the camera follow. Invert swaps which flipX value means right.
 */
using UnityEngine;
using InControl;
using Spine.Unity;

public class PlayerDirectionChecker : DirectionChecker2D {

    public string StartingDirection = "Right";
    public bool Invert = false;

    private GameManager gameManager;
    private PlayerManager characterManager;

    void Awake()
    {
        gameManager = GameManager.Instance;
        SetComponents();
        // Applies StartingDirection to the skeleton and camera at once, before the first Update.
        CheckOrientation();
    }

    void SetComponents()
    {
        characterManager =  GetComponent<PlayerManager>();
        CurrentDirection = GetDirectionFromString(StartingDirection);
    }

    private void Update()
    {
        if(characterManager.Controller.controllerActive)
        {
            if (!characterManager.State.Equals("AimWalking") && !characterManager.State.Equals("Aiming") && !characterManager.State.Equals("Dash"))
            {
                // Holding Action4 blocks turning only while a dash is available and the player is
                // not Going or Sliding.
                if(!InputManager.ActiveDevice.Action4.IsPressed || !characterManager.PlayerInput.CanDash || characterManager.State.Equals("Going") || characterManager.State.Equals("Sliding"))
                {
                    if (gameManager.GameState != Structs.GameState.Pause && gameManager.GameState != Structs.GameState.DebugLevelSelection)
                    {

                        // flipX equal to Invert means facing right, so negative x turns left and
                        // positive x turns right when facing left.
                        if (characterManager.Skeleton.skeleton.flipX == Invert && characterManager.PlayerInput.x < 0f)
                        {
                            CurrentDirection = GetDirectionFromString("Left");
                            CheckOrientation();
                        }
                        else if (characterManager.Skeleton.skeleton.flipX != Invert && characterManager.PlayerInput.x > 0f)
                        {
                            CurrentDirection = GetDirectionFromString("Right");
                            CheckOrientation();
                        }
                    }
                }

                
            }

        }
        

       
    }

    /// <summary>
    /// Resets the aim angle. FlippedAim is set true only when the side actually changes during
    /// AimWalking; otherwise it is set false.
    /// </summary>
    public void ChangeDirection(string newDirectionString)
    {

        characterManager.PlayerInput.Angle = 0f;

        int newDirection = GetDirectionFromString(newDirectionString);

        if (CurrentDirection != newDirection && characterManager.State.Equals("AimWalking"))
        {
            characterManager.FlippedAim = true;
        }
        else
        {
            characterManager.FlippedAim = false;
        }

        CurrentDirection = newDirection;

        CheckOrientation();
    }

    /// <summary>
    /// Only 1 and -1 flip the skeleton and notify the camera; any other value leaves both
    /// unchanged.
    /// </summary>
    void CheckOrientation()
    {
        characterManager.PlayerInput.Angle = 0f;
        if(CurrentDirection == 1)
        {
            gameManager.MainGameDirector.CameraManager.MainCameraFollow.ChangeDirection();
            if(Invert)
            {
                characterManager.Skeleton.skeleton.flipX = true;
            }
            else
            {
                characterManager.Skeleton.skeleton.flipX = false;
            }
        }
        else if(CurrentDirection == -1)
        {
            gameManager.MainGameDirector.CameraManager.MainCameraFollow.ChangeDirection();
            if (Invert)
            {
                characterManager.Skeleton.skeleton.flipX = false;
            }
            else
            {
                characterManager.Skeleton.skeleton.flipX = true;
            }
         
        }
    }

    int GetDirectionFromString(string direction)
    {
        int newDirection = 0;

        if (direction.Equals("Left"))
        {
            newDirection = -1;
        }
        else if (direction.Equals("Right"))
        {
            newDirection = 1;
        }
        else
        {
            // Any other string reverses the facing: a current 1 becomes -1. A current 0 stays 0.
            newDirection = CurrentDirection * -1;
        }

        return newDirection;
    }

    /// <summary>
    /// Gives the force's magnitude signed by flipX: 3 or -3 both return 3 when flipped, and -3
    /// otherwise.
    /// </summary>
    public float FlippedMultiplier(float forceToApply)
    {
        if(characterManager.Skeleton.skeleton.flipX)
        {
            return Mathf.Abs(forceToApply);
        }
        else
        {
            return Mathf.Abs(forceToApply)*-1;
        }
    }

    public int GetCurrentDirection()
    {
        return CurrentDirection;
    }



}

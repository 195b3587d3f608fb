/*
 * Rotates a cannon about its z axis toward the player's aim and forwards shoot and reload input to
 * a PlayMaker FSM. Each call to Aim does nothing outside the Play state. With a controller it aims
 * along the stick vector; otherwise it aims toward the mouse projected into the world. In both
 * cases the angle is clamped to the up and down limits and eased in by SmoothAim.
 */
using UnityEngine;
using Structs;
using HutongGames;
using HutongGames.PlayMaker;

public class CannonController : MonoBehaviour {
	public PlayMakerFSM mainFSM;
	//User Interface
	public float MaxRotationAngleUp = 60;
	public float MaxRotationAngleDown = 60;
    public float SmoothAim = 0.3f;
    GameManager gameManager;	
	private float angle;
	private float deltaX;
	private float deltaY;	
	private Vector3 targetDirection;	
    /// <summary>
    /// BulletsTemp from the main FSM; a reload is requested only while it is below 50.
    /// </summary>
    private FsmInt bullets;

	void Start () {
		this.gameManager = GameManager.Instance;
		this.bullets = this.mainFSM.FsmVariables.GetFsmInt("BulletsTemp");		
	}
	
	public void Aim() {
		if(gameManager.GameState == GameState.Play) {
			if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.DeviceBindingSource ||
			gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.UnknownDeviceBindingSource) {
				deltaX = gameManager.InputIncontrol.PlayerInputScheme.Aim.X;
				deltaY = gameManager.InputIncontrol.PlayerInputScheme.Aim.Y;				
				// Stick dead zone: the sum of both axis magnitudes must exceed 0.3, so (0.2, 0.2)
				// gives 0.4 and aims, while (0.1, 0.1) is ignored.
				if(Mathf.Abs(deltaY) + Mathf.Abs(deltaX) > 0.3f || Mathf.Abs(deltaX) > 0.3f){
					angle = Mathf.Atan2(deltaY,deltaX) * Mathf.Rad2Deg;				
					
					// Only directions in the right half plane rotate the cannon; pointing left
					// keeps the last rotation, but angle still holds the unclamped value, which
					// Angle and GetAngle then return.
					if(angle > -90 && angle < 90) {
						angle = Mathf.Clamp(angle, -MaxRotationAngleDown, MaxRotationAngleUp);
						Vector3 targetRotation = new Vector3(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, angle);
						// Lerp by SmoothAim eases the turn: at 0.3 each call covers 30% of the
						// remaining difference.
						this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(targetRotation), SmoothAim);
						
					}					
				}				
			}	
			else{
				targetDirection = Input.mousePosition;
				// A z of 50 sets the distance from the camera at which the mouse position becomes
				// a world point.
				targetDirection.z = 50;			
				targetDirection = Camera.main.ScreenToWorldPoint(targetDirection);														
				angle = Mathf.Atan2(targetDirection.y - this.transform.position.y, targetDirection.x - this.transform.position.x)*Mathf.Rad2Deg;				
				
				if(angle > -90 && angle < 90) {					
					
					angle = Mathf.Clamp(angle, -MaxRotationAngleDown, MaxRotationAngleUp);
					Vector3 targetRotation = new Vector3(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, angle);
					this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.Euler(targetRotation), SmoothAim);					
				}
			}
			// Shoot is tested while held, so it is sent on every call. Reload is checked only on
			// the press frame and only when Shoot is not held.
			if (gameManager.InputIncontrol.PlayerInputScheme.Shoot.IsPressed) {  
				mainFSM.SendEvent("Shoot");
			}
			else if (gameManager.InputIncontrol.PlayerInputScheme.Reload.WasPressed) {
				if(this.bullets.Value < 50) {
					mainFSM.SendEvent("Reload");
				}
			}
		}		
	}

	public float Angle{
		get{return this.angle;}
		set{angle = value;}
	}

	public float GetAngle(){		
		return this.angle;
	}	
}

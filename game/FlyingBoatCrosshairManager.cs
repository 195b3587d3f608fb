/*
 * Shows a mouse crosshair in the world while the player uses mouse and keyboard.
 * ActivateMouseCrosshair creates it from the prefab unless a device was the last input. LateUpdate
 * eases it toward the mouse each frame in the Play state and destroys it once a device is used.
 * SetMouseCrosshairForShooting plays its shooting animation.
 */
using UnityEngine;

public class FlyingBoatCrosshairManager : MonoBehaviour {
	//User Interface	
	public GameObject MouseCrosshairPrefab;			
	public float MouseSensitivity = 0.5f;
	private GameManager gameManager;
	private GameObject mouseCrosshair;	

	void Awake () {
		this.gameManager = GameManager.Instance;
	}	

	void LateUpdate () {
		if(this.mouseCrosshair != null && gameManager.GameState == Structs.GameState.Play) {
			if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.DeviceBindingSource ||
			gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.UnknownDeviceBindingSource) {
				this.DeactivateMouseCrosshair();
			}
			else {
				if(this.mouseCrosshair != null) {				
					Vector3 mousePosition = Input.mousePosition;
					// Projects the mouse 50 units from the camera, the same depth CannonController
					// uses for aiming.
					mousePosition.z = 50;
					Vector3 mousePositionInWorld = Camera.main.ScreenToWorldPoint(mousePosition);
					// MouseSensitivity is the Lerp fraction per frame, so 0.5 closes half the
					// remaining distance each frame.
					mouseCrosshair.transform.position = Vector3.Lerp(this.mouseCrosshair.transform.position, mousePositionInWorld, this.MouseSensitivity);
				}
			}
		}
	}	

	public void ActivateMouseCrosshair () {
		if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.DeviceBindingSource ||
			gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.UnknownDeviceBindingSource) {
			return;
		}
		if(mouseCrosshair == null) {
			// Only one crosshair is kept; repeated calls reuse the existing one.
			mouseCrosshair = Instantiate(MouseCrosshairPrefab) as GameObject;
		}
	}

	public void DeactivateMouseCrosshair () {
		Destroy(mouseCrosshair);
	}

	public void SetMouseCrosshairForShooting() {
		if(this.mouseCrosshair != null) {
			// Plays on track 1 without looping.
			this.mouseCrosshair.GetComponent<SkeletonAnimation>().state.SetAnimation (1, "mc_shooting", false);
		}
	}
}

/*
 * Moves the crosshair each time Movement is called. When a gamepad was the last input, it steps
 * from its own position along the aim stick and stays on screen; otherwise it follows the mouse.
 * Both paths ease by LerpSpeed per call. Awake confines the OS cursor to the game window.
 */
using UnityEngine;
using InControl;

public class CrosshairPlayer : MonoBehaviour
{
	public Camera CameraTarget;
	
	public float LerpSpeed = 0.2f;
	public float GamepadMultiplier = 2f;

	private GameManager gameManager;
	
	private Vector3 targetPos;

	private void Awake()
	{
		gameManager = GameManager.Instance;

		Cursor.lockState = CursorLockMode.Confined;
	}

	public void Movement()
	{
		if(gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource ||
		   gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource)
		{
			float posX = gameManager.InputIncontrol.PlayerInputScheme.Aim.X;
			float posY = gameManager.InputIncontrol.PlayerInputScheme.Aim.Y;
			
			targetPos = transform.position + new Vector3(posX * GamepadMultiplier, posY * GamepadMultiplier, 0f);
			
			// A round trip through screen space, clamped to the screen rectangle, keeps the
			// gamepad target inside the camera's view.
			Vector3 boundsTarget = (CameraTarget.WorldToScreenPoint(targetPos));
			boundsTarget.x = Mathf.Clamp(boundsTarget.x, 0f, Screen.width);
			boundsTarget.y = Mathf.Clamp(boundsTarget.y, 0f, Screen.height);
			targetPos = CameraTarget.ScreenToWorldPoint(boundsTarget);
			
			transform.position = Vector3.Lerp(transform.position, targetPos, LerpSpeed);
		}
		else
		{
			// The Z distance from the camera gives ScreenToWorldPoint its depth, so the mouse
			// target stays on the crosshair's plane.
			float deltaPos = transform.position.z - CameraTarget.transform.position.z;
			targetPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, deltaPos);
			targetPos = CameraTarget.ScreenToWorldPoint(targetPos);
			
			transform.position = Vector3.Lerp(transform.position, targetPos, LerpSpeed);
		}
	}
}

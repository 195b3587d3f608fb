/*
 * Each frame, turns a configurable gamepad control or keyboard key into a click on this object's
 * UIButton, doing nothing while the game manager is binding input.
 */
using UnityEngine;
using InControl;

public class MenuReturnBtn : MonoBehaviour
{
	private GameManager gameManager;
	private UIButton button;

	public InputControlType InputGamepad = InputControlType.Action2;
	public KeyCode InputKeyboard = KeyCode.Escape;

	void Start()
	{
		gameManager = GameManager.Instance;
		button = GetComponent<UIButton>();
	}

	void Update()
	{
		if (gameManager.IsBinding)
			return;

		// When this flag is set, the frame is skipped and the flag cleared, so only one frame is
		// swallowed.
		if (gameManager.BindingFirstTimeFix)
		{
			gameManager.BindingFirstTimeFix = false;

			return;
		}

		if (InputManager.ActiveDevice.GetControl(InputGamepad).WasPressed ||
            UICamera.GetKeyDown(InputKeyboard))
		{
			UICamera.Notify(button.gameObject, "OnClick", null);
		}
	}
}

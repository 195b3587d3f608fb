/*
 * Switches a stair junction's child platform collider while something is inside the trigger, based
 * on the left stick. A diagonal press in the configured direction flips the collider from its
 * starting state. Other input, or leaving the trigger, restores that state.
 */
using UnityEngine;
using InControl;

public class StairNexusManager : MonoBehaviour
{
	public Structs.DirectionX DirectionX;
	public Structs.DirectionY DirectionY;
	
	public float Threshold = 0.3f;

	private Collider2D platform;
	private bool hide;

	private void Awake()
	{
		platform = transform.FindChild("Collider").GetComponent<Collider2D>();

		// hide records the collider's starting enabled state, which every reset goes back to.
		if(platform.enabled)
		{
			hide = true;
		}
		else
		{
			hide = false;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		CheckPath();
	}

	private void OnTriggerStay2D(Collider2D other)
	{
		CheckPath();
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		platform.enabled = hide;
	}

	private void CheckPath()
	{
		float leftHorizontal = InputManager.ActiveDevice.LeftStickX.Value;
		float leftVertical = InputManager.ActiveDevice.LeftStickY.Value;
		
		// DirectionY Up matches the stick pushed down and Down matches it pushed up. With
		// Threshold 0.3, Up and Right, the stick at (0.5, -0.6) flips and (0.5, -0.2) restores.
		// (-0.5, -0.6) passes the vertical test but neither horizontal one, so the collider keeps
		// its current state.
		if(leftVertical < -Threshold && DirectionY == Structs.DirectionY.Up)
		{
			if(leftHorizontal > 0 && DirectionX == Structs.DirectionX.Right)
			{
				platform.enabled = !hide;
			}
			else if(leftHorizontal < 0 && DirectionX == Structs.DirectionX.Left)
			{
				platform.enabled = !hide;
			}
		}
		else if(leftVertical > Threshold && DirectionY == Structs.DirectionY.Down)
		{
			if(leftHorizontal > 0 && DirectionX == Structs.DirectionX.Right)
			{
				platform.enabled = !hide;
			}
			else if(leftHorizontal < 0 && DirectionX == Structs.DirectionX.Left)
			{
				platform.enabled = !hide;
			}
		}
		else
		{
			platform.enabled = hide;
		}
	}
}

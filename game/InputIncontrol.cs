/*
 * Builds one set of player controls when InputIncontrol is created. Every button action gets a
 * keyboard key and a gamepad control as default bindings, and a few also get a mouse button. The
 * four move directions are made as separate actions and then combined into the Move two-axis
 * action. The right stick's four directions are combined into Aim the same way. Game code reads
 * single actions or axes from the one PlayerInputScheme instance.
 */
using InControl;

/// <summary>
/// Holds the player's action set.
/// </summary>
public class InputIncontrol
{
	/// <summary>
	/// Set once in the constructor; the private setter keeps callers from putting another set in
	/// its place.
	/// </summary>
	public PlayerInputScheme PlayerInputScheme { get; private set; }

	public InputIncontrol()
	{
		PlayerInputScheme = new PlayerInputScheme();
	}
}

/// <summary>
/// The player's actions, bound to the keyboard, the mouse and the gamepad.
/// </summary>
public class PlayerInputScheme : PlayerActionSet
{
	#region Actions
	public PlayerAction Action, Reload, GrabGun, Shoot, Jump, Dash, ChangeAddon, ChangeBullet, MoveUp, MoveDown;
	public PlayerTwoAxisAction Move, Aim;
	#endregion

	public PlayerInputScheme()
	{
		Action = Bind("Action", Key.E, InputControlType.Action2);
		Reload = Bind("Reload", Key.R, InputControlType.Action3);
		GrabGun = Bind("GrabGun", Key.LeftControl, InputControlType.LeftTrigger);
		GrabGun.AddDefaultBinding(Mouse.RightButton);
		Shoot = Bind("Shoot", Key.F, InputControlType.RightTrigger);
		Shoot.AddDefaultBinding(Mouse.LeftButton);
		Jump = Bind("Jump", Key.Space, InputControlType.Action1);
		Dash = Bind("Dash", Key.LeftShift, InputControlType.Action4);
		ChangeAddon = Bind("ChangeAddon", Key.Q, InputControlType.LeftBumper);
		ChangeBullet = Bind("ChangeBullet", Key.Tab, InputControlType.RightBumper);
		MoveUp = Bind("MoveUp", Key.UpArrow, InputControlType.LeftStickUp);
		MoveDown = Bind("MoveDown", Key.DownArrow, InputControlType.LeftStickDown);
		PlayerAction moveLeft = Bind("MoveLeft", Key.LeftArrow, InputControlType.LeftStickLeft);
		PlayerAction moveRight = Bind("MoveRight", Key.RightArrow, InputControlType.LeftStickRight);
		// Arrows and WASD drive the same actions, so either moves the player; MoveUp and MoveDown
		// serve on their own and also as Move's y axis.
		MoveUp.AddDefaultBinding(Key.W);
		MoveDown.AddDefaultBinding(Key.S);
		moveLeft.AddDefaultBinding(Key.A);
		moveRight.AddDefaultBinding(Key.D);
		// Arguments go negative x, positive x, negative y, positive y, so down is negative and up
		// is positive.
		Move = CreateTwoAxisPlayerAction(moveLeft, moveRight, MoveDown, MoveUp);
		// With the keyboard and mouse, the game aims at the mouse pointer instead.
		PlayerAction aimLeft = Bind("AimLeft", InputControlType.RightStickLeft);
		PlayerAction aimRight = Bind("AimRight", InputControlType.RightStickRight);
		PlayerAction aimUp = Bind("AimUp", InputControlType.RightStickUp);
		PlayerAction aimDown = Bind("AimDown", InputControlType.RightStickDown);
		Aim = CreateTwoAxisPlayerAction(aimLeft, aimRight, aimDown, aimUp);
	}

	PlayerAction Bind(string name, InputControlType control)
	{
		PlayerAction action = CreatePlayerAction(name);
		action.AddDefaultBinding(control);
		return action;
	}

	/// <summary>
	/// Adds the key after the gamepad control, giving each action two default bindings.
	/// </summary>
	PlayerAction Bind(string name, Key key, InputControlType control)
	{
		PlayerAction action = Bind(name, control);
		action.AddDefaultBinding(key);
		return action;
	}
}

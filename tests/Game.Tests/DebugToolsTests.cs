/*
 * Tests the cheat code, entered on keyboard or gamepad, which toggles debug mode, records an
 * achievement and shows a sprite. It also tests the rules that reset a partly entered code. Last,
 * it checks the debug pickers that list stages and the loaded scene's checkpoints and move the
 * player and camera rig to a chosen checkpoint.
 */
using HutongGames.PlayMaker;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The cheat code and the stage and checkpoint pickers.</summary>
public class DebugToolsTests
{
	/// <summary>
	/// The key order the code expects; the gamepad list in Code mirrors it button for button.
	/// </summary>
	static readonly KeyCode[] Keys = { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A };

	static KonamiCodeManager Code()
	{
		var code = new GameObject("Konami").AddComponent<KonamiCodeManager>();
		code.keycodes = Keys;
		code.buttons = new[] { InputControlType.DPadUp, InputControlType.DPadUp, InputControlType.DPadDown, InputControlType.DPadDown, InputControlType.DPadLeft,
			InputControlType.DPadRight, InputControlType.DPadLeft, InputControlType.DPadRight, InputControlType.Action2, InputControlType.Action1 };
		code.Sprite = new GameObject("Retro").AddComponent<UI2DSprite>();
		code.Sprite.color = Color.clear;
		// Hidden and clear, so the asserts show the code turning it on and white.
		code.Sprite.gameObject.SetActive(false);
		return code;
	}

	// Presses each key for one frame, then waits the given frames.
	static void Enter(int wait, params KeyCode[] keys)
	{
		foreach (var key in keys)
		{
			Input.Press(key);
			Host.Frames(1);
			Input.Release(key);
			Host.Frames(wait);
		}
	}

	static void Pad(params InputControlType[] buttons)
	{
		foreach (var button in buttons)
		{
			var control = InputManager.ActiveDevice.GetControl(button);
			control.Press();
			Host.Frames(1);
			// Released without a frame of its own; the release is seen on the next frame that
			// runs.
			control.Release();
		}
	}

	[Fact]
	public void TheCodeTogglesDebugModeAndRecordsTheAchievement()
	{
		Host.Boot();
		var code = Code();
		var game = GameManager.Instance;
		Enter(0, Keys);
		Assert.True(game.DebugGame);
		Assert.True(game.SaveGameManager.GetBool("ACH_RETRO_FAN", false));
		Assert.True(code.Sprite.gameObject.activeSelf);
		Assert.Equal(Color.white, code.Sprite.color);
		Enter(0, Keys);
		Assert.False(game.DebugGame);

		// On the gamepad, once it was the last input.
		game.SaveGameManager.SetBool("ACH_RETRO_FAN", false);
		// This single Action1 press is that input; it is not part of the code.
		Pad(InputControlType.Action1);
		Pad(code.buttons);
		Assert.True(game.DebugGame);
		Assert.True(game.SaveGameManager.GetBool("ACH_RETRO_FAN", false));
		Pad(code.buttons);
		Assert.False(game.DebugGame);
	}

	[Fact]
	public void AWrongKeyASlowKeyOrASlowCodeStartsOver()
	{
		Host.Boot();
		var code = Code();
		var game = GameManager.Instance;
		// Up, Up, then X: the wrong key resets the code, so the rest of it alone does nothing.
		Enter(0, Keys[..2]);
		Enter(0, KeyCode.X);
		Enter(0, Keys[2..]);
		Assert.False(game.DebugGame);
		Enter(0, Keys[..3]);
		// Sixty frames between the third and fourth keys count as a slow key.
		Host.Frames(60);
		Enter(0, Keys[3..]);
		Assert.False(game.DebugGame);
		Pad(InputControlType.Action1);
		Pad(InputControlType.DPadUp, InputControlType.DPadUp, InputControlType.Action3);
		Pad(code.buttons[2..]);
		Assert.False(game.DebugGame);
		// Each gap here is 46 frames, under that pause, yet the whole code takes over 400 frames
		// and is too slow in total.
		Enter(45, Keys);
		Assert.False(game.DebugGame);

		// A wrong key that begins the code counts as its first key.
		Enter(0, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.UpArrow);
		// Up, Up, Down, then a wrong Up restarts the code with Up as key one; Keys[1..] then
		// completes Up, Up, Down, Down, Left, Right, Left, Right, B, A.
		Enter(0, Keys[1..]);
		Assert.True(game.DebugGame);
	}

	[Fact]
	public void ThePickersListTheLoadedSceneCheckpointsAndMoveThePlayerAndCameraRig()
	{
		Level level = Host.Level("C01-S01");
		// Made out of order so the list has to sort them by number.
		foreach (int number in new[] { 10, 2, 1 })
		{
			var checkpoint = new GameObject(number.ToString());
			checkpoint.tag = "Checkpoint";
			checkpoint.transform.position = new Vector3(number * 10, 3, 0);
		}
		FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value = 2;
		var checkpoints = new GameObject("Checkpoints").AddComponent<UIPopupList>();
		var picker = checkpoints.gameObject.AddComponent<SelectCheckpointDebug>();
		var stages = new GameObject("Stages").AddComponent<UIPopupList>();
		var stage = stages.gameObject.AddComponent<SelectStageDebug>();
		stage.Stages = new[] { "C01-S01", "C01-S02" };
		stage.CheckpointList = checkpoints.gameObject;
		checkpoints.gameObject.SetActive(false);
		// The test wires the popup's change event to the stage picker itself.
		stages.onChange.Add(new EventDelegate(() => stage.OnChange(stages.value)));
		Host.Frames(1);
		Assert.Equal(new[] { "C01-S01", "C01-S02" }, stages.items);
		Assert.True(checkpoints.gameObject.activeSelf);
		Host.Frames(1);
		// Numeric order; sorted as strings, "10" would come before "2".
		Assert.Equal(new[] { "1", "2", "10" }, checkpoints.items);
		Assert.Equal("2", checkpoints.value);

		checkpoints.value = "1";
		picker.GoLocation();
		// Checkpoint "1" was placed at x = 1 × 10.
		Assert.Equal(new Vector3(10, 3, 0), level.Player.transform.position);
		Assert.Equal(new Vector3(10, 3, 0), level.CameraManager.MainCamera.transform.parent.position);
		// An unknown name moves nothing.
		checkpoints.value = "99";
		picker.GoLocation();
		Assert.Equal(new Vector3(10, 3, 0), level.Player.transform.position);

		stages.value = "C01-S02";
		// Picking a stage other than the loaded one hides the checkpoint list.
		Assert.False(checkpoints.gameObject.activeSelf);
	}
}

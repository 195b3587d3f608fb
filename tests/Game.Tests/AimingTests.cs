using System.Collections.Generic;
using InControl;
using Spine;
using UnityEngine;
using Xunit;

/// <summary>Aiming the gun's bones, the laser's smoothing, the explosive charge and the crosshairs.</summary>
public class AimingTests
{
	// The rest rotations ResetAiming sets: head, body, back and front shoulders.
	static readonly float[] Rest = { -8.59f, 88.34f, -94.08f, 241.08f };

	static void Pose(PlayerManager player, float head, float body, float shoulders, int precision)
	{
		Skeleton skeleton = player.Skeleton.skeleton;
		Assert.Equal(Rest[0] + head, skeleton.FindBone("head").Rotation, precision);
		Assert.Equal(Rest[1] + body, skeleton.FindBone("main_body").Rotation, precision);
		Assert.Equal(Rest[2] + shoulders, skeleton.FindBone("shoulder_back").Rotation, precision);
		Assert.Equal(Rest[3] + shoulders, skeleton.FindBone("shoulder_front").Rotation, precision);
	}

	static InputControl Pad(InputControlType type) => InputManager.ActiveDevice.GetControl(type);

	[Fact]
	public void GamepadAimTurnsTheBonesAndPointingBackTurnsThePlayer()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		InputManager.ActiveDevice.RightStick.Set(0.5f, Mathf.Sqrt(3) / 2);
		Pad(InputControlType.LeftTrigger).Press();
		Host.Frames(40);
		Assert.Equal("Aiming", player.MainFSM.Fsm.ActiveStateName);
		Assert.Equal(60, player.PlayerInput.Angle, 3);
		Pose(player, 5, 15, 45, 2);

		InputManager.ActiveDevice.RightStick.Set(-1, 0);
		Host.Frames(2);
		Assert.True(player.Skeleton.skeleton.flipX);
		Host.Frames(30);
		Pose(player, 0, 0, 0, 2);
	}

	[Fact]
	public void FirstAimSetsThePoseThenEasesByTheLaserDistanceAndTheMouse()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		PlayerInput input = player.PlayerInput;

		input.Angle = 60;
		input.ResetAiming();
		input.CheckAiming();
		Pose(player, 5, 15, 45, 3);
		Assert.Equal(0.4f, input.SmoothAim);
		InputManager.ActiveDevice.RightStick.Set(1, 0);
		input.CheckAiming();
		Pose(player, 5 * 0.6f, 15 * 0.6f, 45 * 0.6f, 3);

		// A wall 0.25 in front of the aim: 10 * 0.005 / 0.25; nearer, clamped at 0.4.
		var wall = new GameObject("Wall").AddComponent<BoxCollider2D>();
		wall.gameObject.layer = 9;
		wall.size = new Vector2(0.5f, 4);
		Vector3 aim = input.AimTransform.position;
		wall.transform.position = aim + new Vector3(0.5f, 0, 0);
		Host.Frames(1);
		input.CheckAiming();
		Assert.Equal(0.2f, input.SmoothAim, 4);
		wall.transform.position = aim + new Vector3(0.35f, 0, 0);
		Host.Frames(1);
		input.CheckAiming();
		Assert.Equal(0.4f, input.SmoothAim);

		// With the mouse the angle comes from the pointer through the camera.
		Input.Press(KeyCode.Mouse1);
		Input.MoveMouse(Camera.main.WorldToScreenPoint(aim + new Vector3(1, 1, 0)));
		input.CheckAiming();
		Assert.Equal(45, input.Angle, 3);
		// Straight above the aim the player does not turn; behind it, he does.
		Input.MoveMouse(Camera.main.WorldToScreenPoint(aim + new Vector3(-0.05f, 1, 0)));
		input.CheckAiming();
		Assert.False(player.Skeleton.skeleton.flipX);
		Input.MoveMouse(Camera.main.WorldToScreenPoint(aim + new Vector3(-1, 0.2f, 0)));
		input.CheckAiming();
		Assert.True(player.Skeleton.skeleton.flipX);
	}

	[Fact]
	public void TheExplosiveChargeFollowsItsEaseAndSpeedsUpPastTheLimit()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		PlayerGunManager gun = player.GunManager;
		Assert.Equal(5.375f, player.PlayerInput.EaseExplosive(5, 1, 20, 10), 5);

		gun.ActualGem = gun.GemTypes.IndexOf("Explosive");
		Input.Press(KeyCode.LeftControl);
		var charge = new List<float>();
		for (int i = 0; i < 120; i++)
		{
			Host.Frames(1, 0.1f);
			charge.Add(gun.Strength);
		}
		Assert.Contains(charge, s => Mathf.Abs(s - 5.375f) < 0.001f);
		// Past 7 the time grows by a tenth each frame: far fewer frames to 20 than the ease alone (35).
		int from = charge.FindIndex(s => s >= 7), to = charge.FindIndex(s => s >= 20);
		Assert.InRange(to - from, 1, 8);
		Assert.InRange(charge[charge.Count - 1], 20, 21);

		// No charge while a bullet is in flight.
		gun.Strength = 1;
		player.SetExplosiveBullet(new GameObject("Grenade"));
		Host.Frames(5);
		Assert.Equal(1f, gun.Strength);
	}

	[Fact]
	public void MouseCrosshairsAreMadeShownAnimatedAndHiddenByInputType()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		// A gamepad aim makes no crosshair.
		Pad(InputControlType.LeftTrigger).Press();
		Host.Frames(15);
		Assert.Equal("Aiming", player.MainFSM.Fsm.ActiveStateName);
		Assert.Null(GameObject.Find("MouseCrosshair(Clone)"));
		Pad(InputControlType.LeftTrigger).Release();
		Host.Frames(20);

		Input.Press(KeyCode.LeftControl);
		Host.Frames(12);
		var crosshair = GameObject.Find("MouseCrosshair(Clone)").GetComponent<SkeletonAnimation>();
		Assert.Equal("mc_holstered_to_normal", crosshair.AnimationName);
		Host.Frames(10);
		Assert.Equal("mc_idle", crosshair.AnimationName);
		// It follows the mouse half way each frame.
		Vector3 from = crosshair.transform.position;
		Input.MoveMouse(new Vector3(1500, 800, 0));
		Host.Frames(1);
		Vector3 mouse = Camera.main.ScreenToWorldPoint(new Vector3(1500, 800, 50));
		Assert.Equal((from.x + mouse.x) / 2, crosshair.transform.position.x, 3);
		Input.Press(KeyCode.F);
		Host.Frames(1);
		Assert.Equal("mc_shooting", crosshair.state.GetCurrent(1).animation.name);
		Input.Release(KeyCode.F);
		Host.Frames(20);
		Input.Release(KeyCode.LeftControl);
		Host.Frames(3);
		Assert.Equal("mc_normal_to_holstered", crosshair.AnimationName);
		Host.Frames(20);
		Assert.Equal("mc_holstered", crosshair.AnimationName);

		// Drawn again with the gamepad, it is hidden.
		Pad(InputControlType.LeftTrigger).Press();
		Host.Frames(15);
		Assert.False(crosshair.gameObject.activeSelf);
		player.ShowMouseCrosshair();
		Assert.False(crosshair.gameObject.activeSelf);

		// The aiming crosshair: a gamepad moves it by the stick, kept on screen; a mouse draws it to the pointer.
		var aimer = new GameObject("Crosshair").AddComponent<CrosshairPlayer>();
		aimer.CameraTarget = Camera.main;
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
		Vector3 start = aimer.transform.position;
		InputManager.ActiveDevice.RightStick.Set(1, 0);
		aimer.Movement();
		Assert.Equal(start.x + 0.4f, aimer.transform.position.x, 3);
		aimer.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 500, 10));
		aimer.Movement();
		Assert.Equal(Screen.width, Camera.main.WorldToScreenPoint(aimer.transform.position).x, 1);
		Input.Press(KeyCode.Mouse1);
		float z = aimer.transform.position.z;
		aimer.Movement();
		Assert.Equal(z, aimer.transform.position.z, 3);
		Assert.Equal(Camera.main.WorldToScreenPoint(aimer.transform.position).x, Screen.width - (Screen.width - 1500) * 0.2f, 1);
	}
}

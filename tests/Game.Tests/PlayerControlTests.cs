using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>The player's input, read by the handler of each state of its "Main" FSM.</summary>
public class PlayerControlTests
{
	static string State(Level level) => level.PlayerManager.MainFSM.Fsm.ActiveStateName;

	static void Stick(float x, float y) => InputManager.ActiveDevice.LeftStick.Set(x, y);

	static void Hold(KeyCode key, int frames)
	{
		Input.Press(key);
		Host.Frames(frames);
		Input.Release(key);
	}

	class Grenade : MonoBehaviour
	{
		public int Explosions;

		void Explode() => Explosions++;
	}

	[Fact]
	public void StickKeysJumpAndDashMoveThePlayerThroughItsStates()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		Transform t = level.Player.transform;
		Assert.Equal("Idle", State(level));

		Stick(0.5f, 0);
		Host.Frames(10);
		Assert.Equal("Walking", State(level));
		Assert.Equal("walking", player.Skeleton.AnimationName);
		Assert.Equal(0.9f, t.position.x, 3);
		Stick(0, 0);
		Input.Press(KeyCode.RightArrow);
		Host.Frames(3);
		Assert.Equal("Running", State(level));
		Assert.Equal(CharacterState.RUNNING, player.Controller.State);
		Input.Release(KeyCode.RightArrow);
		Host.Frames(2);
		Assert.Equal("Idle", State(level));

		Hold(KeyCode.Space, 3);
		Assert.Equal("Jumping", State(level));
		Assert.True(t.position.y > 0);
		Host.Frames(30);
		Assert.Equal("Idle", State(level));

		// A dash to the left while running left: the flipped skeleton plays the mirrored clip.
		float x = t.position.x;
		Stick(-1, 0);
		Host.Frames(2);
		Assert.True(player.Skeleton.skeleton.flipX);
		Input.Press(KeyCode.LeftShift);
		Host.Frames(2);
		Assert.Equal("Dashing", State(level));
		Assert.Equal("Left", player.PlayerInput.dashDirection);
		Assert.Equal("dash_right_nogun", player.Skeleton.AnimationName);
		Host.Frames(8);
		Assert.True(t.position.x < x - 15 * 0.25f);
		// Held on, the button gives no second dash.
		Host.Frames(10);
		Assert.Equal("Running", State(level));
		Input.Release(KeyCode.LeftShift);
		Host.Frames(10);
		Assert.Equal("Running", State(level));
	}

	[Fact]
	public void StickDiagonalsJumpReleaseFacingAndPause()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		PlayerInput input = player.PlayerInput;

		// The vertical push adds to x and snaps past 0.9; |x| picks walking or running.
		Stick(0.6f, 0.4f);
		Host.Frames(1);
		Assert.Equal(1f, input.x);
		Assert.Equal("Running", State(level));
		Stick(0.4f, -0.3f);
		Host.Frames(3);
		Assert.Equal(0.7f, input.x, 5);
		Assert.Equal("Walking", State(level));
		Stick(-0.5f, -0.45f);
		Host.Frames(3);
		Assert.Equal(-1f, input.x);
		Assert.True(player.Skeleton.skeleton.flipX);
		Stick(0, 0);
		Host.Frames(3);

		// A second jump needs the button seen released in between.
		Hold(KeyCode.Space, 3);
		Input.Press(KeyCode.Space);
		Host.Frames(2);
		Assert.Equal("Jumping", State(level));
		Input.Release(KeyCode.Space);
		Host.Frames(1);
		Hold(KeyCode.Space, 2);
		Assert.Equal("DoubleJumping", State(level));
		Host.Frames(40);

		// Paused: no input is read, and even a push does not turn the player.
		GameManager.Instance.GameState = Structs.GameState.Pause;
		Stick(1, 0);
		Hold(KeyCode.Space, 3);
		Assert.Equal("Idle", State(level));
		Assert.Equal(0f, input.x);
		input.x = 1;
		Host.Frames(2);
		Assert.True(player.Skeleton.skeleton.flipX);
		GameManager.Instance.GameState = Structs.GameState.Play;
		Host.Frames(2);
		Assert.False(player.Skeleton.skeleton.flipX);
		Stick(0, 0);
		Host.Frames(2);

		// Art drawn facing left: Invert swaps flipX, and the stick still turns the player both ways.
		var facing = player.DirectionChecker;
		facing.Invert = true;
		facing.ChangeDirection("Right");
		Stick(-1, 0);
		Host.Frames(2);
		Assert.Equal(-1, facing.GetCurrentDirection());
		Assert.False(player.Skeleton.skeleton.flipX);
		Stick(1, 0);
		Host.Frames(2);
		Assert.True(player.Skeleton.skeleton.flipX);
		facing.Invert = false;
		facing.ChangeDirection("Right");
		Stick(0, 0);
		Host.Frames(2);

		// Aiming holds the facing however the stick turns.
		InputManager.ActiveDevice.GetControl(InputControlType.LeftTrigger).Press();
		Host.Frames(20);
		Assert.Equal("Aiming", State(level));
		Stick(-0.3f, 0);
		Host.Frames(3);
		Assert.Equal("AimWalking", State(level));
		Assert.Equal(-0.6f, input.x, 5);
		Assert.False(player.Skeleton.skeleton.flipX);
	}

	[Fact]
	public void ActionSlidesToAFreeCoverageAndLeavesIt()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		Transform t = level.Player.transform;
		var taken = PlayMakerFSM.FindFsmOnGameObject(level.Coverage, "Main").FsmVariables.FindFsmBool("Taken");

		// Away from the coverage the button does nothing.
		Hold(KeyCode.E, 2);
		Assert.Equal("Idle", State(level));

		t.position = new Vector3(-6.5f, 0, 0);
		Host.Frames(2);
		taken.Value = true;
		Hold(KeyCode.E, 2);
		Assert.Equal("Idle", State(level));

		taken.Value = false;
		Hold(KeyCode.E, 1);
		Assert.Equal("Sliding", State(level));
		Assert.Equal("button_press_animation", level.Coverage.GetComponentInChildren<SkeletonAnimation>().AnimationName);
		Host.Frames(2);
		Assert.Equal(player.SlideSpeed, player.Controller.movement.runSpeed);
		Host.Frames(5);
		// Coming from the right, the player covers at the far, left side, facing the coverage.
		Assert.Equal("Covering", State(level));
		Assert.Equal(-9f, t.position.x);
		Assert.True(player.Covered.Value);
		Assert.False(player.Skeleton.skeleton.flipX);
		Assert.Equal(player.NormalSpeed, player.Controller.movement.runSpeed);
		Assert.Same(level.Coverage, player.MainFSM.FsmVariables.FindFsmGameObject("Coverage").Value);
		Host.Frames(20);
		Assert.Equal("IdleCovered", State(level));

		Hold(KeyCode.E, 1);
		Assert.Equal("Uncovering", State(level));
		Host.Frames(20);
		Assert.Equal("Idle", State(level));
		Assert.False(player.Covered.Value);

		// A target that the FSM sets afterwards is the one the player goes to, covering there at
		// the coverage it kept.
		var spot = new GameObject("Spot");
		spot.transform.position = new Vector3(-3, 0, 0);
		player.MainFSM.FsmVariables.FindFsmGameObject("TargetPosition").Value = spot;
		player.MainFSM.SendEvent("Going");
		Host.Frames(30);
		Assert.Equal(-3f, t.position.x);
		Assert.Equal("Covering", State(level));
	}

	[Fact]
	public void ReloadGunAndExplosiveActions()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		PlayerGunManager gun = player.GunManager;

		// A full gun is not reloaded, one shot down it is.
		Hold(KeyCode.R, 2);
		Assert.Equal("Idle", State(level));
		gun.Bullets--;
		Hold(KeyCode.R, 2);
		Assert.Equal("Reloading", State(level));
		Host.Frames(40);
		Assert.Equal("Idle", State(level));
		Assert.Equal(gun.MaxBullets, gun.Bullets);

		// In the tutorial it always is, and the control triggers are told.
		level.Director.IsTutorial = true;
		var triggers = new GameObject("ControlTriggers").AddComponent<PlayMakerFSM>();
		triggers.FsmName = "Main";
		triggers.AddState("Waiting");
		triggers.AddState("Reloaded");
		triggers.AddTransition("Waiting", "Reload", "Reloaded");
		Hold(KeyCode.R, 2);
		Assert.Equal("Reloading", State(level));
		Assert.Equal("Reloaded", triggers.Fsm.ActiveStateName);
		Host.Frames(40);

		// The gun is drawn while its button is held and holstered when it is let go.
		Input.Press(KeyCode.LeftControl);
		Host.Frames(2);
		Assert.Equal("GrabbingGun", State(level));
		Host.Frames(12);
		Assert.Equal("Aiming", State(level));
		Input.Release(KeyCode.LeftControl);
		Host.Frames(2);
		Assert.Equal("HolsteringGun", State(level));
		Host.Frames(20);
		Assert.Equal("Idle", State(level));

		// Shoot explodes a flying explosive bullet, only with the explosive gem.
		var grenade = new GameObject("Grenade").AddComponent<Grenade>();
		player.SetExplosiveBullet(grenade.gameObject);
		Hold(KeyCode.F, 2);
		Assert.Equal(0, grenade.Explosions);
		gun.ActualGem = gun.GemTypes.IndexOf("Explosive");
		Hold(KeyCode.F, 2);
		Assert.Equal(1, grenade.Explosions);
	}

	[Fact]
	public void SpeedActionsGetSetAndRestoreTheControllerSpeeds()
	{
		Level level = Host.Level("Test");
		var movement = level.PlayerManager.Controller.movement;
		var fsm = level.Player.AddComponent<PlayMakerFSM>();
		var setRun = new SetCharacterController2DRunSpeed();
		var setWalk = new SetCharacterController2DWalkSpeed();
		var getRun = new GetCharacterController2DRunSpeed();
		var getWalk = new GetCharacterController2DWalkSpeed();
		fsm.AddState("Start");
		fsm.AddState("Boost", setRun, setWalk);
		fsm.AddState("Read", getRun, getWalk);
		fsm.AddTransition(null, "Boost", "Boost");
		fsm.AddTransition(null, "Read", "Read");
		setRun.runSpeed = 9;
		setRun.resetValues = true;
		setWalk.walkSpeed = 4;
		setWalk.resetValues = false;

		fsm.SendEvent("Boost");
		Assert.Equal(9f, movement.runSpeed);
		Assert.Equal(4f, movement.walkSpeed);
		// Leaving restores only the speed set with reset on.
		fsm.SendEvent("Read");
		Assert.Equal(6f, getRun.runSpeed.Value);
		Assert.Equal(4f, getWalk.walkSpeed.Value);
	}
}

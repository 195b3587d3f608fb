/*
 * Drives a loaded level's camera rig frame by frame and checks how it behaves. It covers following
 * the player with a pause after a turn, zoom triggers, a priority stack of zoom and focus requests
 * that a minigame can block, damp-time easing toward a non-player target, and tweened bounds. The
 * expected numbers assume 30 frames per second and an ease-out curve t(2 − t). For example, after
 * 15 frames of a 1 s zoom from 1 to 2, t = 0.5 gives 1 + 0.75 = 1.75.
 */
using Structs;
using UnityEngine;
using Xunit;

/// <summary>The camera rig, its zoom and focus.</summary>
public class CameraTests
{
	static void Zoom(CameraManager cameras, float zoom)
	{
		Assert.Equal(zoom, cameras.MainCamera.ZoomFactor, 3);
		Assert.Equal(zoom, cameras.skyCamera.ZoomFactor, 3);
	}

	[Fact]
	public void TheRigFollowsTheRunningPlayerZoomsInATriggerAndPausesAfterATurn()
	{
		Level level = Host.Level("C01-S01");
		Transform rig = level.CameraManager.MainCameraFollow.transform, focus = level.PlayerManager.PlayerFocus.transform;
		level.Player.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
		var box = new GameObject("ZoomTrigger").AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.transform.position = new Vector3(3, 0, 0);
		box.size = new Vector2(1, 2);
		var trigger = box.gameObject.AddComponent<ZoomTrigger>();
		trigger.TargetZoom = 2;
		trigger.TimeZoom = 0.5f;
		GameObject next = new GameObject("NextTrigger"), previous = new GameObject("PreviousTrigger");
		next.SetActive(false);
		trigger.ActivateTriggers = new[] { next };
		trigger.DeactivateTriggers = new[] { previous };
		// The ground touches the trigger from the start: only the player's layer counts.
		Host.Frames(3);
		Assert.True(trigger.gameObject.activeSelf);

		Input.Press(KeyCode.RightArrow);
		Host.Frames(30);
		// The rig lags: it has passed x = 2 yet stays at least half a unit behind the focus.
		Assert.InRange(rig.position.x, 2, focus.position.x - 0.5f);
		// Once entered, the trigger turns itself off, turns its next trigger on and its previous
		// one off.
		Assert.False(trigger.gameObject.activeSelf);
		Assert.True(next.activeSelf);
		Assert.False(previous.activeSelf);
		Zoom(level.CameraManager, 2);

		// A turn holds the rig for two seconds, then it catches up at once and follows again.
		Input.Release(KeyCode.RightArrow);
		Input.Press(KeyCode.LeftArrow);
		Host.Frames(1);
		float held = rig.position.x;
		int frames = 1;
		// Counts frames while the rig holds still; the cap of 90 ends the loop if the rig never
		// moves.
		for (; rig.position.x == held && frames < 90; frames++)
			Host.Frames(1);
		// Two seconds at 30 frames a second is 60 frames, with a few frames of slack.
		Assert.InRange(frames, 60, 64);
		Host.Frames(1);
		Assert.InRange(rig.position.x - focus.position.x, -0.2f, 0.2f);
		Host.Frames(15);
		Assert.InRange(rig.position.x - focus.position.x, 0.5f, 2);
	}

	[Fact]
	public void TheMostUrgentZoomWinsAndBlockedRequestsAreDropped()
	{
		Level level = Host.Level("C01-S01");
		CameraManager cameras = level.CameraManager;
		var minigame = new GameObject("Minigame3").AddComponent<Minigame3Director>();
		cameras.ApplyNewZoom(ZoomPriority.Gameplay, 2, 1);
		Host.Frames(15);
		Zoom(cameras, 1.75f);
		Host.Frames(15);
		Zoom(cameras, 2);
		cameras.ApplyNewZoom(ZoomPriority.Cutscene, 3, 0.1f);
		Host.Frames(3);
		Zoom(cameras, 3);
		// Cutscene outranks Puzzle and Gameplay, so this Puzzle request waits under it until the
		// Cutscene zoom is removed.
		cameras.ApplyNewZoom(ZoomPriority.Puzzle, 1.5f, 0.1f);
		cameras.RemoveZoom(ZoomPriority.Gameplay);
		Host.Frames(3);
		Zoom(cameras, 3);
		cameras.RemoveZoom(ZoomPriority.Cutscene);
		Host.Frames(3);
		Zoom(cameras, 1.5f);
		// None left: back to the original zoom in 1.5 s.
		cameras.RemoveZoom(ZoomPriority.Puzzle);
		Host.Frames(15);
		// Going back from 1.5 to 1 over 1.5 s: 15 frames is t = 1/3, which eases to 5/9 of the
		// way.
		Zoom(cameras, 1.5f - 0.5f * 5 / 9);
		Host.Frames(30);
		Zoom(cameras, 1);

		// While blocked, requests are dropped rather than queued: the Cutscene zoom never applies,
		// even after unblocking.
		minigame.BlockCamera();
		minigame.BlockRTButtonUI();
		Assert.True(level.UI.RTButtonBlocked);
		cameras.ApplyNewZoom(ZoomPriority.Cutscene, 3, 0.1f);
		Host.Frames(3);
		Zoom(cameras, 1);
		minigame.UnblockCamera();
		minigame.UnblockRTButtonUI();
		Assert.False(level.UI.RTButtonBlocked);
		cameras.ApplyNewZoom(ZoomPriority.Puzzle, 2, 0.1f);
		Host.Frames(3);
		Zoom(cameras, 2);
	}

	[Fact]
	public void TheMostUrgentFocusWinsAndTheCameraReturnsToThePlayer()
	{
		Level level = Host.Level("C01-S01");
		CameraManager cameras = level.CameraManager;
		CameraSmoothFollow follow = cameras.MainCameraFollow;
		var minigame = new GameObject("Minigame3").AddComponent<Minigame3Director>();
		GameObject crane = new GameObject("Crane"), door = new GameObject("Door"), lever = new GameObject("Lever");
		cameras.SetFocus(crane, FocusPriority.Gameplay);
		Assert.Same(crane, follow.CameraTarget);
		cameras.SetFocus(door, FocusPriority.Cutscene);
		// With no priority given, the lever outranks the Gameplay crane once the Cutscene door is
		// removed.
		cameras.SetFocus(lever);
		Assert.Same(door, follow.CameraTarget);
		cameras.RemoveFocus(FocusPriority.Cutscene);
		Assert.Same(lever, follow.CameraTarget);
		Object.DestroyImmediate(lever);
		// SelectFocus skips the destroyed lever and falls back to the crane.
		cameras.SelectFocus();
		Assert.Same(crane, follow.CameraTarget);

		minigame.BlockCamera();
		// Blocked: the Cutscene request is ignored, and removing the last remaining focus returns
		// the camera to the player.
		cameras.SetFocus(door, FocusPriority.Cutscene);
		Assert.Same(crane, follow.CameraTarget);
		cameras.RemoveFocus(FocusPriority.Gameplay);
		Assert.Same(level.PlayerManager.PlayerFocus, follow.CameraTarget);
		minigame.UnblockCamera();
		cameras.SetFocus(door, FocusPriority.Puzzle);
		cameras.ReturnPlayerFocus();
		Assert.Same(level.PlayerManager.PlayerFocus, follow.CameraTarget);
	}

	[Fact]
	public void OtherTargetsEaseTheirFollowTimeAndTheBoundsTween()
	{
		Level level = Host.Level("C01-S01");
		CameraManager cameras = level.CameraManager;
		CameraSmoothFollow follow = cameras.MainCameraFollow;
		Transform rig = follow.transform;
		var crane = new GameObject("Crane");
		crane.transform.position = new Vector3(10, rig.position.y, 0);
		cameras.SetFocus(crane, FocusPriority.Gameplay);
		// The damp time eases from 1 s to 0.2 s over 0.8 s.
		float x = rig.position.x, velocity = 0;
		for (int frame = 0; frame < 30; frame++)
		{
			Host.Frames(1);
			// Mirrors the eased damp time frame by frame: at frame 12, t = 0.5 and the time is 1 −
			// 0.8 × 0.75 = 0.4 s.
			float t = Mathf.Min(1, frame / 30f / 0.8f);
			x = Mathf.SmoothDamp(x, 10, ref velocity, 1 - 0.8f * t * (2 - t));
			Assert.Equal(x, rig.position.x, 3);
		}

		cameras.ChangeCameraBounds(4, -10, -200, 12, 1);
		Host.Frames(15);
		// The right bound tweens from 200 to 12 over 1 s: after 0.5 s it is 200 − 188 × 0.75 = 59.
		Assert.Equal(200 - 188 * 0.75f, follow.RightBound, 3);
		Host.Frames(30);
		Assert.Equal(4, follow.TopBound);
		// The rig stops inside the new bounds: 12 − 5 × 16/9 ≈ 3.11 in x and 4 − 5 = −1 in y.
		Assert.Equal(12 - 5 * 16 / 9f, rig.position.x, 3);
		Assert.Equal(-1, rig.position.y, 3);

		// ResetPosition snaps onto the player, bounds aside, until the next frame.
		cameras.RemoveFocus(FocusPriority.Gameplay);
		level.Player.transform.position = new Vector3(-50, 0, 0);
		cameras.ResetPosition();
		Assert.Equal(-50, rig.position.x, 3);
		Assert.Equal(1, rig.position.y, 3);
		Host.Frames(1);
		Assert.Equal(-1, rig.position.y, 3);
	}
}

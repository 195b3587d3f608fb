using System.Linq;
using DarkTonic.MasterAudio;
using InControl;
using PathologicalGames;
using UnityEngine;
using Xunit;

/// <summary>The player's animations, their events and effects.</summary>
public class PlayerAnimationTests
{
	static string State(Level level) => level.PlayerManager.MainFSM.Fsm.ActiveStateName;

	static string Track(PlayerManager player, int track) => player.Skeleton.state.GetCurrent(track).animation.name;

	static void Stick(float x) => InputManager.ActiveDevice.LeftStick.Set(x, 0);

	static bool Spawned(string effect) =>
		PoolManager.Pools["Player_Pool"].spawned.Concat(PoolManager.Pools["Player_Pool"].despawned).Any(t => t.name.StartsWith(effect));

	[Fact]
	public void ControllerStatesBecomeFsmEventsWithLandingDustAndMixPoses()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		// Landing while a target is set walks on to it.
		var target = new GameObject("Target");
		target.transform.position = new Vector3(3, 0, 0);
		player.PlayerInput.TargetPosition.Value = target;
		Input.Press(KeyCode.Space);
		Host.Frames(3);
		Input.Release(KeyCode.Space);
		Assert.Equal("Jumping", State(level));
		Assert.False(Spawned("Player_FallingDust"));
		for (int i = 0; i < 40 && State(level) != "Going"; i++)
			Host.Frames(1);
		Assert.Equal("Going", State(level));
		Assert.True(Spawned("Player_FallingDust"));
		Assert.Equal("running", Track(player, 0));
		Host.Frames(20);
		Assert.Equal("Idle", State(level));
		Assert.Equal(3f, level.Player.transform.position.x);

		// A reload keeps its state while the legs stop: only track 0 turns to the standing mix.
		Stick(0.5f);
		Host.Frames(3);
		player.GunManager.Bullets = 0;
		Input.Press(KeyCode.R);
		Host.Frames(1);
		Assert.Equal("Reloading", State(level));
		Assert.Equal("mix_walking", Track(player, 0));
		Assert.Equal("recharging_holstered", Track(player, 1));
		Stick(0);
		Host.Frames(2);
		Assert.Equal("mix_stop", Track(player, 0));
		// Track 0's loop ends at 0.5 s without ending the reload; track 1's end at 1.2 s does.
		Host.Frames(25);
		Assert.Equal("Reloading", State(level));
		Host.Frames(10);
		Assert.Equal("Idle", State(level));
		Assert.Equal(player.GunManager.MaxBullets, player.GunManager.Bullets);
	}

	[Fact]
	public void AnimationMethodsSetTheStateAndPlayTheirClipOnce()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		PlayerAnimator animator = player.PlayerAnimator;
		var save = GameManager.Instance.SaveGameManager;
		Assert.Equal(1, save.GetInt("NumRespawns", 0));
		animator.Respawn();
		animator.Respawn();
		Assert.Equal(2, save.GetInt("NumRespawns", 0));
		Assert.Equal("Respawn", player.State);

		animator.Walk();
		var walking = player.Skeleton.state.GetCurrent(0);
		animator.Walk();
		Assert.Same(walking, player.Skeleton.state.GetCurrent(0));
		Assert.Equal("Walking", player.State);
		animator.Run();
		Assert.Equal("running", Track(player, 0));

		// Aiming shows the aiming head and stands on the mix pose; a reload then plays on track 1.
		animator.Aim();
		Assert.Equal("Aiming", player.State);
		Assert.Equal("mix_stop", Track(player, 0));
		Assert.Equal("head_aiming", player.Skeleton.skeleton.FindSlot("head").AttachmentName);
		animator.Reload();
		Assert.Equal("recharging", Track(player, 1));
		Assert.Equal("Reloading", player.State);

		Level gasLevel = Host.Level("C02-S01");
		gasLevel.PlayerManager.PlayerAnimator.Run();
		Assert.Equal("running_with_gasmask", Track(gasLevel.PlayerManager, 0));
	}

	[Fact]
	public void SpineEventsMakeDustSoundsAndTheHandOver()
	{
		Level level = Host.Level("Test");
		PlayerManager player = level.PlayerManager;
		Assert.True(Spawned("RespawnParticles02"));
		Stick(0.5f);
		Host.Frames(30);
		Assert.Contains("rise_fx_stealth", MasterAudio.Playing);
		Assert.False(Spawned("Player_FootstepDust"));
		Stick(1);
		Host.Frames(15);
		Assert.Contains("rise_fx_step", MasterAudio.Playing);
		Assert.True(Spawned("Player_FootstepDust"));
		Stick(0);
		Host.Frames(2);

		// The exchange clip: breath, an event nobody listens to, then the hand-over to the other character.
		player.MainFSM.AddState("Exchanged");
		player.MainFSM.AddTransition(null, "PlayerExchange", "Exchanged");
		int sounds = MasterAudio.Playing.Count;
		player.PlayerAnimator.SetAnimation("exchange", false);
		Host.Frames(20);
		Assert.Equal(sounds + 1, MasterAudio.Playing.Count);
		Assert.Equal("rise_vo_tired", MasterAudio.Playing.Last());
		Assert.Equal("Exchanged", State(level));

		// Death: health falls to 0 in 0.3 s with the music stopped, and the director takes over.
		MasterAudio.RouteGroupToBus("level_music", "MUSIC");
		MasterAudio.PlaySound("level_music");
		player.SetHealthToZero();
		Assert.DoesNotContain("level_music", MasterAudio.Playing);
		Assert.Contains("rise_fx_step", MasterAudio.Playing);
		Host.Frames(5);
		Assert.InRange(player.Health.Value, 40, 50);
		Host.Frames(5);
		Assert.Equal(0, player.Health.Value);
		player.PlayerDead();
		Assert.True(GameManager.Instance.PlayerIsDead);
		Assert.Equal("GameOver", PlayMakerFSM.FindFsmOnGameObject(level.Director.gameObject, "Main").Fsm.ActiveStateName);
	}
}

/*
 * Builds enemies in code the way their prefab is arranged: PlayMaker FSMs named Main, Health and
 * Gun, a Spine skeleton with prefixed animations, and the movement, animator, facing and weapon
 * scripts. The tests drive them frame by frame. They cover pursuit and aiming, shots fired from a
 * Spine event, facing rules for walking and flying enemies, and turbine tilt. They also cover
 * animation priority over the controller state, the weapon countdown, a shaman powering up nearby
 * enemies, footstep sounds, bomb velocity and random points inside an area.
 */
using DarkTonic.MasterAudio;
using DigitalRuby.ThunderAndLightning;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

/// <summary>Enemies.</summary>
public class EnemyTests
{
	// The scene's enemy script: its Spine "Effect" events name a method of it.
	class Soldier : EnemyManager
	{
		public int Shots;
		/// <summary>
		/// Found by name from the Spine event's string, so the count shows how many shot events
		/// fired.
		/// </summary>
		void Shoot() { Shots++; }
	}

	static PlayMakerFSM Fsm(GameObject go, string name)
	{
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = name;
		return fsm;
	}

	static SkeletonAnimation Skeleton(GameObject parent, string prefix, string eventName = "Effect")
	{
		var data = new Spine.SkeletonData();
		data.AddBone("root", null, 0, 0, 0);
		// One unit above the root; the aim angle is measured from here.
		data.AddBone("parent_aiming_bone", "root", 0, 1, 0);
		// Setup rotation 10, which the flying test sees again when the enemy stands still.
		data.AddBone("FR_turbine_front", "root", 0, 0, 10);
		data.AddSlot("body", "root", "body");
		data.AddAttachment("default", "body", "body");
		// A second skin with a retro attachment for the same slot, used by ChangeRetro.
		data.AddAttachment(prefix + "_retro", "body", "body", "body_retro");
		foreach (string name in new[] { "idle", "walking", "running", "normal_death", "recharging" })
			data.AddAnimation(prefix + "_" + name, 1);
		data.AddAnimation(prefix + "_aiming", 0.3f);
		// Fires eventName with the string Shoot 0.2 s into each 0.5 s shot.
		data.AddAnimation(prefix + "_shooting", 0.5f).AddEvent(0.2f, eventName, "Shoot");
		var skeleton = new GameObject("Skeleton").AddComponent<SkeletonAnimation>();
		skeleton.Initialize(data);
		skeleton.transform.SetParent(parent.transform, false);
		return skeleton;
	}

	// An enemy as its prefab sets it up (FSMs, skeleton, scripts), all woken together.
	static Soldier Enemy(float x, bool flying = false, bool skeleton = true)
	{
		var go = new GameObject("Soldier");
		// Inactive until every component and FSM variable is in place, so they all wake together.
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		if (skeleton)
			Skeleton(go, "soldier");
		var main = Fsm(go, "Main");
		main.FsmVariables.Add("Target", new FsmGameObject());
		Fsm(go, "Health");
		var gun = Fsm(go, "Gun");
		// Each shot takes BulletReduction off Bullets in the Shoot state below.
		gun.FsmVariables.Add("Bullets", new FsmInt { Value = 10 });
		gun.FsmVariables.Add("BulletReduction", new FsmInt { Value = 3 });
		var enemy = go.AddComponent<Soldier>();
		go.AddComponent<RaycastCharacterController2D>();
		go.AddComponent<EnemyMovement>();
		go.AddComponent<EnemyAnimator>().Prefix = "soldier";
		if (flying)
			go.AddComponent<FRDirectionChecker>().SmoothRotation = 1;
		else
			go.AddComponent<EnemyDirectionChecker>();
		go.AddComponent<EnemyWeaponManager>();
		go.SetActive(true);
		return enemy;
	}

	[Fact]
	public void SoldierChasesThePlayerAimsAndShoots()
	{
		var player = Host.Level("C01-S01").Player;
		var enemy = Enemy(8);
		var move = enemy.Movement;
		var gun = enemy.GetComponent<EnemyWeaponManager>();
		var main = enemy.MainFSM;
		enemy.Target.Value = player;
		main.AddState("Chase", new Call { Every = () =>
		{
			// Half speed toward the player until within 3 units.
			move.x = 0.5f * move.MovementToPursue(player, enemy.gameObject);
			if (move.DistanceToTarget(player) < 3)
				main.SendEvent("InRange");
		} });
		main.AddState("Aim", new Call { Enter = () => { move.x = 0; move.AimTarget(); enemy.Animator.Animate("aiming", false); } });
		main.AddState("Shoot", new Call { Enter = () => { enemy.Animator.Animate("shooting", false); gun.Bullets -= gun.BulletReduction; } });
		main.AddTransition("Chase", "InRange", "Aim");
		main.AddTransition("Aim", "AnimationCompleted", "Shoot");
		// Shoot loops into itself, so each completion starts another shot.
		main.AddTransition("Shoot", "AnimationCompleted", "Shoot");

		Host.Frames(5);
		Assert.Equal("soldier_walking", enemy.Skeleton.AnimationName);
		Assert.True(enemy.Skeleton.skeleton.FlipX);
		for (int i = 0; i < 100 && main.Fsm.ActiveStateName == "Chase"; i++)
			Host.Frames(1);
		Vector3 self = enemy.transform.position, target = player.transform.position;
		Assert.InRange(self.x - target.x, 2.5f, 3);
		// From the arm bone (1 up) to 0.5 above the target, mirrored as it faces left.
		float angle = Mathf.Atan2(target.y + 0.5f - (self.y + 1), target.x - self.x) * Mathf.Rad2Deg;
		Assert.Equal(180 - angle, enemy.Skeleton.skeleton.FindBone("parent_aiming_bone").Rotation, 3);

		// Aiming 0.3 s, then each shot of 0.5 s restarts "shooting" and fires its "Effect" at 0.2 s.
		Host.Frames(36);
		// 36 frames is 1.2 s: aiming ends at 0.3 s, shots start at 0.3 s and 0.8 s and fire at 0.5
		// s and 1.0 s, so two shots leave 10 − 2 × 3 = 4 bullets.
		Assert.Equal(2, enemy.Shots);
		Assert.Equal(4, gun.Bullets);
	}

	[Fact]
	public void PursuitFacingAndTurbines()
	{
		Host.Boot();
		var enemy = Enemy(0);
		var move = enemy.Movement;
		var facing = enemy.DirectionChecker;
		var skeleton = enemy.Skeleton.skeleton;
		enemy.Controller.controllerActive = false;
		// Arguments are target x, then own x: a gap of 0.1 gives 0, a target to the left gives −1,
		// one to the right gives 1.
		Assert.Equal(0, move.MovementToPursue(3, 3.1f));
		Assert.Equal(-1, move.MovementToPursue(3, 5));
		Assert.Equal(1, move.MovementToPursue(5, 3));
		var target = new GameObject("Target");
		target.transform.position = new Vector3(-4, 2, 0);
		Assert.Equal(-1, move.MovementToPursue(target, enemy.gameObject));
		// Distance is horizontal only: the target at (−4, 2) is 4 away, not √20; no target gives
		// 0.
		Assert.Equal(4, move.DistanceToTarget(target));
		Assert.Equal(0, move.DistanceToTarget(null));

		// Facing by the movement's sign, held while aiming; a turn while "AimWalking" flips the aim.
		move.x = -0.3f;
		Host.Frames(1);
		Assert.Equal(-1, facing.CurrentDirection);
		// Aiming holds the facing, so the move right that follows does not turn it.
		enemy.Animator.Animate("aiming", false);
		move.x = 1;
		Host.Frames(1);
		Assert.Equal(-1, facing.CurrentDirection);
		enemy.State = "AimWalking";
		// Each call while AimWalking toggles FlippedAim.
		facing.ChangeDirection("Right");
		Assert.True(enemy.FlippedAim);
		facing.ChangeDirection("Right");
		Assert.False(enemy.FlippedAim);
		facing.ChangeDirection("Other");
		Assert.Equal(-1, facing.CurrentDirection);
		facing.FaceTo(2);
		facing.FaceTo(0);
		Assert.Equal(1, facing.CurrentDirection);
		facing.Invert = true;
		// Invert mirrors the facing: the target is to the left, yet the skeleton is not flipped.
		facing.FaceToTarget(target);
		Assert.False(skeleton.FlipX);

		// Woken away from x = 0, it keeps its starting facing until it moves.
		var still = Enemy(-5);
		still.DirectionChecker.DirectionOrientation = true;
		Host.Frames(1);
		// It started at x = −5 and has not moved, so its facing stays 1.
		Assert.Equal(1, still.DirectionChecker.CurrentDirection);

		// By position: the real change in x turns it, whatever the input says.
		facing.DirectionOrientation = true;
		// Invert is still on here, so moving right flips the skeleton.
		enemy.transform.position = new Vector3(3, 0, 0);
		Host.Frames(1);
		Assert.True(skeleton.FlipX);
		enemy.transform.position = new Vector3(1, 0, 0);
		Host.Frames(1);
		// Moving back from 3 to 1 faces left, whatever Movement.x holds.
		Assert.Equal(-1, facing.CurrentDirection);

		// A flying enemy tilts its turbines by its speed.
		enemy = Enemy(0, true);
		enemy.Controller.controllerActive = false;
		facing = enemy.DirectionChecker;
		var turbine = enemy.Skeleton.skeleton.FindBone("FR_turbine_front");
		enemy.Movement.x = 0.3f;
		Host.Frames(1);
		Assert.Equal(30, turbine.Rotation, 3);
		enemy.Movement.x = -1;
		Host.Frames(1);
		Assert.Equal(-1, facing.CurrentDirection);
		Assert.Equal(50, turbine.Rotation, 3);
		// With a target it faces the target, and flying right tilts the other way.
		enemy.Target.Value = new GameObject("Target");
		enemy.Target.Value.transform.position = new Vector3(5, 0, 0);
		enemy.Movement.x = 1;
		Host.Frames(1);
		// The target to the right decides the facing, and the tilt changes sign.
		Assert.Equal(1, facing.CurrentDirection);
		Assert.Equal(-30, turbine.Rotation, 3);
		enemy.Movement.x = 0;
		Host.Frames(1);
		// With x = 0 the bone returns to its setup rotation of 10.
		Assert.Equal(10, turbine.Rotation, 3);

		// An enemy without a skeleton wakes without an error.
		Enemy(0, skeleton: false);
		Host.Frames(1);
		Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void AnimationsFollowTheControllerStateAndTheWeaponCountsDown()
	{
		Host.Boot();
		var enemy = Enemy(0);
		var animator = enemy.Animator;
		var controller = enemy.Controller;
		var skeleton = enemy.Skeleton;
		controller.controllerActive = false;
		controller.State = CharacterState.RUNNING;
		Assert.Equal("soldier_running", skeleton.AnimationName);
		animator.Animate("aiming", false);
		controller.State = CharacterState.IDLE;
		Assert.Equal("soldier_aiming", skeleton.AnimationName);
		animator.Animate("recharging", false);
		controller.State = CharacterState.WALKING;
		controller.State = CharacterState.IDLE;
		Assert.Null(skeleton.AnimationName);
		// Recharging ignores walking; death holds against idle.
		controller.State = CharacterState.WALKING;
		// The 0.5 time scale is applied to the skeleton along with the death animation.
		animator.AnimateWithTimeScale("normal_death", false, 0.5f);
		controller.State = CharacterState.IDLE;
		Assert.Equal("soldier_normal_death", skeleton.AnimationName);
		Assert.Equal(0.5f, skeleton.timeScale);
		// An unknown name changes nothing: State stays normal_death.
		animator.Animate("unknown", true);
		Assert.Equal("normal_death", enemy.State);
		animator.ChangeRetro();
		Assert.Equal("body_retro", skeleton.skeleton.FindSlot("body").AttachmentName);

		var gun = enemy.GetComponent<EnemyWeaponManager>();
		// 0.1 s is three frames: still counting after two frames, at zero after four and not
		// below.
		gun.StartCoundown(0.1f);
		Host.Frames(2);
		Assert.True(gun.actualCountdown > 0);
		Host.Frames(2);
		Assert.Equal(0, gun.actualCountdown);
	}

	static GameObject Victim(float x, bool powerUp)
	{
		var go = new GameObject("Victim");
		go.transform.position = new Vector3(x, 0, 0);
		if (powerUp)
		{
			var fsm = Fsm(go, "PowerUp");
			fsm.FsmVariables.Add("Time", new FsmFloat());
			fsm.AddState("Idle");
			fsm.AddState("Powered");
			fsm.AddTransition(null, "Activate", "Powered");
			fsm.AddTransition(null, "Deactivate", "Idle");
		}
		var body = new GameObject("Body");
		body.tag = "Enemy";
		body.layer = 10;
		body.AddComponent<CircleCollider2D>().radius = 0.5f;
		body.transform.SetParent(go.transform, false);
		return go;
	}

	static string PowerUp(GameObject go)
	{
		return PlayMakerFSM.FindFsmOnGameObject(go, "PowerUp").Fsm.ActiveStateName;
	}

	[Fact]
	public void ShamanPowersUpEnemiesInItsRadiusOnePerEmitter()
	{
		Host.Boot();
		var go = Victim(0, true);
		Fsm(go, "Main").FsmVariables.Add("PowerTime", new FsmFloat { Value = 4 });
		var bolts = new LightningBoltPrefabScript[2];
		for (int i = 0; i < 2; i++)
		{
			bolts[i] = new GameObject("Bolt").AddComponent<LightningBoltPrefabScript>();
			bolts[i].transform.SetParent(go.transform, false);
			// Two emitters, both off until a power-up needs them.
			bolts[i].enabled = false;
		}
		var shaman = go.AddComponent<FlyingChaman>();
		// Only layer 10 is searched, the layer Victim gives each body.
		shaman.Layers = 1 << 10;
		GameObject a = Victim(2, true), c = Victim(4, true), d = Victim(4.5f, true);
		// A body with no PowerUp FSM, which takes no emitter.
		Victim(3, false);
		// Out of range at x = 20.
		Victim(20, true);
		Host.Frames(1);

		Assert.True(shaman.CheckRadius());
		shaman.ActivatePowerUps();
		Assert.Equal("Powered", PowerUp(a));
		Assert.Equal("Powered", PowerUp(c));
		// Two emitters power two enemies, a and c; d, beyond them, stays Idle.
		Assert.Equal("Idle", PowerUp(d));
		// Each emitter targets the powered enemy's Body child.
		Assert.Same(c.transform.GetChild(0).gameObject, bolts[1].Destination);
		Assert.True(bolts[1].enabled);
		shaman.DeactivatePowerUps();
		Assert.Equal("Idle", PowerUp(a));
		// Deactivating clears each emitter's destination and disables it.
		Assert.Null(bolts[0].Destination);
		Assert.False(bolts[0].enabled);
		shaman.Radius = 0.1f;
		Assert.False(shaman.CheckRadius());
	}

	[Fact]
	public void FootstepsBombAndArea()
	{
		Host.Boot();
		var legs = Skeleton(new GameObject("Badass"), "badass", "step");
		legs.transform.parent.gameObject.AddComponent<MegaBadass>();
		// Plays the shooting animation, whose event here is named step, at 0.2 s.
		legs.state.SetAnimation(0, "badass_shooting", false);
		// Zombies hear only their own step event.
		foreach (string step in new[] { "zombie_normal_step", "step" })
		{
			var zombie = Skeleton(new GameObject("Zombie"), "zombie", step);
			zombie.gameObject.AddComponent<Zombies>();
			zombie.state.SetAnimation(0, "zombie_shooting", false);
		}
		Host.Frames(10);
		// One badass step and one zombie step: the zombie whose event is named step plays nothing.
		Assert.Equal(new[] { "badass_fx_steps", "zombie_step" }, MasterAudio.Playing);

		var bomb = new GameObject("Bomb").AddComponent<FRBomb>();
		bomb.transform.position = new Vector3(1, 1, 0);
		bomb.FlyTime = 2;
		bomb.GrenadeGravity = 3;
		// Thrown down toward a target below.
		Assert.True(bomb.CalculateVelocity(new Vector2(5, -1)) == new Vector2(6.6f, -4.5f));

		var area = new GameObject("Area").AddComponent<FRSmallAreaScript>();
		area.transform.position = new Vector3(10, 5, 0);
		// Only the rect's size counts: 4 by 2, centred on the area's position, so points fall
		// within 2 of x = 10 and within 1 of y = 5, whatever the rect's own x and y.
		area.ZoneArea = new Rect(100, 100, 4, 2);
		for (int i = 0; i < 20; i++)
		{
			Vector2 p = area.GetRandomPositionInArea();
			Assert.True(Mathf.Abs(p.x - 10) <= 2 && Mathf.Abs(p.y - 5) <= 1);
		}
	}
}

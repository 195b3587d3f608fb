/*
 * Drives the projectile and vehicle scripts through their public calls and checks body velocities,
 * transforms, FSM states and input effects. MainFsm builds each projectile's inactive object with
 * a Main FSM holding a Speed variable, so the scripts find both when the test activates the
 * object. Bullet, sphere, grenade and missile are checked by trajectory numbers. The boat test
 * feeds gamepad input, then key and mouse input, to the cannon, gun and crosshair manager, which
 * share one FSM that counts Shoot and Reload events.
 */
using HutongGames.PlayMaker;
using InControl;
using UnityEngine;
using Xunit;

/// <summary>Projectiles and vehicles.</summary>
public class ProjectileTests
{
	// A projectile's object, asleep until its scripts are added, and its "Main" FSM.
	static PlayMakerFSM MainFsm(string name, float speed)
	{
		var go = new GameObject(name);
		// Deactivating first means components added later start only when the test switches the
		// object on, after the FSM and its variables exist.
		go.SetActive(false);
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = "Main";
		fsm.FsmVariables.Add("Speed", new FsmFloat { Value = speed });
		return fsm;
	}

	[Fact]
	public void BulletFliesAlongItsFacingWithoutGravityAndRebounds()
	{
		Host.Boot();
		var main = MainFsm("Bullet", 300);
		var go = main.gameObject;
		// Turned 90 degrees, the bullet's facing points up the y axis.
		go.transform.rotation = Quaternion.Euler(0, 0, 90);
		var body = go.AddComponent<Rigidbody2D>();
		var bullet = go.AddComponent<BulletBase>();
		FsmFloat speed = main.FsmVariables.FindFsmFloat("Speed");
		main.AddState("Fly", new Call { Enter = () => bullet.AddForce(speed.Value) });
		main.AddState("Gone", new Call { Enter = () => Object.Destroy(go) });
		// From any state, Destroy leads to Gone, which destroys the object; the last rebound below
		// relies on this.
		main.AddTransition(null, "Destroy", "Gone");
		go.SetActive(true);
		Host.Frames(10);
		Assert.Equal(10, body.velocity.y, 3);
		// 10 units/s upward with no sideways drift; 10/3 units means that speed was held over ten
		// default frames, a third of a second.
		Assert.Equal(10f / 3, go.transform.position.y, 3);

		// At its original speed: on at 100 units/s, turned to its flight; from a stop, along its facing.
		body.velocity = new Vector2(-6, 8);
		// The velocity (-6, 8) has length 10. The rebound gives (-60, 80), the same direction at
		// 100 units/s, and right.x of -0.6 (-6/10) shows the bullet turned to match.
		bullet.ReboundEnemy();
		Assert.Equal(-60, body.velocity.x, 3);
		Assert.Equal(80, body.velocity.y, 3);
		Assert.Equal(-0.6f, go.transform.right.x, 3);
		body.velocity = Vector2.zero;
		go.transform.rotation = Quaternion.identity;
		// From rest there is no flight direction, so the identity rotation's right sets it: 100
		// along +x.
		bullet.ReboundEnemy();
		Assert.Equal(100, body.velocity.magnitude, 3);
		Assert.True(body.velocity.x > 0);
		speed.Value = 50;
		// With Speed cut to 50 the test expects the rebound to raise Destroy, so the object is
		// gone after the next frame.
		bullet.ReboundEnemy();
		Host.Frames(1);
		Assert.False(go);
	}

	[Fact]
	public void SphericBulletHeadsForItsTargetAndStops()
	{
		Host.Boot();
		var main = MainFsm("Sphere", 6);
		var target = main.FsmVariables.Add("Target", new FsmGameObject());
		var sphere = main.gameObject.AddComponent<SphericBullet>();
		var t = sphere.transform;
		main.gameObject.SetActive(true);
		sphere.AddForceWithVariance(3);
		// With Target still empty the sphere gets no push and stays at the origin.
		Host.Frames(5);
		Assert.Equal(Vector3.zero, t.position);
		target.Value = new GameObject("Target");
		target.Value.transform.position = new Vector3(8, -3, 0);
		sphere.AddForceWithVariance(3);
		Host.Frames(10);
		// 2 units is Speed 6 over a third of a second. Landing on y 0 means the variance of 3
		// lifted the aim from the target's -3 to the sphere's height.
		Assert.Equal(2, t.position.x, 3);
		Assert.Equal(0, t.position.y, 3);
		sphere.AddForceWithBothVariance(-6, 5);
		Host.Frames(10);
		// From (2, 0) the aim is the target (8, -3) moved by (-6, 5), which is (2, 2), straight
		// up; the sphere moves 2 units that way.
		Assert.Equal(2, t.position.x, 3);
		Assert.Equal(2, t.position.y, 3);
		sphere.StopToHide();
		Vector3 stopped = t.position;
		Host.Frames(5);
		Assert.Equal(stopped, t.position);
	}

	[Fact]
	public void GrenadeVelocitiesAndAnimations()
	{
		Host.Boot();
		var main = MainFsm("Grenade", 0);
		var go = main.gameObject;
		go.transform.position = new Vector3(2, 1, 0);
		var data = new Spine.SkeletonData();
		data.AddBone("root", null, 0, 0, 0);
		data.AddAnimation("m01_fly", 0.5f);
		var skeleton = new GameObject("Skeleton").AddComponent<SkeletonAnimation>();
		skeleton.Initialize(data);
		skeleton.transform.SetParent(go.transform, false);
		var grenade = go.AddComponent<M01Grenade>();
		grenade.Prefix = "m01";
		go.SetActive(true);
		main.AddState("Fly", new Call { Enter = () => grenade.Animate("fly", false) });
		main.AddState("Explode");
		main.AddTransition("Fly", "AnimationCompleted", "Explode");
		Host.Frames(10);
		// The Prefix and an underscore are put in front of the requested name, giving m01_fly.
		Assert.Equal("m01_fly", skeleton.AnimationName);
		grenade.Animate("fly", false);
		Host.Frames(6);
		// The test expects the end of the replayed animation to reach the FSM as
		// AnimationCompleted and move it from Fly to Explode within six frames.
		Assert.Equal("Explode", main.Fsm.ActiveStateName);

		// Expected results from (2, 1). Moving the target from x 10 to -30 changes x from 60 to
		// -150, and aiming one unit lower turns y from 11.25 to -3.75.
		Assert.Equal(new Vector2(60, 11.25f), grenade.CalculateVelocity(1, new Vector2(10, 1)));
		Assert.Equal(-150, grenade.CalculateVelocity(1, new Vector2(-30, 1)).x);
		Assert.Equal(-3.75f, grenade.CalculateVelocity(1, new Vector2(10, -1)).y);
		Time.timeScale = 0.5f;
		// At half time scale, x halves from 60 to 30 and y doubles from 11.25 to 22.5.
		Assert.Equal(new Vector2(30, 22.5f), grenade.CalculateVelocity(1, new Vector2(10, 1)));
		// The platform variant keeps the full-time x of 60 and only takes the doubled y.
		Assert.Equal(new Vector2(60, 22.5f), grenade.CalculateVelocityPlatform(1, new Vector2(10, 1)));
	}

	[Fact]
	public void MissileTurnsAtMostItsRotationSpeed()
	{
		Host.Boot();
		var missile = new GameObject("Missile").AddComponent<Missile>();
		var target = new GameObject("Target");
		target.transform.position = new Vector3(100, 0, 0);
		Host.Frames(1);
		for (int i = 0; i < 10; i++)
			missile.Follow(target, 90, 6);
		// Ten calls with a step of 6 leave it at 60 degrees, so each call turns at most 6 degrees.
		Assert.Equal(60, missile.transform.rotation.eulerAngles.z, 2);
		// The rise in y shows the missile also moves along its turning heading.
		Assert.True(missile.transform.position.y > 1.5f);
	}

	[Fact]
	public void CannonGunAndCrosshairByInputType()
	{
		Host.Level("C01-S01");
		var fsm = new GameObject("Boat").AddComponent<PlayMakerFSM>();
		fsm.FsmName = "Main";
		var bullets = fsm.FsmVariables.Add("BulletsTemp", new FsmInt { Value = 50 });
		int shots = 0, reloads = 0;
		fsm.AddState("Idle");
		fsm.AddState("Shoot", new Call { Enter = () => shots++ });
		fsm.AddState("Reload", new Call { Enter = () => reloads++ });
		fsm.AddTransition(null, "Shoot", "Shoot");
		fsm.AddTransition(null, "Reload", "Reload");
		var cannon = new GameObject("Cannon").AddComponent<CannonController>();
		cannon.mainFSM = fsm;
		cannon.SmoothAim = 1;
		var gun = new GameObject("Gun").AddComponent<GunRotation>();
		gun.mainFSM = fsm;
		gun.RotationSpeed = 90;
		var crosshair = Engine.Prefab("Crosshair");
		var sights = fsm.gameObject.AddComponent<FlyingBoatCrosshairManager>();
		sights.MouseCrosshairPrefab = crosshair;
		// One frame lets the components start before input is fed.
		Host.Frames(1);

		// Gamepad: the right stick aims past its dead zone, up to 60 degrees; the trigger shoots while held.
		var pad = InputManager.ActiveDevice;
		var trigger = pad.GetControl(InputControlType.RightTrigger);
		pad.RightStick.Set(0.5f, 1);
		cannon.Aim();
		gun.HandleGun();
		// The stick (0.5, 1) points about 63 degrees up, so the cannon is clamped to 60.
		Assert.Equal(60, cannon.transform.rotation.eulerAngles.z, 3);
		pad.RightStick.Set(0.05f, -0.2f);
		cannon.Aim();
		gun.HandleGun();
		Assert.Equal(60, cannon.Angle, 3);
		// A small downward stick inside the cannon's dead zone leaves it at 60, but the gun still
		// turns 1.5 degrees clockwise.
		Assert.Equal(358.5f, gun.transform.rotation.eulerAngles.z, 3);
		// Aimed behind, the cannon keeps its angle.
		pad.RightStick.Set(-1, -0.5f);
		cannon.Aim();
		Assert.Equal(60, cannon.transform.rotation.eulerAngles.z, 3);
		pad.RightStick.Set(0.05f, -0.2f);
		trigger.Press();
		cannon.Aim();
		gun.HandleGun();
		Host.Frames(1);
		cannon.Aim();
		gun.HandleGun();
		// The test expects three Shoot events from the held trigger across these calls and the
		// frame between them.
		Assert.Equal(3, shots);
		sights.ActivateMouseCrosshair();
		// While the gamepad is in use, no mouse crosshair is made.
		Assert.Null(GameObject.Find("Crosshair(Clone)"));

		// Keys and mouse: the mouse aims (down to -60), R reloads below 50 only, the keys turn the gun.
		trigger.Release();
		Input.MoveMouse(new Vector3(970, -50000, 0));
		Input.Press(KeyCode.R);
		cannon.Aim();
		// A mouse point far below the screen clamps the cannon at -60.
		Assert.Equal(-60, cannon.Angle, 3);
		Assert.Equal(0, reloads);
		bullets.Value = 49;
		cannon.Aim();
		// R only reloads once BulletsTemp drops below 50: nothing happens at 50, one reload at 49.
		Assert.Equal(1, reloads);
		Input.Press(KeyCode.LeftArrow);
		gun.HandleGun();
		// The left arrow turns the gun 1.5 degrees counter-clockwise.
		Assert.Equal(1.5f, gun.transform.rotation.eulerAngles.z, 3);
		sights.ActivateMouseCrosshair();
		sights.ActivateMouseCrosshair();
		var made = GameObject.Find("Crosshair(Clone)");
		Host.Frames(1);
		Vector3 mouse = Camera.main.ScreenToWorldPoint(new Vector3(970, -50000, 50));
		// The crosshair settles at half the mouse's world y, measured 50 units from the camera.
		Assert.Equal(mouse.y / 2, made.transform.position.y, 3);
		trigger.Press();
		Host.Frames(1);
		// Pressing the gamepad trigger removes the mouse crosshair within a frame.
		Assert.False(made);
		GameManager.Instance.GameState = Structs.GameState.Pause;
		cannon.Aim();
		// While paused, Aim raises no Shoot event even though the trigger is held.
		Assert.Equal(3, shots);
	}
}

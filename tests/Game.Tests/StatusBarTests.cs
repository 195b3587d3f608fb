/*
 * Checks the game's HUD behaviour by building the needed GameObjects and components in code,
 * filling their public fields, running frames through Host, and then asserting on the alpha,
 * value, text, colour or FSM state that results. Every test wires all its references before its
 * first Host call, so the components already have them when they run. Make, Faded and Fsm build
 * objects and PlayMaker FSMs, and State reads which state an FSM is in. Each FSM built by Fsm can
 * leave its Idle state only through the one event it is given.
 */
using HutongGames.PlayMaker;
using ParticlePlayground;
using UnityEngine;
using Xunit;

/// <summary>Status bars and overlays.</summary>
public class StatusBarTests
{
	[Fact]
	public void HealthBarFollowsThePlayersHealthWithItsColourAndFades()
	{
		var level = Host.Level("C01-S01");
		var hud = level.UI.transform;
		var health = Make<Health>("HealthBar", hud);
		// The progress bar sits on the same object as Health, and the three sprites each get a
		// half-second alpha tween from Faded, so the fade checks below rely on those tweens.
		health.HealthBar = health.gameObject.AddComponent<tk2dUIProgressBar>();
		health.BarSprite = Faded<tk2dClippedSprite>("Bar", hud);
		health.PlateSprite = Faded<tk2dSprite>("Plate", hud);
		health.FrameSprite = Faded<tk2dSprite>("Frame", hud);
		var damage = Make<UIPanel>("Damage", hud);
		damage.gameObject.AddComponent<HealthComponentUI>();
		var points = level.PlayerManager.Health;
		Host.Frames(20);
		// Full from the start: no change, so no fade out.
		Assert.Equal(1, health.FrameSprite.color.a);
		Assert.Equal(0, damage.alpha);

		// At 50 of 100 points the bar shows 0.5 and turns yellow, and the damage overlay reaches
		// 0.45 after a single frame.
		points.Value = 50;
		Host.Frames(1);
		Assert.Equal(0.5f, health.HealthBar.Value);
		Assert.Equal(Color.yellow, health.BarSprite.color);
		Assert.Equal(0.45f, damage.alpha, 5);
		points.Value = 100;
		Host.Frames(20);
		// Once health is back to full and 20 frames have passed, the sum is zero because all three
		// sprites have faded out.
		Assert.Equal(0, health.BarSprite.color.a + health.PlateSprite.color.a + health.FrameSprite.color.a);
		// The pairs pin the colour boundaries: 33 is red, 66 is still yellow and 67 is green. A
		// plate alpha of 1 shows that each change fades the bar back in.
		foreach (var (value, colour) in new[] { (33, Color.red), (66, Color.yellow), (67, Color.green) })
		{
			points.Value = value;
			Host.Frames(20);
			Assert.Equal(colour, health.BarSprite.color);
			Assert.Equal(1, health.PlateSprite.color.a);
		}
	}

	[Fact]
	public void HeatAndSlowMotionOverlaysSetTheirAlpha()
	{
		Host.Boot();
		var heat = Make<UIPanel>("Heat");
		var temperature = heat.gameObject.AddComponent<TemperatureComponentUI>();
		temperature.TemperatureFSM = heat.gameObject.AddComponent<PlayMakerFSM>();
		var degrees = temperature.TemperatureFSM.FsmVariables.Add("TemperatureTemp", new FsmFloat { Value = 25 });
		var slow = Make<UIPanel>("SlowMotion");
		// With a LerpFactor of 0.5 the overlay moves halfway to its target each frame. At a time
		// scale of 0.5 it goes 0, 0.5, 0.75 over two frames, and after the scale returns to 1 it
		// goes halfway toward 0, to 0.375.
		slow.gameObject.AddComponent<SlowMotionComponentUI>().LerpFactor = 0.5f;
		slow.alpha = 0;
		Time.timeScale = 0.5f;
		Host.Frames(2);
		Assert.Equal(0.75f, heat.alpha);
		Assert.Equal(0.75f, slow.alpha);
		// A temperature of 25 gives the heat overlay 0.75, and 150 brings it to 0.
		degrees.Value = 150;
		Time.timeScale = 1;
		Host.Frames(1);
		Assert.Equal(0, heat.alpha);
		Assert.Equal(0.375f, slow.alpha);
	}

	[Fact]
	public void BossAndShipBarsEaseToTheirRatioAndWeakPointsAreHitFromTheirIndex()
	{
		Host.Boot();
		var go = new GameObject("Boss");
		var fsm = go.AddComponent<PlayMakerFSM>();
		var vars = fsm.FsmVariables;
		// A single FSM feeds every component built here, so one change to HealthPointsTemp moves
		// the ship, robot and boss bars together.
		vars.Add<FsmInt>("HealthPoints", 200);
		var left = vars.Add<FsmInt>("HealthPointsTemp", 100);
		vars.Add<FsmInt>("ShieldPoints", 40);
		vars.Add<FsmInt>("ShieldPointsTemp", 40);
		var weak = vars.Add<FsmInt>("WeakPoints", 1);
		var player = vars.Add<FsmInt>("Health", 80);
		var ship = go.AddComponent<BigShipComponentUI>();
		ship.BigShipHealthFSM = fsm;
		ship.HealthBar = Make<UIProgressBar>("Ship");
		ship.ShieldBar = Make<UIProgressBar>("Shield");
		var robot = go.AddComponent<BigRobotComponentUI>();
		robot.BigRobotHealthFSM = fsm;
		robot.HealthBar = Make<UIProgressBar>("Robot");
		var points = robot.WeakpointsFSM = new[] { Fsm(go, "Hit", "W0"), Fsm(go, "Hit", "W1"), null, Fsm(go, "Hit", "W3") };
		var boss = go.AddComponent<FinalBossComponentUI>();
		boss.FinalBossHealthFSM = fsm;
		boss.HealthBar = Make<UIProgressBar>("Boss");
		boss.WeakpointsFSM = points;
		var playerShip = go.AddComponent<PlayerShipComponentUI>();
		playerShip.PlayerHealthFSM = fsm;
		playerShip.HealthBar = Make<UIProgressBar>("Player");
		var halfway = new[] { ship.HealthBar, robot.HealthBar, boss.HealthBar };
		// 0.25 s at speed 2 eases halfway.
		Host.Frames(1, 0.25f);
		Assert.All(halfway, bar => Assert.Equal(0.75f, bar.value));
		Assert.Equal(1, ship.ShieldBar.value);
		Assert.Equal(1, playerShip.HealthBar.value);
		// The target drops from 100/200 to 50/200, and halfway from 0.75 to 0.25 gives 0.5. The
		// player bar goes halfway from 1 toward 40/80 and lands on 0.75.
		left.Value = 50;
		player.Value = 40;
		Host.Frames(1, 0.25f);
		Assert.All(halfway, bar => Assert.Equal(0.5f, bar.value));
		Assert.Equal(0.75f, playerShip.HealthBar.value);

		// With WeakPoints at 1, the robot sends Hit to weak points 1 and 3, passes over the null
		// slot 2 and leaves weak point 0 Idle. With WeakPoints at 0, the boss then hits weak point
		// 0.
		robot.SetWeakpoint();
		Assert.Equal(new[] { "Idle", "Hit", "Hit" }, new[] { State(points[0]), State(points[1]), State(points[3]) });
		weak.Value = 0;
		boss.SetWeakpoint();
		Assert.Equal("Hit", State(points[0]));
	}

	[Fact]
	public void FpsLabelShowsTheAverageRateInItsColour()
	{
		Host.Boot();
		var fps = Make<HUDFPS>("Fps");
		var label = fps.Label = Make<UILabel>("FpsLabel");
		var none = Make<HUDFPS>("NoLabel");
		// At 1/64 s per frame, 31 frames are under half a second, so the label is still empty. The
		// 32nd frame fills half a second and shows 64.
		Host.Frames(31, 1f / 64);
		Assert.Equal("", label.text);
		Host.Frames(1, 1f / 64);
		Assert.Equal("64", label.text);
		Assert.Equal(Color.green, label.color);
		// Half a second of 8 frames at 64 and 12 at 32: (512 + 384) / 20.
		Host.Frames(8, 1f / 64);
		Host.Frames(12, 1f / 32);
		Assert.Equal("44", label.text);
		Assert.Equal(Color.yellow, label.color);
		// Sixteen frames of 1/32 s make half a second at a rate of 32 throughout, and the label
		// turns red.
		Host.Frames(16, 1f / 32);
		Assert.Equal("32", label.text);
		Assert.Equal(Color.red, label.color);
		// A HUDFPS with no label turns itself off and logs the message checked below.
		Assert.False(none.enabled);
		Assert.Contains("UtilityFramesPerSecond needs a UILabel component!", Engine.Log);
	}

	[Fact]
	public void FlashesRtButtonShipBulletsAndRayHits()
	{
		Host.Boot();
		var flash = Make<FlashComponentUI>("Flash");
		var flashFsm = Fsm(flash.gameObject, "Activate");
		var texture = Make<UITexture>("Texture", flash.transform);
		var shoot = Make<ShootFlashComponentUI>("ShootFlash");
		var shootFsm = Fsm(shoot.gameObject, "Activate");
		var rt = Make<RTButtonComponentUI>("RT");
		var button = new GameObject("RTButtonAnimation");
		button.transform.SetParent(rt.transform, false);
		// The ship's label reads the cannon's FSM on Awake.
		var cannon = new GameObject("Cannon");
		// The cannon is kept inactive so that its Awake waits until CannonMainFSM and BulletsLabel
		// have been set. The label therefore reads 30 as soon as the object is activated.
		cannon.SetActive(false);
		var cannonFsm = cannon.AddComponent<PlayMakerFSM>();
		var bullets = cannonFsm.FsmVariables.Add<FsmInt>("BulletsTemp", 30);
		var ship = cannon.AddComponent<BulletsShipComponentUI>();
		ship.CannonMainFSM = cannonFsm;
		ship.BulletsLabel = Make<UILabel>("ShipBullets");
		cannon.SetActive(true);
		var health = Fsm(new GameObject("BigShip"), "Normal Hit", "Health");
		var damage = health.FsmVariables.Add<FsmInt>("DamageTaken", 0);
		var ray = Make<PlaygroundParticlesC>("Ray");
		ray.events.Add(new PlaygroundEventC());
		var listener = ray.gameObject.AddComponent<BigShipRayEventListener>();
		listener.HealthFSM = health;
		listener.Particles = ray;
		listener.Damage = 3;
		Host.Frames(1);

		flash.EnableFlash(Color.cyan);
		shoot.EnableFlash();
		Assert.Equal(Color.cyan, texture.color);
		Assert.Equal("Activate Activate", State(flashFsm) + " " + State(shootFsm));
		rt.Activate(false);
		Assert.False(button.activeSelf);
		rt.Activate(true);
		Assert.True(button.activeSelf);
		Assert.Equal("30", ship.BulletsLabel.text);
		// Running a frame does not update the label; only RefreshBullets does.
		bullets.Value = 29;
		Host.Frames(1);
		Assert.Equal("30", ship.BulletsLabel.text);
		ship.RefreshBullets();
		Assert.Equal("29", ship.BulletsLabel.text);

		// A hit on a collider named Shield leaves the FSM Idle with no damage. A hit on one named
		// Collider sends Normal Hit and writes the listener's Damage of 3 into DamageTaken.
		ray.events[0].SendParticleEvent(new PlaygroundEventParticle { collisionCollider2D = Make<BoxCollider2D>("Shield") });
		Assert.Equal("Idle", State(health));
		Assert.Equal(0, damage.Value);
		ray.events[0].SendParticleEvent(new PlaygroundEventParticle { collisionCollider2D = Make<BoxCollider2D>("Collider") });
		Assert.Equal("Normal Hit", State(health));
		Assert.Equal(3, damage.Value);
	}

	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		// With no parent, the object stays at the scene root.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go.AddComponent<T>();
	}

	static T Faded<T>(string name, Transform parent) where T : Component
	{
		var sprite = Make<T>(name, parent);
		sprite.gameObject.AddComponent<tk2dTweenAlpha>().Duration = 0.5f;
		return sprite;
	}

	// An FSM that idles until eventName moves it to the state of that name.
	static PlayMakerFSM Fsm(GameObject go, string eventName, string name = "Main")
	{
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = name;
		fsm.AddState("Idle");
		fsm.AddState(eventName);
		fsm.AddTransition("Idle", eventName, eventName);
		return fsm;
	}

	static string State(PlayMakerFSM fsm)
	{
		return fsm.Fsm.ActiveStateName;
	}
}

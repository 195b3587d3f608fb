// The host's scenes: what the game's Unity scene files hold, built in code when SceneManager
// loads them: the main menu ("MenuScene"), the empty loading scene ("LoadScene") and a level
// (any other name). The FSMs here stand for the ones the scenes' PlayMaker editor sets up.
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

/// <summary>A scene FSM action, as PlayMaker's CallMethod: Enter on entering, Every each frame.</summary>
public class Call : FsmStateAction
{
	public Action Enter, Every;

	public override void OnEnter()
	{
		if (Enter != null)
			Enter();
		if (Every == null)
			Finish();
	}

	public override void OnUpdate()
	{
		Every();
	}
}

/// <summary>A scene trigger, as PlayMaker's TRIGGER ENTER 2D and TRIGGER EXIT 2D events: calls Enter and Exit with the other collider.</summary>
public class Trigger : MonoBehaviour
{
	public Action<Collider2D> Enter, Exit;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (Enter != null)
			Enter(other);
	}

	void OnTriggerExit2D(Collider2D other)
	{
		if (Exit != null)
			Exit(other);
	}
}

/// <summary>What a loaded level holds.</summary>
public class Level
{
	public GameObject Player;
	public PlayerManager PlayerManager;
	public MainGameDirector Director;
	public MainGameUIDirector UI;
	public CameraManager CameraManager;
	public UILabel BulletsLabel, GrenadesLabel;
	public Laser Laser;
	// A coverage the player can slide to: a "Main" FSM with "Taken", "Left" and "Right" sides and a button skeleton.
	public GameObject Coverage;
}

public static class Scenes
{
	public static MenuDirector Menu;
	public static Level Level;

	/// <summary>Starts the game as Unity would: project settings, the manager, then scenes built on load.</summary>
	public static void Boot(string dataPath)
	{
		Engine.Reset();
		Engine.DataPath = dataPath;
		Engine.NameLayer(8, "Player");
		Engine.NameLayer(9, "Ground");
		// The project's PlayMaker globals.
		FsmVariables.GlobalVariables.Add("LastCheckpointActivated", new FsmInt());
		FsmVariables.GlobalVariables.Add("GUN_MAX_BULLETS", new FsmInt());
		FsmVariables.GlobalVariables.Add("GUN_MAX_GRENADES", new FsmInt());
		FsmVariables.GlobalVariables.Add("AimingLaserAvailable", new FsmBool());
		SceneManager.sceneLoaded -= Build;
		SceneManager.sceneLoaded += Build;
		GameManager manager = GameManager.Instance;
	}

	static void Build(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == "MenuScene")
			BuildMenu();
		else if (scene.name != "LoadScene")
			BuildLevel();
	}

	static GameObject Make(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	static T Make<T>(string name, Transform parent = null) where T : Component
	{
		return Make(name, parent).AddComponent<T>();
	}

	static PlayMakerFSM Fsm(GameObject go, string name)
	{
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.FsmName = name;
		return fsm;
	}

	static UIButton Button(string name, EventDelegate.Callback onClick)
	{
		var button = Make<UIButton>(name);
		button.gameObject.AddComponent<UIKeyNavigation>();
		button.onClick.Add(new EventDelegate(onClick));
		return button;
	}

	static void BuildMenu()
	{
		var go = Make("MenuDirector");
		var fsm = Fsm(go, "Menu");
		var director = go.AddComponent<MenuDirector>();
		Menu = director;
		director.MenuFSM = fsm;
		director.Mixer = new AudioMixer();
		director.MusicSlider = Make<UISlider>("Music");
		director.SoundSlider = Make<UISlider>("Sound");
		director.DeathZoneRSSlider = Make<UISlider>("DeadZoneRight");
		director.DeathZoneLSSlider = Make<UISlider>("DeadZoneLeft");
		director.MenuPanel = Make<UIPanel>("Menu");
		director.LoadScenePanel = Make<UIPanel>("LoadScene");
		director.ConfigurationPanel = Make<UIPanel>("Configuration");
		director.SceneNameLbl = Make<UILabel>("SceneName");
		director.SceneSprite = Make<UISprite>("SceneSprite");
		director.HiddenStarComponent = Make<RiseAndShine.HiddenStarManager>("HiddenStars");
		director.HiddenStarComponent.HiddenStars = new[] { Make<SpriteRenderer>("Star1"), Make<SpriteRenderer>("Star2"), Make<SpriteRenderer>("Star3") };
		director.ContinueBtn = Button("Continue", director.ContinueBtnEvent);
		director.NewGameBtn = Button("NewGame", director.NewGameBtnEvent);
		Button("Tutorial", director.TutorialBtnEvent);
		Button("ResetAll", director.ResetAllBtnEvent);
		// Hardcore and the level buttons (named after their level keys) lock themselves until their save flags.
		var hardcore = Button("Hardcore", director.NewGameHardcoreBtnEvent);
		hardcore.gameObject.AddComponent<HardcoreModeLockCheck>().SceneButton = hardcore;
		foreach (string level in new[] { "C01-S02", "C02-S03", "C03-S02" })
		{
			var button = Button(level, () => director.LoadEvent(level));
			button.gameObject.AddComponent<SceneLockCheck>().SceneButton = button;
		}
		// The settings panel's return button (Escape or the gamepad's B) saves the sliders on the way back.
		Button("Return", director.ReturnBtnEvent).gameObject.AddComponent<MenuReturnBtn>();
		// The menu asks for the save first; "Enter" shows the main panel.
		fsm.AddState("Splash", new Call { Enter = director.TryGetData });
		fsm.AddState("Main", new Call { Enter = director.Initialize });
		fsm.AddState("Configuration");
		fsm.AddState("SaveSettings", new Call { Enter = director.SaveSettings });
		fsm.AddTransition("Splash", "Enter", "Main");
		fsm.AddTransition(null, "Menu", "Main");
		fsm.AddTransition(null, "Return", "Main");
		fsm.AddTransition(null, "Configuration", "Configuration");
		fsm.AddTransition("Configuration", "Return", "SaveSettings");
		fsm.AddTransition("SaveSettings", "FINISHED", "Main");
	}

	static Spine.SkeletonData PlayerSkeleton()
	{
		var data = new Spine.SkeletonData();
		data.AddBone("root", null, 0, 0, 0);
		data.AddBone("main_body", "root", 0, 1, 90);
		data.AddBone("head", "main_body", 0.8f, 0, 0);
		data.AddBone("shoulder_back", "main_body", 0.6f, 0, -90);
		data.AddBone("shoulder_front", "main_body", 0.6f, 0, -90);
		foreach (string slot in new[] { "gun_complete", "aiming_barrel_part", "hand_back", "head" })
			data.AddSlot(slot, "main_body", null);
		data.AddAttachment("default", "gun_complete", "parts/gun_complete");
		data.AddAttachment("default", "aiming_barrel_part", "parts/aiming_barrel_part");
		data.AddAttachment("default", "hand_back", "parts/hand_back");
		data.AddAttachment("normal", "head", "head_aiming");
		foreach (string name in new[] { "jump", "falling", "grabbing_gun", "aiming", "shooting", "holstering_while_running", "dash_left_nogun",
			"dash_right_nogun", "dash_left_withgun", "dash_right_withgun", "mix_stop", "mix_walking", "mix_running", "running_to_slide", "cover", "uncover" })
			data.AddAnimation(name, 0.5f);
		data.AddAnimation("respawn", 0.5f).AddEvent(0.25f, "respawn_particles_02");
		data.AddAnimation("recharging", 1.2f);
		data.AddAnimation("recharging_holstered", 1.2f);
		data.AddAnimation("cover_idle", 2f);
		// A cut-scene clip: the player catches breath, then hands over to the other character.
		var exchange = data.AddAnimation("exchange", 1f);
		exchange.AddEvent(0.3f, "respiration");
		exchange.AddEvent(0.5f, "blink");
		exchange.AddEvent(0.6f, "playerexchange");
		data.AddAnimation("idle", 2f);
		data.AddAnimation("walking", 1f).AddEvent(0.5f, "dust_step_walking");
		data.AddAnimation("running", 0.6f).AddEvent(0.3f, "dust_step");
		data.AddAnimation("running_with_gasmask", 0.6f).AddEvent(0.3f, "dust_step");
		return data;
	}

	static void BuildLevel()
	{
		var level = Level = new Level();
		var ground = Make<BoxCollider2D>("Ground");
		ground.gameObject.layer = 9;
		ground.size = new Vector2(400, 1);
		ground.transform.position = new Vector3(0, -0.5f, 0);

		// The player's pool of effects.
		var pool = Make<SpawnPool>("Player_Pool");
		foreach (string effect in new[] { "Player_FootstepDust", "Player_FallingDust", "Player_DashDust", "RespawnParticles01", "RespawnParticles02" })
		{
			var dust = Engine.Prefab(effect);
			var despawn = dust.AddComponent<Autodespawn>();
			despawn.PoolName = "Player_Pool";
			despawn.Delay = 0.5f;
			pool.prefabs.Add(dust.transform);
		}

		// The camera rig and its manager.
		var rig = Make<CameraSmoothFollow>("CameraRig");
		rig.LeftBound = -200;
		rig.RightBound = 200;
		rig.BottomBound = -10;
		rig.TopBound = 50;
		var mainCamera = Make<tk2dCamera>("Main Camera", rig.transform);
		mainCamera.gameObject.tag = "MainCamera";
		mainCamera.transform.localPosition = new Vector3(0, 0, -10);
		var cameraManager = level.CameraManager = Make("CameraManager").AddComponent<CameraManager>();
		cameraManager.mainCamera = mainCamera;
		cameraManager.skyCamera = Make<tk2dCamera>("Sky Camera");

		// The level's director, awake before the player: its "Main" FSM takes over when the player dies.
		var director = level.Director = Make<MainGameDirector>("MainGameDirector");
		director.CameraManager = cameraManager;
		var main = Fsm(director.gameObject, "Main");
		main.AddState("Playing");
		main.AddState("GameOver");
		main.AddTransition("Playing", "GameOver", "GameOver");

		// The player, as its prefab sets it up: scripts, FSMs and skeleton.
		var player = level.Player = Make("Player");
		player.tag = "Player";
		player.layer = 8;
		var body = player.AddComponent<BoxCollider2D>();
		body.size = new Vector2(1, 2);
		body.offset = new Vector2(0, 1);
		Make("PlayerFocus", player.transform).transform.localPosition = new Vector3(0, 1, 0);
		var skeleton = Make<SkeletonAnimation>("Skeleton", player.transform);
		skeleton.Initialize(PlayerSkeleton());
		skeleton.skeleton.SetSkin("normal");
		var manager = level.PlayerManager = player.AddComponent<PlayerManager>();
		manager.PoolName = "Player_Pool";
		manager.Root = player.transform;
		manager.MouseCrosshairPrefab = MouseCrosshair();
		var gun = player.AddComponent<PlayerGunManager>();
		player.AddComponent<PlayerDirectionChecker>();
		var aim = Make("Aim", player.transform);
		aim.transform.localPosition = new Vector3(0, 1.5f, 0);
		player.GetComponent<PlayerInput>().AimTransform = aim.transform;
		var laser = level.Laser = Make<Laser>("Laser", aim.transform);
		laser.Beam = laser.gameObject.AddComponent<SpriteRenderer>();
		laser.LaserDot = Make("LaserDot", aim.transform);
		laser.DotRenderer = laser.LaserDot.AddComponent<SpriteRenderer>();
		laser.BulletTypes = new List<string> { "Normal", "Electric" };
		laser.BulletColors = new List<Color> { Color.red, Color.cyan };
		laser.HitLayers = 1 << 9;
		gun.LaserManager = laser;
		gun.GemTypes = new List<string>();
		gun.BulletTypes = new List<string>();
		gun.GemPrefabs = new List<GemBase>();
		foreach (var type in new[] { Structs.GemType.Empty, Structs.GemType.RC, Structs.GemType.Explosive })
		{
			var gem = Engine.Prefab("Gem" + type).AddComponent<GemBase>();
			gem.Type = type;
			gun.GemPrefabs.Add(gem);
		}
		gun.BulletPrefabs = new List<BulletBase> { Engine.Prefab("NormalBullet").AddComponent<BulletBase>(), Engine.Prefab("ElectricBullet").AddComponent<BulletBase>() };
		gun.GrenadePrefabs = new List<BulletBase> { Engine.Prefab("Grenade").AddComponent<BulletBase>() };
		PlayerFsms(level, player);
		director.PlayerManager = manager;
		director.Antennas = new List<GameObject> { Make("Antenna", player.transform) };
		director.CircleAntenna = Make("CircleAntenna", player.transform);
		level.Coverage = Coverage(player.GetComponent<PlayerInput>());

		// The HUD, which starts after the player's gun.
		var ui = level.UI = Make<MainGameUIDirector>("HUD");
		ui.BulletsComponentUI = Make<BulletsComponentUI>("Bullets", ui.transform);
		ui.BulletsComponentUI.BulletsLabel = level.BulletsLabel = Make<UILabel>("BulletsLabel", ui.transform);
		ui.GrenadesComponentUI = Make<GrenadesComponentUI>("Grenades", ui.transform);
		ui.GrenadesComponentUI.GrenadesLabel = level.GrenadesLabel = Make<UILabel>("GrenadesLabel", ui.transform);
		ui.GrenadesComponentUI.ParentObj = ui.GrenadesComponentUI.gameObject;
		ui.BulletTypeComponentUI = Make<BulletTypeComponentUI>("BulletType", ui.transform);
		ui.BulletTypeComponentUI.ChangeBulletSound = "ChangeBullet";
		ui.GemTypeComponentUI = Make<GemTypeComponentUI>("GemType", ui.transform);
		ui.GemTypeComponentUI.ChangeGemSound = "ChangeGem";
		ui.GemTypeComponentUI.FrameSprite = Make<UISprite>("GemFrame", ui.transform);
		Fsm(ui.BulletTypeComponentUI.gameObject, "Main");
		Fsm(ui.GemTypeComponentUI.gameObject, "Main");
	}

	/// <summary>The mouse crosshair the player shows while aiming with the mouse.</summary>
	static GameObject MouseCrosshair()
	{
		var data = new Spine.SkeletonData();
		data.AddBone("root", null, 0, 0, 0);
		foreach (string name in new[] { "mc_holstered_to_normal", "mc_normal_to_holstered", "mc_shooting" })
			data.AddAnimation(name, 0.3f);
		data.AddAnimation("mc_idle", 1f);
		data.AddAnimation("mc_holstered", 1f);
		var crosshair = Engine.Prefab("MouseCrosshair");
		crosshair.AddComponent<SkeletonAnimation>().Initialize(data, "mc_holstered", true);
		return crosshair;
	}

	/// <summary>A coverage left of the start: its trigger offers it to the player, who covers at its far side.</summary>
	static GameObject Coverage(PlayerInput input)
	{
		var zone = Make<BoxCollider2D>("Coverage");
		var coverage = zone.gameObject;
		coverage.transform.position = new Vector3(-8, 0, 0);
		zone.isTrigger = true;
		zone.size = new Vector2(5, 2);
		zone.offset = new Vector2(0, 1);
		Make("Left", coverage.transform).transform.localPosition = new Vector3(-1, 0, 0);
		Make("Right", coverage.transform).transform.localPosition = new Vector3(1, 0, 0);
		var button = new Spine.SkeletonData();
		button.AddBone("root", null, 0, 0, 0);
		button.AddAnimation("button_idle", 1f);
		button.AddAnimation("button_press_animation", 0.5f);
		Make<SkeletonAnimation>("Button", coverage.transform).Initialize(button, "button_idle", true);
		Fsm(coverage, "Main").FsmVariables.Add("Taken", new FsmBool());
		var trigger = coverage.AddComponent<Trigger>();
		trigger.Enter = other => { if (other.gameObject.CompareTag("Player")) { input.CanCover(true); input.SetCoverage(coverage); } };
		// The player keeps the coverage it last met: drawing the gun switches its collider off, holstering on again.
		trigger.Exit = other => { if (other.gameObject.CompareTag("Player")) input.CanCover(false); };
		return coverage;
	}

	/// <summary>The player's "Main" (movement, cover and animation), "Health" and "Gun" FSMs.</summary>
	static void PlayerFsms(Level level, GameObject player)
	{
		var manager = level.PlayerManager;
		var input = player.GetComponent<PlayerInput>();
		var animator = player.GetComponent<PlayerAnimator>();
		var gun = player.GetComponent<PlayerGunManager>();

		var health = Fsm(player, "Health");
		health.FsmVariables.Add("HealthPoints", new FsmInt { Value = 100 });
		var gunFsm = Fsm(player, "Gun");
		gunFsm.FsmVariables.Add("Bullets", new FsmInt());
		gunFsm.FsmVariables.Add("Grenades", new FsmInt());
		gunFsm.FsmVariables.Add("BulletReduction", new FsmInt { Value = 1 });
		gunFsm.FsmVariables.Add("ActualBullet", new FsmGameObject());
		gunFsm.FsmVariables.Add("ActualGem", new FsmGameObject());
		// The gun starts loaded once the level has set its maximum.
		gunFsm.AddState("Load", new Call { Enter = () => { gun.Bullets = gun.MaxBullets; gun.Grenades = gun.MaxGrenades; gun.RefreshBulletsUI(); } });

		var main = Fsm(player, "Main");
		var covered = main.FsmVariables.Add("Covered", new FsmBool());
		main.FsmVariables.Add("TargetPosition", new FsmGameObject());
		main.FsmVariables.Add("Coverage", new FsmGameObject());
		// The level opens with the respawn at its statue.
		main.AddState("Respawn", new Call { Enter = animator.Respawn });
		main.AddState("Ready", new Call { Enter = manager.PlayerRespawnFromStatue });
		main.AddTransition("Respawn", "AnimationCompleted", "Ready");
		main.AddTransition("Ready", "FINISHED", "Idle");
		State(main, covered, "Idle", "Idle", animator.Idle, input.CheckIdleActions);
		State(main, covered, "Walking", "Walk", animator.Walk, input.CheckWalkingActions);
		State(main, covered, "Running", "Run", animator.Run, input.CheckRunningActions);
		State(main, covered, "Jumping", "Jump", animator.Jumping, input.CheckJumpingActions);
		State(main, covered, "DoubleJumping", "DoubleJump", animator.DoubleJumping, input.CheckDoubleJumpingActions);
		State(main, covered, "Falling", "Fall", animator.Falling, input.CheckFallingActions);
		State(main, covered, "Dashing", "Dash", animator.Dashing, input.CheckDashingActions);
		main.AddState("FinalDashing", new Call { Enter = input.CheckFinalDashingActions });
		main.AddTransition("Dashing", "AnimationCompleted", "FinalDashing");
		State(main, covered, "GrabbingGun", "GrabbingGun", () => { input.ResetAiming(); animator.TakeOnWeapon(); }, input.CheckGrabbingGunActions);
		main.AddTransition("GrabbingGun", "AnimationCompleted", "Aiming");
		State(main, covered, "Aiming", "Aim", () => { animator.Aim(); manager.ActivateMouseCrosshair(); }, () => { input.CheckAimingActions(); input.CheckAiming(); });
		State(main, covered, "AimWalking", "AimWalk", animator.AimingWalk, () => { input.CheckAimWalkingActions(2); input.CheckAiming(); });
		State(main, covered, "Shooting", "Shoot", () => { animator.Shoot(); manager.SetMouseCrosshairForShooting(); gun.DoBulletReduction(); gun.RefreshBulletsUI(); }, null);
		main.AddTransition("Shooting", "AnimationCompleted", "Aiming");
		State(main, covered, "HolsteringGun", "HolsteringGun", () => { animator.TakeOffWeapon(); manager.DeactivateMouseCrosshair(); input.CoverageActivation(true); }, null);
		main.AddTransition("HolsteringGun", "AnimationCompleted", "Idle");
		State(main, covered, "Reloading", "Reload", animator.Reload, () => input.CheckReloadingActions(2));
		main.AddState("Reloaded", new Call { Enter = () => { gun.Bullets = gun.MaxBullets; gun.RefreshBulletsUI(); } });
		main.AddTransition("Reloading", "AnimationCompleted", "Reloaded");
		main.AddTransition("Reloaded", "FINISHED", "Idle");

		// Cover: the slide (or the walk, "Going") to the coverage's side, then covered until Action or a push away.
		State(main, covered, "Going", "Going", animator.Going, input.GoTarget);
		main.AddState("TargetReached", new Call { Enter = () => input.x = 0 });
		main.AddTransition("Going", "TargetReached", "TargetReached");
		main.AddTransition("TargetReached", "FINISHED", "Idle");
		State(main, covered, "Sliding", "Slide", animator.Slide, input.GoTargetSlide);
		State(main, covered, "Covering", "Cover", () => { input.x = 0; animator.Cover(); }, null, true);
		main.AddTransition("Covering", "AnimationCompleted", "IdleCovered");
		main.AddState("IdleCovered", new Call { Enter = () => { covered.Value = true; animator.IdleCovered(); }, Every = input.CheckIdleCoveredActions });
		main.AddState("Uncovering", new Call { Enter = animator.Uncover });
		main.AddTransition("IdleCovered", "Cover", "Uncovering");
		main.AddTransition("Uncovering", "AnimationCompleted", "Idle");

		// The controller's stops and starts do not cut these states short: their own input or clip ends them.
		foreach (string state in new[] { "Dashing", "GrabbingGun", "Aiming", "AimWalking", "Sliding", "Covering", "IdleCovered" })
			foreach (string eventName in new[] { "Idle", "Walk", "Run" })
				main.AddTransition(state, eventName, state);
	}

	/// <summary>A state reached by its event from anywhere, that plays on entering and reads input each frame; "Covered" says whether it is behind a coverage.</summary>
	static void State(PlayMakerFSM fsm, FsmBool covered, string name, string eventName, Action enter, Action every, bool isCovered = false)
	{
		fsm.AddState(name, new Call { Enter = () => { covered.Value = isCovered; enter(); }, Every = every });
		fsm.AddTransition(null, eventName, name);
	}
}

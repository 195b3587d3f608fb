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
		foreach (string name in new[] { "respawn", "jump", "falling", "grabbing_gun", "aiming", "shooting", "recharging", "recharging_holstered",
			"holstering_while_running", "dash_left_nogun", "dash_right_nogun", "dash_left_withgun", "dash_right_withgun", "mix_stop", "mix_walking", "mix_running" })
			data.AddAnimation(name, 0.5f);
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
		foreach (string effect in new[] { "Player_FootstepDust", "Player_FallingDust" })
		{
			var dust = Engine.Prefab(effect);
			dust.AddComponent<Autodespawn>().Delay = 0.5f;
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
		Make("PlayerFocus", player.transform).transform.localPosition = new Vector3(0, 1, 0);
		var skeleton = Make<SkeletonAnimation>("Skeleton", player.transform);
		skeleton.Initialize(PlayerSkeleton());
		skeleton.skeleton.SetSkin("normal");
		var manager = level.PlayerManager = player.AddComponent<PlayerManager>();
		manager.PoolName = "Player_Pool";
		manager.Root = player.transform;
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

	/// <summary>The player's "Main" (movement and animation), "Health" and "Gun" FSMs.</summary>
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
		main.FsmVariables.Add("Covered", new FsmBool());
		main.FsmVariables.Add("TargetPosition", new FsmGameObject());
		// The level opens with the respawn at its statue.
		main.AddState("Respawn", new Call { Enter = animator.Respawn });
		main.AddState("Ready", new Call { Enter = manager.PlayerRespawnFromStatue });
		main.AddTransition("Respawn", "AnimationCompleted", "Ready");
		main.AddTransition("Ready", "FINISHED", "Idle");
		State(main, "Idle", "Idle", animator.Idle, input.CheckIdleActions);
		State(main, "Walking", "Walk", animator.Walk, input.CheckWalkingActions);
		State(main, "Running", "Run", animator.Run, input.CheckRunningActions);
		State(main, "Jumping", "Jump", animator.Jumping, input.CheckJumpingActions);
		State(main, "DoubleJumping", "DoubleJump", animator.DoubleJumping, input.CheckDoubleJumpingActions);
		State(main, "Falling", "Fall", animator.Falling, input.CheckFallingActions);
		State(main, "Dashing", "Dash", animator.Dashing, input.CheckDashingActions);
		main.AddState("FinalDashing", new Call { Enter = input.CheckFinalDashingActions });
		main.AddTransition("Dashing", "AnimationCompleted", "FinalDashing");
		State(main, "GrabbingGun", "GrabbingGun", animator.TakeOnWeapon, null);
		main.AddTransition("GrabbingGun", "AnimationCompleted", "Aiming");
		State(main, "Aiming", "Aim", animator.Aim, () => { input.CheckAimingActions(); input.CheckAiming(); });
		State(main, "AimWalking", "AimWalk", animator.AimingWalk, () => { input.CheckAimWalkingActions(2); input.CheckAiming(); });
		State(main, "Shooting", "Shoot", () => { animator.Shoot(); gun.DoBulletReduction(); gun.RefreshBulletsUI(); }, null);
		main.AddTransition("Shooting", "AnimationCompleted", "Aiming");
		State(main, "HolsteringGun", "HolsteringGun", animator.TakeOffWeapon, null);
		main.AddTransition("HolsteringGun", "AnimationCompleted", "Idle");
		State(main, "Reloading", "Reload", animator.Reload, () => input.CheckReloadingActions(2));
		main.AddState("Reloaded", new Call { Enter = () => { gun.Bullets = gun.MaxBullets; gun.RefreshBulletsUI(); } });
		main.AddTransition("Reloading", "AnimationCompleted", "Reloaded");
		main.AddTransition("Reloaded", "FINISHED", "Idle");
	}

	/// <summary>A state reached by its event from anywhere, that plays on entering and reads input each frame.</summary>
	static void State(PlayMakerFSM fsm, string name, string eventName, Action enter, Action every)
	{
		fsm.AddState(name, new Call { Enter = enter, Every = every });
		fsm.AddTransition(null, eventName, name);
	}
}

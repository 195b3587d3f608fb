/*
 * Drives the player's gun through real level loads and checks the result through the gun manager,
 * the labels, the HUD FSMs and the global FSM variables. Load sets the checkpoint and hooks Built
 * for exactly one scene load. Built then reshapes the freshly built HUD and, for a bare level,
 * strips the gun's loading FSM. The bare and gemless flags are shared between Load and Built, so a
 * test must set them before the scene loads, and gemless clears itself after one load. Save seeds
 * save keys before a load, and Tap holds a key for one frame so each switch fires once.
 */
using DarkTonic.MasterAudio;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The gun, its ammunition and the HUD.</summary>
public class GunTests
{
	/// <summary>
	/// Static because Built is reached through the fixed sceneLoaded callback signature; Load
	/// writes bare on every call, while gemless is set by a test and cleared by Built.
	/// </summary>
	static bool bare, gemless;

	// Opens a level from a checkpoint. The HUD's type FSMs get a state per event they are sent;
	// a bare level has no loading "Gun" FSM (its bullets start at 3) and a hidden grenade frame;
	// a gemless one has no gem HUD.
	static Level Load(string scene, int checkpoint, bool bareLevel = false)
	{
		bare = bareLevel;
		// The checkpoint goes into the PlayMaker global before LoadScene, so the level sees it
		// while it builds.
		FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value = checkpoint;
		// Subscribed right before loading so Built runs on this scene; Built unsubscribes itself,
		// so repeated loads never stack handlers.
		SceneManager.sceneLoaded += Built;
		SceneManager.LoadScene(scene);
		// Twenty frames let the level finish starting up before Scenes.Level is inspected.
		Host.Frames(20);
		return Scenes.Level;
	}

	static void Built(Scene scene, LoadSceneMode mode)
	{
		// Removed first so the next Load in the same test does not rerun this setup on an
		// unrelated scene load.
		SceneManager.sceneLoaded -= Built;
		var ui = Scenes.Level.UI;
		// The HUD FSMs are reshaped before the gun manager sends them anything, so Shown later
		// reports the last type the HUD was told to show.
		Shows(ui.BulletTypeComponentUI.gameObject, "Normal", "Electric");
		if (gemless)
			ui.GemTypeComponentUI = null;
		else
			Shows(ui.GemTypeComponentUI.gameObject, "NoGem", "Control", "Explosive");
		// Reset after each use, so only the one load a test flagged loses its gem HUD.
		gemless = false;
		if (!bare)
			return;
		var gunFsm = PlayMakerFSM.FindFsmOnGameObject(Scenes.Level.Player, "Gun");
		// Disabling the Gun FSM and writing Bullets directly gives a known count of 3, which the
		// C01-S00 check in EachSceneCountsItsOwnExtrasAndUnlocks expects the gun to keep.
		gunFsm.enabled = false;
		gunFsm.FsmVariables.FindFsmInt("Bullets").Value = 3;
		// A fresh, inactive frame object lets the tests read ParentObj.activeSelf as whether the
		// gun manager turned the grenade display on.
		ui.GrenadesComponentUI.ParentObj = new GameObject("GrenadesFrame");
		ui.GrenadesComponentUI.ParentObj.SetActive(false);
	}

	static void Shows(GameObject go, params string[] events)
	{
		var fsm = PlayMakerFSM.FindFsmOnGameObject(go, "Main");
		// Adds a None state, then one state per event name with a transition on that same event
		// and a null source state, so after an event the active state's name equals the event.
		fsm.AddState("None");
		foreach (string name in events)
		{
			fsm.AddState(name);
			fsm.AddTransition(null, name, name);
		}
	}

	static string Shown(Component hud)
	{
		// Reads the HUD's current state name, which the states added by Shows make equal to the
		// last type event sent.
		return PlayMakerFSM.FindFsmOnGameObject(hud.gameObject, "Main").Fsm.ActiveStateName;
	}

	static void Save(params string[] keys)
	{
		// Each key is marked true before Load, so the level counts these extras when it builds.
		foreach (string key in keys)
			GameManager.Instance.SaveGameManager.SetBool(key, true);
	}

	static void Tap(KeyCode key)
	{
		// One frame between press and release registers a single press, so one Tap switches
		// exactly once.
		Input.Press(key);
		Host.Frames(1);
		Input.Release(key);
	}

	[Fact]
	public void TheGunStartsFromTheCheckpointAndTheButtonsSwitchBulletsAndGems()
	{
		Host.Boot();
		// Two extras are saved for C01-S01 and the last bullet and gem indexes are set to 1, so
		// the level opens on Electric with the Control gem. The 12 bullets match a base of 10 plus
		// these two extras.
		Save("C01-S01_ExtraBullet_01", "C01-S01_ExtraBullet_02");
		GameManager.Instance.LastBullet = 1;
		GameManager.Instance.LastGem = 1;
		Level level = Load("C01-S01", 10);
		PlayerGunManager gun = level.PlayerManager.GunManager;
		MainGameUIDirector ui = level.UI;
		var gunFsm = PlayMakerFSM.FindFsmOnGameObject(level.Player, "Gun").FsmVariables;
		// Gem index 1 is RC, which the gem HUD shows as Control; bullet index 1 is Electric.
		Assert.Equal(new[] { "Empty", "RC" }, gun.GemTypes);
		Assert.Equal(new[] { "Normal", "Electric" }, gun.BulletTypes);
		Assert.Equal("12", level.BulletsLabel.text);
		Assert.Equal("1", level.GrenadesLabel.text);
		Assert.Equal("Electric", Shown(ui.BulletTypeComponentUI));
		Assert.Equal(Color.cyan, level.Laser.Beam.color);
		Assert.Same(gun.BulletPrefabs[1].gameObject, gunFsm.FindFsmGameObject("ActualBullet").Value);
		Assert.Equal("Control", Shown(ui.GemTypeComponentUI));
		Assert.Same(gun.GemPrefabs[1].gameObject, gunFsm.FindFsmGameObject("ActualGem").Value);
		Assert.True(FsmVariables.GlobalVariables.FindFsmBool("AimingLaserAvailable").Value);
		// Restoring the saved types at load plays no sound; only the presses below do.
		Assert.Empty(MasterAudio.Playing);

		// Tab steps from Electric back to Normal, turns the beam red and writes index 0 to
		// LastBullet at once.
		Tap(KeyCode.Tab);
		Assert.Equal("Normal", Shown(ui.BulletTypeComponentUI));
		Assert.Equal(Color.red, level.Laser.Beam.color);
		Assert.Equal(0, GameManager.Instance.LastBullet);
		Assert.Contains("ChangeBullet", MasterAudio.Playing);

		GameObject antenna = level.Director.Antennas[0], circle = level.Director.CircleAntenna;
		// With only Empty and RC, Q steps to Empty, which hides the gem frame and every antenna; a
		// second Q wraps back to RC.
		Tap(KeyCode.Q);
		Assert.Equal("NoGem", Shown(ui.GemTypeComponentUI));
		Assert.False(ui.GemTypeComponentUI.FrameSprite.enabled);
		Assert.False(antenna.activeSelf || circle.activeSelf);
		Assert.Equal(0, GameManager.Instance.LastGem);
		Tap(KeyCode.Q);
		Assert.Equal("Control", Shown(ui.GemTypeComponentUI));
		// When not aiming, RC shows only the circular antenna.
		Assert.True(circle.activeSelf && !antenna.activeSelf);
		Assert.Contains("ChangeGem", MasterAudio.Playing);

		// A Shoot event on the player's main FSM takes one bullet, so the label goes from 12 to
		// 11.
		level.PlayerManager.MainFSM.SendEvent("Shoot");
		Assert.Equal("11", level.BulletsLabel.text);
	}

	[Fact]
	public void EachSceneCountsItsOwnExtrasAndUnlocks()
	{
		Host.Boot();
		// Seven bullet extras across four scenes and one grenade extra in C03-S02 are saved before
		// the loads.
		Save("C01-S01_ExtraBullet_01", "C01-S01_ExtraBullet_02", "C01-S02_ExtraBullet_01", "C02-S03_ExtraBullet_01",
			"C02-S03_ExtraBullet_02", "C03-S03_ExtraBullet_01", "C03-S03_ExtraBullet_02", "C03-S02_ExtraGrenade_01");
		PlayerGunManager gun = Load("C03-S05", 0, true).PlayerManager.GunManager;
		Assert.Equal(new[] { "Empty", "RC", "Explosive" }, gun.GemTypes);
		// 17 is the base of 10 plus all seven saved bullet extras, and 2 grenades is the base of 1
		// plus the C03-S02 extra.
		Assert.Equal(17, gun.Bullets);
		Assert.Equal(2, gun.Grenades);
		Assert.Equal("17", Scenes.Level.BulletsLabel.text);
		Assert.Equal("2", Scenes.Level.GrenadesLabel.text);
		// Having grenades turns on the frame that Built hid.
		Assert.True(Scenes.Level.UI.GrenadesComponentUI.ParentObj.activeSelf);

		// Checkpoints 4 to 6 of C02-S03 count its first extra, without the explosive gem yet.
		gun = Load("C02-S03", 5, true).PlayerManager.GunManager;
		// 14 counts the three extras of C01-S01 and C01-S02 but only the first of C02-S03's two:
		// 10 + 4.
		Assert.Equal(14, gun.MaxBullets);
		Assert.Equal(new[] { "Empty", "RC" }, gun.GemTypes);
		// Without the Explosive gem, the grenade frame stays hidden as Built left it.
		Assert.False(Scenes.Level.UI.GrenadesComponentUI.ParentObj.activeSelf);

		// C01-S00 keeps the bullets the gun had, with no aiming laser.
		gun = Load("C01-S00", 0, true).PlayerManager.GunManager;
		// 3 is the count Built wrote into the disabled Gun FSM, and the maximum of 10 counts none
		// of the saved extras.
		Assert.Equal(3, gun.Bullets);
		Assert.Equal(10, gun.MaxBullets);
		Assert.False(FsmVariables.GlobalVariables.FindFsmBool("AimingLaserAvailable").Value);

		// Items found in a level: extras are saved under the scene, the others add to the lists.
		GameManager.Instance.ResetAll();
		gun = Load("C01-S01", 0, true).PlayerManager.GunManager;
		// Unlock takes the bare item name, and extras and medals are saved with the scene name as
		// a prefix, as the C01-S01_ keys checked below show.
		gun.Unlock("ExtraBullet_01");
		gun.Unlock("ExtraGrenade_02");
		gun.Unlock("Medal");
		Assert.Equal(11, gun.MaxBullets);
		Assert.Equal(2, gun.MaxGrenades);
		var save = GameManager.Instance.SaveGameManager;
		Assert.True(save.GetBool("C01-S01_ExtraGrenade_02", false) && save.GetBool("C01-S01_Medal", false));
		// Unlocking Electric twice lists it only once; RC and Explosive join the gem list after
		// Empty.
		gun.Unlock("Electric");
		gun.Unlock("Electric");
		gun.Unlock("RC");
		gun.Unlock("Explosive");
		Assert.Equal(new[] { "Normal", "Electric" }, gun.BulletTypes);
		Assert.Equal(new[] { "Empty", "RC", "Explosive" }, gun.GemTypes);
		Assert.Equal(1, gun.MaxGrenades);
		Assert.True(Scenes.Level.UI.GrenadesComponentUI.ParentObj.activeSelf);
		Assert.False(FsmVariables.GlobalVariables.FindFsmBool("AimingLaserAvailable").Value);
		// Of these unlocks, only Laser sets the global AimingLaserAvailable.
		gun.Unlock("Laser");
		Assert.True(FsmVariables.GlobalVariables.FindFsmBool("AimingLaserAvailable").Value);
		// Reloading C01-S01 at checkpoint 8 counts the ExtraBullet_01 saved above, giving 11
		// again.
		Assert.Equal(11, Load("C01-S01", 8, true).PlayerManager.GunManager.MaxBullets);
	}

	[Fact]
	public void AntennasFollowTheGemAndShotsUseBulletsOrGrenades()
	{
		Host.Boot();
		Level level = Load("C03-S01", 0, true);
		PlayerGunManager gun = level.PlayerManager.GunManager;
		// The RC gem shows every antenna while aiming, else only the circular one.
		level.PlayerManager.MainFSM.SendEvent("Aim");
		gun.ChangeGem(1);
		Assert.True(level.Director.Antennas[0].activeSelf && level.Director.CircleAntenna.activeSelf);
		level.PlayerManager.MainFSM.SendEvent("HolsteringGun");
		gun.ChangeGem(1);
		Assert.False(level.Director.Antennas[0].activeSelf);
		Assert.True(level.Director.CircleAntenna.activeSelf);

		Assert.False(gun.CheckReloadNeeded());
		// A shot with a non-explosive gem takes one bullet, 10 to 9.
		gun.DoBulletReduction();
		Assert.Equal(9, gun.Bullets);
		// Gem 2 swaps the shot object for the first grenade prefab, and the next shot takes the
		// only grenade while leaving the bullets at 9.
		gun.ChangeGem(2);
		Assert.Same(gun.GrenadePrefabs[0].gameObject, gun.GetActualBulletObj());
		gun.DoBulletReduction();
		Assert.Equal(0, gun.Grenades);
		Assert.Equal(9, gun.Bullets);
		// With the explosive gem and no grenades left, a reload is needed even though bullets
		// remain; back on gem 0 it is not.
		Assert.True(gun.CheckReloadNeeded());
		gun.ChangeGem(0);
		Assert.False(gun.CheckReloadNeeded());
		// Infinite bullets skip the reduction, but a count of zero still needs a reload.
		gun.InfiniteBullets(true);
		gun.DoBulletReduction();
		Assert.Equal(9, gun.Bullets);
		gun.Bullets = 0;
		Assert.True(gun.CheckReloadNeeded());
		// With two bullet types, ChangeBullet(false) from 0 lands on 1, the only other type.
		gun.ChangeBullet(false);
		Assert.Equal(1, gun.ActualBullet);
	}

	[Fact]
	public void ASavedTypePastTheListFallsBackToTheFirst()
	{
		Host.Boot();
		// Both indexes lie past Tutorial-S01's lists, so at load each falls back to 0.
		GameManager.Instance.LastBullet = 1;
		GameManager.Instance.LastGem = 2;
		Level level = Load("Tutorial-S01", 0);
		PlayerGunManager gun = level.PlayerManager.GunManager;
		Assert.Equal(0, gun.ActualBullet);
		Assert.Equal(0, gun.ActualGem);
		Assert.Equal("Normal", Shown(level.UI.BulletTypeComponentUI));
		Assert.Equal("NoGem", Shown(level.UI.GemTypeComponentUI));
		Assert.Same(gun.BulletPrefabs[0].gameObject, PlayMakerFSM.FindFsmOnGameObject(level.Player, "Gun").FsmVariables.FindFsmGameObject("ActualBullet").Value);
		// A single bullet type does not switch.
		Tap(KeyCode.Tab);
		Assert.Empty(MasterAudio.Playing);
		// The failed switch and the fallback both leave the saved LastBullet at 1.
		Assert.Equal(1, GameManager.Instance.LastBullet);

		// Without a gem HUD the gem falls back too, and a shot still takes a bullet.
		gemless = true;
		level = Load("Tutorial-S01", 0);
		Assert.Equal(0, level.PlayerManager.GunManager.ActualGem);
		level.PlayerManager.MainFSM.SendEvent("Shoot");
		// The tutorial starts at 10 bullets, so one Shoot leaves 9.
		Assert.Equal("9", level.BulletsLabel.text);
	}
}

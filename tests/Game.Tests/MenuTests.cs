/*
 * Runs the main menu scene through clicks, FSM events and key presses, and checks which scene each
 * route reaches and what the save holds afterwards. Menu reloads MenuScene and returns its new
 * director. Click notifies a named button the way NGUI does on a click. Go combines both and waits
 * out the fade before reading the active scene. Save values set between calls survive these
 * reloads, so the order of steps within a test matters.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The main menu.</summary>
public class MenuTests
{
	static SaveGameManager Save { get { return GameManager.Instance.SaveGameManager; } }

	static MenuDirector Menu()
	{
		SceneManager.LoadScene("MenuScene");
		// Two frames let the loaded menu start before its director is read.
		Host.Frames(2);
		return Scenes.Menu;
	}

	static void Click(string button)
	{
		// The button is found by GameObject name, so the name must exist in MenuScene.
		UICamera.Notify(GameObject.Find(button), "OnClick", null);
	}

	/// <summary>Opens the menu, clicks the button and waits out the fade: the scene reached.</summary>
	static string Go(string button)
	{
		Menu();
		Click(button);
		// Sixteen frames cover the fade and any load; a locked button leaves MenuScene active.
		Host.Frames(16);
		return SceneManager.GetActiveScene().name;
	}

	[Fact]
	public void NewGameWithNoTutorialDoneOpensTheTutorialThroughTheLoadingScene()
	{
		Host.Boot();
		MenuDirector menu = Menu();
		Assert.Equal("Main", menu.MenuFSM.Fsm.ActiveStateName);
		// A fresh save disables Continue, preselects New Game and holds default settings such as
		// the 0.1 right-stick dead zone.
		Assert.False(menu.ContinueBtn.isEnabled);
		Assert.True(menu.NewGameBtn.GetComponent<UIKeyNavigation>().startsSelected);
		Assert.Equal(0.1f, Save.GetFloat("DeathZoneRight", 0));
		Assert.False(Save.GetBool("C03-S03_ShipParts", true));

		UICamera.Notify(menu.NewGameBtn.gameObject, "OnClick", null);
		// The hardcore handler, called right after the normal click, still leaves HardcoreMode
		// false.
		menu.NewGameHardcoreBtnEvent();
		// After 15 frames the loading scene is active, and one frame later the tutorial is,
		// because TutorialDone was never saved.
		Host.Frames(15);
		Assert.Equal("LoadScene", SceneManager.GetActiveScene().name);
		Host.Frames(1);
		Assert.Equal("Tutorial-S01", SceneManager.GetActiveScene().name);
		Assert.True(Save.GetBool("GameStarted", false));
		Assert.False(Save.GetBool("HardcoreMode", true));
	}

	[Fact]
	public void StartButtonsLoadTheirRemappedLevelsOnceUnlocked()
	{
		Host.Boot();
		// The stage and Hardcore buttons do nothing before their keys are saved.
		Assert.Equal("MenuScene", Go("C02-S03"));
		Assert.Equal("MenuScene", Go("Hardcore"));
		Save.SetBool("TutorialDone", true);
		// Once TutorialDone is saved, New Game starts at C01-S00 instead.
		Assert.Equal("C01-S00", Go("NewGame"));
		Save.SetBool("C01-S02", true);
		// A saved stage preselects Continue, which goes to C01-V01 rather than the saved stage's
		// own name.
		Assert.True(Menu().ContinueBtn.GetComponent<UIKeyNavigation>().startsSelected);
		Assert.Equal("C01-V01", Go("Continue"));

		Save.SetBool("C02-S03", true);
		Save.SetBool("C03-S02", true);
		Save.SetBool("GameComplete", true);
		// A stale checkpoint is set so the check below shows the stage button resetting it to 0.
		FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value = 5;
		Assert.Equal("C02-V02", Go("C02-S03"));
		Assert.Equal(0, FsmVariables.GlobalVariables.FindFsmInt("LastCheckpointActivated").Value);
		Assert.Equal("C03-S02", Go("C03-S02"));
		// Once GameComplete is saved, Hardcore starts at C01-S00 and saves HardcoreMode.
		Assert.Equal("C01-S00", Go("Hardcore"));
		Assert.True(Save.GetBool("HardcoreMode", false));

		Assert.Equal("Tutorial-S01", Go("Tutorial"));
		// The Tutorial button sets OnlyTutorial, and reopening the menu clears it.
		Assert.True(GameManager.Instance.OnlyTutorial);
		Menu();
		Assert.False(GameManager.Instance.OnlyTutorial);
	}

	[Fact]
	public void SettingsAreSavedOnReturnAndAppliedToMixerAndSticks()
	{
		Host.Boot();
		MenuDirector menu = Menu();
		// The sliders are set directly in the Configuration state; Escape saves and applies them
		// on the way back to Main.
		menu.MenuFSM.SendEvent("Configuration");
		menu.MusicSlider.value = 0.5f;
		menu.SoundSlider.value = 0;
		menu.DeathZoneRSSlider.value = 1;
		menu.DeathZoneLSSlider.value = 0.2f;
		Input.Press(KeyCode.Escape);
		Host.Frames(1);
		Assert.Equal("Main", menu.MenuFSM.Fsm.ActiveStateName);
		Assert.Equal(0.5f, Save.GetFloat("MusicVolume", 0));
		float db;
		menu.Mixer.GetFloat("music", out db);
		// Music at 0.5 lands at -20 dB on the mixer, and sound at 0 lands at -80 dB.
		Assert.Equal(-20, db);
		menu.Mixer.GetFloat("sfx", out db);
		Assert.Equal(-80, db);
		// Each dead zone is 0.35 times its slider: 0.35 × 1 and 0.35 × 0.2.
		Assert.Equal(0.35f, InputManager.ActiveDevice.RightStick.LowerDeadZone, 4);
		Assert.Equal(0.07f, InputManager.ActiveDevice.LeftStick.LowerDeadZone, 4);
		// Reopening the menu reads the saved 0.2 back into the slider.
		Assert.Equal(0.2f, Menu().DeathZoneLSSlider.value);

		// A missing slider saves nothing.
		menu = Scenes.Menu;
		// With the music slider null, SaveSettings writes nothing, so SoundVolume keeps the 0
		// saved above.
		menu.MusicSlider = null;
		menu.SoundSlider.value = 1;
		menu.SaveSettings();
		Assert.Equal(0, Save.GetFloat("SoundVolume", 1));
	}

	[Fact]
	public void ReturnButtonWaitsWhileBindingAndTheFrameAfter()
	{
		Host.Boot();
		MenuDirector menu = Menu();
		InputControl back = InputManager.ActiveDevice.GetControl(InputControlType.Action2);
		menu.MenuFSM.SendEvent("Configuration");
		// While IsBinding is set, Escape does not leave Configuration.
		GameManager.Instance.IsBinding = true;
		Input.Press(KeyCode.Escape);
		Host.Frames(1);
		Assert.Equal("Configuration", menu.MenuFSM.Fsm.ActiveStateName);
		GameManager.Instance.IsBinding = false;
		// BindingFirstTimeFix swallows the first back press after binding; a release and a second
		// press then return to Main.
		GameManager.Instance.BindingFirstTimeFix = true;
		back.Press();
		Host.Frames(1);
		Assert.Equal("Configuration", menu.MenuFSM.Fsm.ActiveStateName);
		back.Release();
		back.Press();
		Host.Frames(1);
		Assert.Equal("Main", menu.MenuFSM.Fsm.ActiveStateName);

		// The pause menu returns through its own FSM.
		var pause = new GameObject("PauseMenu").AddComponent<PauseMenuDirector>();
		pause.MenuFSM = pause.gameObject.AddComponent<PlayMakerFSM>();
		pause.MenuFSM.AddState("Paused");
		pause.MenuFSM.AddState("Resume");
		pause.MenuFSM.AddTransition("Paused", "Return", "Resume");
		// The frame lets the pause director start, after which GameManager holds it as
		// MenuDirector.
		Host.Frames(1);
		// ReturnBtnEvent sends Return to its own MenuFSM, moving it from Paused to Resume.
		pause.ReturnBtnEvent();
		Assert.Equal("Resume", pause.MenuFSM.Fsm.ActiveStateName);
		Assert.Same(pause, GameManager.Instance.MenuDirector);
	}

	[Fact]
	public void LevelInfoShowsHiddenStarsUntilResetAllClearsTheSave()
	{
		Host.Boot();
		Menu();
		Save.SetFloat("MusicVolume", 0.3f);
		// The second Menu call shows the saved volume read back into the slider on load.
		MenuDirector menu = Menu();
		Assert.Equal(0.3f, menu.MusicSlider.value);
		SpriteRenderer[] stars = menu.HiddenStarComponent.HiddenStars;
		// With one of C01-S01's hidden stars saved, ChangeSceneName enables two stars, white for
		// the found one and black for the other, and leaves the third off.
		Save.SetBool("C01-S01_HS-01", true);
		menu.ChangeSceneName("C01-S01");
		Assert.Equal("C01-S01", menu.SceneNameLbl.text);
		Assert.Equal("C01-S01", menu.SceneSprite.spriteName);
		Assert.Equal(new[] { true, true, false }, new[] { stars[0].enabled, stars[1].enabled, stars[2].enabled });
		Assert.Equal(Color.white, stars[0].color);
		Assert.Equal(Color.black, stars[1].color);

		// The ResetAll button wipes the save, FirstInitialization included, so the same scene
		// shows no stars and a new menu starts the music slider at 1.
		Click("ResetAll");
		Assert.False(Save.HasKey("FirstInitialization"));
		menu.ChangeSceneName("C01-S01");
		Assert.False(stars[0].enabled || stars[1].enabled);
		Assert.Equal(1, Menu().MusicSlider.value);
	}

	[Fact]
	public void StageMenuShowsOnePanelAndGoesToTheNamedStage()
	{
		Host.Boot();
		var director = new GameObject("MainMenuDirector").AddComponent<MainMenuDirector>();
		// The director registers itself with GameManager as soon as it is added.
		Assert.Same(director, GameManager.Instance.MainMenuDirector);
		director.Panels = new List<GameObject> { new GameObject("Stages"), new GameObject("Options") };
		director.ActivatePanel("Options");
		Assert.False(director.Panels[0].activeSelf);
		Assert.True(director.Panels[1].activeSelf);
		// An unknown name hides every panel.
		director.ActivatePanel("Nothing");
		Assert.False(director.Panels[1].activeSelf);

		// With time stopped, GoStage still loads the stage named after the GameObject it is given,
		// after more than 8 and at most 11 frames.
		Time.timeScale = 0;
		director.GoStage(new GameObject("C01-S03"));
		Host.Frames(8);
		Assert.NotEqual("C01-S03", SceneManager.GetActiveScene().name);
		Host.Frames(3);
		Assert.Equal("C01-S03", SceneManager.GetActiveScene().name);
	}
}

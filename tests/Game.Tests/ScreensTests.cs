/*
 * Starts the splash, credits and end-screen directors on fresh objects and checks game state, time
 * scale, scene loads and the manager's director references. Screen<T> first sets a zero time scale
 * and the Play state, so its check that time scale is back to 1 after one frame shows each
 * director resets it when it starts. Callers then check what follows their own calls, counting
 * frames of the default length until the fade and scene load take effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Splash, credits and end screens.</summary>
public class ScreensTests
{
	static GameManager Manager { get { return GameManager.Instance; } }

	static string Scene { get { return SceneManager.GetActiveScene().name; } }

	/// <summary>A screen's director on its own object, started with the game paused and out of the splash.</summary>
	static T Screen<T>() where T : Component
	{
		// Starting from zero makes the time-scale check below meaningful, and Play makes a switch
		// to the splash state visible.
		Time.timeScale = 0;
		Manager.GameState = Structs.GameState.Play;
		var director = new GameObject(typeof(T).Name).AddComponent<T>();
		Host.Frames(1);
		Assert.Equal(1, Time.timeScale);
		return director;
	}

	[Fact]
	public void LogosSetTheSplashStateAndShowTheLogoAfterTheFade()
	{
		Host.Boot();
		Screen<LanriVikLogoDirector>();
		Assert.Equal(Structs.GameState.SplashMenu, Manager.GameState);

		var logo = new GameObject("Logo");
		logo.SetActive(false);
		Time.timeScale = 0;
		Manager.GameState = Structs.GameState.Play;
		var director = new GameObject("PelviVia").AddComponent<PelviViaLogoDirector>();
		director.LogoObj = logo;
		Host.Frames(1);
		Assert.Equal(Structs.GameState.SplashMenu, Manager.GameState);
		// The logo stays off for the first 28 frames and is on by frame 32, so it appears after
		// the fade ends, somewhere between those frames.
		Host.Frames(27);
		Assert.False(logo.activeSelf);
		Host.Frames(4);
		Assert.True(logo.activeSelf);
	}

	[Fact]
	public void SplashDemoClearsTheGunAndItsButtonsGoOn()
	{
		Host.Boot();
		Manager.LastBullet = 2;
		Manager.LastGem = 1;
		Manager.LaserOn = true;
		var map = new GameObject("ControllerMap");
		map.SetActive(false);
		var splash = Screen<SplashMenuDirectorDemo>();
		// Starting the demo splash clears the stored bullet, gem and laser choices.
		Assert.Equal(0, Manager.LastBullet + Manager.LastGem);
		Assert.False(Manager.LaserOn);

		splash.ControllerMapStandAlone = map;
		Time.timeScale = 0;
		splash.GoControllerMap();
		Host.Frames(16);
		// The controller map is on 16 frames after the call, even though time scale was zero when
		// it was called.
		Assert.True(map.activeSelf);
		Host.Frames(16);
		// By 16 frames later the fade has returned to fully clear.
		Assert.Equal(0, CameraFade.instance.FadeColor.a);
		Time.timeScale = 0;
		splash.GoMenu();
		Host.Frames(15);
		Assert.Equal("LoadScene", Scene);
		Host.Frames(1);
		// GoMenu passes through LoadScene at frame 15 and reaches MenuScene one frame later.
		Assert.Equal("MenuScene", Scene);

		Screen<SplashMenuDirectorDemo>().GoTutorial();
		Host.Frames(16);
		Assert.Equal("Tutorial-S01", Scene);
	}

	[Fact]
	public void CreditsAndEndMenuResetTimeAndTheEndMenuGoesBackToTheMenu()
	{
		Host.Boot();
		Screen<CreditsDirector>();
		new GameObject("Director").AddComponent<MainGameDirector>();
		new GameObject("HUD").AddComponent<MainGameUIDirector>();
		new GameObject("StageMenu").AddComponent<MainMenuDirector>();
		// The stage menu director registers itself with the manager as it starts.
		Assert.NotNull(Manager.MainMenuDirector);

		var end = Screen<EndMenuDirector>();
		Assert.Null(Manager.MainGameDirector);
		Assert.Null(Manager.MainGameUIDirector);
		// Starting the end menu clears all three director references registered above.
		Assert.Null(Manager.MainMenuDirector);
		Time.timeScale = 0;
		end.GoMainMenu();
		Host.Frames(14);
		Assert.NotEqual("MenuScene", Scene);
		Host.Frames(2);
		Assert.Equal("MenuScene", Scene);
		// After 16 frames the menu scene is loaded and its FSM is in Main.
		Assert.Equal("Main", Scenes.Menu.MenuFSM.Fsm.ActiveStateName);
	}
}

/*
 * Checks three things: booting gives one GameManager that survives a scene load; int, float and
 * bool values written to its save are read back after a second boot that keeps the save; and the
 * savegame FSM actions write and read several keys in one state.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The game manager and the save.</summary>
public class BootTests
{
	[Fact]
	public void ManagerIsKeptAcrossLoadsAndTheSaveSurvivesARestart()
	{
		Host.Boot();
		GameManager manager = GameManager.Instance;
		manager.SaveGameManager.SetInt("NumRespawns", 3);
		manager.SaveGameManager.SetFloat("MusicVolume", 0.5f);
		manager.SaveGameManager.SetBool("GameStarted", true);
		SceneManager.LoadScene("MenuScene");
		Assert.Same(manager, GameManager.Instance);
		// Uses the Unity object's bool conversion: the manager was not destroyed by loading the
		// menu.
		Assert.True(manager);

		// A fresh boot that keeps the save file gives a new manager whose values come from disk.
		Host.Boot(Host.Save);
		var save = GameManager.Instance.SaveGameManager;
		Assert.NotSame(manager, GameManager.Instance);
		Assert.Equal(3, save.GetInt("NumRespawns", 0));
		Assert.Equal(0.5f, save.GetFloat("MusicVolume", 1));
		Assert.True(save.GetBool("GameStarted", false));
		Assert.True(save.HasKey("GameStarted"));
		Assert.False(save.HasKey("TutorialDone"));
		// A missing key returns the given default, here 7.
		Assert.Equal(7, save.GetInt("TutorialDone", 7));
	}

	[Fact]
	public void SavegameActionsWriteAndReadSeveralKeys()
	{
		Host.Boot();
		var fsm = new GameObject("Saver").AddComponent<PlayMakerFSM>();
		var setInt = new SavegameSetInt();
		var setBool = new SavegameSetBool();
		var getInt = new SavegameGetInt();
		var getBool = new SavegameGetBool();
		// The reads come after the writes in the same state, so they see the values written this
		// frame.
		fsm.AddState("Save", setInt, setBool, getInt, getBool);
		setInt.keys = new[] { new FsmString { Value = "NumChestsOpened" }, new FsmString { Value = "NumStarsCollected" } };
		setInt.values = new FsmInt[] { 2, 5 };
		setBool.keys = new[] { new FsmString { Value = "C01-S01" } };
		setBool.values = new FsmBool[] { true };
		getInt.keys = setInt.keys;
		getInt.variables = new FsmInt[] { 0, 0 };
		getBool.keys = new[] { new FsmString { Value = "C01-S01" }, new FsmString { Value = "C01-S02" } };
		// The second variable starts true; the missing key C01-S02 must turn it false, not leave
		// it as it was.
		getBool.variables = new FsmBool[] { false, true };
		Host.Frames(1);

		var save = GameManager.Instance.SaveGameManager;
		Assert.Equal(5, save.GetInt("NumStarsCollected", 0));
		Assert.True(save.GetBool("C01-S01", false));
		Assert.Equal(2, getInt.variables[0].Value);
		Assert.Equal(5, getInt.variables[1].Value);
		Assert.True(getBool.variables[0].Value);
		Assert.False(getBool.variables[1].Value);
	}
}

// The host's part for the game: boots it, opens the main menu, starts a new game through the
// menu, lets the loading scene open the level, then runs frames under the given keys and prints
// each change of what the player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class GameHost
{
	const float FrameTime = 1f / 30;
	static readonly Dictionary<string, string> shown = new Dictionary<string, string>();

	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
	{
		{ "right", KeyCode.RightArrow }, { "left", KeyCode.LeftArrow }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
		{ "space", KeyCode.Space }, { "shift", KeyCode.LeftShift }, { "ctrl", KeyCode.LeftControl }, { "r", KeyCode.R },
		{ "e", KeyCode.E }, { "q", KeyCode.Q }, { "tab", KeyCode.Tab }, { "f", KeyCode.F }, { "none", KeyCode.None },
		{ "mouse", KeyCode.Mouse0 }, { "rmouse", KeyCode.Mouse1 },
	};

	/// <summary>KEYS: tokens KEY or KEY*FRAMES, keys held together as KEY+KEY, and stick=X for the
	/// left stick pushed to X (e.g. "stick=0.5*20 right*30 space right*20").</summary>
	public static int Run(string[] args)
	{
		var steps = new List<Tuple<string[], int>>();
		foreach (string token in args.Skip(1).SelectMany(a => a.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
		{
			string[] parts = token.Split('*');
			string[] held = parts[0].Split('+');
			float push;
			string bad = held.FirstOrDefault(name => !keys.ContainsKey(name) && !(name.StartsWith("stick=") && float.TryParse(name.Substring(6), NumberStyles.Float, CultureInfo.InvariantCulture, out push)));
			if (bad != null)
			{
				Console.Error.WriteLine("unknown key " + bad + "; keys: " + string.Join(" ", keys.Keys) + " stick=X");
				return 1;
			}
			steps.Add(Tuple.Create(held, parts.Length > 1 ? int.Parse(parts[1]) : 1));
		}

		string save = Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N"));
		Scenes.Boot(save);
		SceneManager.LoadScene("MenuScene");
		Run(30);
		Console.WriteLine("menu: New Game");
		UICamera.Notify(Scenes.Menu.NewGameBtn.gameObject, "OnClick", null);
		for (int i = 0; i < 120 && Scenes.Level == null; i++)
			Run(1);
		Run(45);
		foreach (var step in steps)
		{
			Hold(step.Item1, true);
			Run(step.Item2);
			Hold(step.Item1, false);
		}
		Run(30);
		Directory.Delete(save, true);
		return 0;
	}

	static void Hold(string[] held, bool down)
	{
		foreach (string name in held)
		{
			if (name.StartsWith("stick="))
				InputManager.ActiveDevice.LeftStick.Set(down ? float.Parse(name.Substring(6), CultureInfo.InvariantCulture) : 0, 0);
			else if (down)
				Input.Press(keys[name]);
			else
				Input.Release(keys[name]);
		}
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(FrameTime);
			Show();
		}
	}

	/// <summary>Prints what changed this frame.</summary>
	static void Show()
	{
		var game = GameManager.Instance;
		Print("scene", SceneManager.GetActiveScene().name);
		Print("game state", game.GameState.ToString());
		Level level = Scenes.Level;
		// The level's scripts have started once its player FSM is in a state.
		if (level == null || level.PlayerManager == null || level.PlayerManager.MainFSM.Fsm.ActiveStateName == "")
			return;
		PlayerManager player = level.PlayerManager;
		Print("player", "FSM " + player.MainFSM.Fsm.ActiveStateName + ", state " + player.State + ", controller " + player.Controller.State,
			", at " + level.Player.transform.position);
		Print("animation", player.Skeleton.state.ToString());
		Print("sounds played", MasterAudio.Playing.Count > 0 ? MasterAudio.Playing.Count + ", last " + MasterAudio.Playing.Last() : "none");
		Print("bullets", player.GunManager.Bullets + "/" + player.GunManager.MaxBullets);
		Print("HUD bullets", level.BulletsLabel.text);
		Print("HUD grenades", level.GrenadesLabel.text);
	}

	static void Print(string what, string value, string detail = "")
	{
		string old;
		if (shown.TryGetValue(what, out old) && old == value)
			return;
		shown[what] = value;
		Console.WriteLine(string.Format("{0,6:0.00}s  {1}: {2}{3}", Time.time, what, value, detail));
	}
}

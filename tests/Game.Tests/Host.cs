using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the host's part as the example does: boots the game with its own save folder, loads scenes, runs frames.</summary>
static class Host
{
	public static string Save;

	public static void Boot(string save = null)
	{
		// A fresh save folder replaces the last test's.
		if (save == null && Save != null && Directory.Exists(Save))
			Directory.Delete(Save, true);
		Save = save ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Scenes.Boot(Save);
	}

	public static void Frames(int count, float deltaTime = 1f / 30)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame(deltaTime);
	}

	/// <summary>Boots and opens a level as the loading scene would, its scripts started and the player respawned.</summary>
	public static Level Level(string scene)
	{
		Boot();
		SceneManager.LoadScene(scene);
		Frames(20);
		return Scenes.Level;
	}
}

/*
 * Runs the end screen: on start it restores normal time scale, frees memory, then fades in from
 * black; GoMainMenu fades back to black before loading the menu scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndMenuDirector : MonoBehaviour
{
	GameManager gameManager;

	void Start()
	{
		gameManager = GameManager.Instance;

		Time.timeScale = 1;
		CleanMemory();

		CameraFade.instance.StartAlphaFade(Color.black, true, 1f / 2f, 0f, () => {
		});
	}

	void CleanMemory()
	{
		// Dropping these director references lets UnloadUnusedAssets and GC.Collect reclaim what
		// they held.
		gameManager.MainGameDirector = null;
		gameManager.MainGameUIDirector = null;
		gameManager.MainMenuDirector = null;

		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public void GoMainMenu()
	{
		Time.timeScale = 1;
		CameraFade.instance.StartAlphaFade(Color.black, false, 1f / 2f, 0f, () => {
			SceneManager.LoadScene("MenuScene");
		});
	}
}

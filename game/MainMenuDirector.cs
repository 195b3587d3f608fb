/*
 * Registers itself as the GameManager's main-menu director, fades the menu in, switches the
 * visible panel, and fades out before loading the scene named after the object passed to GoStage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuDirector : MonoBehaviour
{
	public List<GameObject> Panels;

	GameManager gameManager;

	void Awake()
	{
		gameManager = GameManager.Instance;
		gameManager.MainMenuDirector = this;

		Time.timeScale = 1;
		CameraFade.instance.StartAlphaFade(Color.black, true, 0.3f, 0f, () => {
        });
	}

	public void ActivatePanel(string panelName)
	{
		// Matching is by exact GameObject name; every other panel is hidden, so an unknown name
		// hides them all.
		foreach (GameObject panel in Panels)
		{
			if (panel.name.Equals(panelName))
			{
				panel.SetActive(true);
			}
			else
			{
				panel.SetActive(false);
			}
		}
	}

	public void GoStage(GameObject obj)
	{
		Time.timeScale = 1;
		CameraFade.instance.StartAlphaFade(Color.black, false, 0.3f, 0f, () => {
			SceneManager.LoadScene(obj.name);
        });
    }
}

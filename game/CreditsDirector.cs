/*
 * On start, caches the shared GameManager and restores normal time scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsDirector : MonoBehaviour
{
	GameManager gameManager;

	void Start()
	{
		gameManager = GameManager.Instance;

		Time.timeScale = 1;
	}
}

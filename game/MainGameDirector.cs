using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's director: registers itself with the GameManager and holds the scene's player and
/// camera manager. Its own "Main" FSM runs the level and takes over when the player dies.
/// </summary>
public class MainGameDirector : MonoBehaviour
{
	#region Inspector Variables
	public PlayerManager PlayerManager;
	public CameraManager CameraManager;
	public bool IsTutorial;

	// The RC gem's antennas; CircleAntenna is the circular one.
	public List<GameObject> Antennas;
	public GameObject CircleAntenna;
	#endregion

	void Awake()
	{
		GameManager.Instance.MainGameDirector = this;
	}

	public void GameOver()
	{
		PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main").SendEvent("GameOver");
	}

	/// <summary>
	/// Shows every antenna, the circular one included, or hides them all.
	/// </summary>
	public void ActivateAntennas(bool activate)
	{
		foreach (GameObject antenna in Antennas)
			antenna.SetActive(activate);
		CircleAntenna.SetActive(activate);
	}

	/// <summary>
	/// Shows only the circular antenna, or hides it.
	/// </summary>
	public void ActivateCircleAntenna(bool activate)
	{
		foreach (GameObject antenna in Antennas)
			antenna.SetActive(false);
		CircleAntenna.SetActive(activate);
	}
}

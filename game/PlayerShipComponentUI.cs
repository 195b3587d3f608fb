/*
 * Eases the player's health bar toward the current Health value divided by the value read at
 * Start, so the starting health counts as the maximum. A later rise above it gives a ratio above
 * 1.
 */
using UnityEngine;

public class PlayerShipComponentUI : MonoBehaviour
{
	public PlayMakerFSM PlayerHealthFSM;

	public UIProgressBar HealthBar;

	public float ProgressBarSpeed = 2;

	private int healthPoints;
	private HutongGames.PlayMaker.FsmInt healthPointsTemp;

	public void Start()
	{
		healthPointsTemp = PlayerHealthFSM.FsmVariables.FindFsmInt("Health");

		healthPoints = healthPointsTemp.Value;
	}

	public void Update ()
	{
		float newvalue = healthPointsTemp.Value * 100f / healthPoints / 100f;
		HealthBar.value = Mathf.Lerp(HealthBar.value, newvalue, Time.deltaTime * ProgressBarSpeed);
	}
}

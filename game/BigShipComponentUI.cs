/*
 * Eases a health bar and a shield bar toward the current/maximum ratios held as integer variables
 * in one PlayMaker FSM. Start caches the four variables and Update reads them every frame, so
 * Start must run first.
 */
using UnityEngine;

public class BigShipComponentUI : MonoBehaviour
{
	public PlayMakerFSM BigShipHealthFSM;


	public UIProgressBar HealthBar;
	public UIProgressBar ShieldBar;

	public float ProgressBarSpeed = 2;

	private HutongGames.PlayMaker.FsmInt healthPoints;
	private HutongGames.PlayMaker.FsmInt healthPointsTemp;

	private HutongGames.PlayMaker.FsmInt shieldPoints;
	private HutongGames.PlayMaker.FsmInt shieldPointsTemp;

	public void Start()
	{
		healthPoints = BigShipHealthFSM.FsmVariables.FindFsmInt("HealthPoints");
		healthPointsTemp = BigShipHealthFSM.FsmVariables.FindFsmInt("HealthPointsTemp");
		
		
		shieldPoints = BigShipHealthFSM.FsmVariables.FindFsmInt("ShieldPoints");
		shieldPointsTemp = BigShipHealthFSM.FsmVariables.FindFsmInt("ShieldPointsTemp");
	}
	
	public void Update ()
	{
		// The *100 and /100 cancel, so 40 of 160 gives 0.25.
		float newvalue = healthPointsTemp.Value * 100f / healthPoints.Value / 100f;
		// Each frame Lerp closes part of the remaining gap, about 3% per frame at 60 fps with
		// speed 2, so the bar eases in rather than snapping.
		HealthBar.value = Mathf.Lerp(HealthBar.value, newvalue, Time.deltaTime * ProgressBarSpeed);
		
		float newvalueShield = shieldPointsTemp.Value * 100f / shieldPoints.Value / 100f;
		ShieldBar.value = Mathf.Lerp(ShieldBar.value, newvalueShield, Time.deltaTime * ProgressBarSpeed);
	}
}

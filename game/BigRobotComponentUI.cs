/*
 * Eases a boss health bar toward the ratio of two integer variables read from a PlayMaker FSM, and
 * sends a Hit event to weak-point FSMs at or past the FSM's WeakPoints count. Start caches the
 * variables, so it must run before Update or SetWeakpoint.
 */
using UnityEngine;

public class BigRobotComponentUI : MonoBehaviour
{
	public PlayMakerFSM BigRobotHealthFSM;
	
	public PlayMakerFSM[] WeakpointsFSM;

	public UIProgressBar HealthBar;
	
	public float ProgressBarSpeed = 2;

	private HutongGames.PlayMaker.FsmInt healthPoints;
	private HutongGames.PlayMaker.FsmInt healthPointsTemp;

	private HutongGames.PlayMaker.FsmInt weakPoints;
	
	public void Start()
	{
		healthPoints = BigRobotHealthFSM.FsmVariables.FindFsmInt("HealthPoints");
		healthPointsTemp = BigRobotHealthFSM.FsmVariables.FindFsmInt("HealthPointsTemp");

		weakPoints = BigRobotHealthFSM.FsmVariables.FindFsmInt("WeakPoints");
	}

	public void SetWeakpoint()
	{
		for(int i = 0; i < WeakpointsFSM.Length; i++)
		{
			// For example, with four weak points and WeakPoints at 2, indices 2 and 3 receive Hit
			// and null slots are skipped.
			if(i >= weakPoints.Value)
			{
				if(WeakpointsFSM[i] != null)
				{
					WeakpointsFSM[i].SendEvent("Hit");
				}
			}
		}
	}

	public void Update ()
	{
		// The *100 and /100 cancel, so 30 of 120 gives 0.25.
		float newvalue = healthPointsTemp.Value * 100f / healthPoints.Value / 100f;
		HealthBar.value = Mathf.Lerp(HealthBar.value, newvalue, Time.deltaTime * ProgressBarSpeed);
	}
}

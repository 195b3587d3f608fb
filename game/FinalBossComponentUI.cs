/*
 * Eases a health bar toward the final boss FSM's HealthPointsTemp/HealthPoints ratio and sends Hit
 * to weak-point FSMs at or past the WeakPoints count. Start and Update do nothing when no health
 * FSM is assigned.
 */
using UnityEngine;

public class FinalBossComponentUI : MonoBehaviour
{
	public PlayMakerFSM FinalBossHealthFSM;
	
	public PlayMakerFSM[] WeakpointsFSM;
	
	public UIProgressBar HealthBar;
	
	public float ProgressBarSpeed = 2;
	
	private HutongGames.PlayMaker.FsmInt healthPoints;
	private HutongGames.PlayMaker.FsmInt healthPointsTemp;
	
	private HutongGames.PlayMaker.FsmInt weakPoints;

	public void Start()
	{
		if(FinalBossHealthFSM != null)
		{
			healthPoints = FinalBossHealthFSM.FsmVariables.FindFsmInt("HealthPoints");
			healthPointsTemp = FinalBossHealthFSM.FsmVariables.FindFsmInt("HealthPointsTemp");
			
			weakPoints = FinalBossHealthFSM.FsmVariables.FindFsmInt("WeakPoints");
		}
	}

	public void SetWeakpoint()
	{
		for(int i = 0; i < WeakpointsFSM.Length; i++)
		{
			// For example, with three weak points and WeakPoints at 1, indices 1 and 2 get Hit and
			// index 0 does not.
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
		if(FinalBossHealthFSM != null)
		{
			float newvalue = healthPointsTemp.Value * 100f / healthPoints.Value / 100f;
			HealthBar.value = Mathf.Lerp(HealthBar.value, newvalue, Time.deltaTime * ProgressBarSpeed);
		}
	}
}

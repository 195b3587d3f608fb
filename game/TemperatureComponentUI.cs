/*
 * Fades a panel by the TemperatureTemp float of the assigned PlayMaker FSM, recomputing it each
 * physics step.
 */
using UnityEngine;

public class TemperatureComponentUI : MonoBehaviour
{
    public PlayMakerFSM TemperatureFSM;

    private UIPanel temperaturePanel;

    HutongGames.PlayMaker.FsmFloat temperature;

	// Use this for initialization
	void Start ()
    {
        temperaturePanel = GetComponent<UIPanel>();

        SetPlaymaker();
	}

    void SetPlaymaker()
    {
        temperature = TemperatureFSM.FsmVariables.FindFsmFloat("TemperatureTemp");
    }

    void FixedUpdate()
    {
        CalculateAlpha();
    }

    void CalculateAlpha()
    {
        float alpha = 0;

        // Alpha is 1 minus a hundredth of the temperature, clamped to 0 to 1. A temperature of 0
        // gives 1, 40 gives 0.6, and 100 or more gives 0.
        alpha = (1 - (100f * temperature.Value / 10000));

        temperaturePanel.alpha = Mathf.Clamp(alpha, 0, 1);
    }
}

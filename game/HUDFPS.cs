using UnityEngine;

public class HUDFPS : MonoBehaviour 
{
    #region Public Variables
    public float updateInterval = 0.5f;
    public UILabel Label;
    #endregion

    #region Private Variables
    float accum; // FPS accumulated over the interval
	int frames; // Frames drawn over the interval
	float timeleft; // Left time for current interval
	#endregion

	/// <summary>
	/// Turns itself off when no label is set, so Update never runs without one.
	/// </summary>
	void Start()
	{
		if (Label == null)
		{
			Debug.Log("UtilityFramesPerSecond needs a UILabel component!");
			enabled = false;
			return;
		}

		timeleft = updateInterval;
	}

	void Update()
	{		
		timeleft -= Time.unscaledDeltaTime;
		// Per-frame rates are scaled by timeScale, so slow motion reads lower and a paused game
		// reads 0.
		accum += Time.timeScale/Time.unscaledDeltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0)
		{
			// Average of the per-frame rates: 30 frames at 60 give accum near 1800, so the label
			// shows 60.
			var fps = (int)accum/frames;
			Label.text = fps.ToString();

			if (fps < 40)
				Label.color = Color.red;
			else if (fps < 50)
				Label.color = Color.yellow;
			else
				Label.color = Color.green;

			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}

/*
 * Fades a panel in while time runs slowed and out again at normal speed.
 */
using UnityEngine;

public class SlowMotionComponentUI : MonoBehaviour
{
    private UIPanel slowMotionPanel;

    [Range(0,1)]
    public float LerpFactor;

	void Start ()
    {
        slowMotionPanel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	public void Update ()
    {
        // Each frame the alpha moves LerpFactor of the remaining way, whatever the frame time.
        // With 0.1, alpha goes from 0 to 0.1, then 0.19.
        if(Time.timeScale < 1)
        {
            slowMotionPanel.alpha = Mathf.Lerp(slowMotionPanel.alpha, 1, LerpFactor);         
        }
        else
        {
            slowMotionPanel.alpha = Mathf.Lerp(slowMotionPanel.alpha, 0, LerpFactor);
        }
	}
}

/*
 * Plays a one-shot Spine clip named animation at random moments. A countdown runs down every
 * frame, and each time it expires a roll against Percent on a 0 to 100 scale decides whether the
 * clip plays. A pass also adds MinimunCD to the countdown, so the next roll comes later.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class AutoFXGenerator : MonoBehaviour
{
    public float CheckCD;
    public float Percent;
    public float MinimunCD;

    public bool RandomScale;
    public float ScaleFrom;
    public float ScaleTo;

    private float currentCD;

    protected SkeletonAnimation skeleton;

	void Start ()
    {
        SetComponents();
	}

    void SetComponents()
    {
        // The first roll waits MinimunCD instead of CheckCD.
        currentCD = MinimunCD;

        skeleton = GetComponent<SkeletonAnimation>();
    }

	void Update ()
    {
	    if(currentCD > 0)
        {
            currentCD -= Time.deltaTime; 
        }
        else
        {
            // The timer is reset before the check, so a hit leaves a CheckCD plus MinimunCD wait.
            currentCD = CheckCD;
            PerformCheck();
        }
	}

    void PerformCheck()
    {
        float results = Random.Range(0f, 100f);

        if (results <= Percent)
        {
            CheckPassed();
        }
        
    }

    void CheckPassed()
    {
        currentCD += MinimunCD;

        skeleton.state.SetAnimation(0, "animation", false);
    }

}

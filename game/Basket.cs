/*
 * A basket that goes back to its looping bm_idle clip whenever a Spine animation completes.
 * ShowScore spawns a popup at the basket and plays the +2 or +3 clip on it to match Score; any
 * other value leaves the prefab's own animation.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]

public class Basket : MonoBehaviour
{
    public GameObject ScorePrefab;

    public int Score;

    private SkeletonAnimation anim;

    void Awake()
    {
        anim = GetComponent<SkeletonAnimation>();

        anim.state.Complete += delegate(Spine.AnimationState state, int trackId, int loopCount)
        {
            anim.state.SetAnimation(0, "bm_idle", true);
        };

    }

    public void ShowScore()
    {
        GameObject score = (GameObject)Instantiate(ScorePrefab);
        score.transform.position = transform.position;

        if (Score == 2)
        {
            score.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "+2_animation", false);
        }

        else if (Score == 3)
        {
            score.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "+3_animation", false);
        }

    }
   
}

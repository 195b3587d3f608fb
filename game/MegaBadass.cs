/*
 * Plays the badass_fx_steps sound through MasterAudio whenever the child Spine skeleton fires an
 * event named step.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MegaBadass : MonoBehaviour
{
    SkeletonAnimation skeleton;

    void Start()
    {
        skeleton = GetComponentInChildren<SkeletonAnimation>();
        skeleton.state.Event += Event;
    }

    public void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name.Equals("step"))
        {
            CreateFootstepSound();
        }
    }

    public void CreateFootstepSound()
    {
        // The sound is played at the current MasterAudio master volume level.
        MasterAudio.PlaySound("badass_fx_steps", MasterAudio.MasterVolumeLevel);
    }
}

/*
 * Plays a zombie footstep sound through MasterAudio each time the attached Spine skeleton fires
 * its step animation event.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Zombies : MonoBehaviour {

    SkeletonAnimation skeleton;

    void Start()
    {
        skeleton = GetComponent<SkeletonAnimation>();
        skeleton.state.Event += Event;

    }

    public void Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        // Matching is exact and case-sensitive, so every other event name is ignored.
        if (e.Data.Name.Equals("zombie_normal_step"))
        {
            CreateFootstepSound();
        }
    }

    public void CreateFootstepSound()
    {
        MasterAudio.PlaySound("zombie_step", MasterAudio.MasterVolumeLevel, 1f, 0f, null, false, false);
    }
}

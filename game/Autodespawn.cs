/*
 * Returns this object to a named PoolManager pool Delay seconds after each enable. It first
 * restarts its Spine or tk2d animation, and optionally those of its children, so a reused pooled
 * instance plays from the start. Animators are cached in Awake according to Autoplay, the pool is
 * looked up once in Start, and OnEnable does the reset and schedules the despawn.
 */
using UnityEngine;
using PathologicalGames;

public class Autodespawn : MonoBehaviour
{
    public string PoolName;
    public float Delay = 1f;
    public Structs.Animator Autoplay;
    public bool DespawnChilds;

    private SpawnPool pool;
    private SkeletonAnimation animatorSpine;
    private tk2dSpriteAnimator animatorTk2d;

    private SkeletonAnimation[] childsAnimatorSpine;
    private tk2dSpriteAnimator[] childsAnimatorTk2d;

	void Awake()
    {      
        switch (Autoplay)
        {
            case Structs.Animator.Spine:
                animatorSpine = GetComponent<SkeletonAnimation>();

                //Childs
                if (DespawnChilds)
                {
                    // GetComponentsInChildren also returns this object's own component, so with
                    // DespawnChilds on, the root animator is reset twice.
                    childsAnimatorSpine = GetComponentsInChildren<SkeletonAnimation>();
                }

                break;

            case Structs.Animator.TK2D:
                animatorTk2d = GetComponent<tk2dSpriteAnimator>();

                //Childs
                if (DespawnChilds)
                {
                    childsAnimatorTk2d = GetComponentsInChildren<tk2dSpriteAnimator>();
                }

                break;
        }

    }

    void Start()
    {
        // TryGetValue leaves pool null when no pool has that name; Despawn then does nothing, and
        // the object stays active.
        PoolManager.Pools.TryGetValue(PoolName, out pool);
    }

    void OnEnable()
    {//If cached, there's not necessary to reset the animation but in other cases it is!
        switch (Autoplay)
        {
            case Structs.Animator.Spine:
                if (animatorSpine != null)
                {
                    animatorSpine.Reset();
                }

                //Childs
                if (DespawnChilds)
                {
                    foreach (var anim in childsAnimatorSpine)
                    {
                        anim.Reset();
                    }
                }

                break;

            case Structs.Animator.TK2D:
                if (animatorTk2d != null)
                {
                    animatorTk2d.Stop(); //Reset
                    animatorTk2d.Play();
                }

                //Childs
                if (DespawnChilds)
                {
                    foreach (var anim in childsAnimatorTk2d)
                    {
                        anim.Stop();
                        anim.Play();
                    }
                }

                break;
        }

        // Each enable schedules its own despawn, so the lifetime starts again every time the
        // pooled object is spawned.
        Invoke("Despawn", Delay);
    }

    void Despawn()
    {
        if (pool != null)
        {
            pool.Despawn(transform);
        }
    }
}

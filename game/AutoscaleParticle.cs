/*
 * At start, if a particle component is present, sets its scale to ParentScale's world X scale
 * times TargetScale; for example, 2 times 0.5 gives 1.
 */
using UnityEngine;
using ParticlePlayground;

public class AutoscaleParticle : MonoBehaviour
{
    #region Public Variables
    public float TargetScale = 1;
    public GameObject ParentScale;
    #endregion

    #region Private Variables
    PlaygroundParticlesC particles;
    #endregion

    #region Unity Methods
    void Start()
    {
        particles = GetComponent<PlaygroundParticlesC>();

        if (particles != null)
        	particles.scale = ParentScale.gameObject.transform.lossyScale.x * TargetScale;

    }
    #endregion
}

/*
 * Instantiates a particle prefab at a spawn object's position or at a given point, using the spawn
 * object's rotation; the first overload ignores a null spawn.
 */
using UnityEngine;

public class BloodParticlesImproved : MonoBehaviour
{
    public GameObject Particles;

	public void EmitBloodParticles(GameObject spawn)
    {
        if (spawn != null)
        {
            Instantiate(Particles, spawn.transform.position, spawn.transform.rotation);
        }
    }

    public void EmitBloodParticles(GameObject spawn, Vector3 position)
    {
        Instantiate(Particles, position, spawn.transform.rotation);
    }
}

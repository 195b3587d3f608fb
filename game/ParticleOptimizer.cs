/*
 * Every half second, turns Particle Playground systems on or off by their x distance from the
 * camera rig. The list is built once in Start from systems that are active, not named Distortion
 * and without snapshots. Destroyed entries are dropped.
 */
using UnityEngine;
using System.Collections.Generic;
using ParticlePlayground;

public class ParticleOptimizer : MonoBehaviour
{
    private List<PlaygroundParticlesC> objects;
    private List<PlaygroundParticlesC> objectsToRemove;

    private Transform cameraTransform;

    public float Distance = 40;
    
    void Start ()
    {
        objects = new List<PlaygroundParticlesC>();
        objectsToRemove = new List<PlaygroundParticlesC>();

        GetCamera();
        GetParticles();

        Check();

        InvokeRepeating("Check", 0, 0.5f);
    }

    void GetCamera()
    {
        // The main camera needs a parent, because distance is measured from that parent's
        // position.
        cameraTransform = Camera.main.transform.parent.transform;
    }

    void GetParticles()
    {
        foreach(var particle in PlaygroundC.reference.particleSystems)
        {
            // Systems inactive at Start are left out and never managed.
            if(particle.gameObject.activeSelf
                && !particle.gameObject.name.Equals("Distortion")
                && particle.snapshots.Count == 0)
            {
                objects.Add(particle);
            }
        }
    }

    void Check()
    {
        for (int index = 0; index < objects.Count; index++)
        {
            if (objects[index] != null)
            {
                float distance = Mathf.Abs(cameraTransform.position.x - objects[index].transform.position.x);

                // SetActive is called only when the active state has to change.
                if (distance <= Distance && !objects[index].gameObject.activeSelf)
                {
                    objects[index].gameObject.SetActive(true);
                }
                else if (distance > Distance && objects[index].gameObject.activeSelf)
                {
                    objects[index].gameObject.SetActive(false);
                }
            }
            else
            {
                objectsToRemove.Add(objects[index]);
            }
        }

        for (int index = 0; index < objectsToRemove.Count; index++)
        {
            objects.Remove(objectsToRemove[index]);
        }

        objectsToRemove.Clear();
    }
}

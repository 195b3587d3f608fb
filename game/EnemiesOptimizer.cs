/*
 * Wakes the children of the scene object named Enemies as the camera rig comes near. Every half
 * second, each enemy within Distance on x is activated and taken off the list. Enemies still out
 * of range are kept inactive, and destroyed ones are dropped.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemiesOptimizer : MonoBehaviour
{
    private List<GameObject> objects;
    private List<GameObject> objectsToRemove;

    private Transform cameraTransform;

    public float Distance = 20;

    void Start()
    {
        objects = new List<GameObject>();
        objectsToRemove = new List<GameObject>();

        GetCamera();
        GetEnemies();

        // The first Check runs at once instead of waiting for the repeating call.
        Check();

        InvokeRepeating("Check", 0, 0.5f);

    }

    void GetCamera()
    {
        // Distance is measured from the main camera's parent, so the main camera must have a
        // parent.
        cameraTransform = Camera.main.transform.parent.transform;
    }

    void GetEnemies()
    {
        GameObject objectEnemies = GameObject.Find("Enemies");

        if (objectEnemies != null)
        {
            int childsCount = objectEnemies.transform.childCount;

            for (int index = 0; index < childsCount; index++)
            {
                // Children named Exclude are never managed.
                if (!objectEnemies.transform.GetChild(index).gameObject.name.Equals("Exclude"))
                {
                    objects.Add(objectEnemies.transform.GetChild(index).gameObject);
                }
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

                if (distance <= Distance)
                {
                    objects[index].SetActive(true);
                    // An enemy in range leaves the list, so it stays active after the camera moves
                    // away again.
                    objectsToRemove.Add(objects[index]);
                }
                else if (distance > Distance)
                {
                    if (objects[index].activeSelf)
                    {
                        objects[index].SetActive(false);
                    }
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

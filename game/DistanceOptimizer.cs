using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every half second, enables each listed object whose x distance from Target is within Distance
/// and disables the rest. Entries that have been destroyed are dropped. Only horizontal distance
/// counts.
/// </summary>
public class DistanceOptimizer : MonoBehaviour
{
    public Transform Target;
    public List<GameObject> Objects;
    private List<GameObject> objectsToRemove;

    public float Distance = 20;

    void Start()
    {
        objectsToRemove = new List<GameObject>();
        InvokeRepeating("Check", 0, 0.5f);
    }

    void Check()
    {
        for (int index = 0; index < Objects.Count; index++)
        {
            if (Objects[index] != null)
            {
                float distance = Mathf.Abs(Target.transform.position.x - Objects[index].transform.position.x);

                if (distance <= Distance)
                {
                    Objects[index].SetActive(true);
                }
                else if (distance > Distance)
                {
                    Objects[index].SetActive(false);
                }
            }
            else
            {
                // Destroyed entries are gathered here and removed after the loop, because removing
                // them inside this indexed loop would skip the next element.
                objectsToRemove.Add(Objects[index]);
            }
        }

        for (int index = 0; index < objectsToRemove.Count; index++)
        {
            Objects.Remove(objectsToRemove[index]);
        }

        objectsToRemove.Clear();
    }
}

/*
 * Destroys this GameObject Delay seconds after Start, once per instance.
 */
using UnityEngine;
using PathologicalGames;

public class Autodestroy : MonoBehaviour
{
    public float Delay = 1f;
	void Start ()
    {
        Destroy(gameObject, Delay);
	}
}

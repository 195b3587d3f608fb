// Stand-in for 2D Dynamic Lights' DynamicLight: draws nothing; each frame it reports the objects whose colliders are inside its radius.
using System;
using System.Linq;
using UnityEngine;

public class DynamicLight : MonoBehaviour
{
	public float lightRadius = 5f;
	public LayerMask layerMask = ~0;

	public event Action<GameObject[]> OnReachedGameObjects;

	// Raised only when something other than the light itself is reached.
	void Update()
	{
		GameObject[] reached = Physics2D.OverlapCircleAll(transform.position, lightRadius, layerMask)
			.Select(c => c.gameObject).Where(go => go != gameObject).Distinct().ToArray();
		if (reached.Length > 0)
			OnReachedGameObjects?.Invoke(reached);
	}
}

/*
 * Keeps this GameObject alive across later scene loads, from its first Start on.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour 
{
	#region Mono Behaviour Methods
	void Start()
	{
		Object.DontDestroyOnLoad(gameObject);
	}
	#endregion
}

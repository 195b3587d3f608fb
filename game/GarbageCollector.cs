/*
 * Forces a full garbage collection every two seconds from a coroutine that loops until this object
 * is destroyed or deactivated.
 */
using UnityEngine;
using System.Collections;

public class GarbageCollector : MonoBehaviour 
{
    #region Private Variables
	WaitForSeconds wait = new WaitForSeconds(2);
	#endregion

	void Start()
	{
		StartCoroutine("GCCoroutine");
	}
	
	IEnumerator GCCoroutine()
	{
		while (true) 
		{
			System.GC.Collect();
			yield return wait;
		}
	}
}

/*
 * Shows or hides Target, or this object when Target is unset, from a "true" or "false" string.
 */
using UnityEngine;

public class GameobjectEnabler : MonoBehaviour {
	public GameObject Target;

	public void Activate (string activate) {
		if(Target != null)
			Target.SetActive(bool.Parse(activate));
		else
			gameObject.SetActive(bool.Parse(activate));
	}
}

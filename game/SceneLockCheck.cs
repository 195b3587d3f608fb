/*
 * Disables the button unless a saved flag named after its GameObject is true.
 */
using UnityEngine;

public class SceneLockCheck : MonoBehaviour
{
	public UIButton SceneButton;

    void Start()
    {
        if (!GameManager.Instance.SaveGameManager.GetBool(SceneButton.gameObject.name, false))
		{
			SceneButton.isEnabled = false;
		}
    }
}

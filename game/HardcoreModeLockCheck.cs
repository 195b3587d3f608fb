/*
 * Disables the button at start unless saved data records the game as complete.
 */
using UnityEngine;

public class HardcoreModeLockCheck : MonoBehaviour
{
	public UIButton SceneButton;

    void Start()
    {
        if (!GameManager.Instance.SaveGameManager.GetBool("GameComplete", false))
		{
			SceneButton.isEnabled = false;
		}
    }
}

/*
 * Watches for a fixed input sequence and, when it is completed, toggles GameManager.DebugGame,
 * unlocks an achievement and shows Sprite in white. Each frame it reads gamepad buttons if the
 * last input came from a device binding, and keyboard keys otherwise. Both paths share index, the
 * position reached in the sequence. Progress resets on a wrong press, after timeKey seconds
 * without a correct press, or once the attempt has run longer than timeCode seconds.
 */
using InControl;
using UnityEngine;

public class KonamiCodeManager : MonoBehaviour
{
    public UI2DSprite Sprite;

    public KeyCode[] keycodes;
    public InputControlType[] buttons;

    public float timeKey = 2f;
    public float timeCode = 10f;

    GameManager gameManager;
    int index;
    float timeSinceStartCode;
    float timeSinceLastKey;

    void Awake ()
    {
        gameManager = GameManager.Instance;
    }

    void Update ()
    {
        timeSinceLastKey += Time.deltaTime;
        timeSinceStartCode += Time.deltaTime;
        if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.DeviceBindingSource
            || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == BindingSourceType.UnknownDeviceBindingSource)
        {
            // The timers keep running between attempts, so after any pause index is already back
            // at 0. A reset here does not swallow the press: if the wrong button happens to be
            // buttons[0], the check below starts a new attempt in the same frame.
            if (InputManager.ActiveDevice.AnyButton.WasPressed && !InputManager.ActiveDevice.GetControl(buttons[index]).WasPressed
                || (timeSinceStartCode >= timeCode || timeSinceLastKey >= timeKey))
            {
                index = 0;
            }

            if (InputManager.ActiveDevice.GetControl(buttons[index]).WasPressed)
            {
                if (index == 0)
                    timeSinceStartCode = 0f;
                timeSinceLastKey = 0f;

                index++;
                // Completion is measured against keycodes.Length in both paths, so buttons needs
                // at least that many entries.
                if (index >= keycodes.Length)
                {
                    gameManager.DebugGame = !gameManager.DebugGame;
                    index = 0;

                    Debug.Log("Debug Mode: " + gameManager.DebugGame);
                    gameManager.AchievementsManager.UnlockAchievement("ACH_RETRO_FAN");

                    Sprite.color = Color.white;
                    Sprite.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            if (Input.anyKeyDown && !Input.GetKeyDown(keycodes[index])
                || (timeSinceStartCode >= timeCode || timeSinceLastKey >= timeKey))
            {
                index = 0;
            }

            if (Input.GetKeyDown(keycodes[index]))
            {
                if (index == 0)
                    timeSinceStartCode = 0f;
                timeSinceLastKey = 0f;

                index++;
                if (index >= keycodes.Length)
                {
                    gameManager.DebugGame = !gameManager.DebugGame;
                    index = 0;

                    Debug.Log("Debug Mode: " + gameManager.DebugGame);
                    gameManager.AchievementsManager.UnlockAchievement("ACH_RETRO_FAN");

                    Sprite.color = Color.white;
                    Sprite.gameObject.SetActive(true);
                }
            }
        }
    }

}

/*
 * Marks the game state as the splash menu, restores normal time scale, then fades in from black
 * over one second and calls Initialize afterwards.
 */
using UnityEngine;

public class LanriVikLogoDirector : MonoBehaviour
{
    GameManager gameManager;

    void Start()
    {
        gameManager = GameManager.Instance;
        gameManager.GameState = Structs.GameState.SplashMenu;

        Time.timeScale = 1;
        CameraFade.instance.StartAlphaFade(Color.black, true, 1.0f, 0.0f, () => {
            Initialize();
        });
    }

    void Initialize()
    {
    }
}

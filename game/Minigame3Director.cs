/*
 * Turns camera zoom and focus locking, and the RT button lock on the main game UI, on or off. The
 * camera manager is fetched once in Awake from the game manager.
 */
using UnityEngine;

public class Minigame3Director : MonoBehaviour
{
    private CameraManager cameraManager;

    void Awake()
    {
        cameraManager = GameManager.Instance.MainGameDirector.CameraManager;
    }

    public void BlockCamera()
    {
        cameraManager.ZoomBlocked = true;
        cameraManager.FocusBlocked = true;
    }

    public void UnblockCamera()
    {
        cameraManager.ZoomBlocked = false;
        cameraManager.FocusBlocked = false;
    }

    public void BlockRTButtonUI()
    {
        GameManager.Instance.MainGameUIDirector.RTButtonBlocked = true;
    }

    public void UnblockRTButtonUI()
    {
        GameManager.Instance.MainGameUIDirector.RTButtonBlocked = false;
    }
}

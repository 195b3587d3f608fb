/// <summary>
/// Camera manager.
/// </summary>
using System;
using UnityEngine;
using HutongGames.PlayMaker;
using DG.Tweening;

/// <summary>
/// Routes zoom and focus requests through four priority slots each; slot 0 wins over higher
/// indexes, and the tk2d main and sky cameras always zoom together.
/// </summary>
public class CameraManager : MonoBehaviour
{
	public tk2dCamera                   mainCamera;
    public tk2dCamera                   skyCamera;

    public bool                         ZoomBlocked;
    public bool                         FocusBlocked;


    GameManager                         gameManager;
    CameraSmoothFollow                  mainCameraFollow;

    Tweener                             mainCameraZoomTween;
    Tweener                             skyCameraZoomTween;

    float                               targetZoom;
    float                               timeZoom;
    float                               originalZoom;
    float                               currentZoomFactor;
    /// <summary>
    /// Indexed by (int)Structs.ZoomPriority, so the enum must map into 0..3; a factor of 0 marks an
    /// empty slot.
    /// </summary>
    float[]                             currentPriorityZoomFactor;
    float[]                             currentPriorityZoomTime;

    /// <summary>
    /// Indexed by (int)Structs.FocusPriority; null marks an empty slot and the lowest filled index
    /// is followed.
    /// </summary>
    GameObject[]                        currentFocusTarget;
    GameObject                          currentFocus;

    //GETTERS/SETTERS//

    /// <summary>
    /// Gets or sets the main camera.
    /// </summary>
    /// <value>The main camera.</value>
    public tk2dCamera MainCamera {
        get {
            return mainCamera;
        }
        set {
            mainCamera = value;
        }
    }

    /// <summary>
    /// Gets or sets the main camera follow.
    /// </summary>
    /// <value>The main camera follow.</value>
    public CameraSmoothFollow MainCameraFollow {
        get {
            return mainCameraFollow;
        }
        set {
            mainCameraFollow = value;
        }
    }

    //END GETTERS/SETTERS//

    //UNITY METHODS//
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void                        Awake()
    {
        gameManager = GameManager.Instance;
        SetCameras();
        SetComponents();
    }

    //END UNITY METHODS//

    /// <summary>
    /// Sets the cameras' components.
    /// </summary>
    void SetCameras()
    {
        // Expects the follow script on the main camera's parent; a missing parent throws here in
        // Awake.
        mainCameraFollow = mainCamera.transform.parent.gameObject.GetComponent<CameraSmoothFollow>();
    }

    /// <summary>
    /// Sets the components.
    /// </summary>
    void SetComponents()
    {
        //Se preparan los arrays de prioridades para manejar el zoom correctamente
        originalZoom = mainCamera.ZoomFactor;
        currentPriorityZoomFactor = new float[4];
        currentPriorityZoomTime = new float[4];
        for (int i = 0; i < 4; i++)
        {
            currentPriorityZoomFactor[i] = 0f;
            currentPriorityZoomTime[i] = 0f;
        }

        //Lo mismo con los focos de enfoque de la cámara
        currentFocusTarget = new GameObject[4];
        for(int i=0; i<4; i++)
        {
            currentFocusTarget[i] = null;
        }

        //El target de la cámara yerra en el focus del player
        currentFocus = mainCameraFollow.CameraTarget;
    }

    /// <summary>
    /// Aplica el nuevo zoom de la cámara y las cámaras que interesen
    /// </summary>
    /// <param name="priority">Priority.</param>
    /// <param name="zoomFactor">Zoom factor.</param>
    /// <param name="timeToZoom">Time to zoom.</param>
    public void ApplyNewZoom(Structs.ZoomPriority priority, float zoomFactor, float timeToZoom)
    {
        // While ZoomBlocked is set, requests are dropped rather than queued, so nothing is applied
        // when the block lifts.
        if(!ZoomBlocked)
        {
            bool noZoomInPriority = true;
            // Only slots more urgent than this one are checked; if any holds a zoom, the value is
            // stored but stays hidden until those slots clear.
            for(int i=0; i<(int)priority; i++)
            {
                if(currentPriorityZoomFactor[i]!=0)
                {
                    noZoomInPriority = false;
                }
            }

            // A zoomFactor of 0 is the same as removing this priority, since 0 is the empty
            // marker.
            currentPriorityZoomFactor[(int)priority] = zoomFactor;
            currentPriorityZoomTime[(int)priority] = timeToZoom;
            if (noZoomInPriority)
            {
                ChooseNewZoom();
            }
        }
    }

    /// <summary>
    /// Removes the zoom in a priority
    /// </summary>
    public void RemoveZoom(Structs.ZoomPriority priority)
    {
        if (!ZoomBlocked)
        {
            bool noZoomInPriority = true;
            // Same gate as ApplyNewZoom: clearing a slot under a more urgent zoom changes nothing
            // visible.
            for (int i = 0; i < (int)priority; i++)
            {
                if (currentPriorityZoomFactor[i] != 0f)
                {
                    noZoomInPriority = false;
                }
            }

            currentPriorityZoomFactor[(int)priority] = 0f;
            if (noZoomInPriority)
            {
                ChooseNewZoom();
            }
                
        }
    }

    /// <summary>
    /// Chooses the new zoom
    /// </summary>
    void ChooseNewZoom()
    {
        bool zoomFound = false;

        // The first nonzero slot wins; later slots are skipped by the zoomFound flag.
        for (int i = 0; i < 4; i++)
        {
            if (!zoomFound && currentPriorityZoomFactor[i] != 0f)
            {
                targetZoom = currentPriorityZoomFactor[i];
                timeZoom = currentPriorityZoomTime[i];
                zoomFound = true;
            }
        }

        // currentZoomFactor starts at 0, so the first fallback always tweens back to originalZoom
        // over 1.5 s.
        if (!zoomFound && originalZoom != currentZoomFactor)
        {
            targetZoom = originalZoom;
            timeZoom = 1.5f;
            zoomFound = true;
        }

        // Skips restarting a tween that already heads to the same target.
        if (zoomFound && currentZoomFactor != targetZoom)
        {
            DoZoom();
        }
    }

    /// <summary>
    /// Does the zoom.
    /// </summary>
    void DoZoom()
    {
        // Records the target, not the live value, so later comparisons see where the tween is
        // going.
        currentZoomFactor = targetZoom;

        // Killing the running tween first keeps two tweens from fighting over ZoomFactor.
        mainCameraZoomTween.Kill();
        mainCameraZoomTween = DOTween.To(() => mainCamera.ZoomFactor, x => mainCamera.ZoomFactor = x, targetZoom, timeZoom)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
        skyCameraZoomTween.Kill();
        skyCameraZoomTween = DOTween.To(() => skyCamera.ZoomFactor, x => skyCamera.ZoomFactor = x, targetZoom, timeZoom)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
    }

    /// <summary>
    /// Sets the focus on a new gameobject
    /// </summary>
    public void SetFocus(GameObject newFocus)
    {
        Debug.LogWarning("SetFocus: " + newFocus + " is deprecated, please use CameraApplyFocus Playmaker Custom Action instead. Priority set to puzzle.");
        SetFocus(newFocus, Structs.FocusPriority.Puzzle);
    }

    /// <summary>
    /// Sets the focus on a new gameobject
    /// </summary>
    public void SetFocus(GameObject newFocus, Structs.FocusPriority priority)
    {
        // While FocusBlocked is set, new focus targets are ignored, but RemoveFocus still clears
        // slots.
        if (!FocusBlocked)
        {
            currentFocusTarget[(int)priority] = newFocus;
            SelectFocus();
        }
    }

    /// <summary>
    /// Removes the focus on a new gameobject
    /// </summary>
    public void RemoveFocus(Structs.FocusPriority priority)
    {
        currentFocusTarget[(int)priority] = null;
        SelectFocus();
    }

    /// <summary>
    /// Selects the camera focus regarding priority
    /// </summary>
    public void SelectFocus()
    {
        GameObject selectedTarget = null;
        bool focusFound = false;
        //Gets the priority target available
        for (int i = 0; i < 4; i++)
        {
            // A destroyed GameObject compares equal to null in Unity, so its slot is passed over.
            if (!focusFound && currentFocusTarget[i] != null)
            {
                selectedTarget = currentFocusTarget[i];
                focusFound = true;
            }
        }

        //If camera got a new target, apply it
        if (selectedTarget!=null && selectedTarget != currentFocus)
        {
            ApplyNewFocus(selectedTarget);
        }

        //If no target is found, return to the player
        if (!focusFound && mainCameraFollow.CameraTarget!=gameManager.MainGameDirector.PlayerManager.PlayerFocus)
        {
            currentFocus = gameManager.MainGameDirector.PlayerManager.PlayerFocus;
            mainCameraFollow.CameraTarget = gameManager.MainGameDirector.PlayerManager.PlayerFocus;
        }
    }

    /// <summary>
    /// Aplies the ,now focused target.
    /// </summary>
    /// <param name="target">Target.</param>
    public void ApplyNewFocus(GameObject target)
    {
        currentFocus = target;
        mainCameraFollow.CameraTarget = target;
    }

    /// <summary>
    /// Returns the camera focus to the player
    /// </summary>
    public void ReturnPlayerFocus()
    {
        Debug.LogWarning("ReturnPlayerFocus is deprecated, you should use CameraApplyFocus/CameraRemoveFocus Playmaker Custom Actions instead");

         for (int i = 0; i < 4; i++)
         {
             currentFocusTarget[i] = null;
         }
         SelectFocus();

    }

    /// <summary>
    /// Each bound tweens independently and none is killed first, so a second call during a tween
    /// leaves two tweens writing the same bound.
    /// </summary>
    public void ChangeCameraBounds(float top, float bottom, float left, float right, float time)
    {
        DOTween.To(() => mainCameraFollow.TopBound, x => mainCameraFollow.TopBound = x, top, time)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
        DOTween.To(() => mainCameraFollow.BottomBound, x => mainCameraFollow.BottomBound = x, bottom, time)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
        DOTween.To(() => mainCameraFollow.LeftBound, x => mainCameraFollow.LeftBound = x, left, time)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
        DOTween.To(() => mainCameraFollow.RightBound, x => mainCameraFollow.RightBound = x, right, time)
            .SetEase(Ease.OutQuad).SetAutoKill(true);
    }

    public void ResetPosition()
    {
        mainCameraFollow.ResetPosition();
    }
}

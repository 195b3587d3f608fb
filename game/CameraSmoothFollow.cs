/// <summary>
/// Camera smooth follow.
/// </summary>
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves this rig toward CameraTarget in LateUpdate, after targets have moved for the frame, and
/// keeps the view inside the four world bounds.
/// </summary>
public class CameraSmoothFollow : MonoBehaviour {

	public GameObject                   CameraTarget;
	public float                        FollowTimePlayer = 0.2f;
    public float                        FollowTimeObjetive = 0.8f;
    public float                        FollowTimeObjetiveMin = 0.2f;
    /// <summary>
    /// SmoothDamp time used while catching up after ChangeDirection; small values make the catch-up
    /// near instant.
    /// </summary>
    public float                        ChangeDirectionFollowTime = 0.01f;
	public float                        ChangeDirectionCooldown = 2f;
	public bool                         CameraFollowX = true;
    public bool                         CameraFollowY = true;
       
    [Header("Bounds")]       	    	
    public float                        TopBound;
    public float                        BottomBound;
    public float                        LeftBound;
    public float                        RightBound;
		
	/// <summary>
	/// Carried across frames by SmoothDamp; shared by the player and target follow modes.
	/// </summary>
	Vector2                             velocity;
	Vector3                             newPosition;
	
	tk2dCamera                          tkCamera;
	Camera                              cameraCache;
    float                               vertExtent;
    float                               horzExtent;
	
	bool                                changeDirectionX = false;
	bool                                changeDirectionY = false;
	float                               cooldownX;
	float                               cooldownY;

    GameObject                          lastTarget;
    float                               followTime;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		velocity = Vector2.zero;
        tkCamera = GetComponentInChildren<tk2dCamera>();
        cameraCache = GetComponentInChildren<Camera>();
        if (CameraTarget==null){
            // Falls back to a scene object named "PlayerFocus" found by name.
            CameraTarget = GameObject.Find("PlayerFocus");
        }
        newPosition = transform.position;
	}

	/// <summary>
	/// Lates the update.
	/// </summary>
	void LateUpdate()
	{
		if (CameraTarget != null)
		{
            // Half-height of the view in world units. Example: orthographicSize 5 at zoom 2 gives
            // 2.5, and aspect 16:9 gives a half-width of about 4.44.
            vertExtent = tkCamera.CameraSettings.orthographicSize / tkCamera.ZoomFactor;
            horzExtent = vertExtent * cameraCache.aspect;

			//Seguimiento a player.-Seguimiento a un objetivo
			if (CameraTarget.name.Equals("PlayerFocus"))
            {
                FollowPlayer();
            }
            else
            {
                FollowTarget();
            }

			//Update smooth camera follow
			transform.position = newPosition;
        }

	}

	/// <summary>
	/// Follow the player.
	/// </summary>
	void FollowPlayer()
	{
        // A target swap cancels any pending direction-change pause.
        if(lastTarget != CameraTarget)
        {
            changeDirectionX = false;
            changeDirectionY = false;
        }
		if (CameraFollowX)
		{//Si hay que seguir al eje X
			//Frenazo o cosas... ese tipo de cosas de cambio de sentido desactivan el seguimiegno durante cierto tiempo
			if (changeDirectionX)
			{
				// The camera holds still until the cooldown runs out, then catches up fast until
				// within 0.2 units of the target.
				if (cooldownX <= 0)
				{
					newPosition.x = Mathf.SmoothDamp(transform.position.x, CameraTarget.transform.position.x, ref velocity.x, ChangeDirectionFollowTime); //Sigues al target

                    float rangeX = newPosition.x - CameraTarget.transform.position.x;
					if (Mathf.Abs(rangeX) <= .2f)
					{//Si el player está muy cerca de la posición de la cámara
						changeDirectionX = false; //Vuelve el seguimiento	
					}
				}
				else
				{
					cooldownX -= Time.deltaTime;
				}
			}
			else
			{//Seguimiento
				if (transform.position.x != CameraTarget.transform.position.x)
					newPosition.x = Mathf.SmoothDamp(transform.position.x, CameraTarget.transform.position.x, ref velocity.x, FollowTimePlayer); //Sigues al target
			}

			//Restriccion de movimiento en X
            newPosition.x = Mathf.Clamp(newPosition.x, LeftBound + horzExtent, RightBound - horzExtent);
        }
		if (CameraFollowY)
		{//Si hay que seguir al eje Y
			//Frenazo o cosas... ese tipo de cosas de cambio de sentido desactivan el seguimiegno durante cierto tiempo
			if (changeDirectionY)
			{
				if (cooldownY <= 0)
				{
					newPosition.y = Mathf.SmoothDamp(transform.position.y, CameraTarget.transform.position.y, ref velocity.y, ChangeDirectionFollowTime); //Sigues al target

                    float rangeY = newPosition.y - CameraTarget.transform.position.y;
					if (Mathf.Abs(rangeY) <= .2f)
					{//Si el player está muy cerca de la posición de la cámara
						changeDirectionY = false; //Vuelve el seguimiento	
					}
				}
				else
				{
					cooldownY -= Time.deltaTime;
				}
			}
			else
			{//Seguimiento
				if (transform.position.y != CameraTarget.transform.position.y)
					newPosition.y = Mathf.SmoothDamp(transform.position.y, CameraTarget.transform.position.y, ref velocity.y, FollowTimePlayer); //Sigues al target
			}

			//Restriccion de movimiento en Y
            newPosition.y = Mathf.Clamp(newPosition.y, BottomBound + vertExtent, TopBound - vertExtent);
        }

        lastTarget = CameraTarget;
	}

	/// <summary>
	/// Follow the other target.
	/// </summary>
	void FollowTarget()
	{
        if (lastTarget != CameraTarget)
        {
            // Each new target starts at a 1 s damp time that eases down to FollowTimeObjetiveMin
            // over FollowTimeObjetive seconds: slow at first, then tighter.
            followTime = 1f;
            DOTween.To(() => followTime, x => followTime = x, FollowTimeObjetiveMin, FollowTimeObjetive)
                .SetEase(Ease.OutQuad).SetAutoKill(true);
        }

		newPosition.x = Mathf.SmoothDamp(transform.position.x, CameraTarget.transform.position.x, ref velocity.x, followTime);
		newPosition.y = Mathf.SmoothDamp(transform.position.y, CameraTarget.transform.position.y, ref velocity.y, followTime);

        newPosition.x = Mathf.Clamp(newPosition.x, LeftBound + horzExtent, RightBound - horzExtent);
        newPosition.y = Mathf.Clamp(newPosition.y, BottomBound + vertExtent, TopBound - vertExtent);

        lastTarget = CameraTarget;

	}
       
	/// <summary>
	/// Resets the camera position onto the target
	/// </summary>
    public void ResetPosition()
	{
        // Snaps with no smoothing or bound clamp; throws if CameraTarget is null.
        if (CameraFollowX)
        {
            newPosition.x = CameraTarget.transform.position.x;
        }
		if (CameraFollowY)
		{
            newPosition.y = CameraTarget.transform.position.y;
		}

		transform.position = newPosition;
	}

	/// <summary>
	/// Sets the ChangeDirection to true, so the camera does not follow 
	/// </summary>
	public void ChangeDirection()
	{
		// Only the X axis pauses; the Y pause state is never set here.
		if (!changeDirectionX)
		{
			changeDirectionX = true;
			cooldownX = ChangeDirectionCooldown;
		}
	}

	/// <summary>
	/// Gizmos to represent the camera's bounds
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		// The lines start at world x=0 or y=-50 with fixed lengths, so bounds outside those spans
		// are drawn only in part.
		Gizmos.DrawRay(new Vector3(0, TopBound, 0), transform.right * 400);
		Gizmos.DrawRay(new Vector3(0, BottomBound, 0), transform.right * 400);
		Gizmos.DrawRay(new Vector3(LeftBound, -50, 0), transform.up * 200);
		Gizmos.DrawRay(new Vector3(RightBound, -50, 0), transform.up * 200);
	}
}

/*
 * Keeps a tk2d shadow sprite on the ground under its parent. Each LateUpdate casts a ray along
 * this object's down direction onto Layers and places the shadow at the hit point, then sets its
 * alpha and uniform scale from the squared height of the parent above it. For the player the ray
 * starts 0.05 units to one side, chosen by the Spine skeleton's FlipX, which is read through
 * GameManager.
 */
using UnityEngine;

public class ShadowCaster : MonoBehaviour {

	public bool IsPlayer;
	public LayerMask Layers;
	
	private GameManager gameManager;
	
	private Transform myTransform;
	private Transform rootTransform;

	private tk2dSprite shadowSprite;
	private Color shadowColor;
	private Vector3 shadowScale;


	private void Awake () {
		gameManager = GameManager.Instance;

		myTransform = transform;
		rootTransform = transform.parent.transform;
		
		shadowSprite = gameObject.GetComponent<tk2dSprite>();
		
		shadowColor = shadowSprite.color;
		shadowScale = shadowSprite.scale;
	}
	
	private void LateUpdate () {
		Vector3 position = rootTransform.position;

		if(IsPlayer) {
			if(gameManager.MainGameDirector.PlayerManager.Skeleton.skeleton.FlipX)
				position.x += 0.05f;
			else
				position.x -= 0.05f;
		}

		RaycastHit2D raycastHit = Physics2D.Raycast(position, -transform.up, Mathf.Infinity, Layers);
		if(raycastHit.collider != null) 
			myTransform.position = raycastHit.point;
		
		// Example: a squared distance of 0.3 gives alpha about 3.3 and a scale of 0.7 on both
		// axes; from 0.4 upward the scale stays at 0.6.
		float distance = (rootTransform.position - myTransform.position).sqrMagnitude;
		
		shadowColor.a = 1.0f/distance;
		shadowSprite.color = shadowColor;
		
		shadowScale.x = 1.0f - Mathf.Clamp(distance, 0.0f, 0.4f);
		shadowScale.y = shadowScale.x;
		shadowSprite.scale = shadowScale;
	}
}

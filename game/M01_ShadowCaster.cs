/*
 * Keeps a tk2d shadow sprite on the ground under its parent. Each LateUpdate casts a ray from the
 * parent along this object's down direction onto Layers, moves the shadow just below the hit
 * point, and then sets alpha and scale from the squared height of the parent above it.
 */
using UnityEngine;

public class M01_ShadowCaster : MonoBehaviour {

	public LayerMask Layers;
	
	private Transform myTransform;
	private Transform rootTransform;
	
	private tk2dSprite shadowSprite;
	private Color shadowColor;
	private Vector3 shadowScale;
	
	private void Awake () {
		myTransform = transform;
		rootTransform = transform.parent.transform;
		
		shadowSprite = gameObject.GetComponent<tk2dSprite>();
		
		shadowColor = shadowSprite.color;
		shadowScale = shadowSprite.scale;
	}
	
	private void LateUpdate () {
		RaycastHit2D raycastHit = Physics2D.Raycast(rootTransform.position, -transform.up, Mathf.Infinity, Layers);
		if(raycastHit.collider != null) {
			myTransform.position = raycastHit.point;
			myTransform.position = new Vector3(myTransform.position.x, myTransform.position.y - 0.1f, myTransform.position.z);
		}
		
		// Squared distance: a gap of 0.5 gives 0.25, so alpha 4, x scale 1.8 - 0.25 = 1.55 and y
		// scale 1.95.
		float distance = (rootTransform.position - myTransform.position).sqrMagnitude;
		
		shadowColor.a = 1.0f/distance;
		shadowSprite.color = shadowColor;
		
		shadowScale.x = 1.8f - Mathf.Clamp(distance, 0.0f, 0.4f);
		shadowScale.y = shadowScale.x + 0.4f;
		shadowSprite.scale = shadowScale;
	}
}

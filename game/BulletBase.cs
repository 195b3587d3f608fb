/*
 * Base behaviour for a bullet whose speed and type are kept in the PlayMaker FSM named "Main".
 * Awake caches the physics, renderer and trail components, binds the FSM variables, matches the
 * trail's sorting to the renderer's and records the starting Speed. OnEnable runs on each
 * activation, turning off gravity and locking rotation. ReboundEnemy compares the current Speed
 * with the recorded one to choose between deflecting the bullet and sending the FSM a Destroy
 * event.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class BulletBase : MonoBehaviour {
	
	protected GameManager gameManager;
	
	protected Rigidbody2D mRigidbody;
	protected Renderer mRenderer;
	protected TrailRenderer mTrail;
	
	protected float originalSpeed;
	
	protected PlayMakerFSM mainFSM;
	protected FsmGameObject parent;
	protected FsmString type;
	protected FsmFloat speed;

	protected bool acceleration = true;

	protected virtual void Awake () 
	{
		gameManager = GameManager.Instance;
		
		mRigidbody = GetComponent<Rigidbody2D>();
		mRenderer = GetComponent<Renderer>();
		mTrail = GetComponent<TrailRenderer>();
		
		SetPlaymaker();
		SetTrailLayer();
		
		// SetPlaymaker has to run first, because speed is only bound there.
		originalSpeed = speed.Value;
	}
	
	protected virtual void SetTrailLayer () 
	{
		if(mTrail != null) 
		{
			mTrail.sortingLayerName = mRenderer.sortingLayerName;
			mTrail.sortingOrder = mRenderer.sortingOrder;
		}
	}
	
	protected virtual void SetPlaymaker () 
	{
		mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");

		type = mainFSM.FsmVariables.FindFsmString("Type");
		speed = mainFSM.FsmVariables.FindFsmFloat("Speed");
	}
	
	protected virtual void OnEnable () 
	{
		acceleration = false;
		
		if(mRigidbody != null) 
		{
			mRigidbody.gravityScale = 0;
			mRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
		}
	}

	public virtual void AddForce (float bulletSpeed) 
	{
		mRigidbody.AddForce(new Vector2(transform.right.x, transform.right.y) * bulletSpeed);
	}
	
	public void ReboundEnemy () 
	{
		// Only a bullet still at its starting Speed is deflected; once the FSM has changed Speed,
		// the hit destroys it instead.
		if(speed.Value == originalSpeed)
		{
			Vector2 invert = mRigidbody.velocity.normalized;
			
			// A near-zero velocity gives no usable direction, so the facing direction is used,
			// plus a random integer vertical offset from -3 to 2.
			if(invert.magnitude < 0.1f) {
				// Use the previous direction + some random up/down
				invert = new Vector2(transform.right.x, transform.right.y);
				invert += new Vector2(0.0f, Random.Range(-3, 3));
			}
			invert = Vector2.ClampMagnitude(invert, 1.0f);
			
			// The direction is clamped to length at most 1 and then scaled, so the new speed is at
			// most 100; for example (1, 2) clamps to about (0.45, 0.89) and becomes about (45,
			// 89).
			invert *= 100.0f;
			mRigidbody.velocity = invert;

			var direction = mRigidbody.velocity;
			// Turns the bullet to face its new velocity, so that transform.right points along its
			// travel.
			var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		}
		else {
			mainFSM.SendEvent("Destroy");
		}
	}
	
	#region Getter and Setter

	public string Type {
		get {
			return type.Value;
		}
		set {
			type.Value = value;
		}
	}

	#endregion
}

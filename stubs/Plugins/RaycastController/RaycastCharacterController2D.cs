// Stand-in for the raycast platform controller's RaycastCharacterController2D: walks, runs, jumps, dashes and falls to the ground found by
// raycast, following moving platforms, and reports every change of State.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MovementDetails
{
	public float walkSpeed = 3f;
	public float runSpeed = 6f;
}

public class RaycastCharacterController2D : MonoBehaviour
{
	// |x| from this up runs, below it walks: the line the game's own input uses (PlayerInput.MovementFix).
	internal const float RunThreshold = 0.9f;
	// The ground ray starts this far above the feet (steps this high are climbed); standing, the ground may drop this far and still be stood on.
	const float StepHeight = 0.25f, StickDistance = 0.1f;

	public MovementDetails movement = new MovementDetails();
	public float jumpVelocity = 12f;
	public float gravity = 30f;
	public bool canDoubleJump = true;
	public float dashSpeed = 15f;
	public float dashTime = 0.25f;
	public LayerMask groundLayers = ~0;
	public bool controllerActive = true;

	public event Action<CharacterState, CharacterState> CharacterAnimationEvent;

	CharacterState state = CharacterState.IDLE;
	bool grounded, doubleJumped, doubleJumping;
	float velocityY, dashTimer, dashSign;
	Transform platformParent, parentBefore;

	public CharacterState State
	{
		get { return state; }
		set
		{
			if (state == value)
				return;
			CharacterState previous = state;
			state = value;
			if (CharacterAnimationEvent != null)
				CharacterAnimationEvent(value, previous);
		}
	}

	void Update()
	{
		RaycastCharacterInput input = GetComponent<RaycastCharacterInput>();
		if (!controllerActive || input == null)
			return;
		float dt = Time.deltaTime;
		Vector3 start = transform.position, p = start;
		bool jump = input.jumpButtonDown, freeJump = input.freeJump, dash = input.dashButtonDown;
		input.jumpButtonDown = input.freeJump = input.dashButtonDown = false;

		if (dash && dashTimer <= 0f)
		{
			dashTimer = dashTime;
			dashSign = input.dashDirection == "Left" ? -1f : input.dashDirection == "Right" ? 1f : input.x < 0f ? -1f : 1f;
		}
		if (freeJump || jump && grounded)
		{
			velocityY = jumpVelocity;
			grounded = doubleJumping = false;
			dashTimer = 0f;
		}
		else if (jump && canDoubleJump && !doubleJumped)
		{
			velocityY = jumpVelocity;
			doubleJumped = doubleJumping = true;
			dashTimer = 0f;
		}

		bool dashing = dashTimer > 0f;
		if (dashing)
		{
			dashTimer -= dt;
			p.x += dashSign * dashSpeed * dt;
			if (!grounded)
				velocityY = 0f;
		}
		else if (input.x != 0f)
			p.x += Mathf.Sign(input.x) * (Mathf.Abs(input.x) >= RunThreshold ? movement.runSpeed : movement.walkSpeed) * dt;
		if (!grounded && !dashing)
		{
			velocityY -= gravity * dt;
			p.y += velocityY * dt;
		}

		// The ray starts above where the feet were, so a fast fall does not pass through the ground.
		Collider2D ground;
		float groundY = FindGround(new Vector2(p.x, Mathf.Max(start.y, p.y) + StepHeight), out ground);
		if (grounded)
		{
			if (p.y - groundY <= StickDistance)
				p.y = groundY;
			else
				grounded = false;
		}
		else if (velocityY <= 0f && p.y <= groundY)
		{
			p.y = groundY;
			velocityY = 0f;
			grounded = true;
			doubleJumped = doubleJumping = false;
		}
		transform.position = p;
		Stand(grounded ? ground : null);

		if (dashing)
			State = CharacterState.DASHING;
		else if (!grounded)
			State = velocityY > 0f ? (doubleJumping ? CharacterState.DOUBLE_JUMPING : CharacterState.JUMPING) : CharacterState.FALLING;
		else if (input.x == 0f)
			State = CharacterState.IDLE;
		else
			State = Mathf.Abs(input.x) >= RunThreshold ? CharacterState.RUNNING : CharacterState.WALKING;
	}

	// The top of the nearest collider below origin, skipping triggers, this character's own colliders and any collider origin is inside;
	// -infinity when there is none.
	float FindGround(Vector2 origin, out Collider2D ground)
	{
		ground = null;
		var skipped = new List<Collider2D>();
		try
		{
			while (true)
			{
				RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0f, -1f), 1000f, groundLayers);
				if (!hit)
					return float.NegativeInfinity;
				if (hit.collider.isTrigger || hit.distance <= 0f || IsOwn(hit.collider.transform))
				{
					// Hidden from Physics2D for this query only: no messages are sent.
					skipped.Add(hit.collider);
					hit.collider.enabledSelf = false;
					continue;
				}
				ground = hit.collider;
				return hit.point.y;
			}
		}
		finally
		{
			foreach (Collider2D c in skipped)
				c.enabledSelf = true;
		}
	}

	bool IsOwn(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t == transform)
				return true;
		return false;
	}

	// Standing on a Platform2D (on the collider's object or a parent) parents the character to what it names; leaving it restores the parent.
	void Stand(Collider2D ground)
	{
		Transform target = null;
		if (ground != null)
		{
			Platform2D platform = null;
			for (Transform t = ground.transform; t != null && platform == null; t = t.parent)
				platform = t.GetComponent<Platform2D>();
			if (platform != null)
				target = platform.ParentOnStand(this);
		}
		if (target == platformParent)
			return;
		if (platformParent != null && transform.parent == platformParent)
			transform.parent = parentBefore;
		platformParent = target;
		if (target != null)
		{
			parentBefore = transform.parent;
			transform.parent = target;
		}
	}
}

// Stand-in for the raycast platform controller's RaycastCharacterInput: the input a RaycastCharacterController2D reads each frame; subclasses fill it.
using UnityEngine;

// No message methods here: the subclasses declare their own Awake, Start and Update.
public class RaycastCharacterInput : MonoBehaviour
{
	// -1..1: the sign is the direction, the size picks walking or running.
	public float x;
	// Set for one jump (or dash); the controller clears them when it reads them.
	public bool jumpButtonDown;
	public bool dashButtonDown;
	public string dashDirection = "";
	// A jump the controller makes at once, on the ground or not (an animation's jump).
	public bool freeJump;
}

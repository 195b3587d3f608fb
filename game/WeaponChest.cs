/*
 * When polled during Play state, and the active device's Action2 was pressed this frame, sends
 * ActionButtonPressed to this object's "Collision Detector" FSM.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using InControl;

public class WeaponChest : MonoBehaviour 
{
	private PlayMakerFSM colliderFSM;

	public void CheckActionButton () 
	{       
		if(InputManager.ActiveDevice.Action2.WasPressed && GameManager.Instance.GameState == Structs.GameState.Play) 
		{
			colliderFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Collision Detector");
			colliderFSM.SendEvent("ActionButtonPressed");
		}
	}
}

/*
 * Forwards every Spine animation event from the SkeletonAnimation on this object or a child to a
 * PlayMaker FSM, using the event's name as the FSM event. The FSM is found by the name
 * PlaymakerToSend on GameObjectToSend, which defaults to this object.
 */
using UnityEngine;
using Spine;
using HutongGames.PlayMaker;

public class SpineEventListener : MonoBehaviour {

	public GameObject GameObjectToSend;
	public string PlaymakerToSend = "Main";
	
	private SkeletonAnimation skeleton;
	private PlayMakerFSM targetFSM;

	// Use this for initialization
	void Start () {
		if(GameObjectToSend == null)
			GameObjectToSend = gameObject;

		SetComponents();
		SetPlaymaker();

		// Subscribed last, after targetFSM has been found, because Event sends through it.
		skeleton.state.Event += Event;
	}

	void SetComponents () {
		skeleton = GetComponentInChildren<SkeletonAnimation>();
	}

	void SetPlaymaker () {
		targetFSM = PlayMakerFSM.FindFsmOnGameObject(GameObjectToSend, PlaymakerToSend);
	}
	
	public void Event (Spine.AnimationState state, int trackIndex, Spine.Event e) {
		targetFSM.SendEvent(e.Data.Name);
	}
}

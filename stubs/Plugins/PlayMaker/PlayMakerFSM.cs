// Stand-in for PlayMaker's PlayMakerFSM: the component that owns and runs one named FSM; hosts build its states and transitions in code.
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[SerializeField]
	Fsm fsm;

	public PlayMakerFSM()
	{
		fsm = new Fsm { owner = this };
	}

	public string FsmName { get { return fsm.name; } set { fsm.name = value; } }

	public Fsm Fsm { get { return fsm; } }

	public FsmVariables FsmVariables { get { return fsm.variables; } }

	public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
	{
		return go.components.OfType<PlayMakerFSM>().FirstOrDefault(f => Object.Alive(f) && f.FsmName == fsmName);
	}

	public void SendEvent(string eventName)
	{
		fsm.Event(eventName);
	}

	/// <summary>Host API: adds a state (the first added is the start state); each action gets Reset() here, then its parameters.</summary>
	public void AddState(string name, params FsmStateAction[] actions)
	{
		fsm.AddState(name, actions);
	}

	/// <summary>Host API: the event moves fromState (null: any state, a global transition) to toState.</summary>
	public void AddTransition(string fromState, string eventName, string toState)
	{
		fsm.AddTransition(fromState, eventName, toState);
	}

	void Awake()
	{
		fsm.Adopt(this);
	}

	void OnEnable()
	{
		if (fsm.started)
			fsm.Restart();
	}

	void Start()
	{
		fsm.Start();
	}

	void Update()
	{
		fsm.Update();
	}
}

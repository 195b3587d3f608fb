// Stand-in for PlayMaker's Fsm and FsmStateAction: named states of actions, event transitions (per state or global) and the machine that runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		internal Fsm fsm;
		internal FsmState state;
		internal bool finished, entered;

		public Fsm Fsm { get { return fsm; } }

		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }

		/// <summary>The action is done: it gets no more OnUpdate, and when all of its state's actions are done the FSM gets "FINISHED".</summary>
		public void Finish()
		{
			finished = true;
			if (fsm != null)
				fsm.Finished(state);
		}

		public void LogWarning(string text)
		{
			Debug.LogWarning(text);
		}
	}

	[Serializable]
	internal class FsmState
	{
		internal string name;
		internal List<FsmStateAction> actions;
	}

	[Serializable]
	internal class FsmTransition
	{
		internal string from, eventName, to;
	}

	[Serializable]
	public class Fsm
	{
		internal string name = "FSM";
		internal PlayMakerFSM owner;
		internal FsmVariables variables = new FsmVariables();
		internal List<FsmState> states = new List<FsmState>();
		internal List<FsmTransition> transitions = new List<FsmTransition>();
		internal FsmState active, entering;
		internal bool started;
		// entries counts state entries, so a loop over a state's actions can tell that an action moved the FSM on.
		int entries, depth;

		public string ActiveStateName { get { return active == null ? "" : active.name; } }

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			var named = ownerDefault == null || ownerDefault.GameObject == null ? null : ownerDefault.GameObject.Value;
			return named != null ? named : owner.gameObject;
		}

		/// <summary>
		/// Takes the active state's transition for the event, else a global one; with neither the FSM stays where it is.
		/// An FSM sent an event before its Start enters its start state first.
		/// </summary>
		public void Event(string eventName)
		{
			if (!started)
				Start();
			var transition = (active == null ? null : transitions.Find(t => t.from == active.name && t.eventName == eventName))
				?? transitions.Find(t => t.from == null && t.eventName == eventName);
			if (transition == null)
				return;
			var target = states.Find(s => s.name == transition.to);
			if (target == null || depth > 1000)
			{
				Debug.LogError(name + ": " + (target == null ? "no state " + transition.to : "endless loop at " + eventName));
				return;
			}
			depth++;
			try
			{
				Exit();
				Enter(target);
			}
			finally
			{
				depth--;
			}
		}

		internal void AddState(string stateName, FsmStateAction[] actions)
		{
			var state = new FsmState { name = stateName, actions = new List<FsmStateAction>(actions) };
			states.Add(state);
			foreach (var action in actions)
			{
				action.fsm = this;
				action.state = state;
				action.Reset();
				FillDefaults(action);
			}
		}

		internal void AddTransition(string fromState, string eventName, string toState)
		{
			transitions.RemoveAll(t => t.from == fromState && t.eventName == eventName);
			transitions.Add(new FsmTransition { from = fromState, eventName = eventName, to = toState });
		}

		internal void Start()
		{
			if (started)
				return;
			started = true;
			if (states.Count > 0)
				Enter(states[0]);
		}

		/// <summary>PlayMaker's "Reset On Disable": an FSM enabled again starts over from its start state.</summary>
		internal void Restart()
		{
			Exit();
			active = null;
			if (states.Count > 0)
				Enter(states[0]);
		}

		internal void Update()
		{
			var state = active;
			int entry = entries;
			if (state == null)
				return;
			foreach (var action in state.actions.ToArray())
			{
				if (entries != entry)
					return;
				if (!action.finished)
					action.OnUpdate();
			}
		}

		internal void Finished(FsmState state)
		{
			if (state == active && state != entering)
				CheckFinished(state);
		}

		void CheckFinished(FsmState state)
		{
			if (state.actions.All(a => a.finished))
				Event("FINISHED");
		}

		void Exit()
		{
			if (active != null)
				foreach (var action in active.actions.ToArray())
					if (action.entered)
					{
						action.entered = false;
						action.OnExit();
					}
		}

		void Enter(FsmState state)
		{
			int entry = ++entries;
			active = state;
			foreach (var action in state.actions)
				action.finished = false;
			entering = state;
			foreach (var action in state.actions.ToArray())
			{
				action.entered = true;
				action.OnEnter();
				if (entries != entry)
					return;
			}
			entering = null;
			CheckFinished(state);
		}

		/// <summary>PlayMaker's serializer never leaves a parameter null: unset variables get their default value, the owner as target.</summary>
		static void FillDefaults(FsmStateAction action)
		{
			foreach (var field in action.GetType().GetFields().Where(f => !f.IsInitOnly && !f.IsStatic))
			{
				var type = field.FieldType;
				if (type.IsArray && Fillable(type.GetElementType()))
				{
					var array = (Array)field.GetValue(action) ?? Array.CreateInstance(type.GetElementType(), 0);
					for (int i = 0; i < array.Length; i++)
						if (array.GetValue(i) == null)
							array.SetValue(Activator.CreateInstance(type.GetElementType()), i);
					field.SetValue(action, array);
				}
				else if (Fillable(type) && field.GetValue(action) == null)
					field.SetValue(action, Activator.CreateInstance(type));
			}
		}

		static bool Fillable(Type type)
		{
			return !type.IsAbstract && (typeof(NamedVariable).IsAssignableFrom(type) || type == typeof(FsmOwnerDefault));
		}

		/// <summary>
		/// Instantiate copies an FSM's states but not its actions (no [Serializable] on them), so a clone
		/// still holds the original's: give it its own, from their public fields as PlayMaker serializes them.
		/// </summary>
		internal void Adopt(PlayMakerFSM self)
		{
			owner = self;
			active = entering = null;
			started = false;
			var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			foreach (var state in states)
				for (int i = 0; i < state.actions.Count; i++)
				{
					var original = state.actions[i];
					if (original.fsm == this || original.fsm == null)
						continue;
					var copy = (FsmStateAction)Activator.CreateInstance(original.GetType(), true);
					copy.fsm = this;
					copy.state = state;
					foreach (var field in original.GetType().GetFields().Where(f => !f.IsInitOnly && !f.IsStatic))
						field.SetValue(copy, Twin(field.GetValue(original), original.fsm, copies));
					state.actions[i] = copy;
				}
		}

		/// <summary>A copied parameter: the original FSM's variables become this one's, globals stay, the rest is copied.</summary>
		object Twin(object value, Fsm from, Dictionary<object, object> copies)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			object twin;
			if (copies.TryGetValue(value, out twin))
				return twin;
			var array = value as Array;
			var variable = value as NamedVariable;
			var ownerDefault = value as FsmOwnerDefault;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(Twin(array.GetValue(i), from, copies), i);
				twin = copy;
			}
			else if (variable != null)
			{
				int index = from.variables.list.IndexOf(variable);
				if (index >= 0)
					twin = variables.list[index];
				else if (FsmVariables.GlobalVariables.list.Contains(variable))
					twin = variable;
				else
				{
					var copy = variable.Copy();
					var gameObject = copy as FsmGameObject;
					if (gameObject != null)
						gameObject.Value = (GameObject)Twin(gameObject.Value, from.owner);
					twin = copy;
				}
			}
			else if (ownerDefault != null)
				twin = new FsmOwnerDefault { GameObject = (FsmGameObject)Twin(ownerDefault.GameObject, from, copies) };
			else if (value is Object)
				twin = Twin((Object)value, from.owner);
			else
				twin = value;
			copies[value] = twin;
			return twin;
		}

		/// <summary>The object at the same place in this FSM's hierarchy as the given one in the original's; objects outside it are kept.</summary>
		Object Twin(Object value, PlayMakerFSM from)
		{
			var go = value as GameObject ?? (value is Component ? ((Component)value).gameObject : null);
			if (go == null)
				return value;
			Transform a = from.transform, b = owner.transform;
			while (a.parent != null && b.parent != null)
			{
				a = a.parent;
				b = b.parent;
			}
			var path = new Stack<int>();
			for (var t = go.transform; t != a; t = t.parent)
			{
				if (t.parent == null)
					return value;
				path.Push(t.parent.children.IndexOf(t));
			}
			while (path.Count > 0)
				b = b.children[path.Pop()];
			return value is GameObject ? b.gameObject : (Object)b.gameObject.components[go.components.IndexOf((Component)value)];
		}
	}
}

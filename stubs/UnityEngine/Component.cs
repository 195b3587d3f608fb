// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the parts of a GameObject, their enabled state, Invoke and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject
		{
			get { return owner; }
			internal set { owner = value; }
		}

		internal override string Name { get { return owner.name; } set { owner.name = value; } }

		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		internal override void DestroyNow()
		{
			// Here a Transform is silently kept, whereas Unity refuses to destroy it and logs an
			// error.
			if (this is Transform)
				return;
			var behaviour = this as Behaviour;
			if (behaviour != null)
				behaviour.enabled = false;
			destroyed = true;
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledSelf = true;
		internal bool awoken, live, started;

		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value)
					return;
				enabledSelf = value;
				if (gameObject != null)
					Engine.Refresh(gameObject, this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Engine.Schedule(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.Schedule(this, methodName, time, repeatRate);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}
	}

	/// <summary>A running coroutine, as StartCoroutine returns it; yielding it waits for its end.</summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal float resumeAt;
		internal int startedFrame;
		internal Coroutine waitingFor;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}

// Stand-in for Unity's GameObject: active state, tag, layer, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keptOnLoad;
		internal bool prefab;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && active && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault(c => Alive(c as Object));
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			if (!go.activeInHierarchy && !go.IsPrefab)
				return;
			found.AddRange(go.components.OfType<T>().Where(c => Alive(c as Object)));
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, found);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (needed != null && !components.Any(c => needed.IsInstanceOfType(c) && Alive(c)))
						AddComponent(needed);
			var component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			Engine.Refresh(this, component);
			return component;
		}

		/// <summary>Calls the named method on every behaviour of this object.</summary>
		public void SendMessage(string methodName, SendMessageOptions options)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
				received |= Alive(behaviour) && Engine.Call(behaviour, methodName);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			// A name containing '/' is compared as a whole name here, unlike Unity, which reads it
			// as a path through the hierarchy.
			return Engine.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		internal override void DestroyNow()
		{
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.DestroyNow();
			active = false;
			Engine.Refresh(this);
			// No OnDestroy message is sent to the behaviours, unlike Unity, which calls OnDestroy
			// on each behaviour that was awake when its object is destroyed.
			foreach (var component in components)
				component.destroyed = true;
			transform.SetParent(null, false);
			destroyed = true;
			Engine.objects.Remove(this);
		}
	}
}

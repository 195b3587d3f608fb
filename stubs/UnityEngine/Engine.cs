// Stand-in for the Unity player loop. Engine is the stand-in's host API, which Unity has no
// counterpart for: a host (the example, the tests) runs frames, makes prefabs, names layers and
// sets where assets and saves are kept. Everything else a host does goes through Unity's members.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly string[] LayerNames = new string[32];
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static bool inFrame, loading;
		internal static string pendingScene;
		internal static int frameCount;

		/// <summary>Raised by Reset, so the package stand-ins can drop their own static state.</summary>
		internal static event Action Resetting;

		/// <summary>Raised at the end of each frame, when the frame's "pressed this frame" states end.</summary>
		internal static event Action FrameEnded;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at, repeat;
		}

		static Engine()
		{
			Reset();
		}

		/// <summary>Where Resources.Load looks for Resources folders.</summary>
		public static string AssetsPath { get; set; }

		/// <summary>What Application.persistentDataPath answers.</summary>
		public static string DataPath { get; set; }

		/// <summary>Every line that Debug wrote, warnings and errors included.</summary>
		public static readonly List<string> Log = new List<string>();

		/// <summary>Destroys everything and starts the clock, the scenes and the input afresh.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (go.transform.parent == null)
					go.DestroyNow();
			objects.Clear();
			coroutines.Clear();
			invocations.Clear();
			doomed.Clear();
			Log.Clear();
			string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
			for (int i = 0; i < LayerNames.Length; i++)
				LayerNames[i] = i < builtIn.Length ? builtIn[i] : null;
			Time.Reset();
			Input.Reset();
			SceneManager.active = new Scene("");
			pendingScene = null;
			inFrame = loading = false;
			AssetsPath = System.IO.Directory.GetCurrentDirectory();
			DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-stand-in");
			Resetting?.Invoke();
		}

		/// <summary>Gives a layer a name, as a project's tag and layer settings do.</summary>
		public static void NameLayer(int layer, string name)
		{
			LayerNames[layer] = name;
		}

		/// <summary>A prefab: an object (and the children put under it) that gets no messages; Instantiate clones it into the scene.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		/// <summary>Runs one frame of deltaTime seconds, then applies the frame's Destroy calls and scene load.</summary>
		public static void Frame(float deltaTime)
		{
			inFrame = true;
			frameCount++;
			Time.Advance(deltaTime);
			RunStarts();
			// FixedUpdate and the physics step run exactly once per Frame, using that frame's
			// deltaTime, unlike Unity, which runs them zero or more times per frame on its own
			// fixed timestep.
			Broadcast("FixedUpdate");
			Physics2D.Step();
			RunStarts();
			Broadcast("Update");
			RunInvocations();
			RunCoroutines();
			Broadcast("LateUpdate");
			foreach (var entry in doomed.Where(d => d.Value <= Time.time).ToList())
			{
				doomed.Remove(entry);
				Object.DestroyImmediate(entry.Key);
			}
			inFrame = false;
			Input.EndFrame();
			FrameEnded?.Invoke();
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				SceneManager.LoadScene(scene);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		static void RunStarts()
		{
			foreach (var behaviour in Behaviours())
				if (behaviour.live && !behaviour.started && !behaviour.destroyed)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
		}

		static void Broadcast(string message)
		{
			foreach (var behaviour in Behaviours())
				if (behaviour.live && behaviour.started && !behaviour.destroyed)
					Call(behaviour, message);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable where an object's or a behaviour's active state changed;
		/// while a scene loads they wait until the whole scene is built, as in Unity.</summary>
		internal static void Refresh(GameObject go, Component only = null)
		{
			if (loading)
				return;
			if (only != null)
			{
				Refresh(only as Behaviour);
				return;
			}
			foreach (var component in go.components.ToArray())
				Refresh(component as Behaviour);
			foreach (var child in go.transform.children.ToArray())
				Refresh(child.gameObject);
		}

		static void Refresh(Behaviour behaviour)
		{
			if (behaviour == null || behaviour.destroyed)
				return;
			var go = behaviour.gameObject;
			if (go.activeInHierarchy && !behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
			bool live = go.activeInHierarchy && behaviour.enabled && !behaviour.destroyed;
			if (live && !behaviour.live)
			{
				behaviour.live = true;
				Call(behaviour, "OnEnable");
			}
			else if (!live && behaviour.live)
			{
				behaviour.live = false;
				Call(behaviour, "OnDisable");
				if (!go.activeInHierarchy)
					StopCoroutines(behaviour);
			}
		}

		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo found;
			if (!methods.TryGetValue(key, out found))
			{
				for (var t = type; t != null && found == null; t = t.BaseType)
					found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls a message method by name, as Unity does: a missing one is skipped, an exception is logged.</summary>
		internal static bool Call(Component target, string name, params object[] args)
		{
			var method = Find(target.GetType(), name, args.Length);
			if (method == null)
				return false;
			try
			{
				var routine = method.Invoke(target, args) as IEnumerator;
				if (routine != null && target is MonoBehaviour)
					StartCoroutine((MonoBehaviour)target, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		internal static void Schedule(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + time, repeat = repeat });
		}

		static void RunInvocations()
		{
			foreach (var invocation in invocations.ToArray())
			{
				if (!Object.Alive(invocation.owner))
					invocations.Remove(invocation);
				else if (invocation.at <= Time.time)
				{
					if (invocation.repeat < 0)
						invocations.Remove(invocation);
					else
						invocation.at += invocation.repeat;
					Call(invocation.owner, invocation.method);
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = owner };
			coroutine.stack.Push(routine);
			Step(coroutine);
			if (!coroutine.done)
				coroutines.Add(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (var coroutine in coroutines.Where(c => c.owner == (object)owner))
				coroutine.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		static void Step(Coroutine coroutine)
		{
			coroutine.resumeAt = float.NegativeInfinity;
			coroutine.startedFrame = frameCount;
			while (coroutine.stack.Count > 0)
			{
				var top = coroutine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
				{
					coroutine.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator)
				{
					coroutine.stack.Push((IEnumerator)yielded);
					continue;
				}
				if (yielded is WaitForSeconds)
					coroutine.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
				coroutine.waitingFor = yielded as Coroutine;
				return;
			}
			coroutine.done = true;
		}

		static void RunCoroutines()
		{
			foreach (var coroutine in coroutines.ToArray())
			{
				if (coroutine.done || !Object.Alive(coroutine.owner))
					coroutine.done = true;
				else if (coroutine.startedFrame < frameCount && Time.time >= coroutine.resumeAt
					&& (coroutine.waitingFor == null || coroutine.waitingFor.done))
					Step(coroutine);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void DestroyLater(Object obj, float t)
		{
			if (Object.Alive(obj))
				doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		/// <summary>Unity's Instantiate: clones the whole hierarchy with its components' serialized fields, then wakes the clone.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(source, null, map);
			foreach (var pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			copy.prefab = false;
			Refresh(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			copy.prefab = parent == null;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
				copy.transform.SetParent(parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var component in source.components.Where(c => !(c is Transform)))
			{
				var clone = (Component)Activator.CreateInstance(component.GetType(), true);
				clone.gameObject = copy;
				if (component is Behaviour)
					((Behaviour)clone).enabledSelf = ((Behaviour)component).enabledSelf;
				copy.components.Add(clone);
				map[component] = clone;
			}
			foreach (var child in source.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static readonly Assembly engineAssembly = typeof(Engine).Assembly;

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields of scripts, every field of engine components.</summary>
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
				&& t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = t.Assembly == engineAssembly || !(from is Object)
						|| ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsNotSerialized);
					if (typeof(Delegate).IsAssignableFrom(field.FieldType))
					{
						if (!(from is Object))
							field.SetValue(to, null);
					}
					else if (serialized)
						field.SetValue(to, CloneValue(field.GetValue(from), map));
				}
			}
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType || value is Delegate)
				return value;
			object mapped;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Object)
				return value;
			var array = value as Array;
			if (array != null)
			{
				var copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			if (!value.GetType().IsSerializable)
				return value;
			var clone = memberwiseClone.Invoke(value, null);
			map[value] = clone;
			CopyFields(value, clone, value.GetType(), map);
			return clone;
		}
	}
}

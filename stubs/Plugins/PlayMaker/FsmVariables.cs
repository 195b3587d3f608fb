// Stand-in for PlayMaker's variables: FsmInt, FsmFloat, FsmBool, FsmString, FsmGameObject, FsmColor, FsmOwnerDefault and the named sets FsmVariables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	[Serializable]
	public abstract class NamedVariable
	{
		internal string name;

		// A parameter told to use a variable but given none is "None"; variables of an FsmVariables have names.
		public bool UseVariable { get; set; }
		public bool IsNone { get { return UseVariable && string.IsNullOrEmpty(name); } }

		internal NamedVariable Copy()
		{
			return (NamedVariable)MemberwiseClone();
		}
	}

	[Serializable]
	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }

		public static implicit operator FsmInt(int value)
		{
			return new FsmInt { Value = value };
		}
	}

	[Serializable]
	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }

		public static implicit operator FsmFloat(float value)
		{
			return new FsmFloat { Value = value };
		}
	}

	[Serializable]
	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }

		public static implicit operator FsmBool(bool value)
		{
			return new FsmBool { Value = value };
		}
	}

	[Serializable]
	public class FsmString : NamedVariable
	{
		string value = "";

		public string Value { get { return value ?? ""; } set { this.value = value; } }
	}

	[Serializable]
	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }

		public static implicit operator FsmGameObject(GameObject value)
		{
			return new FsmGameObject { Value = value };
		}
	}

	[Serializable]
	public class FsmColor : NamedVariable
	{
		public Color Value { get; set; }
	}

	/// <summary>An action's target: the FSM's own GameObject unless GameObject names another.</summary>
	[Serializable]
	public class FsmOwnerDefault
	{
		public FsmGameObject GameObject { get; set; }
	}

	[Serializable]
	public class FsmVariables
	{
		static readonly FsmVariables globals = new FsmVariables();

		internal List<NamedVariable> list = new List<NamedVariable>();

		static FsmVariables()
		{
			Engine.Resetting += () => globals.list.Clear();
		}

		public static FsmVariables GlobalVariables { get { return globals; } }

		public FsmInt FindFsmInt(string name) { return Find<FsmInt>(name); }
		public FsmInt GetFsmInt(string name) { return Find<FsmInt>(name); }
		public FsmFloat FindFsmFloat(string name) { return Find<FsmFloat>(name); }
		public FsmBool FindFsmBool(string name) { return Find<FsmBool>(name); }
		public FsmString FindFsmString(string name) { return Find<FsmString>(name); }
		public FsmGameObject FindFsmGameObject(string name) { return Find<FsmGameObject>(name); }

		/// <summary>Host API: declares a variable, as PlayMaker's Variables panel does; it replaces one of the same name.</summary>
		public T Add<T>(string name, T variable) where T : NamedVariable
		{
			list.RemoveAll(v => v.name == name);
			variable.name = name;
			list.Add(variable);
			return variable;
		}

		T Find<T>(string name) where T : NamedVariable
		{
			return list.OfType<T>().FirstOrDefault(v => v.name == name);
		}
	}
}

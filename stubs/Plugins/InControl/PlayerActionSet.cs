// Stand-in for InControl's PlayerActionSet, PlayerAction and PlayerTwoAxisAction: actions bound to keys, mouse and device controls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
	public enum BindingSourceType
	{
		None, DeviceBindingSource, KeyBindingSource, MouseBindingSource, UnknownDeviceBindingSource,
	}

	/// <summary>
	/// Only part of InControl's Key enum; the real one also has function keys, keypad keys and
	/// more.
	/// </summary>
	public enum Key
	{
		None,
		LeftShift, LeftAlt, LeftControl, RightShift, RightAlt, RightControl,
		Escape, Space, Return, Tab, Backspace,
		LeftArrow, RightArrow, UpArrow, DownArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	}

	/// <summary>
	/// Only two of InControl's mouse sources; the real enum also has the middle and further buttons
	/// and pointer and wheel movement.
	/// </summary>
	public enum Mouse
	{
		None, LeftButton, RightButton,
	}

	public abstract class PlayerActionSet
	{
		static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		BindingSourceType lastInputType;

		static PlayerActionSet()
		{
			Engine.FrameEnded += () =>
			{
				foreach (var set in sets.ToArray())
					set.Scan();
			};
			Engine.Resetting += sets.Clear;
		}

		protected PlayerActionSet()
		{
			sets.Add(this);
		}

		// The source type of the binding that last started to give input.
		public BindingSourceType LastInputType
		{
			get
			{
				Scan();
				return lastInputType;
			}
		}

		/// <summary>
		/// The name is ignored here, while InControl keeps it as the action's Name.
		/// </summary>
		protected PlayerAction CreatePlayerAction(string name)
		{
			var action = new PlayerAction(this);
			actions.Add(action);
			return action;
		}

		protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
		}

		internal void Scan()
		{
			foreach (var binding in actions.SelectMany(a => a.bindings))
			{
				bool active = binding.Active;
				if (active && !binding.wasActive)
					lastInputType = binding.type;
				binding.wasActive = active;
			}
		}
	}

	public class PlayerAction
	{
		internal readonly List<Binding> bindings = new List<Binding>();
		readonly PlayerActionSet owner;

		internal PlayerAction(PlayerActionSet owner)
		{
			this.owner = owner;
		}

		public void AddDefaultBinding(Key key)
		{
			bindings.Add(new Binding(BindingSourceType.KeyBindingSource, Binding.Codes(key)));
		}

		public void AddDefaultBinding(InputControlType control)
		{
			bindings.Add(new Binding(BindingSourceType.DeviceBindingSource, null) { control = control });
		}

		public void AddDefaultBinding(Mouse control)
		{
			bindings.Add(new Binding(BindingSourceType.MouseBindingSource, new[] { KeyCode.Mouse0 + (control - Mouse.LeftButton) }));
		}

		// The strongest input of its bindings.
		public float Value
		{
			get
			{
				owner.Scan();
				return bindings.Select(b => b.Value).OrderByDescending(Math.Abs).FirstOrDefault();
			}
		}

		public bool IsPressed { get { return Value != 0f; } }

		public bool WasPressed
		{
			get
			{
				owner.Scan();
				return bindings.Any(b => b.WentDown);
			}
		}
	}

	public class PlayerTwoAxisAction
	{
		readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

		internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
		{
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		public float X { get { return Mathf.Clamp(positiveX.Value - negativeX.Value, -1f, 1f); } }

		public float Y { get { return Mathf.Clamp(positiveY.Value - negativeY.Value, -1f, 1f); } }
	}

	// One source of input for an action: keys (or mouse buttons) held in Input, or a device control.
	internal class Binding
	{
		internal readonly BindingSourceType type;
		readonly KeyCode[] keys;
		internal InputControlType control;
		internal bool wasActive;

		internal Binding(BindingSourceType type, KeyCode[] keys)
		{
			this.type = type;
			this.keys = keys;
		}

		internal static KeyCode[] Codes(Key key)
		{
			return new[] { (KeyCode)Enum.Parse(typeof(KeyCode), key.ToString()) };
		}

		internal float Value
		{
			get
			{
				if (keys != null)
					return keys.Any(Input.IsHeld) ? 1f : 0f;
				return InputManager.ActiveDevice.GetControl(control).Value;
			}
		}

		internal bool WentDown
		{
			get
			{
				if (keys != null)
					return keys.Any(Input.WentDown);
				return type == BindingSourceType.DeviceBindingSource && InputManager.ActiveDevice.GetControl(control).WasPressed;
			}
		}

		internal bool Active { get { return WentDown || Value != 0f; } }
	}
}

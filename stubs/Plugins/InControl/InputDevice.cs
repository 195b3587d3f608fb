// Stand-in for InControl's InputManager, InputDevice and controls: one active device whose buttons and sticks a host presses.
// Host API: InputControl.Press(), Release(), SetValue(v) and TwoAxisInputControl.Set(x, y).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Only some of InControl's control types; the real enum has many more, such as Action5 to
	/// Action12 and further system buttons.
	/// </summary>
	public enum InputControlType
	{
		None,
		LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, LeftStickButton,
		RightStickUp, RightStickDown, RightStickLeft, RightStickRight, RightStickButton,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		LeftTrigger, RightTrigger, LeftBumper, RightBumper,
		Action1, Action2, Action3, Action4,
		Back, Start, Select, Menu,
		LeftStickX, LeftStickY, RightStickX, RightStickY,
	}

	public static class InputManager
	{
		/// <summary>
		/// In this stub there is always a device, while InControl's ActiveDevice gives
		/// InputDevice.Null when no device is attached.
		/// </summary>
		static InputDevice device = new InputDevice();

		static InputManager()
		{
			Engine.FrameEnded += () => device.EndFrame();
			Engine.Resetting += () => device = new InputDevice();
		}

		public static InputDevice ActiveDevice { get { return device; } }
	}

	public class InputControl
	{
		internal readonly InputControlType type;
		internal TwoAxisInputControl stick;
		float value;
		bool wasPressed;

		internal InputControl(InputControlType type)
		{
			this.type = type;
		}

		public bool IsPressed { get { return value != 0f; } }

		// True from the press until the end of the frame it shows in.
		public bool WasPressed { get { return wasPressed; } }

		public float Value { get { return value; } }

		public void Press()
		{
			SetValue(1f);
		}

		public void Release()
		{
			SetValue(0f);
		}

		// A stick's axis or direction moves its stick, which applies the dead zone.
		public void SetValue(float v)
		{
			if (stick != null)
				stick.Move(type, v);
			else
				Commit(v);
		}

		internal void Commit(float v)
		{
			if (!IsPressed && v != 0f)
				wasPressed = true;
			value = v;
		}

		internal void EndFrame()
		{
			wasPressed = false;
		}

		internal bool IsButton
		{
			get { return stick == null && type != InputControlType.None; }
		}
	}

	public class TwoAxisInputControl
	{
		readonly InputControl x, y, left, right, up, down;
		float rawX, rawY, lowerDeadZone;

		internal TwoAxisInputControl(InputControl x, InputControl y, InputControl left, InputControl right, InputControl up, InputControl down)
		{
			this.x = x;
			this.y = y;
			this.left = left;
			this.right = right;
			this.up = up;
			this.down = down;
			foreach (var control in new[] { x, y, left, right, up, down })
				control.stick = this;
		}

		// A stick pushed less far than this reads 0.
		public float LowerDeadZone
		{
			get { return lowerDeadZone; }
			set
			{
				lowerDeadZone = value;
				Apply();
			}
		}

		public void Set(float x, float y)
		{
			rawX = x;
			rawY = y;
			Apply();
		}

		internal void Move(InputControlType type, float v)
		{
			if (type == x.type || type == right.type) rawX = v;
			else if (type == left.type) rawX = -v;
			else if (type == y.type || type == up.type) rawY = v;
			else rawY = -v;
			Apply();
		}

		/// <summary>
		/// Inside the dead zone both axes read 0, but outside it the raw values pass through
		/// unscaled, whereas InControl maps the stick's length between its lower and upper dead
		/// zones onto 0 to 1.
		/// </summary>
		void Apply()
		{
			bool dead = Mathf.Sqrt(rawX * rawX + rawY * rawY) < lowerDeadZone;
			float vx = dead ? 0f : rawX, vy = dead ? 0f : rawY;
			x.Commit(vx);
			y.Commit(vy);
			left.Commit(Mathf.Max(0f, -vx));
			right.Commit(Mathf.Max(0f, vx));
			up.Commit(Mathf.Max(0f, vy));
			down.Commit(Mathf.Max(0f, -vy));
		}
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		internal InputDevice()
		{
			foreach (InputControlType type in Enum.GetValues(typeof(InputControlType)))
				controls[type] = new InputControl(type);
			LeftStick = new TwoAxisInputControl(controls[InputControlType.LeftStickX], controls[InputControlType.LeftStickY],
				controls[InputControlType.LeftStickLeft], controls[InputControlType.LeftStickRight],
				controls[InputControlType.LeftStickUp], controls[InputControlType.LeftStickDown]);
			RightStick = new TwoAxisInputControl(controls[InputControlType.RightStickX], controls[InputControlType.RightStickY],
				controls[InputControlType.RightStickLeft], controls[InputControlType.RightStickRight],
				controls[InputControlType.RightStickUp], controls[InputControlType.RightStickDown]);
		}

		public TwoAxisInputControl LeftStick { get; private set; }
		public TwoAxisInputControl RightStick { get; private set; }

		public InputControl LeftStickX { get { return controls[InputControlType.LeftStickX]; } }
		public InputControl LeftStickY { get { return controls[InputControlType.LeftStickY]; } }

		public InputControl Action2 { get { return controls[InputControlType.Action2]; } }
		public InputControl Action4 { get { return controls[InputControlType.Action4]; } }

		public InputControl GetControl(InputControlType controlType)
		{
			return controls[controlType];
		}

		// A button pressed this frame, else one held, else a control that is never pressed.
		public InputControl AnyButton
		{
			get
			{
				var buttons = controls.Values.Where(c => c.IsButton).ToList();
				return buttons.FirstOrDefault(c => c.WasPressed) ?? buttons.FirstOrDefault(c => c.IsPressed)
					?? new InputControl(InputControlType.None);
			}
		}

		internal void EndFrame()
		{
			foreach (var control in controls.Values)
				control.EndFrame();
		}
	}
}

// Stand-in for NGUI's controls: buttons, bars, sliders, toggles, popup lists, key navigation, UICamera's
// messages, localized labels and the EventDelegate listeners they call.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call)
	{
		callback = call;
	}

	internal static void Execute(List<EventDelegate> list)
	{
		foreach (var listener in list.ToArray())
			if (listener != null && listener.callback != null)
				listener.callback();
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return mIsEnabled && enabled; }
		set { mIsEnabled = value; }
	}

	// NGUI's click message.
	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp(value, 0f, 1f); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIToggle : MonoBehaviour
{
}

public class UIKeyNavigation : MonoBehaviour
{
	public bool startsSelected;
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	// Setting a different item tells the onChange listeners.
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value)
				return;
			mSelectedItem = value;
			if (value != null)
				EventDelegate.Execute(onChange);
		}
	}
}

public static class UICamera
{
	public static bool GetKeyDown(KeyCode key)
	{
		return Input.GetKeyDown(key);
	}

	// Sends the message to every behaviour of an active object, as NGUI's event system does.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy)
			return;
		foreach (var behaviour in go.components.ToArray())
			if (behaviour is MonoBehaviour)
			{
				if (obj == null)
					Engine.Call(behaviour, funcName);
				else
					Engine.Call(behaviour, funcName, obj);
			}
	}
}

// NGUI's Localization: the current language's key to text table. Set is the host's way to fill it.
public static class Localization
{
	static readonly Dictionary<string, string> table = new Dictionary<string, string>();

	static Localization()
	{
		Engine.Resetting += table.Clear;
	}

	public static void Set(string key, string value)
	{
		table[key] = value;
	}

	// A missing key gives the key itself.
	public static string Get(string key)
	{
		string value;
		return key != null && table.TryGetValue(key, out value) ? value : key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;

	void OnEnable()
	{
		OnLocalize();
	}

	public void OnLocalize()
	{
		var label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key))
			label.text = Localization.Get(key);
	}
}

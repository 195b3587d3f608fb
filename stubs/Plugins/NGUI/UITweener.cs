// Stand-in for NGUI's UITweener, TweenAlpha, TweenPosition and TweenScale: while enabled a tween moves
// its factor towards its end over its duration, applies it, then disables itself and tells onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float mFactor;
	[SerializeField] bool mForward = true;

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	// Back to the start of the current direction: the from value when playing forward, the to value in reverse.
	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		Apply(mFactor);
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor += mForward ? step : -step;
		// Within a rounding error of the end counts as the end, so n frames of duration / n finish it.
		bool finished = mForward ? mFactor >= 0.99999f : mFactor <= 0.00001f;
		mFactor = Mathf.Clamp(mFactor, 0f, 1f);
		Apply(mFactor);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	internal abstract void Apply(float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	[SerializeField] float mValue = 1f;

	// The alpha of the panel or widget on this object (kept here when there is none).
	public float value
	{
		get
		{
			var panel = GetComponent<UIPanel>();
			if (panel != null)
				return panel.alpha;
			var widget = GetComponent<UIWidget>();
			return widget != null ? widget.color.a : mValue;
		}
		set
		{
			mValue = value;
			var panel = GetComponent<UIPanel>();
			var widget = GetComponent<UIWidget>();
			if (panel != null)
				panel.alpha = value;
			else if (widget != null)
			{
				Color c = widget.color;
				c.a = value;
				widget.color = c;
			}
		}
	}

	internal override void Apply(float factor)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	internal override void Apply(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	internal override void Apply(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

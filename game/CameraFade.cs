using System;
using UnityEngine;

/// <summary>
/// Fades the screen to or from a colour. The callback runs once the fade ends, after its delay
/// and duration.
/// </summary>
public class CameraFade : MonoBehaviour
{
	public static CameraFade instance;

	public Color FadeColor;

	float duration, delay, elapsed;
	bool fadeIn, fading;
	Action onComplete;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A fade in goes from the colour to clear, a fade out from clear to the colour.
	/// </summary>
	public void StartAlphaFade(Color color, bool isFadeIn, float duration, float delay, Action onComplete)
	{
		FadeColor = color;
		fadeIn = isFadeIn;
		this.duration = duration;
		this.delay = delay;
		this.onComplete = onComplete;
		elapsed = 0;
		fading = true;
		SetAlpha(0);
	}

	void Update()
	{
		if (!fading)
			return;
		elapsed += Time.deltaTime;
		float progress = duration > 0 ? Mathf.Clamp((elapsed - delay) / duration, 0, 1) : (elapsed >= delay ? 1 : 0);
		SetAlpha(progress);
		if (progress >= 1)
		{
			fading = false;
			Action callback = onComplete;
			onComplete = null;
			if (callback != null)
				callback();
		}
	}

	void SetAlpha(float progress)
	{
		FadeColor.a = fadeIn ? 1 - progress : progress;
	}
}

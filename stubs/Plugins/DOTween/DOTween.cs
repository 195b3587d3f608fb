// Stand-in for DOTween: float and int tweens run each frame by a hidden updater object, from the getter's value
// at their start to their end value over their duration with their ease; completed auto-kill tweens are removed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	/// <summary>
	/// Only two of DOTween's eases; the real Ease enum has many more, such as InSine and OutBounce.
	/// </summary>
	public enum Ease { Linear, OutQuad }

	public abstract class Tween
	{
		internal Ease ease = Ease.OutQuad;
		internal bool autoKill = true;
		internal bool complete;

		internal abstract void Step(float deltaTime);
	}

	public abstract class Tweener : Tween
	{
	}

	internal sealed class FloatTweener : Tweener
	{
		readonly System.Func<float> get;
		readonly System.Action<float> set;
		readonly float end, duration;
		internal readonly int createdFrame = Engine.frameCount;
		float start, elapsed;
		bool started;

		internal FloatTweener(System.Func<float> get, System.Action<float> set, float end, float duration)
		{
			this.get = get;
			this.set = set;
			this.end = end;
			this.duration = duration;
		}

		internal override void Step(float deltaTime)
		{
			if (!started)
			{
				started = true;
				start = get();
			}
			elapsed += deltaTime;
			float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
			complete = t >= 0.99999f;
			set(complete ? end : start + (end - start) * Eased(t));
		}

		float Eased(float t)
		{
			return ease == Ease.OutQuad ? t * (2f - t) : t;
		}
	}

	public static class DOTween
	{
		internal static readonly List<FloatTweener> tweens = new List<FloatTweener>();
		static GameObject updater;

		static DOTween()
		{
			Engine.Resetting += tweens.Clear;
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new FloatTweener(() => getter(), v => setter(v), endValue, duration));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new FloatTweener(() => getter(), v => setter(Mathf.RoundToInt(v)), endValue, duration));
		}

		static Tweener Add(FloatTweener tween)
		{
			if (updater == null)
			{
				updater = new GameObject("[DOTween]");
				updater.AddComponent<DOTweenComponent>();
				Object.DontDestroyOnLoad(updater);
			}
			tweens.Add(tween);
			return tween;
		}

		// A tween starts in the frame after the one that made it.
		internal static void Update()
		{
			foreach (var tween in tweens.ToArray())
				if (!tween.complete && tween.createdFrame != Engine.frameCount && tweens.Contains(tween))
				{
					tween.Step(Time.deltaTime);
					if (tween.complete && tween.autoKill)
						tweens.Remove(tween);
				}
		}
	}

	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null)
				t.ease = ease;
			return t;
		}

		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			if (t != null)
			{
				t.autoKill = autoKillOnCompletion;
				if (autoKillOnCompletion && t.complete)
					DOTween.tweens.Remove(t as FloatTweener);
			}
			return t;
		}
	}

	public static class TweenExtensions
	{
		// Safe on a null or already killed tween.
		public static void Kill(this Tween t)
		{
			// DOTween's Kill also takes a complete flag that first sends the tween to its end;
			// here a killed tween is only removed and keeps its current value.
			if (t != null)
				DOTween.tweens.Remove(t as FloatTweener);
		}
	}
}

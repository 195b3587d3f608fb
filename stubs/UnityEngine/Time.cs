// Stand-in for Unity's Time: the frame's scaled and unscaled delta time, the scaled clock and the time scale.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; }

		internal static void Advance(float unscaledDelta)
		{
			unscaledDeltaTime = unscaledDelta;
			deltaTime = unscaledDelta * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = 0f;
			timeScale = 1f;
		}
	}
}

// Stand-in for Unity's Time: the frame's scaled delta time, the scaled clock and the time scale.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeScale { get; set; }

		internal static void Advance(float unscaledDelta)
		{
			deltaTime = unscaledDelta * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			deltaTime = time = 0f;
			timeScale = 1f;
		}
	}
}

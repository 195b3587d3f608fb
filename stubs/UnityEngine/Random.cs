// Stand-in for Unity's Random: random numbers from System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>Both ends included, as in Unity.</summary>
		public static float Range(float min, float max)
		{
			return min + (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);
		}

		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}
}

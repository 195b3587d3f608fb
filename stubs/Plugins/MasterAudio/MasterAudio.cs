// Stand-in for Master Audio: sounds are started by group name and kept playing until stopped by name or by their bus.
// Host API: Playing (the sound groups playing, in start order) and RouteGroupToBus as Master Audio names it.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		static readonly List<string> playing = new List<string>();
		static readonly Dictionary<string, string> buses = new Dictionary<string, string>();
		static float masterVolume = 1f;

		static MasterAudio()
		{
			Engine.Resetting += () =>
			{
				playing.Clear();
				buses.Clear();
				masterVolume = 1f;
			};
		}

		public static IReadOnlyList<string> Playing { get { return playing; } }

		public static float MasterVolumeLevel
		{
			get { return masterVolume; }
			set { masterVolume = value; }
		}

		public static void PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0,
			string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			playing.Add(sType);
		}

		public static void StopAllOfSound(string sType)
		{
			playing.RemoveAll(s => s == sType);
		}

		public static void StopBus(string busName)
		{
			playing.RemoveAll(s => buses.TryGetValue(s, out var bus) && bus == busName);
		}

		public static void RouteGroupToBus(string sType, string busName)
		{
			buses[sType] = busName;
		}
	}
}

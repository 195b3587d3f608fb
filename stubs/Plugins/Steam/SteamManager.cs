// Stand-in for Steamworks.NET's SteamManager. There is no Steam here: Initialized is always false, so no Steam path runs.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		get { return false; }
	}
}

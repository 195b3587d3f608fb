// Stand-in for Thunder and Lightning's LightningBoltPrefabScript: draws nothing; holds the object its bolts strike.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltPrefabScript : MonoBehaviour
	{
		public GameObject Destination;
	}
}

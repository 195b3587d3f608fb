// Stand-in for Particle Playground's PlaygroundParticlesC: a particle system (not drawn) with its scale, snapshots and events; it registers with PlaygroundC.
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundParticlesC : MonoBehaviour
	{
		public float scale = 1f;
		// Saved states of this system; only their number matters here.
		public List<PlaygroundParticlesC> snapshots = new List<PlaygroundParticlesC>();
		// The events a host adds; PlaygroundC.GetEvent reads them by index.
		public List<PlaygroundEventC> events = new List<PlaygroundEventC>();

		// Stays registered while inactive, so a manager can switch it back on.
		void OnEnable()
		{
			PlaygroundC.Register(this);
		}
	}
}

// Stand-in for Particle Playground's PlaygroundEventC and PlaygroundEventParticle: an event of a particle system, raised by the host.
using System;
using UnityEngine;

namespace ParticlePlayground
{
	[Serializable]
	public class PlaygroundEventC
	{
		public event Action<PlaygroundEventParticle> particleEvent;

		// Host API: raises particleEvent, as the package does when a particle collides or is born.
		public void SendParticleEvent(PlaygroundEventParticle particle)
		{
			particleEvent?.Invoke(particle);
		}
	}

	public class PlaygroundEventParticle
	{
		public Collider2D collisionCollider2D;
	}
}

// Stand-in for Particle Playground's PlaygroundC: the live manager (reference) and the list of particle systems registered with it.
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
	public class PlaygroundC : MonoBehaviour
	{
		public static PlaygroundC reference;

		public List<PlaygroundParticlesC> particleSystems = new List<PlaygroundParticlesC>();

		static PlaygroundC()
		{
			Engine.Resetting += () => reference = null;
		}

		void Awake()
		{
			reference = this;
		}

		// Destroyed systems leave the list.
		void Update()
		{
			particleSystems.RemoveAll(p => p == null);
		}

		public static PlaygroundEventC GetEvent(int index, PlaygroundParticlesC playgroundParticles)
		{
			if (playgroundParticles == null || index < 0 || index >= playgroundParticles.events.Count)
				return null;
			return playgroundParticles.events[index];
		}

		// A system with no manager in the scene makes one, as the package does.
		internal static void Register(PlaygroundParticlesC particles)
		{
			if (reference == null)
				new GameObject("Playground Manager").AddComponent<PlaygroundC>();
			reference.particleSystems.RemoveAll(p => p == null);
			if (!reference.particleSystems.Contains(particles))
				reference.particleSystems.Add(particles);
		}
	}
}

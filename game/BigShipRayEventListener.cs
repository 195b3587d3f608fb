/*
 * Turns particle collisions from a Particle Playground system into hits on a PlayMaker health FSM,
 * subscribing to the system's first event in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using ParticlePlayground;

public class BigShipRayEventListener : MonoBehaviour {

	public PlayMakerFSM HealthFSM;	
	public PlaygroundParticlesC Particles;		

	public int Damage = 1;

	private HutongGames.PlayMaker.FsmInt damageTaken;
	private PlaygroundEventC playgroundEvent;	

	void Start () {
		this.damageTaken = HealthFSM.FsmVariables.FindFsmInt("DamageTaken");
		this.playgroundEvent = PlaygroundC.GetEvent(0, this.Particles);
		this.playgroundEvent.particleEvent+= OnParticleCCollision;
	}

	void OnDestroy () {
		if(this.playgroundEvent != null) {
			this.playgroundEvent.particleEvent-= OnParticleCCollision;
		}
	}
	
	private void OnParticleCCollision (PlaygroundEventParticle particle) {

		// Only hits on a 2D collider whose GameObject is named "Collider" count, and DamageTaken
		// is set before the event is sent, so it already holds Damage when the FSM handles "Normal
		// Hit".
		if(particle.collisionCollider2D.name.Equals("Collider")) {
			this.damageTaken.Value = this.Damage;
			HealthFSM.SendEvent("Normal Hit");	
		}		
	}
}

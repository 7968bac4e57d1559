/*
 * Spawns an impact effect, using the flesh variant for targets with the checked property. It then
 * aims any emitter named after the effect plus "Velocity".
 */
using UnityEngine;

public class ParticleTemplates {
	public static void spawnImpactParticles (Vector3 position, Vector3 velocity, Item target) {
		string particle = "BulletImpact";
		if (target != null) {
			if (target.hasProperty("动物")) {
				particle = "BulletImpactFlesh";
			}		
		}
		Particles.spawnOnce(particle, position);
		
		string bloodParticles = particle + "Velocity";
		GameObject obj = GameObjectTools.Find(bloodParticles);
		if (obj != null) {
			obj.particleEmitter.worldVelocity = velocity;
		}
	}
}

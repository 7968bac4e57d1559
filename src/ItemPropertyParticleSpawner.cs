/*
 * Repeatedly spawns the named particle effect from the item; frequency sets the spacing in
 * updates.
 */
using UnityEngine;

public class ItemPropertyParticleSpawner : ItemProperty {

	public string particleName;
	public float frequency = 1;

	public int lastSpawned = 0;

	public override void update(){
		lastSpawned ++;
		// With a frequency of 1, a particle spawns every 51 updates.
		if (lastSpawned > frequency*50){
			lastSpawned = 0;
			Particles.spawnOnce(particleName, item.gameObject);
		}
	}

	public void addParticle(string _name, float _frequency){
		particleName = _name;
		frequency = _frequency;
	}

}

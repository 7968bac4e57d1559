/*
 * Flies a bird toward a random point near the player and picks a new point when it arrives or hits
 * a block. update() runs the base logic first. While alive, it counts down to a random chirp,
 * keeps the point above the water line, steers toward it and plays idle. When dead, it plays the
 * death animation while falling and stops the animation once its speed drops under 1. Floating
 * ends once damage reaches 100.
 */
using UnityEngine;

public class ItemPropertyAnimalBird : ItemPropertyAnimal {
	
	/// <summary>
	/// Ticks until the next idle sound. After each chirp it resets to a random 50–149, because
	/// integer Range excludes its maximum.
	/// </summary>
	public int nextChirp = UnityEngine.Random.Range(50, 150);

	public Vector3 destination = new Vector3(0, 0, 0);
	
	public override void added () {
		base.added();

		AnimalMovementFly mov = new AnimalMovementFly();
		mov.item = item;
		movement = mov;

	}
		
	public override string baseAnimalName () {
		return baseName;
	}
	
	public override bool ignoreDepth () {
		return true;
	}
	
	public override void update () {

		AnimalMovementFly mov = movement as AnimalMovementFly;
		
		base.update();

		if (paused()) {
			return;
		}

		if (!dead) {
			nextChirp--;
			if (nextChirp < 0 && !dead) {
				Audio.playSound("bird_idle_**", item.gameObject);
				nextChirp = UnityEngine.Random.Range(50, 150);
			}

			// A destination within 0.1 of the origin counts as unset, so the first update picks
			// one. For example, with the player at x 0, the new x falls in -40..40 and z in
			// 10..15.
			if (destination.magnitude <= 0.1f || Vector3.Distance(item.transform.position, destination) < 1f) {
				destination = Player.current.transform.position;
				destination.x += UnityEngine.Random.Range(-40f, 40f);
				destination.y += UnityEngine.Random.Range(-40f, 40f);
				destination.z = 10 + UnityEngine.Random.Range(0f, 5f);
				
				if (destination.y < WaterController.current.levelFor(destination.x) + 5) {
					destination.y = WaterController.current.levelFor(destination.x) + 20;
				}
				
				
				if (Level.additionalWeather != null) {
					// fly higher durin clouds
					destination.y = WaterController.current.levelFor(destination.x) + 60;
				}
				
			}
		
			// Rechecked every tick against the water level at the bird's current x, which can
			// differ from the level where the point was chosen.
			if (destination.y < WaterController.current.levelFor(item.transform.position.x) + 5) {
				destination.y = WaterController.current.levelFor(destination.x) + 20;
			}
		}

		if (!dead) {
			mov.flyTowards(destination, 0.1f);
			if (item.gameObject.animation["idle"] != null) {
				item.gameObject.animation.Play("idle");
			}
		} else {
			if (item.gameObject.animation["death"] != null) {
				if (item.lastVelocity.magnitude < 1) {
					item.gameObject.animation.Stop();
				} else {
					item.gameObject.animation.Play("death");
				}
			}
		}		
	}
	
	public override void handleCollision (Collision c) {

		if (c.gameObject.GetComponent("Block") == null) {
			return; // only when hitting blocks
		}

		// A block hit picks a closer point, within ±20 of the player. Its floor is the fixed level
		// water height, not the level at that x.
		destination = Player.current.transform.position;
		destination.x += UnityEngine.Random.Range(-20f, 20f);
		destination.y += UnityEngine.Random.Range(-20f, 20f);
		destination.z = 10 + UnityEngine.Random.Range(0f, 5f);

		if (destination.y < Level.current.waterLevel + 5) {
			destination.y = Level.current.waterLevel + 5;
		}

	}

	public override bool shouldFloat () {
		if (item.getDamage() >= 100) {
			return false; // sink when
		} else {
			return true;
		}
	}

}

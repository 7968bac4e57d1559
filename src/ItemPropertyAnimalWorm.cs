/*
 * Crawls a worm at a constant x velocity of 0.1 while it is alive, on the ground and not
 * kinematic. It loops its animation while alive and stops it when dead. A hit from anything faster
 * than 5 kills it without running the base hit handling.
 */
using UnityEngine;

public class ItemPropertyAnimalWorm : ItemPropertyAnimal {

	public override void added () {
		base.added();
	}

	public override void update () {
		base.update();

		dir = 0.001f;

		// The start position is captured once, at tick 2. From tick 3 on, startx drifts by dir
		// each tick.
		if (ticks == 2) {
			startx = item.transform.position.x;		
			starty = item.transform.position.y;
		}
		
		
		if (ticks > 2) {
			startx += dir;
			
			if (!dead && item.standingOnGround() && !item.rigidbody.isKinematic) {
				Vector3 velocity = item.rigidbody.velocity;
				velocity.x = 0.1f; // worm always walking
				GameObjectTools.setVelocity(item.rigidbody, velocity);
			}
			
			if (!dead) {
				if (!item.gameObject.animation.isPlaying) {
					item.gameObject.animation.Play();
				}
			} else {
				item.gameObject.animation.Stop();
			}
		}
		
	}

	public override void handleHit(Item other) { // impact
		
		float vel = other.lastVelocity.magnitude;
		if (vel > 5) {
			dead = true;
		}
	}

	public override bool ignorePhysicsProperty (ItemProperty other) {
		return false;
	}


}

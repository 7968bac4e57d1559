/*
 * Drives a boar with the same setup as the bear: frozen rotation, random scale, a protect property
 * and walk movement. Each tick it moves and runs the base logic. Then it charges a living target
 * while emoting, or growls and emotes while looking. A dead boar ignores hits. A heavy, fast
 * object hitting it breaks the boar itself.
 */
using UnityEngine;

public class ItemPropertyAnimalBoar : ItemPropertyAnimal {
	
	public ItemPropertyProtect protect; // protect that by ignoring it

	public bool hasBeenDamaged = false;

    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "protect"
        });
    }
	
	public override string baseAnimalName () {
		return "boar";
	}
	
	public override void update () {

		if (paused()) {
			return;
		}

		AnimalMovementWalk mov = movement as AnimalMovementWalk;

		mov.updateMovement();

		base.update();

		if (dead) {
			return;
		}

		if (target != null) {
			// With a dead target the else branch is skipped too, so the boar neither chases nor
			// growls.
			if (!target.dead()) {
				emote("Attacking");
				mov.walkTowardsTarget(target);
			}
		} else {
			mov.growlAtTargets();
			// growling is read right after growlAtTargets, so the emote follows what that call
			// just set.
			if (mov.growling) {
				emote("Looking");
			}
		}
		
	}
			
	public override void added () {
		base.added();
		
		item.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		
		ItemPropertyProtect p = new ItemPropertyProtect();
		p.animal = this;
		item.addProperty(p);
			
		item.gameObject.transform.localScale *= UnityEngine.Random.Range(0.8f, 1.2f);
			
		AnimalMovementWalk m = new AnimalMovementWalk();
		m.item = item;

		movement = m;

	}

	public override void handleHit(Item other) { // impact
		
		if (dead) {
			return;
		}

		if (other.GetComponent("Player") != null && item.lastVelocity.magnitude > 1) {
			Player.current.item.damage(new ItemPropertyDamageBleeding(), Vector3.zero);
			Player.current.item.damage(new ItemPropertyDamageBreak(), Vector3.zero);
			Player.current.item.damage(new ItemPropertyDamagePhobia(), 20, Vector3.zero);
		}

		// An object with mass over 5 moving faster than 5 spawns four impact bursts aimed away
		// from the boar and deals 200 break damage to it. A mass 6 log at speed 7 qualifies.
		if (other.definition.mass > 5 && other.lastVelocity.magnitude > 5) {
			for (int i = 0; i < 4; i++) {
				ParticleTemplates.spawnImpactParticles(other.transform.position, (other.transform.position - item.transform.position).normalized * 5, other);
			}
			
			item.damage(new ItemPropertyDamageBreak(), 200f, Vector3.zero);
		}

		
		base.handleHit(other);
	}
	
	public override void damaged () {
		hasBeenDamaged = true;
	}
	
	public override bool canEat (Item i) {
		return i.hasProperty("Player");
	}

	
}

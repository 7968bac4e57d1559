/*
 * Drives a bear. When added, it freezes rotation, scales itself by a random 0.8–1.2, attaches a
 * protect property that links back to it, and installs walking movement. Each update advances that
 * movement and runs the base animal logic. Then, if still alive, it walks toward its target or
 * growls at possible targets.
 */
using UnityEngine;

public class ItemPropertyAnimalBear : ItemPropertyAnimal {
	
	/// <summary>
	/// Named in exceptFields below, so it is excluded from the base list of fields.
	/// </summary>
	public ItemPropertyProtect protect; // protect that by ignoring it

	public bool hasBeenDamaged = false;
	
    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "protect"
        });
    }
	
	public override string baseAnimalName () {
		return "bear";
	}
	
	public override void update () {

		if (paused()) {
			return;
		}

		// The cast relies on added() having installed an AnimalMovementWalk, so it must run after
		// added().
		AnimalMovementWalk mov = movement as AnimalMovementWalk;

		mov.updateMovement();

		base.update();

		if (dead) {
			return;
		}

		if (target != null) {
			mov.walkTowardsTarget(target);
		} else {
			mov.growlAtTargets();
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
		// The speed test uses the bear's own last velocity, so a bear standing still does no
		// damage when the player touches it. Phobia uses the overload with an explicit amount of
		// 20.
		if (other.GetComponent("Player") != null && item.lastVelocity.magnitude > 1) {
			Player.current.item.damage(new ItemPropertyDamageBleeding(), Vector3.zero);
			Player.current.item.damage(new ItemPropertyDamageBreak(), Vector3.zero);
			Player.current.item.damage(new ItemPropertyDamagePhobia(), 20, Vector3.zero);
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

/*
 * Drives a crab that wanders within 2 units and calls damagePlayerIfClose(5, 10) every unpaused
 * tick. Both of these run before base.update. It collides only with the player and with
 * throwables. A burning throwable hitting it deals 1000 burn damage after the base hit handling.
 */
using UnityEngine;

public class ItemPropertyAnimalCrab : ItemPropertyAnimal {
	
	public ItemPropertyProtect protect; // protect that by ignoring it

	public bool hasBeenDamaged = false;

    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "protect"
        });
    }
	
	public override string baseAnimalName () {
		return "crab";
	}
	
	public override void update () {

		if (paused()) {
			return;
		}

		AnimalMovementWalk mov = movement as AnimalMovementWalk;

		mov.updateMovement();
		


		mov.walkRandomly(2f);

		damagePlayerIfClose(5, 10);

		base.update();
	
		if (dead) {
			return;
		}
	}

	public override void handleHit(Item other) { // impact
		
		base.handleHit(other);
		
		if (other.hasProperty("Throwable") && other.hasProperty("OnFire")) {
			item.damage(new ItemPropertyDamageBurned(), 1000, Vector3.zero);
		}
		
	}

	public override void added () {
		base.added();
			
		item.gameObject.transform.localScale *= UnityEngine.Random.Range(0.8f, 1.2f);
			
		AnimalMovementWalk m = new AnimalMovementWalk();
		m.item = item;

		movement = m;

	}
	
	/// <summary>
	/// Returning false keeps physical contact. Every other item passes through.
	/// </summary>
	public override bool ignorePhysics (Item other) {
		
		if (other.hasProperty("Player")) {
			return false;
		}
		
		if (other.hasProperty("Throwable")) {
			return false;
		}
		
		return true;
	}
	
	public override void damaged () {
		hasBeenDamaged = true;
	}
	
	public override bool canEat (Item i) {
		return false;
	}
	
}

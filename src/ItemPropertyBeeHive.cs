/*
 * Keeps a hive humming and stocked. While fewer than 20 bees exist, it spawns one every 10 ticks.
 * A hard stop angers every bee, and the end of a throw releases five bees. Spawned bees are pushed
 * in a random direction, linked to this hive and kept from colliding with it.
 */
using UnityEngine;

public class ItemPropertyBeeHive : ItemProperty {
	
	public bool hasBeenThrowing = false;
	
	public override void update () {
		
		Audio.setSoundPlaying("ambience_bees_**", item.gameObject, true, 1);
		
		base.update();
		
		if (item.gameObject.rigidbody == null) {
			return;
		}
		
		float vel = item.gameObject.rigidbody.velocity.y;
		
		if (item.isReallyDragging()) {
			item.definition.kinematic = false;
		}
		
		// A last speed above 20 with a current speed under 5 counts as an impact. For example, 25
		// then 3 triggers it, while 25 then 15 does not.
		if (!item.inInventory() && item.lastVelocity.magnitude > 20) {
			if (item.rigidbody.velocity.magnitude < 5) { // if it's not getting thrown
				
				Audio.playSound("bees_attack_**", item.gameObject);
					
				foreach (Item anItem in Item.allItems) {
					if (anItem.hasProperty("AnimalBee")) {
						ItemPropertyAnimalBee bee = anItem.getProperty("AnimalBee") as ItemPropertyAnimalBee;
						bee.angry = true;
					}
				}
			}
		}
		
		// countBees counts bees across all items, so every hive shares the 20 limit.
		if (countBees() < 20) { // capacity
			if (ticks % 10 == 0) {
				emitBees(1, false);
			}	
		}
		
		if (item.hasProperty("Throwable")) {
			ItemPropertyThrowable throwable = (ItemPropertyThrowable) item.getProperty("Throwable");
			if (throwable.throwing) {
				hasBeenThrowing = true;
			} else {
				// The flag latches during the throw, so the release fires once, on the first tick
				// after it ends.
				if (hasBeenThrowing) {
					hasBeenThrowing = false;
					emitBees(5, true);
				}
			}
		}
	}
	
	public int countBees () {
		int amount = 0;
		foreach (Item item in Item.allItems) {
			if (item.hasProperty("AnimalBee")) {
				amount++;
			}
		}
		return amount;
	}
	
	public void emitBees (int amount, bool angry) {
		for (int i = 0; i < amount; i++) {
			Item b = Item.CreateItem("bee", item.transform.position.x, item.transform.position.y);
			ItemPropertyAnimalBee beeProperty = (ItemPropertyAnimalBee) b.getProperty("AnimalBee");
			// Range(0, 2) yields 0 or 1, so only about half the bees take the angry value; the
			// rest keep their default.
			if (UnityEngine.Random.Range(0, 2) == 0) {
				beeProperty.angry = angry;
			}
			beeProperty.hive = this;
			Vector3 randVel = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
			randVel *= 1000f;
			b.gameObject.rigidbody.AddForce(randVel);
			
			GameObjectTools.IgnoreCollisionNotStupid(beeProperty.item.gameObject.collider, item.gameObject.collider);
		}	
	}
}

/*
 * Swims a shark toward random points near the player, at least 2 below the water surface. While
 * the player's underwaterTime is above 0, it targets the player, damages them within 50 units, and
 * aims 20 units below the body once the player is dead. Rotation settings are reapplied every
 * tick. lateUpdate and handleCollision do nothing.
 */
using UnityEngine;

public class ItemPropertyAnimalShark : ItemPropertyAnimal {
	
	public float bodyRotation;

	public Vector3 destination = new Vector3(0, 0, 0);
		

	public override void added () {
		
		base.added();
		
		AnimalMovementSwim mov = new AnimalMovementSwim();
		mov.item = item;
		movement = mov;
		
	}
		
	public override void update () {
		
		base.update();
		
		AnimalMovementSwim mov = movement as AnimalMovementSwim;
		
		mov.rotateSpeed = 0.05f;
		mov.rotateVector = Vector3.right * 90;
		

		if (destination.magnitude < 0 || Vector3.Distance(item.transform.position, destination) < 1f) {
			destination = Player.current.transform.position;
			destination.x += UnityEngine.Random.Range(-20f, 20f);
			destination.y += UnityEngine.Random.Range(-20f, 20f);
			destination.z = 10 + UnityEngine.Random.Range(0f, 0f);
			if (destination.y > Level.current.waterLevel - 2) {
				destination.y = Level.current.waterLevel - 2;
			}
		}

		if (Player.current.underwaterTime > 0) {
			destination = Player.current.transform.position;
		
			damagePlayerIfClose(50, 100);
		
			if (Player.current.dead()) {
				destination = Player.current.transform.position + Vector3.down * 20f;
			}
		
			// swimTowards is reached only in this branch, so the random destination steers nothing
			// until the player is underwater.
			mov.swimTowards(destination, 0.05f);
		}

		

	}
	
	public override void lateUpdate() {
		
	}
			
	public override void handleCollision (Collision c) {

	}
}

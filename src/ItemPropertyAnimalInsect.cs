/*
 * Flies an insect toward random points within 20 units of the player. Each point sits at least 5
 * above the water level, at depth 10–15, and is replaced on arrival. added() and update() do not
 * call the base class. It floats only when flies is set.
 */
using UnityEngine;

public class ItemPropertyAnimalInsect : ItemPropertyAnimal {
	
	public bool flies = false;
	
	public Vector3 destination = new Vector3(0, 0, 0);
	
	public override void added () {
		
		AnimalMovementFly mov = new AnimalMovementFly();
		mov.item = item;
		movement = mov;
	}
	
	public override void update () {
		AnimalMovementFly mov = movement as AnimalMovementFly;

		if (destination.magnitude <= 0.1f || Vector3.Distance(item.transform.position, destination) < 1f) {
			destination = Player.current.transform.position;
			destination.x += UnityEngine.Random.Range(-20f, 20f);
			destination.y += UnityEngine.Random.Range(-20f, 20f);
			destination.z = 10 + UnityEngine.Random.Range(0f, 5f);
			if (destination.y < Level.current.waterLevel + 5) {
				destination.y = Level.current.waterLevel + 5;
			}
		}
		
		// A steering factor of 0.01 is a tenth of the bird's.
		mov.flyTowards(destination, 0.01f);
	}
	
	public override bool shouldFloat () {
		return flies;
	}
	
}

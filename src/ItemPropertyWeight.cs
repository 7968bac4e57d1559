/*
 * Holds a weight value and can release a worm the first time the item is really dragged. added
 * picks a value from 1 to 99, and only values below 20 leave spawnedWorm false, so about 19 items
 * in 99 release a worm.
 */
using UnityEngine;

public class ItemPropertyWeight : ItemProperty {

	public float weight = 1.0f;
	public bool controlLikeHeavyObject = false;

	public bool spawnedWorm = false;

	public override void added(){

		if (Random.Range(1, 100) < 20){
			spawnedWorm = false; 
		}
		else spawnedWorm = true;

	}

	public override void update(){

		if (item.isReallyDragging() && ! spawnedWorm){
			Item worm = Item.CreateItem("worm", item.transform.position.x, item.transform.position.y);
			Physics.IgnoreCollision(worm.gameObject.collider, item.collider);
			Particles.spawnOnce("ItemRevealedParticles", worm.gameObject);
			spawnedWorm = true;
		}

	}

}

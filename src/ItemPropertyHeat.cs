/*
 * On every tenth randTicks value, applies burn damage of severity 10 with a zero vector to any
 * player item within radius 1 of this item.
 */
using UnityEngine;

public class ItemPropertyHeat : ItemProperty {

	public float temperature = 20;

	public override void update(){
		if (randTicks % 10 != 0){ return; }

		Collider[] colliders = Physics.OverlapSphere(item.transform.position, 1);
		for (int i = 0; i < colliders.Length; i ++){
			if (colliders[i].gameObject != item.gameObject){
				GameObject thisGo = colliders[i].gameObject;
				// Only colliders on objects that have an Item component are considered.
				if (thisGo.GetComponent("Item") != null){

					Item item = thisGo.GetComponent("Item") as Item;

					if (item.hasProperty("Player")){

						ItemPropertyDamageBurned damageProp = new ItemPropertyDamageBurned();
						damageProp.severity = 10;

						item.damage(damageProp, new Vector3()); //don't push the player

					}

				}
			}
		}
	}
}

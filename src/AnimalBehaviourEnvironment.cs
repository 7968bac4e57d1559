/*
 * Holds an animal's size rank and group and answers perception and food-chain questions for it:
 * what it can see or hear, what it may eat, and which nearest animal hunts it or which nearest
 * item it should chase. ItemPropertyAnimal sets the back link, so these queries read its live
 * position and facing.
 */
using UnityEngine;

// this class stores all information about an animal, and it's environmental situation.

public class AnimalBehaviourEnvironment {
	public static string classHerbivore = "herbivore";
	
	/// <summary>
	/// Size ranks are compared by canEat: an animal eats any animal with a strictly lower rank that
	/// is not in an inventory. So sizeMedium (1) eats sizeTiny (0) but not another medium animal.
	/// </summary>
	public static int sizeTiny = 0;
	public static int sizeMedium = 1;
	public static int sizeLarge = 2;
	public static int sizePlayer = 3;
	public static int sizeHuge = 4;
	public static int sizeBoss = 5;
	
	public ItemPropertyAnimal animal;
	public string animalGroup;
	public int animalSize;
	
	public string[] exceptFields(){
		return new string[] {"animal"};
	}
	
	public void setup(string _animalGroup, int _size){
		animalGroup = _animalGroup;
		animalSize = _size;
	}
	
	public bool canSee(Item i){
		if (i == null) return false; // bail out if item is non existing
		if (animal == null) return false;
		if (animal.item == null) return false;
		
		// Vision is a box ahead of the animal, under 1.5 units vertically and under 5
		// horizontally. With dir at 0.01, an item 3 units to the right and 1 up is seen, and the
		// same item 3 units to the left is not.
		if (Mathf.Abs(i.transform.position.y - animal.item.transform.position.y)<1.5f){
			if (Mathf.Abs(i.transform.position.x - animal.item.transform.position.x)<5){
				if ((animal.dir>0) == (i.transform.position.x > animal.item.transform.position.x)){ // facing the item
					return true;
				}
			}
		}
		return false;
	}
	
	public bool canHear(Item i){
		// Only the player can be heard, and only while in normal state, running with runProgress
		// above 10 and within 3 units.
		if (i==Player.current.item && Player.current.state==Player.stateNormal && Player.current.playerMovement.runProgress>10 && animal.item.distanceToPlayer()<3){
			return true;
		}
		return false;
	}
	
	public void update(){
		if (animal.item==null){
			Debug.Log("获得空物品：" + animal);
		}
	}
	
	public Item getHunter(){
		Item nearest = null;
		float nearestDistance = 0;
		foreach (ItemPropertyAnimal otherAnimal in ItemPropertyAnimal.allAnimals()){
			if (otherAnimal==this.animal) continue; // don't target yourself.
			if (!canSee(otherAnimal.item) && !canHear(otherAnimal.item)) continue; // don't target things out of view.
			if (otherAnimal.environment.canEat(animal.item)){ // if it's eat-able
				if (nearest==null || Vector3.Distance(otherAnimal.item.transform.position, animal.item.transform.position)<nearestDistance){
					nearest = otherAnimal.item;
					nearestDistance = Vector3.Distance(otherAnimal.item.transform.position, animal.item.transform.position);
				}
			}
		}
		return nearest;
	}
	
	/// <summary>
	/// Picks the nearest perceived edible item by this class's size rule, not by
	/// ItemPropertyAnimal.canEat.
	/// </summary>
	public Item getTarget(){
		Item nearest = null;
		float nearestDistance = 0;
		foreach (Item i in Item.allItems){
			if (!canSee(i) && !canHear(i)) continue; // don't target things out of view.
			if (canEat(i)){ // if it's eat-able
				if (nearest==null || Vector3.Distance(i.transform.position, animal.item.transform.position)<nearestDistance){ // if there is no target or it's the closest
					if (!markedForEating(i)){
						nearest = i;
						nearestDistance = Vector3.Distance(i.transform.position, animal.item.transform.position);
					}
				}
			}
		}
		return nearest;
	}
	
	public bool markedForEating(Item i){
		return false;
	}
	
	public bool canEat(Item i){
		if (i.inInventory()) return false; // can't eat ingredients in inventory.
		if (i.hasProperty("动物")){
			ItemPropertyAnimal otherAnimal = i.getProperty("动物") as ItemPropertyAnimal;
			if (otherAnimal.environment.animalSize<animalSize){
				return true;
			}
		}
		return false;
	}
}

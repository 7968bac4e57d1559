/*
 * Base for animal movement styles: it keeps the moving item, whose link ItemPropertyAnimal
 * restores after loading, and lists edible targets through the animal's virtual canEat rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalMovement {
	public Item item;
	
	public string[] exceptFields(){
		return new string[] {"item"};
	}

	public virtual void updateMovement(){
	}
	
	public ItemPropertyAnimal animal(){
		return item.getProperty("动物") as ItemPropertyAnimal;
	}
	
	public virtual List<Item> getTargets(){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		
		List<Item> targets = new List<Item>();
		foreach (Item i in Item.allItems){
			if (animal.canEat(i)){
				targets.Add(i);
			}
		}
		return targets;
	}
}

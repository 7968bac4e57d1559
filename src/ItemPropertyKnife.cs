/*
 * Lets a knife act on other items. simpleEditorCombines names the available action, and
 * simpleEditorCombine performs it: on a carcass it detaches one random child item, and on a dead
 * "动物" with a carcass name it spawns that carcass and destroys the animal.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemPropertyKnife : ItemProperty
{
	public override bool canUse ()
	{
		return true;
	}

	
	public override string simpleEditorCombines (Item i)
	{
		if(i.hasProperty("Carcass")){
			List<GameObject> valid = validCarveObjects(i);
			if(valid.Count>0){
				return "Carve";
			}
		}else if(i.hasProperty("动物")){
			ItemPropertyAnimal animal=i.getProperty("动物") as ItemPropertyAnimal;
			if(animal.readyForCarcass()){
				return "Butcher";
			}
		}	
		return string.Empty;
	}

	public override string useText ()
	{
		return "右击屠宰肉";
	}




	public override void simpleEditorCombine (Item i)
	{
		if(i.hasProperty("Carcass")){
			List<GameObject> valid = validCarveObjects(i);
			if(valid.Count>0){
				// Random.Range with int bounds excludes the maximum, giving an index from 0 to
				// Count-1. Caches of both objects are reset after detaching.
				GameObject chosen = valid[Random.Range(0, valid.Count)];				
				chosen.transform.parent=null;				
				CachedAccess.reset(chosen, true);
				CachedAccess.reset(i.gameObject, true);
			}
			
			
		}else if(i.hasProperty("动物")){
			ItemPropertyAnimal animal=i.getProperty("动物") as ItemPropertyAnimal;
			if(animal.deathTicks>50&&animal.carcass!=string.Empty){
				Item.CreateItem(animal.carcass,animal.item.transform.position.x, animal.item.transform.position.y);
				animal.item.destroy();
			}
			


		}	
	}

	public List<GameObject> validCarveObjects(Item i){
		List<GameObject> children=GameObjectTools.getAllGameObjects(i.gameObject);
		List<GameObject> valid = new List<GameObject>();
		foreach(GameObject go in children){
			// The parent check excludes a top-level object; only children with an Item component
			// qualify.
			if(go.transform.parent!=null && go.GetComponent("Item")!=null){
				valid.Add(go);
			}
		}
		return valid;
	}
}

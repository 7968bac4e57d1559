/*
 * Now and then spawns a child of the first childrenTypes entry at a free "slot" object. The child
 * is tiny, has no rigidbody and is parented to this item, so a Grow property can enlarge it.
 * hasChildAtPosition decides whether a slot is taken. Right-clicking detaches a random child item
 * and marks it for pickup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyGrowChildren : ItemProperty {

	public string[] childrenTypes = new string[0];

	public override void update(){

		if (GameManager.isPaused()){ return; }

		// The chance per update is 1 in (int)(5000 / timeScale²): 1 in 5000 at scale 1, and 1 in
		// 1250 at scale 2.
		if (Random.Range(0, (int)(5000.0f / Mathf.Pow(Time.timeScale, 2))) == 2){

			GameObject[] options = item.gameObject.getChildrenNameContains("slot");
			GameObject randomChild = null;

			// Returns early when no slot is free, so the random retry loop below is sure to find a
			// free slot and end.
			for (var i = 0; i <= options.Length; i++){
				if (i == options.Length){ return; } //there are no free slots available
				if (hasChildAtPosition(options[i]) == false){ break; }
			}

			while (true){
				randomChild = options[Random.Range(0, options.Length)];
				if (hasChildAtPosition(randomChild) == false){ break; }
			}

			Item result = Item.CreateItem(childrenTypes[0], randomChild.transform.position.x, randomChild.transform.position.y);
			Object.Destroy(result.rigidbody);
			result.transform.position = randomChild.transform.position;
			result.transform.localScale = Vector3.one * 0.05f;
			result.definition.zdepth = result.transform.position.z;
			result.gameObject.transform.parent = item.transform; 

			if (result.getProperty("Grow") != null){
				ItemPropertyGrow itemProperty = result.getProperty("Grow") as ItemPropertyGrow;
				// A growProgress of 0 makes the new child start at scale 0.05 and grow from there.
				itemProperty.growProgress = 0.0f;
			}

			CachedAccess.reset(result.gameObject);
			CachedAccess.reset(item.gameObject);

		}

	}

	public Item getRandomChild(){

		List <GameObject> children = item.gameObject.getAllGameObjects();

		List <Item> items = new List <Item> ();

		foreach (GameObject go in children){
			// Skips the item's own object so that only descendants are candidates.
			if (go == item.gameObject){ continue; }
			if (go.GetComponent("Item") != null){
				Item childItem = go.GetComponent("Item") as Item;
				items.Add(childItem);
			}
		}

		if (items.Count == 0){
			return null;
		}
		else return items[Random.Range(0, items.Count)];

	}
	
	public override bool canUse(){
		if (getRandomChild() != null){
			return true;
		}
		return false;
	}

	public override string useText(){
		if (getRandomChild() != null){
			return "右击捡起产品";
		}
		return string.Empty;
	}

	public override bool handleRightClick(){

		Item randomChild = getRandomChild();

		if (randomChild != null){
			CachedAccess.reset(item.gameObject);
			randomChild.transform.parent = null;
			CachedAccess.reset(randomChild.gameObject);

			randomChild.draggingHelper.shouldPickUp = 2;

			return true;
		}

		return false; //don't consume the item if there are no children cause it's used up
	}

	public bool hasChildAtPosition(GameObject go){
		GameObject[] children = item.gameObject.getChildren();
		// Objects whose name lacks "slot" count as occupied. A slot is taken when a child named in
		// childrenTypes lies within 0.01 of it.
		if (go.name.IndexOf("slot") == -1){
			return true;
		}
		for (int i = 0; i < children.Length; i ++){
			if (Tools.arrayContains(childrenTypes, children[i].name)){
				if (Vector3.Distance(go.transform.position, children[i].transform.position) < 0.01f){
					return true;
				}
			}
		}
		return false;
	}
	
}

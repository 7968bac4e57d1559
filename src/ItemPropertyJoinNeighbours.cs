/*
 * On the first tick, and only once, scans the other JoinNeighbours items and the block map cells
 * around this item. The item is then set kinematic and not draggable.
 */
using UnityEngine;

public class ItemPropertyJoinNeighbours : ItemProperty {
	
	public bool jointsCreated = false;

	public override void update(){
		if (ticks == 1 && ! jointsCreated){
			jointsCreated = true;

			foreach (Item itemA in Item.allItems){
				if (itemA.hasProperty("JoinNeighbours") == false){ continue; }

				if (itemA == item){ continue; }

				if (Vector3.Distance(itemA.gameObject.transform.position, item.gameObject.transform.position) <= 1.05f){
				}
			}

			float x = item.transform.position.x;
			float y = item.transform.position.y;

			bool closeToBlockMap = false;

			// Checks the 3×3 block map cells at offsets −1 to 1 around the item's position.
			for (var i = -1; i <= 1; i++){
				for (var u = -1; u <= 1; u++){
					if (Level.current.blockMap.anythingAtWorldSpace( (float)(x+i), (float)(y+u) )){
						closeToBlockMap = true;				
					}
				}				
			}

			closeToBlockMap = true;
			item.definition.kinematic = closeToBlockMap;
			item.definition.draggable = !closeToBlockMap;

		}
	}

	public override void added(){
	}

}

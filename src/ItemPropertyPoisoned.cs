/*
 * Marks an item as poisoned: it logs a message when added and adds a tooltip line. After ten
 * ticks, update looks through the recorded collisions for items carrying ItemPropertyPoisoned.
 */
using UnityEngine;

public class ItemPropertyPoisoned : ItemProperty {

	GameObject light;

	public override void added(){
		Debug.Log("poisoned");
	}

	public override void removed(){
	}

	public override void update(){

		if (ticks > 10){
			foreach (Collision collision in (item.collisions.Values))
			{
				if (collision != null && collision.collider != null && collision.gameObject != null && collision.gameObject.GetComponent("Item") != null){
					Item itemCollided = collision.gameObject.GetComponent("Item") as Item;
					if (itemCollided.hasProperty("ItemPropertyPoisoned")){
						continue;
					}
				}
			}
		}
	}

	public override ToolTipLine tooltipLine(){
		return createToolTipLine("Poisoned");
	}

}

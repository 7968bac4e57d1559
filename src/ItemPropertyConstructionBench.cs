/*
 * Shows a construction zone around an activated bench and marks the items inside it. While
 * activated, update creates a backing UI, plus a layer panel at level 2 or above, keeps it centred
 * on the bench and grows it by openProgress. Each update also stamps lastInConstructionZone on
 * items within the zone box.
 */
using UnityEngine;

public class ItemPropertyConstructionBench : ItemProperty{

	/// <summary>
	/// Adds both UI references to the base list of excluded field names.
	/// </summary>
	public override string[] exceptFields(){
		return ArrayTools.concat(base.exceptFields(), new string[]{
			"zoneDisplay",
			"lgi",
		});
	}

	public override void removed(){
		base.removed();
		if(zoneDisplay != null){
			zoneDisplay.destroy();
		}
		if(lgi != null){
			lgi.destroy();
		}
	}



	public UI zoneDisplay;
	public LayerGUIInterface lgi;

	public int level = 0;

	public float openProgress = 0;
	public override void update(){
		base.update();

		if(item.isReallyDragging()){
			// Dragging or leaving the screen switches the bench off, which destroys the zone
			// display below.
			activatable()._activated = false;
		}

		if(!item.onScreen){
			activatable()._activated = false;
		}
		if(activated()){
			if(zoneDisplay == null){
				zoneDisplay = UI.create();
				zoneDisplay.setTexture("constructionbacking");
				if(level >= 2){
					// A level 2 or higher bench also creates a layer panel at the screen corner.
					// The panel destroys itself once no level 2 or higher bench is active.
					lgi = LayerGUIInterface.createLayerGUIInterface();
					lgi.swapOpenState(false);
					lgi.setPosition(UI.screenSize - Vector2.one*2);
				}
			}
			if(zoneDisplay != null){
				zoneDisplay.x = item.gameObject.transform.position.worldToUIPosition().x;
				zoneDisplay.y = item.gameObject.transform.position.worldToUIPosition().y;
				// The real size is set from openProgress further down. From 0 it reaches full size
				// in ten updates, and after closing it shrinks by 0.1 per update, so a quick
				// reopen starts partway.
				zoneDisplay.width = 0;
				zoneDisplay.height = 0;
			}
		}else{
			if(zoneDisplay != null){
				zoneDisplay.destroy();
				zoneDisplay = null;
			}
		}

		foreach(Item i in Item.allItems){
			if(itemInConstructionZone(i)){
				i.lastInConstructionZone = i.ticks;
			}
		}

		if(zoneDisplay != null){
			openProgress+=0.1f;
			zoneDisplay.width = openProgress*dimensions().x;
			zoneDisplay.height = openProgress*dimensions().y;
			zoneDisplay.updateLocation(true);
		}else{
			openProgress-=0.1f;
		}

		openProgress = Mathf.Clamp01(openProgress);
	}

	public bool itemInConstructionZone(Item i){
		if(!activated()){
			return false;
		}

		Vector2 myPos = this.item.transform.position.worldToUIPosition();
		Vector2 otherPos = i.transform.position.worldToUIPosition();
		// A box in UI space centred on the bench: level 1 accepts items within 5 units on each
		// axis, and any other level within 8.
		if(Mathf.Abs(myPos.x - otherPos.x) < dimensions().x/2f){
			if(Mathf.Abs(myPos.y - otherPos.y) < dimensions().y/2f){
				return true;
			}
		}
		return false;
	}

	public Vector2 dimensions(){
		if(level == 1){
			return new Vector2(10,10);
		}
		return new Vector2(16,16);
	}
}

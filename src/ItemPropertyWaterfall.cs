/*
 * Makes an item a waterfall source. It ignores collisions, sits on the normal water layer and
 * keeps a waterfall sound playing. While the world holds fewer water items than the configured
 * limit, it spawns a water item on every other randTicks value, positioned through the helper's
 * roof position. On its first update it attaches a ProgressText with a range of 12.
 */
using UnityEngine;

public class ItemPropertyWaterfall : ItemProperty {

	public int direction;

	public int createdCount = 0;

	public int countWater(){
		int count = 0;

		// Scans every item, so each spawn check costs a full pass over all items.
		foreach (Item i in Item.allItems){
			if (i.hasProperty("Water")){
				count++;
			}
		}

		return count;
	}

	public override bool ignoreAllCollisions(){
		return true;
	}
	
	public override int collisionLayer(){
		return GameConfig.layerNormalWater;
	}

	public override void update(){

		if (! item.hasProperty("ProgressText")){
			ItemPropertyProgressText progressText = new ItemPropertyProgressText();
			progressText.distanceToPlayer = 12.0f;
			progressText.text = GameText.waterfall;
			item.addProperty(progressText);
		}

		base.update();

		Audio.setSoundPlaying("waterfall_**", item.gameObject, true, 1.0f);

		if (randTicks % (2) == 0 && countWater() < GameConfig.detailWaterfallWater){
			createdCount++;
			Vector3 wfPosition = item.transform.position;
				wfPosition += Vector3.right * Random.Range(0.0f, 0.2f);
				wfPosition += Vector3.down;
				wfPosition = item.helper.getRoofPosition(wfPosition);
				wfPosition += Vector3.down * 1.5f;
				Item result = Item.CreateItem("water", wfPosition.x, wfPosition.y);
				result.gameObject.layer = GameConfig.layerNormalWater;
				GameObjectTools.setVelocity(result.rigidbody, Vector3.zero);
				ItemPropertyWater newItem = result.getProperty("Water") as ItemPropertyWater;
				newItem.createdPosition = new Vector3(wfPosition.x, wfPosition.y, 10);
				// The water recycles back to its created position, which is stored with z set to
				// 10.
				newItem.recycleAtPosition = true;
			}

	}

}

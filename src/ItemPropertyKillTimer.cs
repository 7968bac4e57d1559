/*
 * Destroys the item once its tick count exceeds time.
 */
using UnityEngine;

public class ItemPropertyKillTimer : ItemProperty {
	public int time;

	public override void update(){
		if (ticks > time){
			item.destroy();
		}
	}

}

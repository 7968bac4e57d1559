/*
 * Selects starting items in init by hashing the island seed with each item name, keeping an item
 * when the hashed float is under 0.5, then shuffling the kept list. When the game starts, each
 * kept item is created and put into the inventory, and items that fail to be created are logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class IslandPropertyStartingEquipment : IslandProperty {

	public List<string> items;

	public override void init () {
		items = new List<string>();
		maybeAddPossibility ("rifle");
		maybeAddPossibility ("ammo");
		maybeAddPossibility ("bandages");
		items = Tools.shuffle (items);
	}
	
	public override void gameStarted() {
		foreach (var item in items) {
			var itOb = Item.CreateItem (item, 0f, 0f);
			if (itOb != null) {
				itOb.tryToPlaceInInventory ();
			} else {
				Debug.Log ("创建物品出错：" + item);
			}
		}
	}
	
	public override float chance () {
		return 100.0f;
	}

	public void maybeAddPossibility (string poss) {
		// don't let inventory get too large
		if (items.Count >= 8) {
			return;
		}
		float f = Tools.jenkinsFloat (
			RandomIsland.current.jenkinsSeed + "_se_" + poss, 
			0, 1);

		if (f < 0.5f) {
			items.Add (poss);
		}
	}
}

/*
 * Lets clothing be combined in the simple editor onto an item with the Player property. The
 * combine sets that player's clothes to "Cape" and flags this item for removal.
 */
using UnityEngine;

public class ItemPropertyClothes : ItemProperty {

	public ItemPropertyClothes() {}
	
	public override void update()
	{
	}

	public override string simpleEditorCombines (Item i)
	{
		if (i.hasProperty("Player")) {
			return "穿衣服";
		}
		return string.Empty;
	}

	public override bool canUse()
	{
		return true;
	}

	public override string useText()
	{
		if (item.usingItem()) {
			return "左击玩家装备";
		}
		return "右击使用";
	}

	public override void simpleEditorCombine (Item i)
	{
		if (i.hasProperty("Player")) {
			ItemPropertyPlayer p = i.getProperty("Player") as ItemPropertyPlayer;
			p.clothes = "Cape";
			item._shouldRemove = true;
			return;
		}
	}

}

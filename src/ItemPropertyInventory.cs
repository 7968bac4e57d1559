/*
 * Makes an item wearable as the player's inventory: combining it with the player stores it
 * hibernated in player state, drops the previously worn inventory, or a new light backpack if
 * none, two units above the player, and destroys this item.
 */
using UnityEngine;

public class ItemPropertyInventory : ItemProperty
{
	public string type = string.Empty;

	public ItemPropertyInventory()
	{

	}

	public override bool canUse()
	{
		return true;
	}

	public override string simpleEditorCombines(Item i)
	{
		if (i.hasProperty("Player"))
		{
			return "Wear";
		}
		return string.Empty;
	}

	public override void simpleEditorCombine(Item i)
	{
		if (i.hasProperty("Player"))
		{
			Debug.Log("设置类型：" + type);
			PlayerState.playerState.currentInventoryType = this.type;
			Item ii;
			if (PlayerState.playerState.currentInventoryItem != string.Empty)
			{
				ii = LevelHibernate.unhibernateItem(PlayerState.playerState.currentInventoryItem);
			}
			else
			{
				ii = Item.CreateItem("backpack_light", 0, 0);
			}
			if (ii != null)
			{
				ii.transform.position = Player.current.transform.position + Vector3.up * 2f;
			}
			// Hibernated before destroy so the stored record is taken from the live item.
			PlayerState.playerState.currentInventoryItem = LevelHibernate.hibernateItem(item);
			Player.current.resetInventoryModel();
			item.destroy();
		}
	}
}

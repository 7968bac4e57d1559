/*
 * Spawns a steam item at the vent's position every tenth tick.
 */
using UnityEngine;

public class ItemPropertyVent : ItemProperty
{
	public ItemPropertyVent()
	{

	}

	public override void update()
	{
		if (ticks % 10 == 0)
		{
			Item.CreateItem("steam", item.transform.position.x, item.transform.position.y);
		}
	}
}

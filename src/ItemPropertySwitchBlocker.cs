/*
 * Removes the item once its accumulated damage reaches 50.
 */
using UnityEngine;

public class ItemPropertySwitchBlocker : ItemProperty {

	public	ItemPropertySwitchBlocker()
	{

	}

	public override void update ()
	{
		if (item.getDamage() >= 50) {
			item._shouldRemove = true;
		}
	}
}

/*
 * Fires a fuse-bearing assembly. activate resolves the item's direct parent Item, or the item
 * itself if there is no parent Item. It then activates that item's Activatable and calls its
 * Fuse's landed, which triggers the fuse at once.
 */
using UnityEngine;

public class ItemPropertyActivateFuse : ItemProperty {

	public ItemPropertyActivateFuse()
	{

	}

	public override void update ()
	{
		base.update ();
	}

	public void activate()
	{
		item.cachedUltimateParent = null;
		Item parentItem = item;
		if (item.transform.parent != null) {
			parentItem = item.transform.parent.gameObject.GetComponent("Item") as Item;
			if (parentItem == null) parentItem = item;
		}

		if (parentItem.hasProperty("Activatable")) {
			ItemPropertyActivatable act = parentItem.getProperty("Activatable") as ItemPropertyActivatable;
			act.activate();
		}
		if (parentItem.hasProperty("Fuse")) {
			ItemPropertyFuse fuse = parentItem.getProperty("Fuse") as ItemPropertyFuse;
			fuse.landed();
		}
	}

}

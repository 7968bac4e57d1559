/*
 * Ammunition that reloads an item with the Loadable property when combined in the simple editor,
 * aiming at that item's carryhandle child. Each reload spends one from Quantity if present, and
 * otherwise destroys this item.
 */
using UnityEngine;

public class ItemPropertyLoad : ItemProperty {

	public	string	type;

	public ItemPropertyLoad()
	{

	}

	public override string simpleEditorCombines (Item i)
	{
		if (i.hasProperty("Loadable")) {
			simpleEditorCombineTarget = i.gameObject.findChild("carryhandle");
			return "Reload";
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
			return "左击枪支填装";
		}
		return "右击使用";
	}

	public override void simpleEditorCombine (Item i)
	{
		if (i.hasProperty("Loadable")) {
			ItemPropertyLoadable l = i.getProperty("Loadable") as ItemPropertyLoadable;
			l.reload(item);
			if (item.hasProperty("Quantity")) {
				ItemPropertyQuantity q = item.getProperty("Quantity") as ItemPropertyQuantity;
				q.deplete();
			} else {
				item.destroy();
			}
			return;
		}
	}
}

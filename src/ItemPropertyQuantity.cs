/*
 * Shows a stack's count by enabling only renderers whose object name equals quantity, which
 * defaults to 4. deplete lowers it by one and destroys the item at zero or below.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyQuantity : ItemProperty {

	public	int	quantity = 4;

	public ItemPropertyQuantity()
	{

	}

	public override void update ()
	{
		List<GameObject> all = item.gameObject.getAllGameObjects();

		foreach (GameObject child in all) {
			if (child.renderer != null) {
				if (child.name == quantity.ToString()) {
					child.renderer.enabled = true;
				} else {
					child.renderer.enabled = false;
				}
			}
		}
	}

	public void deplete()
	{
		quantity--;
		if (quantity <= 0) {
			item.destroy();
		}
	}
}

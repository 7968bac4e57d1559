/*
 * An item property with no behaviour beyond its base.
 */
using UnityEngine;

public class ItemPropertyLevelHeight : ItemProperty {

	public	ItemPropertyLevelHeight()
	{

	}

}

/*
 * Marks an item as a feather; its per-tick update does nothing.
 */
using UnityEngine;

public class ItemPropertyFeather : ItemProperty {

	public ItemPropertyFeather()
	{
	}

	public override void update ()
	{
	}
}

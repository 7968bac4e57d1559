/*
 * Marks an item as a block; its added hook does nothing.
 */
using UnityEngine;

public class ItemPropertyBlock : ItemProperty {

	public ItemPropertyBlock()
	{

	}

	public override void added ()
	{
	}
}

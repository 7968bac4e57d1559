/*
 * Returns true from ignorePhysics for any other item and from canIgnoreCollision.
 */
using UnityEngine;

public class ItemPropertyNoCollision : ItemProperty
{
	public ItemPropertyNoCollision()
	{

	}

	public override bool ignorePhysics(Item other) {
		return true;
	}

	public override bool canIgnoreCollision() {
		return true;
	}
}

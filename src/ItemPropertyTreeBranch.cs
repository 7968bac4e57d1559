/*
 * Tree branches ignore collisions and physics against every other item.
 */
using UnityEngine;

public class ItemPropertyTreeBranch : ItemProperty {

	public ItemPropertyTreeBranch()
	{

	}

	public override bool canIgnoreCollision()
	{
		return true;
	}

	public override bool ignorePhysics(Item other)
	{
		return true;
	}
}

/*
 * Item property whose update only defers to the base update.
 */
using UnityEngine;

public class ItemPropertyDragNormal : ItemProperty
{
	

	public override void update ()
	{
		
		base.update ();
	}
}

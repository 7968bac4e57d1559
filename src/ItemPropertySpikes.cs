/*
 * Bleeds items with the checked property that come within 1 unit of the spikes, using the
 * StatWeaponDamage value, and ignores physics with everything.
 */
using UnityEngine;

public class ItemPropertySpikes : ItemProperty
{
	public bool closeLatch;

	public ItemPropertySpikes()
	{
		
	}
	
	public override void handleHit(Item other)
	{
		
	}
	
	public override void update()
	{
		bool anyClose = false;
		if (!this.item.isReallyDragging() && !this.item.inInventory())
		{
			foreach (Item item in Item.allItems)
			{
				if (item.hasProperty("动物") && item != this.item && item.distanceTo(this.item) < 1f && this.item.hasProperty("StatWeaponDamage"))
				{
					anyClose = true;
					// One latch serves all items, so while any qualifying item stays close no
					// other item is damaged; it clears only once none is near.
					if (!this.closeLatch)
					{
						item.damage(new ItemPropertyDamageBleeding(), (this.item.getProperty("StatWeaponDamage") as ItemPropertyStatWeaponDamage).getDamage(), default(Vector3));
						this.closeLatch = true;
					}
				}
			}
		}
		if (!anyClose)
		{
			this.closeLatch = false;
		}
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

/*
 * Extends storage so that every flammable item inside is set on fire, and gives the fireplace an
 * inert OnFire property while one is present; otherwise its OnFire property is removed.
 */
using UnityEngine;

public class ItemPropertyFireplace : ItemPropertyStorage
{
	public bool lit;
	
	public ItemPropertyFireplace()
	{
		
	}
	
	public override void update()
	{
		base.update();
		if (this.ei != null)
		{
			// Reset before scanning so lit reflects only the current contents; when ei is null the
			// previous value carries over.
			this.lit = false;
			foreach (ExtensibleInterfaceInventory extensibleInterfaceInventory in this.ei.inventories)
			{
				FlexibleInventory fi = extensibleInterfaceInventory.fi;
				foreach (FlexibleInventoryItem flexibleInventoryItem in fi.allItems)
				{
					CachedAccess.reset(flexibleInventoryItem.i.gameObject, true);
					if (flexibleInventoryItem.i.hasProperty("Flammable"))
					{
						if (!flexibleInventoryItem.i.hasProperty("OnFire"))
						{
							flexibleInventoryItem.i.addProperty(new ItemPropertyOnFire());
						}
						this.lit = true;
					}
				}
			}
		}
		if (this.lit)
		{
			ItemPropertyOnFire p = new ItemPropertyOnFire();
			p.inert = true;
			this.item.addProperty(p);
		}
		else if (this.item.hasProperty("OnFire"))
		{
			this.item.removeProperty(this.item.getProperty("OnFire"));
		}
	}
}

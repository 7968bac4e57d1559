/*
 * Crafting bench whose level chooses both the recipe context and the model name. Update keeps an
 * OnFire property on the item exactly while the interface ei exists and is open.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyForge : ItemPropertyBench
{
	public int lastCraft = -100;
	
	public override string getContext()
	{
		string[] c = {string.Empty, Recipe.contextForge, Recipe.contextAdvancedForge}; 
		// Level 0 gives an empty context, so level must be 0 to 2.
		return c[level];
	}
	
	public override string getModel()
	{
		return "crafting-forge" + level;
	}
	
	public override void update()
	{
		base.update();

		if (showFire())
		{
			if (!item.hasProperty("OnFire"))
			{
				item.addProperty(new ItemPropertyOnFire());
			}
		}
		else
		{
			if (item.hasProperty("OnFire"))
			{
				item.removeProperty(item.getProperty("OnFire"));
			}
		}
	}
	
	public bool showFire()
	{
		if (ei != null)
		{
			if (ei.open)
			{
				return true;
			}
		}
		return false;
	}
}

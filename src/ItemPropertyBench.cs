/*
 * A storage property whose interface is a crafting interface. The interface is built from
 * getContext (empty unless overridden) and getModel, sized by openWidth and openHeight, and kept
 * off the backpack display.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyBench : ItemPropertyStorage
{
	public virtual string getContext() 
	{
		return string.Empty;
	}
	
	public int level = 1;
	
	public override bool allowBackpackDisplay()
	{
		return false;
	}
	
	public override void update()
	{
		base.update();
	}
	
	public override ExtensibleInterface createInterface()
	{
		string context = getContext();
		
		string model = getModel();
		
		ExtensibleInterface ei = CraftingInterface.createCraftingInterface(context, model);
		ei.openWidth = openWidth;
		ei.openHeight = openHeight;
		
		return ei;
	}
}

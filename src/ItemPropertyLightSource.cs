/*
 * An item property whose only behaviour is returning true from stopMapReset.
 */
using UnityEngine;

public class ItemPropertyLightSource : ItemProperty
{
	public ItemPropertyLightSource()
	{
		
	}
	
	public override bool stopMapReset()
	{
		return true;
	}
}

/*
 * Lets this property kind stack by returning true from allowPropertyStacking.
 */
using UnityEngine;

public class ItemPropertyStat : ItemProperty
{
	public override bool allowPropertyStacking()
	{
		return true;
	}
}

/*
 * Marks an item as burnable and decides whether a fire source can ignite it, turning down items
 * that are heavily charred or wet enough to stop fire. It also lets the item be combined with a
 * fireplace, which places it at one of the fireplace's fire points and sets it on fire.
 */
using System;
using UnityEngine;

public class ItemPropertyFlammable : ItemProperty
{
	public override void added()
	{
	}

	public bool canCatchFire(float flammabilitySource)
	{
		// The item is checked for a Flammable property by name, and that property, not necessarily
		// this instance, supplies the difficulty below.
		if (!this.item.hasProperty("Flammable"))
		{
			return false;
		}
		ItemPropertyDamageCharred itemPropertyDamageCharred = this.item.getProperty("DamageCharred") as ItemPropertyDamageCharred;
		// Severity above 100 blocks fire; at exactly 100 the item can still catch fire.
		if (itemPropertyDamageCharred != null && itemPropertyDamageCharred.severity > 100f)
		{
			return false;
		}
		if (this.item.hasProperty("Wetness"))
		{
			ItemPropertyWetness itemPropertyWetness = this.item.getProperty("Wetness") as ItemPropertyWetness;
			if (itemPropertyWetness.stopFire())
			{
				return false;
			}
		}
		ItemPropertyFlammable itemPropertyFlammable = this.item.getProperty("Flammable") as ItemPropertyFlammable;
		// Ignites when the source at least matches the difficulty: with the default of 1, a source
		// of 1 passes and 0.5 does not.
		return itemPropertyFlammable.catchFireDifficulty <= flammabilitySource;
	}

	public override string simpleEditorCombines(Item i)
	{
		if (i.hasProperty("Fireplace"))
		{
			return "Light";
		}
		return string.Empty;
	}

	public override void simpleEditorCombine(Item i)
	{
		if (i.hasProperty("Fireplace"))
		{
			this.item.helper.setParent(i);
			GameObject[] childrenNameContains = GameObjectTools.getChildrenNameContains(i.gameObject, "firepoint");
			// Picks a random child whose name contains "firepoint"; the integer form of
			// Random.Range excludes its upper bound, so the index stays within the array.
			Vector3 position = childrenNameContains[UnityEngine.Random.Range(0, childrenNameContains.Length)].transform.position;
			this.item.definition.colliderEnabled = false;
			this.item.addProperty(new ItemPropertyOnFire
			{
				amount = 1f
			});
			this.item.gameObject.transform.position = position;
		}
	}

	public override void update()
	{
		base.update();
	}

	public float catchFireDifficulty = 1f;

	public float fireLife = 300f;

	public bool destroyedByFire = true;
}

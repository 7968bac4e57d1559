/*
 * Defines weapon damage and durability stats. Damage properties stack: the damage range is the sum
 * of low and high over every ItemPropertyStatWeaponDamage on the item. Only the stacking-primary
 * one on a throwable, swingable or rifle item gives a tooltip line.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyStatWeaponDamage : ItemPropertyStat {
	public int low = 0;
	public int high = 0;

	public ItemPropertyStatWeaponDamage() {

	}

	public ItemPropertyStatWeaponDamage getStackedProperties() {
		ItemPropertyStatWeaponDamage stacked = new ItemPropertyStatWeaponDamage();

		foreach(ItemProperty ip in item.properties) {
			if(ip is ItemPropertyStatWeaponDamage) {
				ItemPropertyStatWeaponDamage st = ip as ItemPropertyStatWeaponDamage;
				stacked.low += st.low;
				stacked.high += st.high;
			}
		}


		return stacked;
	}

	/// <summary>
	/// Sums a given list the same way; an empty list gives a range of 0 to 0.
	/// </summary>
	public static ItemPropertyStatWeaponDamage stackProperties(List<ItemPropertyStatWeaponDamage> wds) {
		ItemPropertyStatWeaponDamage stacked = new ItemPropertyStatWeaponDamage();

		foreach(ItemPropertyStatWeaponDamage st in wds) {
			stacked.low += st.low;
			stacked.high += st.high;
		}


		return stacked;
	}

	// Get a semi-random value between low and high.
	public int getDamage() {
		ItemPropertyStatWeaponDamage stacked = getStackedProperties();
		// Range on ints excludes the upper bound, so the +1 makes high reachable: with a stacked
		// range of 3 to 5, the result is 3, 4 or 5.
		return UnityEngine.Random.Range(stacked.low, stacked.high + 1);
	}

	public bool validWeapon() {
		if(item.hasProperty("Throwable")) return true;
		if(item.hasProperty("Swingable")) return true;
		if(item.hasProperty("Rifle")) return true;

		return false;
	}

	public override ToolTipLine tooltipLine() {
		if(!stackingPrimary) return null;
		if(!validWeapon()) return null;
		ItemPropertyStatWeaponDamage stacked = getStackedProperties();
		return new ToolTipLine { line = "伤害:" + stacked.low + " - " + stacked.high, order = ToolTipLine.orderDamage};
	}
}

public class ItemPropertyStatDurability : ItemPropertyStat {
	public int durability = 100;

	public ItemPropertyStatDurability() {

	}
}

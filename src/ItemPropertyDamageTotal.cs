/*
 * Fainting meter. Update copies the current player's total damage, but only if the owning item has
 * the named animal property; otherwise it logs and keeps the old value. The icon shows above 50,
 * with progress damage / 100.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyDamageTotal : ItemProperty
{
	public float damage;
	
	public override void update()
	{
		ItemPropertyAnimal pa = (item.getProperty("动物") as ItemPropertyAnimal);
		
		if (pa == null)
		{
			Debug.Log("动物为空");
			return;
		}
		
		damage = Player.current.getDamage();
	}
	
	public override string iconName()
	{
		return "昏倒";
	}
	
	public override bool showIcon()
	{
		return damage > 50;
	}
	
	public override float iconProgress()
	{
		return damage / 100.0f;
	}
	
	public override int iconSlot()
	{
		return 28;
	}
	
	public override string iconToolTipName()
	{
		return "昏倒";
	}
	
	public override string iconToolTipBody()
	{
		return "这条显示了你的受伤总数 - 一旦充满，你就会昏倒";
	}
}

/*
 * Lets a bandage be applied to the player through the simple editor combine, which flags every
 * damage property on the player and the bandage itself for removal.
 */
using UnityEngine;

public class ItemPropertyBandage : ItemProperty
{
	public ItemPropertyBandage()
	{

	}
	
	public override bool canUse()
	{
		return true;
	}
	
	public override string useText()
	{
		if (item.usingItem())
		{
			return "左击玩家治愈";
		}
		return "右击使用";
	}

	public override string simpleEditorCombines(Item i)
	{
		if (i.hasProperty("Player"))
		{
			// The combine target is the spine joint found by name in the scene.
			this.simpleEditorCombineTarget = GameObject.Find("C:Jnt_Spine1");
			return "Bandage";
		}
		return string.Empty;
	}

	public override void simpleEditorCombine(Item i)
	{
		Debug.Log ("Doing simple editor combine");
		if (i.hasProperty("Player"))
		{
			foreach (ItemProperty p in i.properties)
			{
				if (p is ItemPropertyDamage)
				{
					p._shouldRemove = true;
					item._shouldRemove = true;
				}
			}
		}
	}
}

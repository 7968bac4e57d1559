/*
 * Models a liquid container whose fill level amount is capped at 1 each update. Rain adds 0.1
 * while upright, and submersion outside the inventory fills it completely with a different
 * contents label. Tilting it into the 145 to 225 degree range pours 0.1 per update as spawned
 * water items, with the pour sounds timed by lastPouring. Combining it with the player drinks 0.1,
 * relieving thirst for rain-filled contents and making the player sick otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyContainer : ItemProperty
{
	public float amount;

	public float extraAngle;

	/// <summary>
	/// Updates since the last pour: the loop sound plays while this is below 5, and the end sound
	/// fires once when it reaches 20.
	/// </summary>
	public int lastPouring;

	public string contents = string.Empty;

	public ItemPropertyContainer()
	{
		
	}
	
	public override void added()
	{
		extraAngle = 160;
	}
	
	public override void handleRainDrop()
	{
		// Any angle outside the pouring range counts as upright; the contents label is replaced
		// only when nearly empty, so rain falling into a container holding more than 0.05 keeps
		// the existing label.
		if (!Tools.angleBetween(this.item.transform.eulerAngles.z + this.offsetAngle(), 145f, 225f))
		{
			if (this.amount < 0.05f)
			{
				this.contents = "淡水";
			}
			this.amount += 0.1f;
		}
	}
	
	public float offsetAngle()
	{
		return 0f;
	}
	
	public override void update()
	{
		if (amount > 1f)
		{
			amount = 1f;
		}

		lastPouring++;

		if (lastPouring < 5) {
			Audio.setSoundPlaying ("container_pour_**", this.item.gameObject, true, 1);
		} else if (lastPouring == 20) {
			Audio.playSound ("container_pour_end_**", this.item.gameObject);
		}

		bool inDaWater = (WaterController.current.levelFor(item.transform.position.x) > item.transform.position.y);
		if (!item.inInventory() && inDaWater)
		{
			contents = "海水";
			amount = 1f;
		}
		if (!inDaWater)
		{
			if (amount > 0f)
			{
				if (Tools.angleBetween(this.item.transform.eulerAngles.z + this.offsetAngle(), 145f, 225f))
				{
					lastPouring = 0;
					Item i = Item.CreateItem("water", this.item.transform.position.x + UnityEngine.Random.Range (0f, 0.2f), this.item.transform.position.y - 1f);
					GameObjectTools.setVelocity(i.rigidbody, Vector3.zero);
					amount -= 0.1f;
				}
			}
		}
		if (this.item.isReallyDragging())
		{
			GameObjectTools.setAngularVelocity(this.item.rigidbody, Vector3.zero);
			float v = Input.GetAxis("鼠标滚轴");
			if (Mathf.Abs(v) > 0.05f)
			{
			}
		}
	}
	
	public override ToolTipLine tooltipLine()
	{
		string str = string.Empty;
		if (amount > 0.8f)
		{
			str = "满" + str;
		}
		else if (amount < 0.01f)
		{
			str = "空" + str;
		}
		if (amount >= 0.01f)
		{
			str = str + "包含" + contents;
		}
		return createToolTipLine(str);
	}

	public override List<EditorCombineInformation> editorCombines(Item i)
	{
		if (i.hasProperty("Player"))
		{
			EditorCombineInformation first = editorCombineInformation(i, GameObject.Find("C:Jnt_Neck"), "Drink");
			return editorCombineInformationList(first);
		}
		return null;
	}

	public override void editorCombine(Item i, GameObject gobj)
	{
		// Needs strictly more than 0.1, so a container at exactly 0.1 cannot be drunk from; the
		// clamp below keeps amount from going negative.
		if (amount > 0.1f)
		{
			Audio.playSound("player_drink_**", item.gameObject);
			amount -= 0.1f;
			if (amount < 0f)
			{
				amount = 0f;
			}
			if (contents == "淡水")
			{
				Player.current.thirst.thirst -= Player.current.thirst.capacity;
				PlayerState.miscMilestone("drinkbucket");
			}
			else
			{
				Player.current.item.damage(new ItemPropertyDamageSick(), 10, default(Vector3));
				PlayerState.miscMilestone("drinkbucketwrong");
			}
		}
	}
	
	public override bool canUse()
	{
		return true;
	}
	
	public override string useText()
	{
		if (!beingUsed())
		{
			if (amount < 0.2f) {
				return "在瀑布下灌水";
			}
			return "右击使用";
		}
		return "左击玩家饮水";
	}
}

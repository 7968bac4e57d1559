/*
 * Cold-illness damage as an item property. On an item with a Player property, each unpaused update
 * has a 1-in-200 chance (Random.Range over 0 to 199) to play a cough, and at least 50 ticks must
 * pass between coughs. Severity thresholds choose the icon name and slot.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyDamageCold : ItemPropertyDamage
{
	
	public int lastCough;
	
	public override void update()
	{
		base.update();
		
		if (!paused() && item.hasProperty("Player") && UnityEngine.Random.Range(0, 200) == 25 && ticks - lastCough > 50)
		{
			lastCough = ticks;
			Audio.playSound("player_cough_**", item.gameObject);
		}
		
	}
	
	public override string iconName() 
	{
		if (severity < 25f) return "Sniffling\nNose"; // 流涕鼻子
		else if (severity < 50f) return "喉咙痛"; // 喉咙痛
		else if (severity < 80f) return "Fever"; // 发烧
		return "Pneumonia"; // 肺炎
	}
	
	public override int iconSlot() 
	{
		// The slot thresholds (25, 66) differ from the name thresholds (25, 50, 80). For example,
		// severity 60 gives the third name but the second slot.
		if (severity < 25f) return (int) PlayerState.SpecialDamageMessageIcons.ColdStep1;
		else if (severity < 66) return (int) PlayerState.SpecialDamageMessageIcons.ColdStep2;
		return (int) PlayerState.SpecialDamageMessageIcons.ColdStep3;
	}
	
	public override string progressText() 
	{
		return GameText.damageCold;	
	}
	
	public override string iconToolTipName()
	{
		return iconName();
	}
	
	public override string iconToolTipBody()
	{
		return "时刻保暖，以防生病！";
	}
}

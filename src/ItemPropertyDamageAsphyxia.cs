/*
 * Drowning damage as an item property. Each unpaused update records in rising whether severity
 * went up since the last unpaused update. The icon name and slot show the drowning variant while
 * the current player's breath is below 0.01, and the asphyxia variant otherwise.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyDamageAsphyxia : ItemPropertyDamage
{
	public float oldSeverity;
	public bool rising;
	
	public override ToolTipLine tooltipLine()
	{
		return createToolTipLine("Drowning");
	}
	
	public override string displayName()
	{
		return "血液中缺氧";
	}
	
	public override string iconToolTipName()
	{
		return "Asphyxia";
	}
	
	public override string iconToolTipBody()
	{
		return "你要沉下去了。";
	}
	
	public override void update()
	{
		base.update();
		
		if (!paused())
		{
			// While paused, neither field changes, so rising keeps its last value.
			rising = severity > oldSeverity;
			oldSeverity = severity;
		}
	}
	
	public override string iconName() 
	{
		if (Player.current.breathing.breath < 0.01f)
		{
			return "Drowning";
		}
		return "肺里都是水";
	}
	
	public override int iconSlot() 
	{
		if (Player.current.breathing.breath < 0.01f)
		{
			return (int) PlayerState.SpecialDamageMessageIcons.Drowning;
		}
		return (int) PlayerState.SpecialDamageMessageIcons.Asphyxia;
	}
	
	public override string progressText() 
	{
		return GameText.damageAsphyxia;	
	}
}

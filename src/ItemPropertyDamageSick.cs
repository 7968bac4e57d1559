/*
 * Sickness damage that wears off: while unpaused, severity drops by 0.25 every 100 ticks, so a
 * severity of 1 is gone after 400 ticks.
 */
using UnityEngine;

public class ItemPropertyDamageSick : ItemPropertyDamage {
	
	public ItemPropertyDamageSick(){
	}
	
	public override void update(){
		if (!paused() && ticks%100==0){
			severity-=0.25f;
		}
	}
	
	public override int iconSlot(){
		return 27;
	}
	
	public override string iconName(){
		return "Food/Water\nPoisoning";
	}
	
	public override ToolTipLine tooltipLine(){
		return createToolTipLine("Ill");
	}
	
	public override string progressText(){
		return GameText.damageSick;
	}
	
	public override string iconToolTipName(){
		return iconName();
	}
	
	public override string iconToolTipBody(){
		return "不要喝海水或吃变质的食物！";
	}
}

/*
 * Hunger rises by 1 per unpaused tick up to capacity, which is 2000 by default. Above a quarter,
 * 500 ticks, the item counts as hungry, which shows the icon and, unless the item is a dead
 * animal, a tooltip line. The developer key F9 fills it.
 */
using UnityEngine;

public class ItemPropertyHunger : ItemProperty {
	public float hunger = 0;
	public float capacity = 2000;
	
	public override void update(){
		if (GameManager.isPaused()) return;
		hunger++;
		if (hunger>capacity) {
			hunger = capacity;
		}
		if (KeyboardTools.GetDeveloperKeyDown(KeyCode.F9)){
			hunger = capacity;
		}
	}

	public override ToolTipLine tooltipLine(){
		if (item.hasProperty("动物")){
			ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
			if (animal.dead) return null;
		}
		if (isHungry()){
			return createToolTipLine("饥饿");
		}
		return null;
	}
	
	public bool isHungry(){
		return hunger>capacity/4;
	}
	
	public float hungerAmount(){
		return hunger/capacity;
	}
	
	public override string iconToolTipName(){
		return "饥饿";
	}
	public override string iconToolTipBody(){
		return "找到一些食物！";
	}
	
	public override bool showIcon(){
		return isHungry();
	}
	public override float iconProgress () {
		return hungerAmount();
	}
	public override int iconSlot () {
		return 13;
	}
	public override string iconName () {
		return "饥饿";
	}
}

/*
 * Tracks an item's breath from 0 to 1 and suffocates it when it is out of its medium. Breath
 * drains by 1/breathCapacity per tick whenever being over 95% submerged differs from swims, which
 * takes 3000 ticks from full at the default. Otherwise it refills by 0.05 per tick.
 */
using UnityEngine;

public class ItemPropertyBreathing : ItemProperty {
	public bool swims = false;
	public float breath = 1;
	public float breathCapacity = 3000;
	
	public override void update(){
		
		if (GameManager.isPaused()) return;
		if (item.inInventory()) return;
		
		float waterY = WaterController.current.levelFor(item.transform.position.x);
		float itemY = item.transform.position.y;
		
		if (item.underWaterAmount()>0.95f != swims){ // if underwater and non swimmer or above water and swimmer...
			breath-=1f/breathCapacity;
		}else{
			breath+=0.05f;
		}
		
		if (GameConfig.shootingVideo){
			breath = breathCapacity;
		}
		// Breath is clamped at 0, so in the wrong medium it dips negative each tick and deals 10
		// asphyxia on every 100th tick.
		if (breath<0){
			if (ticks%100==0){
				ItemPropertyDamageAsphyxia ipd = new ItemPropertyDamageAsphyxia();
				ipd.severity = 10;
				item.damage(ipd);
			}
		}
		
		breath = Tools.lockFloat(breath,0,1);
	}
	
	
	public override bool showIcon () {
		return iconProgress()<1f;
	}
	
	public override float iconProgress () {
		return breath;
	}
	
	public override int iconSlot () {
		return 11;
	}
	
	public override string iconName () {
		return "氧气";
	}
	
	public override string iconToolTipName () {
		return "氧气";
	}
	
	public override string iconToolTipBody () {
		return "露出水面，再次呼吸！";
	}
	
	
}

/*
 * Thirst rises by 1 per unpaused tick up to capacity. Its icon shows above half, which is 1000
 * ticks at the default 2000, and the developer key F10 resets it to 0.
 */
using UnityEngine;

public class ItemPropertyThirst : ItemProperty {
	public float thirst = 0;
	public float capacity = 2000;
	
	public override void update(){
		if (GameManager.isPaused()) return;
		thirst++;
		if (thirst>capacity) {
			thirst = capacity;
		}
		if (KeyboardTools.GetDeveloperKeyDown(KeyCode.F10)){
			thirst = 0;
		}
	}
	
	public float thirstAmount(){
		return thirst/capacity;
	}
	
	public override bool showIcon(){
		return thirst>capacity/2;
	}

	public override float iconProgress () {
		return thirstAmount();
	}

	public override int iconSlot () {
		return 12;
	}

	public override string iconName () {
		return "口渴";
	}
	public override string iconToolTipName () {
		return "口渴";
	}
	public override string iconToolTipBody () {
		return "从淡水源处饮水，比如瀑布";
	}
}

/*
 * Lets an ammo item reload a rifle it is combined with: combining fills the rifle's ammo to its
 * capacity, plays the rifle's reload sound and destroys the ammo item.
 */
using UnityEngine;

public class ItemPropertyAmmo : ItemProperty {

	public override string simpleEditorCombines(Item i){
		
		if (i.hasProperty("Rifle")){ 
			simpleEditorCombineTarget = i.gameObject.findChild("carryhandle");
			return "Reload";
		}
		
		return string.Empty;

	}

	public override bool canUse(){
		return true;
	}

	public override string useText(){
		if (item.usingItem()){ return "左击枪支填装"; }
		else
			return "右击使用";
	}

	public override void simpleEditorCombine(Item i){
		if (i.hasProperty("Rifle")){ 
			ItemPropertyRifle rifleItem = i.getProperty("Rifle") as ItemPropertyRifle;
			rifleItem.ammo = rifleItem.capacity;
			Audio.playSound(rifleItem.reloadSound, item.gameObject);
			item.destroy();
		}
	}

}

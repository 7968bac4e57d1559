/*
 * Records loads inserted into the item and plays a rifle's reload sound.
 */
using UnityEngine;
using System.Collections.Generic;
public class ItemPropertyLoadable : ItemProperty
{
	public List<ItemPropertyLoad> loaded = new List<ItemPropertyLoad>();


	public void reload(Item i){
		// Items without "Load" are not recorded, but the sound still plays.
		if(i.hasProperty("Load")){
			loaded.Add(i.getProperty("Load") as ItemPropertyLoad);
		}
		if(item.hasProperty("Rifle")){
			ItemPropertyRifle ipr = item.getProperty("Rifle") as ItemPropertyRifle;
			Audio.playSound(ipr.reloadSound, item.gameObject);
		}
	}
}

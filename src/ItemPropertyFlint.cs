/*
 * Lets flint ignite what it is combined with. An unlit fuse gets lit; anything else gets 0.1 added
 * to its OnFire amount, and the OnFire property is created if absent. Each strike plays a sound,
 * records a milestone and spawns ten spark particles.
 */
using UnityEngine;

public class ItemPropertyFlint : ItemProperty {

	public override void update(){
	}

	public override void editorClick(){
	}

	public override string simpleEditorCombines(Item i){
		
		if (i.hasProperty("Fuse")){
			ItemPropertyFuse fuseProp = i.getProperty("Fuse") as ItemPropertyFuse;
			if (! fuseProp.lit){
				return "灯用保险丝";
			}
		}

		// Offered only when the flammable item reports that it can catch fire at 0.2.
		if (i.hasProperty("Flammable")){
			ItemPropertyFlammable flammableProp = i.getProperty("Flammable") as ItemPropertyFlammable;
			if (flammableProp.canCatchFire(0.2f) == true){
				return "生火";
			}
		}

		return string.Empty;

	}

	public override void simpleEditorCombine(Item i){

		Audio.playSound( "flint_**", item.gameObject );

		PlayerState.miscMilestone("flint");

		for (int times = 0; times<10; times++)
			Particles.spawnOnce("FlintStrike", item.gameObject);

		if (i.hasProperty("Fuse")){
			ItemPropertyFuse fuseProp = i.getProperty("Fuse") as ItemPropertyFuse;
			if (! fuseProp.lit){
				fuseProp.light();
			}
			// Returns for every fuse, lit or not, so fuses never receive OnFire.
			return;
		}

		if (i.hasProperty("OnFire")){
			ItemPropertyOnFire onFireProp = i.getProperty("OnFire") as ItemPropertyOnFire;
			onFireProp.amount += 0.1f;
		}
		else {
			ItemPropertyOnFire onFireProp = new ItemPropertyOnFire();
			onFireProp.amount = 0.1f;
			i.addProperty(onFireProp);
		}

	}

	public override bool canUse(){
		return true;
	}

	public override string useText(){
		if (item.usingItem()){
			return "左击易燃物";
		}
		else
			return "右击使用";
	}

}

/*
 * A bee that hovers around a hive and, when angry, flies at a target, stings once and destroys
 * itself. When it has no hive it takes the last BeeHive item in the item list, and it destroys
 * itself if none exists. Dead bees skip all updates, including the base animal update.
 */
using UnityEngine;

public class ItemPropertyAnimalBee : ItemPropertyAnimal {
	
	public float agitation = 0;
	public float xticks = 0; // used to wobble the bee with a sine wave
	public float yticks = 0; // used to wobble the bee with a cosine wave
	public ItemPropertyBeeHive hive;
	public bool angry = false;
	
	public override void added(){
		base.added();
		// Random wobble phases keep bees out of step with one another.
		xticks = UnityEngine.Random.Range(0f,10000f);
		yticks = UnityEngine.Random.Range(0f,10000f);
	}
	
	public override string[] exceptFields(){
		return ArrayTools.concat(base.exceptFields(), new string[]{"hive"});
	}
	
	public override void update(){
		
		if (dead) return;
		
		if (hive!=null && hive.item==null) hive = null;
		
		if (hive==null){
			foreach (Item i in Item.allItems){
				if (i.hasProperty("BeeHive")){
					hive = i.getProperty("BeeHive") as ItemPropertyBeeHive;
				}
			}
		}
		Audio.setSoundPlaying("bee_idle_**", gameObject, true, 1);
		
		if (hive==null){
			item.destroy();
			return;
		}
		
		// wobble
		Vector3 wobbleOffset;
		wobbleOffset = new Vector3();
		float amp = 1+agitation*10;
		
		wobbleOffset.x = Mathf.Sin(xticks*Mathf.Deg2Rad)*amp;
		wobbleOffset.y = Mathf.Cos(yticks*Mathf.Deg2Rad)*amp;
		xticks+= 1+agitation*10;
		yticks+= 1+agitation*3;
		
		if (item.isReallyDragging()){
			// Dragging sets agitation to 1, which then decays by 0.01 per tick back to 0 over 100
			// ticks.
			agitation = 1;
		}
		
		agitation-=0.01f;
		if (agitation<0) agitation = 0;
		
		base.update();
		
		if (angry){
			this.target = getTarget();
		}
		
		if (!angry){
			this.target = null;
		}
		
		// This is set after base.update, so the base hunting check sees the state from the
		// previous tick.
		state = ItemPropertyAnimal.stateHunting;
		
		// hover near the beehive
		if (target==null){
			if (hive!=null){
				hoverAround(hive.item.transform.position, 0.1f);
			}
		}
		// bees dont normally have a target
		// but when they are angry...
		else{
			GameObjectTools.moveTowardsPoint(gameObject, target.transform.position, 0.1f);
			if (Vector3.Distance(item.gameObject.transform.position, target.transform.position)<1){
				Item targetItem = target.GetComponent("Item") as Item;
				targetItem.damage(new ItemPropertyDamageSting(), Vector3.zero); // sting!
				Audio.playSound("bee_sting_**", gameObject);
				Particles.spawnOnce("Sting",target.gameObject);
				item.destroy();
			}
		}
	}
	
	public override void handleHit(Item other){
	}
	
	public override bool ignorePhysicsProperty(ItemProperty other){
		return true;
	}
	
	public override bool shouldFloat(){
		return !dead;
	}
	
	public override bool canEat(Item i){
		// This rule is consulted through AnimalMovement.getTargets; getTarget, used when angry,
		// applies the environment's size rule instead.
		return i.hasProperty("Player") || i.hasProperty("AnimalBoar");
	}
}

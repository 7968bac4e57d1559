/*
 * Makes an item breakable. A hit either peels child objects off as separate items or calls
 * breakUp, which spawns each name in objects, shatters the mesh into flying fragments and destroys
 * the item. In random mode, crates fill objects when added. With containNearbyObjects set, the
 * item absorbs nearby loose items on its first tick so that they reappear when it breaks.
 * handleCollision only stores the last collision, and that field is excluded from serialized
 * fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyBreakable : ItemProperty {

	public bool breakIntoChildPieces = false;
	public bool containNearbyObjects = false;

	//array of objects to be spawned instead
	public string[] objects = new string[0];
	
	/// <summary>
	/// Pool that random crate contents are drawn from.
	/// </summary>
	public static List<string> objectPossibilities = new List<string>(){ "tomato", "rifle", "ammo", "cup" };

	public Collision lastCollision = null;

	public override string[] exceptFields(){ return ArrayTools.concat( base.exceptFields(), new string[]{ "lastCollision"} ); }

	public override void added(){
		if (MainMenu.gameContext == "random" && item.name.Contains("crate")){
			// Integer Random.Range excludes the upper bound, so this gives 0 or 1 random items,
			// plus the two crate pieces added below.
			int randomItemCount = Random.Range(0, 2);
			List<string> spawned = new List<string>();
			for (var i = 0; i < randomItemCount; i++){
				spawned.Add( objectPossibilities[Random.Range(0, objectPossibilities.Count)] );
			}

			spawned.Add("cratepiece");
			spawned.Add("cratepiece");

			objects = spawned.ToArray();
		}

	}

	public override void removed(){
		base.removed();
	}

	public bool validForContaining(Item i){

		// Items parented to another object are not absorbed.
		if (i.transform.parent != null){ return false; }
		if (i.hasProperty("树")){ return false; }
		if (i.hasProperty("Player")){ return false; }
		if (i.hasProperty("Breakable")){ return false; }
		if (i.hasProperty("Growable")){ return false; }
		if (i.hasProperty("GrowChildren")){ return false; }
		if (i.hasProperty("AmbientWorld")){ return false; }
		if (i.name.ToLower().Contains("plank")){ return false; }
		if (i.name.ToLower().Contains("driftwood")){ return false; }
		if (i.name.ToLower().Contains("explosion_crate")){ return false; }

		if (i.hasProperty("Breakable")){ return false; }

		return true;
	}

	public override void update(){

		// Runs on the first tick only. Each valid item within 2 units is flagged for removal and
		// its name is appended to objects, so breaking the item respawns it.
		if (ticks == 1 && containNearbyObjects){
			foreach (Item item in Item.allItems){
				if (item != null && item != this.item){
					if (item.distanceTo(this.item) < 2.0f){
						if (validForContaining(item)){
							item._shouldRemove = true;
							objects = ArrayTools.concat(objects, new string[]{ item.name });
						}
					}
				}
			}
		}

		if (item.rigidbody == null){ return; }

	}

	public override void handleCollision(Collision c){
		lastCollision = c;
	}

	public void hit(){

		if (item.inInventory()){ return; }

		if (breakIntoChildPieces){

			PlayerState.miscMilestone("breakabledestroy");

			List<GameObject> gos = item.gameObject.getChildrenList();
			int index = 0;
			// At most three children are detached per hit, because the loop stops once index
			// passes 2. Each detached child becomes its own item. The item only breaks up when a
			// hit leaves it with no children.
			foreach (GameObject go in gos){
				go.transform.parent = null;
				CachedAccess.reset(go);

				Item.CreateItem(go);
				index++;
				if (index > 2){ break; }
			}

			if (item.transform.childCount == 0){
				breakUp();
				if (this.item.definition.breakSound != string.Empty){
					Audio.playSound(this.item.definition.breakSound, this.item.gameObject);
				}
			}
		}
		else {
			breakUp();
		}

		CachedAccess.reset(item.gameObject);
	}

	public void breakUp(){

		foreach (string objectName in objects){
			Item item = Item.CreateItem(objectName, this.item.transform.position.x + Random.Range(-1.0f, 1.0f), this.item.transform.position.y + Random.Range(-1.0f, 1.0f));
			item.gameObject.collider.IgnoreCollisionNotStupid(Player.current.collider);
			CachedAccess.reset(item.gameObject);
			item.rigidbody.AddForce( Tools.randomBetweenVectors(-Vector3.one, Vector3.one) * 15.0f, ForceMode.Impulse);
		}

		List<GameObject> explodeObjs = MeshTools.explode(item.gameObject);

		foreach (GameObject go in explodeObjs){
			Vector3 f = Vector3.zero;
			f.x = Random.Range(-15.0f, 15.0f);
			f.y = Random.Range(5.0f, 25.0f);
			// Fragment impulses before the 0.75 scale are x in ±15, y in 5 to 25 and z of ±5.
			// After scaling they become ±11.25, 3.75 to 18.75 and ±3.75.
			f.z = Random.Range(0, 100) < 50 ? - 5.0f : 5.0f;
			go.rigidbody.AddForce(f * 0.75f, ForceMode.Impulse );

			Vector3 t = Vector3.zero;
			t.x = Random.Range(-5.0f, 5.0f);
			t.y = Random.Range(-5.0f, 5.0f);
			t.z = Random.Range(-5.0f, 5.0f);

			go.rigidbody.angularVelocity = t;
			Level.current.cleanUp.Add(go);
		}

		item.destroy();

	}

}

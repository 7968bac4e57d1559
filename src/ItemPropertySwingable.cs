/*
 * Melee tool. Starting a use plays a swing sound, and handling it damages each item under the
 * mouse that the tool may break, as long as the mouse is within swingDistance of the player.
 * Damage comes from StatWeaponDamage or is zero. An item pushed past its health gets breaking
 * particles, is deconstructed through its Composite part or its joints, and has its Breakable hit;
 * otherwise it gets lighter impact particles.
 */
using UnityEngine;

public class ItemPropertySwingable : ItemProperty {

	// String to play on impact with reacting thing.
	public	string	impactSound = string.Empty;

	public ItemPropertySwingable() {}

	/// <summary>
	/// Static, so one value is shared by every swingable; handleUse compares it with the planar
	/// mouse distance from the player's position.
	/// </summary>
	public static float	swingDistance = 3;

	public override void update ()
	{
	}

	// Return the amount of damage this item will do when it hits something.
	public int getDamage()
	{
		// Without a StatWeaponDamage property the swing hits for 0.
		if (item.hasProperty("StatWeaponDamage")) {
			ItemPropertyStatWeaponDamage w = item.getProperty("StatWeaponDamage") as ItemPropertyStatWeaponDamage;
			return w.getDamage();
		}
		return 0;
	}

	public override bool startUse ()
	{
		Audio.playSound("swing_item_**", Player.current.gameObject);
		return true;
	}

	public bool toolValidForObject(Item i)
	{
		// Names containing "plank" or the first marker need a tool name with "axe" or the second
		// marker, and such a target is also refused when its own name contains "pick".
		if (i.definition.name.Contains("树") || i.definition.name.Contains("plank")) {
			if (this.item.definition.name.Contains("斧子") == false && this.item.definition.name.Contains("axe") == false) {
				return false;
			}
			if (i.definition.name.Contains("pick")) {
				return false;
			}
		}
		// Names with cover, stone or rock need a tool whose name contains "pick"; any other target
		// passes, and a target matching both groups must pass both checks.
		if (i.definition.name.Contains("cover") || i.definition.name.Contains("stone") || i.definition.name.Contains("rock")) {
			if (this.item.definition.name.Contains("pick") == false) {
				return false;
			}
		}
		return true;
	}

	public override bool handleUse ()
	{
		// A copy is iterated, so the loop is unaffected if the hits below change allItems.
		foreach (Item i in Tools.clone(Item.allItems)) {
			// This test depends only on the player and the mouse, not on i, so out of range every
			// item is skipped.
			if (ScreenTools.planeMouseDistance(Player.current.gameObject.transform.position) > swingDistance) {
				continue;
			}
			// The player's own item is never hit, even under the mouse.
			if (i == Player.current.item) {
				continue;
			}
			if (i.MouseOver()) {
				// Can't break.
				if (!this.toolValidForObject(i)) {
					continue;
				}
				if (i.definition.hitSound != string.Empty) {
					Audio.playSound(i.definition.hitSound, item.gameObject);
				}
				Audio.playSound("hammer_impact_**", item.gameObject);
				CameraControl.current.shake.shake(0.5f);
				i.damage(new ItemPropertyDamageBreak(), this.getDamage());
				// Breaking needs damage strictly above health: with health 10, damage 10 is a
				// plain hit and 11 breaks.
				if (i.getDamage() > i.getHealth()) {
					this.spawnParticles(i,true);
					this.deconstruct(i);
					if (i.hasProperty("Breakable")) {
						ItemPropertyBreakable b = (ItemPropertyBreakable)i.getProperty("Breakable");
						b.hit();
					}
				} else {
					this.spawnParticles(i);
				}
			}
		}
		return true;
	}

	// Spawn particles and play sound for hitting item.
	public void spawnParticles(Item i, bool breaking = false)
	{
		// Particles spawned.
		int particlesCount = 5;

		// 5 particle rounds for a plain hit and 15 when breaking; flesh ignores this count and
		// always spawns 4 impact bursts aimed away from the tool.
		if (breaking) {
			particlesCount = 15;
		}
		
		if (i.definition.material == "flesh") {
			for (int ib=0;ib<4;ib++) {
				ParticleTemplates.spawnImpactParticles(	i.transform.position, 
				                                       (i.transform.position - item.transform.position).normalized * 5, 
				                                       i);
			}
			return;
		}

		// Without a Material property, nothing is spawned or played past this point.
		ItemPropertyMaterial mat = i.getProperty("Material") as ItemPropertyMaterial;
		float force = 20;

		if (mat != null) {
			MaterialType mt = mat.getPrimaryMaterialType();
			string type = string.Empty;
			string impactSound = "hammer_impact_**";
			string breakSound = "hammer_impact_**";
			// Only stone, wood and metal texture types produce effects, and metal keeps the
			// generic hammer sounds; the first match wins, so a texture containing both stone and
			// wood counts as stone.
			if (mt.textureType.Contains("stone")) {
				type = "StoneImpact";
				impactSound = "stone_hit_**";
				breakSound = "stone_break_**";
			} else if (mt.textureType.Contains("wood")) {
				type = "WoodImpact";
				impactSound = "wood_hit_**";
				breakSound = "wood_break_**";
			} else if (mt.textureType.Contains("metal")) {
				type = "MetalImpact";
			}
			if (type != string.Empty) {
				// This is the swingable's own impactSound field, played on top of the material's
				// hit or break sound chosen above.
				Audio.playSound(this.impactSound, i.gameObject);
				if (breaking) {
					Audio.playSound(breakSound, i.gameObject);
				} else {
					Audio.playSound(impactSound, i.gameObject);
				}
				for (int ib=0;ib<particlesCount;ib++) {
					Vector3 pos = Tools.getMouseWorldPosition();
					GameObject g = GameObjectTools.Find(type);
					// The emitter template found by name gets its worldVelocity set before each
					// spawn, to half of a random direction between (-1,0,0) and (1,1,0) times 20.
					Vector3 dir = Tools.randomBetweenVectors(new Vector3(-1,0,0),new Vector3(1,1,0)) * force;
					g.particleEmitter.worldVelocity = dir * 0.5f;
					Particles.spawnOnce(type, pos + Vector3.back * 2);
					Particles.spawnOnce(type + "Puff", pos + Vector3.back * 2);
					// Object particles get their own random direction at full force, with gravity
					// turned on.
					GameObject obj = ObjectParticles.spawnObjectParticles(type.ToLower(), pos, Tools.randomBetweenVectors(new Vector3(-1,0,0),new Vector3(1,1,0)) * force);
					obj.rigidbody.useGravity = true;
				}
			}
		}
	}

	// Return true if item has no children that are also Items e.g. is the
	// deepest complex object.
	public bool correctItem(Item i)
	{
		// Only direct children are checked for an Item component; grandchildren don't matter.
		if (i.MouseOver()) {
			for (int ib=0;ib<i.transform.childCount;ib++) {
				GameObject child = i.transform.GetChild(ib).gameObject;
				if (child.GetComponent("Item") != null) {
					// Go deeper bitch.
					return false;
				}
			}
			return true;
		}
		return false;
	}

	public void deconstruct(Item i)
	{
		// Get rid of joints and don't enable gravity.
		if (i.hasProperty("Composite")) {
			ItemPropertyComposite c = (ItemPropertyComposite)i.getProperty("Composite");
			if (i.definition.breakSound != string.Empty) {
				Audio.playSound(i.definition.breakSound, item.gameObject);
			}
			c.destroyMouseOver();
			return;
		}

		// Otherwise each Unity joint is destroyed and the Joint property removed so the parts
		// separate; items with neither property are left unchanged.
		if (i.hasProperty("Joint")) {
			ItemPropertyJoint j = (ItemPropertyJoint)i.getProperty("Joint");
			foreach (JointInformation ji in j.joints) {
				Object.Destroy(ji.joint);
			}
			i.removeProperty(j);
			return;
		}
	}
}

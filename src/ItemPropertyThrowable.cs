/*
 * Drives a thrown item from release to landing. While throwing is set, update points spear-like
 * throws along their velocity or spins other throws. The throw ends on contact with a non-player
 * item, or when speed drops below 1. handleHit applies effects at most once per throw: it skewers
 * fish on spear throws and deals bleeding damage to animals. handleLanded then notifies the item's
 * other properties and its children's properties that it has landed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyThrowable : ItemProperty
{
	public override void handleHit(Item other)
	{
		// Players are never affected, neither by the hit effects nor by the rigidbody change
		// below.
		if (other.isPlayer())
		{
			return;
		}
		if (this.throwing)
		{
			// The sound key is built from the materials of the item and the target, as returned by
			// Misc.getMaterial.
			Audio.playSound("impact_" + Misc.getMaterial(base.item.gameObject) + "on" + Misc.getMaterial(other.gameObject) + "_**", base.item.gameObject);
		}
		if (this.throwLikeSpear && this.throwing && other.hasProperty("AnimalFish"))
		{
			// handledHit limits skewering to one fish per throw; update resets it once throwing is
			// cleared.
			if (this.handledHit)
			{
				return;
			}
			this.handledHit = true;
			this.handledHit = true;
			ItemPropertyAnimalFish itemPropertyAnimalFish = other.getProperty("AnimalFish") as ItemPropertyAnimalFish;
			itemPropertyAnimalFish.dead = true;
			// The fish loses its rigidbody and is parented to the spear at its local origin,
			// turned 90° about y, so it travels with the spear. update then ignores collisions
			// between the spear and such children.
			UnityEngine.Object.Destroy(other.gameObject.rigidbody);
			base.item.addChild(other);
			other.transform.localPosition = new Vector3(0f, 0f, 0f);
			other.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			return;
		}
		else
		{
			if (this.throwing && !this.handledHit && other.hasProperty("动物"))
			{
				this.handledHit = true;
				// Animals take bleeding damage once per throw, sized by getDamage. Impact
				// particles follow the throw direction scaled to length 5: from (0,0,0) to a
				// target at (3,0,4), the vector is (3,0,4).
				other.damage(new ItemPropertyDamageBleeding(), this.getDamage(), default(Vector3));
				ParticleTemplates.spawnImpactParticles(other.transform.position, (other.transform.position - base.item.transform.position).normalized * 5f, other);
			}
			// Outside the fish case, any hit object with a rigidbody is made non-kinematic,
			// whether or not the item was thrown.
			Rigidbody rigidbody = CachedAccess.getRigidbody(other.gameObject);
			if (rigidbody != null)
			{
				rigidbody.isKinematic = false;
			}
			return;
		}
	}

	public override string useText()
	{
		// Returns the text when any object in the item's hierarchy, as listed by
		// GameObjectTools.getAllGameObjects, is an Item with the "动物" property; otherwise returns
		// empty.
		List<GameObject> allGameObjects = GameObjectTools.getAllGameObjects(base.item.gameObject);
		foreach (GameObject gameObject in allGameObjects)
		{
			Item item = gameObject.GetComponent("Item") as Item;
			if (item != null && item.hasProperty("动物"))
			{
				return "脱下工具腰带";
			}
		}
		return string.Empty;
	}

	public int getDamage()
	{
		// Items without StatWeaponDamage, such as sticks created without dam, deal 0.
		if (base.item.hasProperty("StatWeaponDamage"))
		{
			ItemPropertyStatWeaponDamage itemPropertyStatWeaponDamage = base.item.getProperty("StatWeaponDamage") as ItemPropertyStatWeaponDamage;
			return itemPropertyStatWeaponDamage.getDamage();
		}
		return 0;
	}

	public override void update()
	{
		// Clearing handledHit between throws lets the next throw hit again.
		if (!this.throwing)
		{
			this.handledHit = false;
		}
		// Above speed 10, a spear throw faces along its velocity and then turns -90° about y.
		if (this.throwLikeSpear && this.throwing && base.item.rigidbody.velocity.magnitude > 10f)
		{
			base.item.gameObject.transform.LookAt(base.item.gameObject.transform.position + base.item.gameObject.rigidbody.velocity);
			base.item.gameObject.transform.Rotate(new Vector3(0f, -90f, 0f));
		}
		if (this.throwing && !this.throwLikeSpear)
		{
			// Non-spear throws are given an angular velocity of 100 about Vector3.back on each
			// update.
			GameObjectTools.setAngularVelocity(base.item.gameObject.rigidbody, Vector3.back * 100f);
		}
		// Keeps attached children, such as a skewered fish, from colliding with the item itself.
		for (int i = 0; i < base.item.transform.childCount; i++)
		{
			GameObject child = base.item.transform.GetChild(i).gameObject;
			GameObjectTools.IgnoreCollisionNotStupid(CachedAccess.getCollider(child), CachedAccess.getCollider(base.item.gameObject));
		}
		if (base.item.collisions.Count > 0 && this.throwing)
		{
			foreach (Collision collision in base.item.collisions.Values)
			{
				if (collision != null && collision.collider != null && collision.collider.gameObject.transform.parent != base.item.gameObject)
				{
					GameObject hitObject = collision.collider.gameObject;
					if (hitObject.GetComponent("Item") != null)
					{
						Item item = hitObject.GetComponent("Item") as Item;
						// Contact with any non-player Item whose name lacks "firecracker" ends the
						// throw.
						if (!item.isPlayer() && !hitObject.name.Contains("firecracker"))
						{
							this.throwing = false;
							this.handleLanded();
						}
					}
				}
			}
		}
		// A throw also ends when the rigidbody slows below speed 1, even without touching an item.
		if (this.throwing && base.item.gameObject.rigidbody != null && base.item.gameObject.rigidbody.velocity.magnitude < 1f)
		{
			this.handleLanded();
			this.throwing = false;
		}
	}

	public void handleLanded()
	{
		// Iterates the lists returned by Tools.clone rather than the property lists themselves. It
		// skips this property, so its own landed is not called; children's properties are all
		// notified.
		foreach (ItemProperty itemProperty in Tools.clone<ItemProperty>(base.item.properties))
		{
			if (itemProperty != this)
			{
				itemProperty.landed();
			}
		}
		foreach (Item item in base.item.getChildren())
		{
			foreach (ItemProperty childProperty in Tools.clone<ItemProperty>(item.properties))
			{
				childProperty.landed();
			}
		}
	}

	/// <summary>
	/// Set by createStickTypes for sticks; it switches between point-first flight with fish
	/// skewering and spinning flight.
	/// </summary>
	public bool throwLikeSpear;

	/// <summary>
	/// True while the item is in flight; update clears it on landing.
	/// </summary>
	public bool throwing;

	/// <summary>
	/// Records that this throw has already skewered or damaged something.
	/// </summary>
	public bool handledHit;
}

/*
 * Makes an item explode when it has a DamageShot property, damage above 100, has been on fire for
 * more than 100 ticks, or lands. The explosion pushes each other item away and upward with force
 * scaled by mass over the square root of distance, burns those within 3 units, destroys anchors
 * and switch blockers within 9, and ignites flammable ones within 3. It then spawns
 * blunderbuss-style particles for items whose name contains mine, or a plain explosion otherwise,
 * and flags itself and any parent item for removal.
 */
using System;
using System.Linq;
using UnityEngine;

public class ItemPropertyExplosive : ItemProperty
{
	public ItemPropertyExplosive()
	{

	}

	public override void update()
	{
		if (item.hasProperty("DamageShot"))
		{
			explode();
		}
		else if (item.getDamage() > 100)
		{
			explode();
		}
		else if (item.hasProperty("OnFire"))
		{
			ItemPropertyOnFire fire = item.getProperty("OnFire") as ItemPropertyOnFire;
			if (fire.ticks > 100)
			{
				explode();
			}
		}
	}

	public override void landed()
	{
		explode();
	}

	public void explode()
	{
		if (item.transform.parent != null)
		{
			(item.transform.parent.GetComponent("Item") as Item)._shouldRemove = true;
		}
		foreach (Item otherItem in Tools.clone<Item>(Item.allItems))
		{
			if (otherItem == item) 
			{
				continue;
			}
			if (otherItem == null || item == null)
			{
				continue;
			}
			float distance = Vector3.Distance (otherItem.transform.position, item.transform.position);
			// Adding Vector3.up gives every push an upward part; at distance 4 the force is mass *
			// 500 / 2, or mass * 1500 / 2 for a boar.
			Vector3 direction = (otherItem.transform.position - item.transform.position).normalized + Vector3.up;
			float forceScale = 500f;
			if (otherItem.hasProperty("AnimalBoar"))
			{
				forceScale = 1500f;
			}
			if (otherItem.hasProperty("Player"))
			{
				forceScale = 100f;
			}
			if (otherItem.rigidbody != null)
			{
				otherItem.rigidbody.AddForce (direction * otherItem.rigidbody.mass * forceScale / Mathf.Sqrt (distance));
			}
			float damageAmount = 300;
			if (item.hasProperty("StatWeaponDamage"))
			{
				ItemPropertyStatWeaponDamage dmg = item.getProperty("StatWeaponDamage") as ItemPropertyStatWeaponDamage;
				damageAmount = dmg.getDamage();
			}
			ItemPropertyDamageBurned add = new ItemPropertyDamageBurned();
			add.severity = damageAmount;
			if (distance < 3f)
			{
				otherItem.damage (add, Vector3.left * 1000f);
			}
			if (distance < 9f)
			{
				if (otherItem.hasProperty ("Anchor") || otherItem.hasProperty ("SwitchBlocker"))
				{
					otherItem.destroy ();
				}
			}
			if (distance < 3f && otherItem.hasProperty ("Flammable"))
			{
				if (!otherItem.inInventory () && !otherItem.hasProperty ("OnFire"))
				{
					otherItem.addProperty (new ItemPropertyOnFire ());
					(otherItem.getProperty ("OnFire") as ItemPropertyOnFire).amount += 0.5f;
				}
			}
		}
		if (item.name.Contains("mine"))
		{
			// Ten bursts, each with its own random direction between (-1,0,0) and (1,1,0), and
			// only when an emitter named BlunderbussEmit exists.
			for (int l = 0; l < 10; l++)
			{
				if (GameObjectTools.Find("BlunderbussEmit") != null)
				{
					Vector3 velocity = Tools.randomBetweenVectors(new Vector3(-1, 0, 0), new Vector3(1, 1, 0));
					for (int j = 0; j < 10; j++)
					{
						string n = (j == 0) ? string.Empty : j.ToString();
						GameObject o = GameObjectTools.Find("BlunderbussEmit" + n);
						if (o != null)
						{
							o.particleEmitter.worldVelocity = velocity * UnityEngine.Random.Range(25f, 30f) / 8;
						}
					}
					Particles.spawnOnce("BlunderbussEmit", item.transform.position);
					ObjectParticles.spawnObjectParticles("blunderparticles", item.transform.position, velocity * UnityEngine.Random.Range(25f, 30f));
				}
			}
		}
		else
		{
			Particles.spawnOnce("Explosion", item.gameObject);
		}
		item._shouldRemove = true;
	}
}

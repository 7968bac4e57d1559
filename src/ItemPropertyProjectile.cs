/*
 * Moves a hidden bullet item in 30 steps of velocity * 0.1 per update, testing each step against
 * all items other than projectiles, rifles and the player. The first item within 1 unit takes shot
 * damage of 1000, or the StatWeaponDamage value, plus bleeding and impact particles, and the
 * bullet is flagged for removal. Hitting a block also removes it, and it is destroyed after 100
 * ticks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyProjectile : ItemProperty
{
	public Vector3 velocity;

	public ItemPropertyProjectile()
	{

	}

	public override void update()
	{
		item.definition.ignoreMouse = true;
		item.renderer.enabled = false;
		// The target list is built once per update before stepping, so items created during the
		// sweep are not tested.
		List<Item> items = new List<Item>();
		foreach (Item i in Item.allItems)
		{
			if (i == item)
			{
				continue;
			}
			if (i.hasProperty("Projectile"))
			{
				continue;
			}
			if (i.hasProperty("Rifle"))
			{
				continue;
			}
			if (i.hasProperty("Player"))
			{
				continue;
			}
			items.Add(i);
		}
		for (int m = 0; m < 30; m++)
		{
			item.transform.position += velocity * 0.1f;
			foreach (Item i in items)
			{
				if (i.distanceTo(item) < 1f)
				{
					item._shouldRemove = true;
					ItemPropertyDamageShot add = new ItemPropertyDamageShot();
					add.severity =  1000;
					if (item.hasProperty("StatWeaponDamage"))
					{
						ItemPropertyStatWeaponDamage dmg = item.getProperty("StatWeaponDamage") as ItemPropertyStatWeaponDamage;
						add.severity = dmg.getDamage();
					}
	
					i.damage((ItemPropertyDamage)(add), new Vector3());
					i.damage((ItemPropertyDamage)(new ItemPropertyDamageBleeding() {
						severity = 1
					}), Vector3.up * 1000);
					doImpact(i);
					return;
				}
			}
		}
		if (ticks > 100)
		{
			item.destroy();
		}
	}

	public void doImpact(Item i)
	{
		if (i == null)
		{
			return;
		}
		Vector3 v = item.gameObject.transform.position;
		Vector3 v2 = i.gameObject.transform.position;
		v = (v + v2) / 2f;
		ParticleTemplates.spawnImpactParticles(v, velocity * 5f, i);
	}

	public override void handleCollision(Collision c)
	{
		if (c.gameObject.GetComponent("Block") != null)
		{
			item._shouldRemove = true;
			doImpact(null);
		}
	}

	public override bool stopMapReset()
	{
		return true;
	}
}

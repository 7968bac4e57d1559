/*
 * Burning state of an item. When added, it creates its particles and a light. Each update it grows
 * or dies down through amount, keeps its effects on the item, and dries and heats wet items
 * nearby. Outside inventories and drags, it also spreads to flammable items that touch or are very
 * close, and chars its own item until the fire or the item ends.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyOnFire : ItemProperty
{
	private UnityEngine.GameObject light;
	private Particles smokeParticles;
	private Particles smoulderingParticles;
	private Particles particles;
	
	public bool inert; // not allowed to set thigns on fire
	
	/// <summary>
	/// Items whose name contains "forge" use the Forge-prefixed particle sets, such as
	/// "ForgeFireParticles"; all other items use the plain names.
	/// </summary>
	public string modifier()
	{
		if (item.name.Contains("forge"))
		{
			return "Forge";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Fire strength. At 0.05 or more it grows by 0.001 per update up to a cap of 1. Below 0.05 it
	/// shrinks by 0.001 instead, and once negative it marks this property for removal, so 0.002 is
	/// gone after about three updates.
	/// </summary>
	public float amount = 0.1f;
	
	/// <summary>
	/// Runs when the property is added or loaded. It creates the flame, smoke and smouldering
	/// particles on the item, clones the scene's FireLight object, resets the item's cached access
	/// and records the fire milestone.
	/// </summary>
	public override void addedOrUnserialized()
	{
		base.addedOrUnserialized();
		
		particles = Particles.create(modifier() + "FireParticles", item.gameObject);	
		particles.positionOffset = UnityEngine.Vector3.back;
		
		smokeParticles = Particles.create(modifier() + "SmokeParticles", item.gameObject);
		smoulderingParticles = Particles.create(modifier() + "SmoulderingParticles", item.gameObject);
		
		//create a tmp light so that we don't get any issues when the tintedLight verifies itself and deletes the light we're pointing to
		UnityEngine.GameObject oldLight = UnityEngine.GameObject.Find("FireLight");
		light = UnityEngine.Object.Instantiate(oldLight) as UnityEngine.GameObject;
		
		CachedAccess.reset(item.gameObject);
		
		PlayerState.miscMilestone("fire");
	}
	
	/// <summary>
	/// Destroys whatever addedOrUnserialized created and then resets the cached access again.
	/// </summary>
	public override void removed()
	{
		if (particles != null)
		{
			particles.destory();
		}
		if (smokeParticles != null)
		{
			smokeParticles.destory();
		}
		if (smoulderingParticles != null)
		{
			smoulderingParticles.destory();
		}
		
		if (light != null)
		{
			UnityEngine.Object.DestroyImmediate(light);
		}
		CachedAccess.reset(item.gameObject);
	}
	
	/// <summary>
	/// Each update ensures a Campfire property, ages amount, places and sizes the particles, keeps
	/// the sound and light on the item and heats nearby wet items. It also ends the fire under
	/// water and, when allowed, spreads fire and chars the item.
	/// </summary>
	public override void update()
	{
		if (!item.hasProperty("Campfire"))
		{
			item.addProperty(new ItemPropertyCampfire());
		}
		
		// Items with z below 7 count as background. Their particles become local and centred, and
		// unless the fire is inert they are drawn at size 0.3.
		bool background = item.transform.position.z < 7f;
		
		if (amount < 0.05f)
		{
			amount -= 0.001f;
		}
		else
		{
			amount += 0.001f;
		}
		if (amount > 1f)
		{
			amount = 1f;
		}
		if (amount < 0f)
		{
			_shouldRemove = true;	
		}
		
		UnityEngine.Bounds b = CachedBounds.getBounds(item.gameObject);
		// e is the size of the item's bounds, and the flames jitter within a quarter of it each
		// way. For example, bounds 2 units wide give an x offset between -0.5 and 0.5.
		UnityEngine.Vector3 e = b.max - b.min;
		
		if (particles != null)
		{
			// fire should not be affected by light in the background - it looks odd.
			if (background)
			{
				particles.local = true;
				smokeParticles.local = true;
				smoulderingParticles.local = true;
			}
			else
			{
				particles.local = false;
				smokeParticles.local = false;
				smoulderingParticles.local = false;
			}
		}
		
		if (particles != null)
		{
			particles.positionOffset = Tools.randomBetweenVectors(-e / 4f, e /4f) + UnityEngine.Vector3.back;
		}
		
		// If the topmost parent's name contains that text, the flame sits on a randomly chosen
		// child object instead of jittering.
		if (item.getUltimateParent().name.IndexOf("树") != -1) 
		{
			var randc = GameObjectTools.getRandomChild(item.gameObject);
			
			if (randc != null)
			{
				particles.positionOffset = randc.transform.position - item.transform.position;
			}
		}
		
		if (smoulderingParticles != null)
		{
			// Smoke and smouldering particles follow the flame offset chosen above.
			smoulderingParticles.positionOffset = particles.positionOffset;
			smokeParticles.positionOffset = particles.positionOffset;
		}
		
		if (particles != null)
		{
		
		particles.frequency = Interpolation.linearRangeClamp(0,1,0.2f,0.5f,amount);
		
		smokeParticles.frequency = particles.frequency;
		
		smoulderingParticles.frequency = Interpolation.clamp(amount * 5,0,1);
		
		// Background or inert fires sit at the item's origin. Inert ones keep their size, while
		// the other background fires shrink to 0.3.
		if (background || inert)
		{
			particles.positionOffset = UnityEngine.Vector3.zero;
			smokeParticles.positionOffset = UnityEngine.Vector3.zero;
			smoulderingParticles.positionOffset = UnityEngine.Vector3.zero;
			
			if (!inert)
			{
				particles.size = 0.3f;
				smoulderingParticles.size = 0.3f;
				smokeParticles.size = 0.3f;
			}
		}
		else
		{
			particles.size = 1f;
			smoulderingParticles.size = 1f;
			smokeParticles.size = 1f;
		}
		}
		
		Audio.setSoundPlaying("fire_ambience_**", item.gameObject, true, 1f);
		
		if (light != null)
		{
			// The cloned light follows the item, 4 units toward -z.
			light.transform.position = item.transform.position + UnityEngine.Vector3.back * 4f;
		}
		
		// Every item within 3 units that has a Wetness property loses 0.01 wetness per update.
		// Each of its properties also gets applyHeat with distance / 3, which runs from 0 at the
		// fire to 1 at the edge. Items without Wetness get no heat.
		foreach(Item e2 in Item.allItems)
		{
			if (e2 == null || this == null) continue;

			float distance = UnityEngine.Vector3.Distance(e2.gameObject.transform.position, item.gameObject.transform.position);
			if (distance < 3f)
			{
				if (e2.hasProperty("Wetness"))
				{
					var ipwetness = e2.getProperty("Wetness") as ItemPropertyWetness;
					ipwetness.wetness -= 0.01f;
					
					foreach(ItemProperty ip in e2.properties)
					{
						ip.applyHeat(distance / 3f);
					}
				}
			}
		}
		
		// Sinking below the level's water line puts the fire out.
		if (item.gameObject.transform.position.y < Level.current.waterLevel)
		{
			_shouldRemove = true;
		}
		
		//don't do any fire spreading if we are in a backpacl
		if (canSetThingsOnFire() && !inert)
		{	
			// Once the fire is past half strength and older than 10 ticks, each touching object
			// with an Item component is offered 0.002 per update.
			if (amount > 0.5f && ticks > 10)
			{
				foreach(var col in item.collisions.Values)
				{
					if (col != null)
					{
						if (col.collider != null && col.gameObject != null && col.gameObject.GetComponent("Item") != null)
						{
							Item itemC = col.gameObject.GetComponent("Item") as Item;
							
							tryToSetOnFire(itemC, 0.002f);
						}
					}
				}
			}
			
			// When randTicks is a multiple of 100, items within 1 unit get a stronger push of 0.2.
			if (randTicks % 100 == 0)
			{
				foreach(Item itemI in Item.allItems)
				{
					if (itemI.distanceTo(item) < 1f)
					{
						tryToSetOnFire(itemI, 0.2f);
					}
				}
			}
			
			var ipflammable = item.getProperty("Flammable") as ItemPropertyFlammable;
			if (ipflammable != null)
			{
				// The item is charred by 100 / (fireLife * 50) per update, so fireLife 2 gives 1.
				// Once the charred severity passes 100, the fire ends, and so does the item if
				// destroyedByFire is set.
				item.damage(new ItemPropertyDamageCharred(), 100 / (ipflammable.fireLife * 50f));
				
				var damageCharred = item.getProperty("DamageCharred") as ItemPropertyDamageCharred;
				if (damageCharred != null)
				{
					if (damageCharred.severity > 100)
					{
						if (ipflammable.destroyedByFire)
						{
							item._shouldRemove = true;
						}
						
						_shouldRemove = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A fire in an inventory or on an item being dragged neither spreads nor chars.
	/// </summary>
	public bool canSetThingsOnFire()
	{
		if (item.inInventory()) return false;
		if (item.isReallyDragging()) return false;
		
		return true;
	}
	
	/// <summary>
	/// Only flammable items outside any inventory catch fire, and amount becomes a new fire's
	/// starting strength.
	/// </summary>
	public void tryToSetOnFire(Item collided, float amount)
	{
		if (!collided.inInventory() && collided.hasProperty("Flammable"))
		{
			if (!collided.hasProperty("ItemPropertyOnFire"))
			{
				var ipof = new ItemPropertyOnFire();
				ipof.amount = amount;
				collided.addProperty(ipof);
			}
			else
			{
				var ipof = collided.getProperty("OnFire") as ItemPropertyOnFire;
				ipof.amount += amount;
			}
		}
	}
	
	/// <summary>
	/// Runs only for an item with a parent. It moves the smoke and smouldering particles to the
	/// smokenode child of each fireplacetop item that passes validChimney, so the last match found
	/// wins.
	/// </summary>
	public void updateFireplace()
	{
		if (item.transform.parent != null)
		{
			foreach(Item possChim in Item.allItems)
			{
				if (possChim.name.Contains("fireplacetop"))
				{
					if (validChimney(possChim))
					{
							UnityEngine.GameObject smokeNode = GameObjectTools.findChild(possChim.gameObject, "smokenode");
							
							UnityEngine.Vector3 pp = smokeNode.transform.position;
								
								if (smokeParticles != null)
								{
									smokeParticles.positionOffset = pp - item.transform.position;
									smoulderingParticles.positionOffset = pp - item.transform.position;
								}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A chimney counts only once it has a Construction property and is kinematic.
	/// </summary>
	public bool validChimney(Item i)
	{
		if (!i.hasProperty("Construction")) return false;
		
		if (!i.kinematic()) return false; // not complete
		
		return true;
	}
	
	public override ToolTipLine tooltipLine()
	{
		return createToolTipLine("着火");
	}
}

using System.Collections.Generic;
using System;

/// <summary>
/// Asphyxia damage whose icon switches from lungs full of water to drowning once breath falls below
/// 0.01.
/// </summary>
public class ItemPropertyDamageAsphyxia : ItemPropertyDamage
{
	public float oldSeverity;
	public bool rising;
	
	public override ToolTipLine tooltipLine()
	{
		return createToolTipLine("Drowning");
	}
	
	public override string displayName()
	{
		return "血液中缺氧";
	}
	
	public override string iconToolTipName()
	{
		return "Asphyxia";
	}
	
	public override string iconToolTipBody()
	{
		return "你要沉下去了。";
	}
	
	public override void update()
	{
		base.update();
		
		if (!paused())
		{
			// Compared only on unpaused ticks, so rising reflects the change since the last
			// unpaused update rather than across a pause.
			rising = severity > oldSeverity;
			oldSeverity = severity;
		}
	}
	
	public override string iconName() 
	{
		if (Player.current.breathing.breath < 0.01f)
		{
			return "Drowning";
		}
		return "肺里都是水";
	}
	
	public override int iconSlot() 
	{
		if (Player.current.breathing.breath < 0.01f)
		{
			return (int) PlayerState.SpecialDamageMessageIcons.Drowning;
		}
		return (int) PlayerState.SpecialDamageMessageIcons.Asphyxia;
	}
	
	public override string progressText() 
	{
		return GameText.damageAsphyxia;	
	}
}

/// <summary>
/// Every update, only the cape follows the clothes field; the other clothing renderers are always
/// forced off.
/// </summary>
public class ItemPropertyPlayer : ItemPropertyAnimal
{
	public string clothes = string.Empty;
	public List<string> bandages = new List<string>();
	public static UnityEngine.Vector3 startLocation;

	public override void update()
	{
		GameObjectTools.Find("player/man/C:cape").renderer.enabled = clothes != string.Empty;
		GameObjectTools.Find("player/man/C:chest").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:leg").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:head").renderer.enabled = false;
		GameObjectTools.Find("player/man/C:arm").renderer.enabled = false;
		
		string[] panniers = {"backpack_light", "backpack_medium", "backpack_heavy"};
		
		// Exactly one backpack model is shown, the one whose name equals currentInventoryType;
		// with no match all three stay hidden.
		foreach(string p in panniers)
		{
			UnityEngine.GameObject inG = GameObjectTools.findChild(Player.current.gameObject, p);
			
			if (PlayerState.playerState != null && inG != null && inG.renderer !=null)
			{
				inG.renderer.enabled = (PlayerState.playerState.currentInventoryType == p);
			}
			
		}
	}
}

public class ItemPropertyDamageCold : ItemPropertyDamage
{
	
	public int lastCough;
	
	public override void update()
	{
		base.update();
		
		// A cough needs a 1 in 200 roll and at least 50 ticks since the last one, and only players
		// cough.
		if (!paused() && item.hasProperty("Player") && UnityEngine.Random.Range(0, 200) == 25 && ticks - lastCough > 50)
		{
			lastCough = ticks;
			Audio.playSound("player_cough_**", item.gameObject);
		}
		
	}
	
	public override string iconName() 
	{
		// Icon names step at 25, 50 and 80 severity, while iconSlot steps at 25 and 66, so name
		// and slot change at different points.
		if (severity < 25f) return "Sniffling\nNose"; // 流涕鼻子
		else if (severity < 50f) return "喉咙痛"; // 喉咙痛
		else if (severity < 80f) return "Fever"; // 发烧
		return "Pneumonia"; // 肺炎
	}
	
	public override int iconSlot() 
	{
		if (severity < 25f) return (int) PlayerState.SpecialDamageMessageIcons.ColdStep1;
		else if (severity < 66) return (int) PlayerState.SpecialDamageMessageIcons.ColdStep2;
		return (int) PlayerState.SpecialDamageMessageIcons.ColdStep3;
	}
	
	public override string progressText() 
	{
		return GameText.damageCold;	
	}
	
	public override string iconToolTipName()
	{
		return iconName();
	}
	
	public override string iconToolTipBody()
	{
		return "时刻保暖，以防生病！";
	}
}

/// <summary>
/// Benches never show their panel from the backpack, because allowBackpackDisplay always returns
/// false here.
/// </summary>
public class ItemPropertyBench : ItemPropertyStorage
{
	public virtual string getContext() 
	{
		return string.Empty;
	}
	
	public int level = 1;
	
	public override bool allowBackpackDisplay()
	{
		return false;
	}
	
	public override void update()
	{
		base.update();
	}
	
	public override ExtensibleInterface createInterface()
	{
		string context = getContext();
		
		string model = getModel();
		
		// The crafting interface takes the storage open size so a bench panel opens the same size
		// as a plain store.
		ExtensibleInterface ei = CraftingInterface.createCraftingInterface(context, model);
		ei.openWidth = openWidth;
		ei.openHeight = openHeight;
		
		return ei;
	}
}

/// <summary>
/// Storage whose panel floats above the item in world space and keeps its contents in items while
/// the panel is gone.
/// </summary>
public class ItemPropertyStorage : ItemProperty
{
	public string modelName = string.Empty;
	
	public float fadeIn;
	
	public ExtensibleInterface ei;
	public List<FlexibleInventoryItem> items = new List<FlexibleInventoryItem>();
	
	public UnityEngine.Vector3 closedRotation = new UnityEngine.Vector3(17, 18, 354);
	public UnityEngine.Vector3 openRotation = UnityEngine.Vector3.zero;
	
	public float openWidth = 5f;
	public float openHeight = 5f;
	
	public bool neverBeenOpen = true;
	
	public override string[] exceptFields()
	{
		// The live interface is left out of serialization; its contents are copied into items
		// instead.
		return ArrayTools.concat(base.exceptFields(), new string[] {"ei"});
	}
	
	public virtual bool allowBackpackDisplay()
	{
		// While the player drags, a backpack panel stays visible only if it is already open.
		if (Player.current.inventoryInterface.dragging)
		{
			if (ei != null)
			{
				if (!ei.open) return false;
			}
			else
			{
				return false;
			}
		}
		
		return Player.current.inventoryInterface.fullyOpen();
	}
	
	
	/// <summary>
	/// Shown from the backpack when allowed, otherwise only for a world item within 4 units of the
	/// player.
	/// </summary>
	public bool showCraftingInterface()
	{
		if (item.isReallyDragging()) return false;
		
		if (item.helper.inBackpack() && allowBackpackDisplay())
		{
			if (ei != null)
			{
				if (!ei.open)
				{
					ei.bringToFront();
				}
			}
			return true;
		}
		
		if (item.inInventory()) return false;
		
		return item.distanceToPlayer() < 4f;
	}
	
	public virtual string getModel()
	{
		return modelName;
	}
	
	public UnityEngine.Vector3 snapPosition()
	{
		// Panel hovers 2 units above the item and bobs by 0.1 with a period of about 188 ticks
		// (2π·30).
		float bob = 2f + 0.1f * UnityEngine.Mathf.Sin(ticks / 30f);
		
		return item.transform.position + UnityEngine.Vector3.up * bob ;
	}
	
	public override void lateUpdate()
	{
		//snapping
		if (ei != null)
		{
			// In the inventory the closed panel jumps straight to the snap point instead of
			// easing, so it tracks the moving item.
			if (item.inInventory() && !ei.open)
			{
				ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).x;
				ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).y;
				
				ei.targetX = ei.snapX;
				ei.targetY = ei.snapY;
				ei.x = ei.targetX;
				ei.y = ei.targetY;
				
				ei.updateLocation(true);
			}
		}
	}
	
	public override void update()
	{
		base.update();
		
		item.animation.Stop();
		
		if (ei != null)
		{
			// Fades in over about 14 ticks (1 / 0.075) and is clamped to 0..1.
			fadeIn += 0.075f;
			
			fadeIn = UnityEngine.Mathf.Clamp(fadeIn, 0, 1);
			
			ei.snapped = true;
			
			ei.closedWidth = Interpolation.squareSquareInterpolateLock(0, 1, fadeIn);
			ei.closedHeight = ei.closedWidth;
			
			ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).x;
			ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).y;
			
			if (!ei.open)
			{
				ei.targetX = ei.snapX;
				ei.targetY = ei.snapY;
				
				// Until first opened, the open position follows the item, 3 UI units above the
				// snap point.
				if (neverBeenOpen)
				{
					ei.openX = ei.snapX;
					ei.openY = ei.snapY + 3;
				}
				
				float weeX = ei.targetX - ei.x;
				float weeY = ei.targetY - ei.y;
				
				float hypotenuse = UnityEngine.Mathf.Sqrt(weeX*weeX + weeY*weeY);
				
				// Within 0.5 units of the target the panel locks onto the snap point so it stops
				// drifting.
				if (hypotenuse < 0.5f)
				{
					
					ei.x = ei.snapX;
					ei.y = ei.snapY;
				}
				
			}
			else
			{
				neverBeenOpen = false;
			}
		}
		else
		{
			fadeIn = 0f;
		}
		
		if (!showCraftingInterface())
		{
			// Fades out twice as fast as it fades in; the interface is destroyed once faded, or at
			// once when dragged or moved to the inventory.
			fadeIn -= 0.15f;
			if (fadeIn < 0 || item.isReallyDragging() || item.inInventory())
			{
				destroyCraftingInterface();
			}
		}
		else if (ei == null && !item.dummy)
		{
			ei = createInterface();
			ei.snapped = true;
			
			ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), null).x;
			ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), null).y;

			ei.openX = ei.snapX;
			ei.openY = ei.snapY + 3;
			
			ei.closedWidth = 0;
			ei.closedHeight = 0;
			
			ei.targetX = ei.snapX;
			ei.targetY = ei.snapY;
			ei.x = ei.snapX;
			ei.y = ei.snapY;
			
			ei.update();
			ei.updateLocation(true);
			
			// Contents are restored from items only when the interface is created, the inverse of
			// destroyCraftingInterface.
			ei.inventories[0].fi.deserialize(items);
		}
	}
	
	public override void readyForSerialization()
	{
		if (ei != null)
		{
			// Copies the live contents into items so they are saved while the panel is open.
			items = ei.inventories[0].fi.serialize();
		}
	}
	
	public void destroyCraftingInterface()
	{
		if (ei != null) 
		{
			// reset the visual layer so that everything is shrunk down for serialization
			foreach(var ebob in ei.inventories)
			{
				foreach(var fish in ebob.fi.allItems)
				{
					CachedAccess.reset(fish.i.gameObject);
				}
			}
			
			// Contents must be serialized before destroy, or whatever is in the panel is lost.
			items = ei.inventories[0].fi.serialize();
			ei.destroy();
			ei = null;
		}
	}
	
	public override void removed()
	{
		if (ei != null)
		{
			ei.destroy();
		}
	}
	
	public override bool canUse()
	{
		return true;
	}
	
	public override string useText() 
	{
		return "右击开始制造。";
	}
	
	public override bool handleRightClick()
	{
		if (ei != null)
		{
			ei.swapOpenState(false);
		}
		
		return true;
	}
	
	public virtual ExtensibleInterface createInterface()
	{
		var newInterface = ExtensibleInterface.createExtensibleInterface(getModel());
		newInterface.closedRotation = closedRotation;
		newInterface.openRotation = openRotation;
		newInterface.scaleManually = true;
		newInterface.openWidth = openWidth;
		newInterface.openHeight = openHeight;
		return newInterface;
	}
}



public class ItemPropertyForge : ItemPropertyBench
{
	public int lastCraft = -100;
	
	public override string getContext()
	{
		string[] c = {string.Empty, Recipe.contextForge, Recipe.contextAdvancedForge}; 
		// level indexes the array, so only 1 and 2 give a context; level 0 gives the empty context
		// and other values throw.
		return c[level];
	}
	
	public override string getModel()
	{
		return "crafting-forge" + level;
	}
	
	public override void update()
	{
		base.update();

		// The forge burns only while its panel is open; fire is added and removed each update to
		// match.
		if (showFire())
		{
			if (!item.hasProperty("OnFire"))
			{
				item.addProperty(new ItemPropertyOnFire());
			}
		}
		else
		{
			if (item.hasProperty("OnFire"))
			{
				item.removeProperty(item.getProperty("OnFire"));
			}
		}
	}
	
	public bool showFire()
	{
		if (ei != null)
		{
			if (ei.open)
			{
				return true;
			}
		}
		return false;
	}
}

public class ItemPropertyOnFire : ItemProperty
{
	private UnityEngine.GameObject light;
	private Particles smokeParticles;
	private Particles smoulderingParticles;
	private Particles particles;
	
	public bool inert; // not allowed to set thigns on fire
	
	public string modifier()
	{
		if (item.name.Contains("forge"))
		{
			return "Forge";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Fire strength, kept within 0..1; below 0.05 it dies away, at or above it grows, and it is
	/// removed once negative.
	/// </summary>
	public float amount = 0.1f;
	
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
	
	public override void update()
	{
		if (!item.hasProperty("Campfire"))
		{
			item.addProperty(new ItemPropertyCampfire());
		}
		
		// Items with z below 7 count as background and get small, centred, local particles.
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
		
		// Items whose root name contains that marker place flames at a random child each tick.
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
			smoulderingParticles.positionOffset = particles.positionOffset;
			smokeParticles.positionOffset = particles.positionOffset;
		}
		
		if (particles != null)
		{
		
		particles.frequency = Interpolation.linearRangeClamp(0,1,0.2f,0.5f,amount);
		
		smokeParticles.frequency = particles.frequency;
		
		smoulderingParticles.frequency = Interpolation.clamp(amount * 5,0,1);
		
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
			light.transform.position = item.transform.position + UnityEngine.Vector3.back * 4f;
		}
		
		// Every item within 3 units loses 0.01 wetness per tick, and only wet items receive
		// applyHeat, scaled by distance / 3.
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
		
		// Fire is put out below the level water line.
		if (item.gameObject.transform.position.y < Level.current.waterLevel)
		{
			_shouldRemove = true;
		}
		
		//don't do any fire spreading if we are in a backpacl
		if (canSetThingsOnFire() && !inert)
		{	
			// Contact spreading waits 10 ticks and needs strength above 0.5, so new small fires
			// don't spread straight away.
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
			
			// About every 100 ticks items within 1 unit get a stronger 0.2 boost.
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
				// Charring per tick is 2 / fireLife, e.g. fireLife 10 adds 0.2 per tick and passes
				// 100 after about 500 ticks.
				item.damage(new ItemPropertyDamageCharred(), 100 / (ipflammable.fireLife * 50f));
				
				var damageCharred = item.getProperty("DamageCharred") as ItemPropertyDamageCharred;
				if (damageCharred != null)
				{
					// Past 100 charring the fire goes out, and the item is removed too only if
					// destroyedByFire.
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
	
	public bool canSetThingsOnFire()
	{
		if (item.inInventory()) return false;
		if (item.isReallyDragging()) return false;
		
		return true;
	}
	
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
	
	public bool validChimney(Item i)
	{
		if (!i.hasProperty("Construction")) return false;
		
		// An unfinished construction is not kinematic and so can't act as a chimney.
		if (!i.kinematic()) return false; // not complete
		
		return true;
	}
	
	public override ToolTipLine tooltipLine()
	{
		return createToolTipLine("着火");
	}
}

/*
 * Builds the default ItemProperties records that the game looks up by item id. create makes a
 * record with a wetness property, stores it in the static ItemProperties.defaults dictionary and
 * remembers it in current. The other helpers call create and then fill in display text, physics
 * settings and property objects. Subclasses override generate to register their own items, usually
 * keeping the record they are configuring in the ip field. setupDamage, mats and setPropertyText
 * only add one property to a record they are given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertiesGenerator
{
	/// <summary>
	/// Empty here; each subclass overrides it to register its items through create and the helpers
	/// below.
	/// </summary>
	public virtual void generate()
	{
	}

	/// <summary>
	/// Every record starts with an ItemPropertyWetness that is both stored in the wetness field and
	/// added to the properties list, so other code can reach it either way. A repeated name is only
	/// logged: the new record still replaces the old one in defaults.
	/// </summary>
	public ItemProperties create(string name)
	{
		if (ItemProperties.defaults.ContainsKey(name))
		{
			Debug.Log("错误:物品性能创建两次：" + name);
		}
		ItemProperties itemProperties = new ItemProperties();
		itemProperties.wetness = new ItemPropertyWetness();
		itemProperties.properties.Add(itemProperties.wetness);
		itemProperties.name = name;
		ItemProperties.defaults[name] = itemProperties;
		// current points at the most recently created record, whichever helper created it.
		this.current = itemProperties;
		return itemProperties;
	}

	/// <summary>
	/// Creates one record per id in stickTypes; each record lists the whole array as its variations
	/// and uses the same displayName. dam, when given, must hold at least a low and a high value.
	/// </summary>
	public void createStickTypes(string displayName, string[] stickTypes, int[] dam = null)
	{
		foreach (string name in stickTypes)
		{
			ItemProperties itemProperties = this.create(name);
			// Sharpness is added when the id contains "sharp" (the display names are translated)
			// and again when it contains "short_sharp", so that one gets two Sharp properties.
			if (name.Contains("sharp"))
			{
				itemProperties.addProperty(new ItemPropertySharp());
			}
			itemProperties.addProperty(new ItemPropertyDefaultMaterial());
			itemProperties.variations = stickTypes;
			itemProperties.creationCountLow = 1;
			itemProperties.creationCountHigh = 2;
			itemProperties.creationOffsetLow = new Vector3(-0.5f, 0f, 0f);
			itemProperties.creationOffsetHigh = new Vector3(0.5f, 0f, 0f);
			itemProperties.displayName = displayName;
			itemProperties.displayDescription = "一小根木材";
			// These two assignments replace the ±0.5 x range set above, so both offsets end as (0,
			// 1, 0).
			itemProperties.creationOffsetLow = new Vector3(0f, 1f, 0f);
			itemProperties.creationOffsetHigh = itemProperties.creationOffsetLow;
			// With throwLikeSpear set, ItemPropertyThrowable flies the stick point first and lets
			// it skewer fish.
			ItemPropertyThrowable itemPropertyThrowable = new ItemPropertyThrowable();
			itemPropertyThrowable.throwLikeSpear = true;
			itemProperties.addProperty(itemPropertyThrowable);
			itemProperties.material = "wood";
			if (name.Contains("short_sharp"))
			{
				itemProperties.addProperty(new ItemPropertySharp());
			}
			itemProperties.carryMode = ItemDefinition.carryModeRightHand;
			itemProperties.addProperty(new ItemPropertyConstruction());
			// Without dam no StatWeaponDamage is added, so ItemPropertyThrowable.getDamage returns
			// 0 for a thrown stick.
			if (dam != null)
			{
				this.setupDamage(itemProperties, dam);
			}
		}
	}

	/// <summary>
	/// Convenience overload: setupDamage(ip, 2, 5) packs the bounds into {2, 5} and forwards them.
	/// </summary>
	public void setupDamage(ItemProperties ip, int low, int high)
	{
		this.setupDamage(ip, new int[]
		{
			low,
			high
		});
	}

	/// <summary>
	/// Reads only damage[0] as low and damage[1] as high. An array shorter than two throws
	/// IndexOutOfRangeException, and extra entries are ignored. Each call creates and adds a new
	/// ItemPropertyStatWeaponDamage.
	/// </summary>
	public void setupDamage(ItemProperties ip, int[] damage)
	{
		ItemPropertyStatWeaponDamage itemPropertyStatWeaponDamage = new ItemPropertyStatWeaponDamage();
		itemPropertyStatWeaponDamage.low = damage[0];
		itemPropertyStatWeaponDamage.high = damage[1];
		ip.addProperty(itemPropertyStatWeaponDamage);
	}

	public ItemProperties createRandom(string name)
	{
		ItemProperties itemProperties = this.create(name);
		itemProperties.displayName = "随机替换";
		itemProperties.displayDescription = "你就不该看这个。因此，罗文搞砸了一切。";
		return itemProperties;
	}

	/// <summary>
	/// Trees get 40 health, composite, flammable and tree properties, no collider, and a
	/// crafting-screen scale cut to a fifth of its previous value.
	/// </summary>
	public void createTree(string name)
	{
		ItemProperties itemProperties = this.create(name);
		ItemPropertyHealth itemPropertyHealth = new ItemPropertyHealth();
		itemPropertyHealth.setHealth(40);
		itemProperties.addProperty(itemPropertyHealth);
		itemProperties.addProperty(new ItemPropertyComposite());
		itemProperties.addProperty(new ItemPropertyFlammable());
		itemProperties.addProperty(new ItemPropertyTree());
		itemProperties.craftingScreenScaleMultiplier *= 0.2f;
		itemProperties.colliderEnabled = false;
		itemProperties.displayName = "树";
		itemProperties.displayDescription = "用来生火";
	}

	/// <summary>
	/// Halves the seed's scale and stores plantName on its ItemPropertySeed. The record is returned
	/// so callers can add more.
	/// </summary>
	public ItemProperties createSeed(string seedName, string plantName)
	{
		ItemProperties itemProperties = this.create(seedName);
		ItemPropertySeed itemPropertySeed = new ItemPropertySeed();
		itemPropertySeed.plantName = plantName;
		itemProperties.scaleMultiplier *= 0.5f;
		itemProperties.addProperty(itemPropertySeed);
		return itemProperties;
	}

	/// <summary>
	/// Leaving out matb passes the empty string, which ItemPropertyDefaultMaterial.create treats as
	/// no secondary material.
	/// </summary>
	public void mats(ItemProperties ip, string mata, string matb = "")
	{
		ip.addProperty(ItemPropertyDefaultMaterial.create(mata, matb));
	}

	/// <summary>
	/// Every id in blockNames gets its own record, with the full array as its variations. Ids
	/// containing "big" become immovable (kinematic, not draggable, mass 20), break into six
	/// smallrock1 pieces and join their neighbours; all other ids break into three.
	/// </summary>
	public void createDestroyableRocks(string[] blockNames)
	{
		for (int i = 0; i < blockNames.Length; i++)
		{
			string name = blockNames[i];
			ItemProperties itemProperties = this.create(name);
			itemProperties.variations = blockNames;
			itemProperties.scaleMultiplier = 2.55f;
			itemProperties.ignoreCollisionWithPlayer = false;
			ItemPropertyBreakable itemPropertyBreakable = new ItemPropertyBreakable();
			if (name.Contains("big"))
			{
				itemProperties.kinematic = true;
				itemProperties.draggable = false;
				itemProperties.mass = 20f;
				itemPropertyBreakable.objects = new string[]
				{
					"smallrock1",
					"smallrock1",
					"smallrock1",
					"smallrock1",
					"smallrock1",
					"smallrock1"
				};
			}
			else
			{
				itemPropertyBreakable.objects = new string[]
				{
					"smallrock1",
					"smallrock1",
					"smallrock1"
				};
			}
			itemProperties.addProperty(itemPropertyBreakable);
			if (name.Contains("big"))
			{
				itemProperties.addProperty(new ItemPropertyJoinNeighbours());
			}
			itemProperties.collisionScale = Vector3.one * 0.4f;
			itemProperties.randomRotation = true;
			itemProperties.hitSound = "stone_hit_**";
			itemProperties.breakSound = "stone_break_**";
			itemProperties.displayName = "石砌块";
			itemProperties.displayDescription = "用鹤嘴锄敲击，以粉碎";
			this.setPropertyText(itemProperties, GameText.stoneBlock);
		}
	}

	/// <summary>
	/// Creates the plant record and one record per child id. children must be non-empty, since the
	/// plant's description uses children[0]. cropProperty and cropChildrenProperties are
	/// overwritten on each call, so they describe only the last crop created.
	/// </summary>
	public void createCrop(string name, string[] children, string mainDisplayName, string childDisplayName)
	{
		ItemProperties itemProperties = null;
		itemProperties = this.create(name);
		itemProperties.kinematic = true;
		itemProperties.addProperty(new ItemPropertyGrowChildren
		{
			childrenTypes = children
		});
		itemProperties.displayName = mainDisplayName;
		itemProperties.draggable = false;
		itemProperties.displayDescription = "种植" + children[0] + "s";
		this.cropProperty = itemProperties;
		this.cropChildrenProperties = new List<ItemProperties>();
		foreach (string childName in children)
		{
			itemProperties = this.create(childName);
			itemProperties.displayName = childDisplayName;
			itemProperties.addProperty(new ItemPropertyGrow());
			this.cropChildrenProperties.Add(itemProperties);
			itemProperties.addProperty(new ItemPropertyEdible());
			// This overrides the childDisplayName assigned above: each child ends up named after
			// its own id, as returned by StringTools.capitalize.
			itemProperties.displayName = StringTools.capitalize(childName);
			itemProperties.displayDescription = "Edible";
		}
	}

	/// <summary>
	/// displayName is passed to the bird property as baseName instead of being set on the record.
	/// Every bird starts with 5 health.
	/// </summary>
	public void addBird(string name, string displayName, string description)
	{
		ItemProperties itemProperties = this.create(name);
		itemProperties.addProperty(new ItemPropertyAnimalBird
		{
			baseName = displayName,
			defaultHealth = 5
		});
		itemProperties.displayDescription = description;
	}

	public void markAsShipwreckGood(ItemProperties ip)
	{
		this.setPropertyText(ip, GameText.shipwreckedGoods);
	}

	public void humanMade(ItemProperties ip)
	{
		this.setPropertyText(ip, GameText.humansWereHere);
	}

	/// <summary>
	/// Attaches an ItemPropertyProgressText with the given text; markAsShipwreckGood and humanMade
	/// are fixed-text shortcuts for it.
	/// </summary>
	public void setPropertyText(ItemProperties ip, string text)
	{
		ip.addProperty(new ItemPropertyProgressText
		{
			text = text
		});
	}

	/// <summary>
	/// Holds the record that a subclass's generate method is filling in; create itself does not set
	/// it.
	/// </summary>
	public ItemProperties ip;

	public ItemProperties current;

	public ItemProperties cropProperty;

	public List<ItemProperties> cropChildrenProperties;

	/// <summary>
	/// These copies are read from ItemProperties once, when the generator is constructed.
	/// </summary>
	public int collisionMethodBox = ItemProperties.collisionMethodBox;

	public int collisionMethodSphere = ItemProperties.collisionMethodSphere;

	public int collisionMethodNone = ItemProperties.collisionMethodNone;

	public int collisionMethodMesh = ItemProperties.collisionMethodMesh;
}

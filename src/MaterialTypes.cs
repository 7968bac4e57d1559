/*
 * Keeps a static, name-keyed registry of material types, each with a texture type, a display name
 * and a weight for random picks; init rebuilds it, and some entries also get a weapon damage
 * range. getRandomMaterial makes one weighted pick across every entry, and each category getter
 * repeats that pick until the texture type contains its keyword. init must run before any lookup
 * or pick, because the dictionary is only created there.
 */
using System;
using System.Collections.Generic;

public class MaterialTypes
{
	/// <summary>
	/// Attaches a weapon damage stat with the given low and high bounds, then sets the weight to 5.
	/// Because the weight is set last, any randomChance assigned before this call is replaced, so
	/// ironwood, rosewood, royal palm and yellow pine all end with 5.
	/// </summary>
	public static void setDamage(MaterialType m, int low, int high)
	{
		ItemPropertyStatWeaponDamage itemPropertyStatWeaponDamage = new ItemPropertyStatWeaponDamage();
		itemPropertyStatWeaponDamage.low = low;
		itemPropertyStatWeaponDamage.high = high;
		m.addProperty(itemPropertyStatWeaponDamage);
		m.randomChance = 5f;
	}

	public static void setDurability(MaterialType mt, int d)
	{
		ItemPropertyStatDurability itemPropertyStatDurability = new ItemPropertyStatDurability();
		itemPropertyStatDurability.durability = d;
		mt.addProperty(itemPropertyStatDurability);
	}

	public static void init()
	{
		// A new dictionary drops every entry from an earlier init call, including any material
		// added before it.
		MaterialTypes.allMaterialTypes = new Dictionary<string, MaterialType>();
		MaterialType materialType = MaterialTypes.addMaterial("cocoa_palm");
		materialType.textureType = "wood4";
		materialType.displayName = "可可棕榈树";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("banana_tree");
		materialType.textureType = "wood1";
		materialType.displayName = "香蕉树";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("ironwood");
		materialType.textureType = "wood0";
		materialType.displayName = "硬木";
		MaterialTypes.setDamage(materialType, 2, 5);
		materialType = MaterialTypes.addMaterial("caribbean_rosewood");
		materialType.textureType = "wood3";
		materialType.displayName = "加勒比红木";
		materialType.randomChance = 10f;
		MaterialTypes.setDamage(materialType, 1, 3);
		materialType = MaterialTypes.addMaterial("royal_palm");
		materialType.textureType = "wood2";
		materialType.displayName = "皇家木材";
		materialType.randomChance = 20f;
		MaterialTypes.setDamage(materialType, 0, 2);
		materialType = MaterialTypes.addMaterial("yellow_pine");
		materialType.textureType = "wood5";
		materialType.displayName = "黄松木";
		materialType.randomChance = 20f;
		MaterialTypes.setDamage(materialType, 0, 1);
		materialType = MaterialTypes.addMaterial("driftwood");
		materialType.textureType = "wood6";
		materialType.displayName = "浮木";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("iron");
		materialType.textureType = "metal0";
		materialType.displayName = "铁";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("stone");
		materialType.textureType = "stone0";
		materialType.displayName = "石头";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("bone");
		materialType.textureType = "bone0";
		materialType.displayName = "骨头";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("sulfur");
		materialType.textureType = "mineral0";
		materialType.displayName = "硫磺";
		materialType.randomChance = 75f;
		materialType = MaterialTypes.addMaterial("ironore");
		materialType.textureType = "mineral1";
		materialType.displayName = "铁矿石";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("gemore");
		materialType.textureType = "mineral2";
		materialType.displayName = "宝石矿";
		materialType.randomChance = 0f;
		materialType = MaterialTypes.addMaterial("coal");
		materialType.textureType = "mineral3";
		materialType.displayName = "煤";
		materialType.randomChance = 100f;
		materialType = MaterialTypes.addMaterial("clay");
		materialType.textureType = "mineral4";
		materialType.displayName = "泥土";
		materialType.randomChance = 100f;
	}

	/// <summary>
	/// Creates a material and registers it under its name; the indexer assignment means a repeated
	/// name replaces the earlier entry instead of throwing.
	/// </summary>
	public static MaterialType addMaterial(string name)
	{
		MaterialType materialType = new MaterialType();
		materialType.name = name;
		MaterialTypes.allMaterialTypes[name] = materialType;
		return materialType;
	}

	/// <summary>
	/// Returns null rather than throwing for a name that was never registered.
	/// </summary>
	public static MaterialType getMaterialType(string name)
	{
		if (MaterialTypes.allMaterialTypes.ContainsKey(name))
		{
			return MaterialTypes.allMaterialTypes[name];
		}
		return null;
	}

	public static MaterialType getRandomMaterial()
	{
		// Values are copied into a list in dictionary enumeration order so that the weights array
		// lines up with it index for index; the index from pickStackedProbabilities is read back
		// against that same list.
		List<MaterialType> list = new List<MaterialType>();
		foreach (KeyValuePair<string, MaterialType> keyValuePair in MaterialTypes.allMaterialTypes)
		{
			list.Add(keyValuePair.Value);
		}
		float[] probabilities = new float[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			probabilities[i] = list[i].randomChance;
		}
		int index = RandomTools.pickStackedProbabilities(probabilities);
		return list[index];
	}

	public static MaterialType getMetal()
	{
		// Repeats the whole weighted pick until a texture type contains "metal", so it returns
		// only if such a material is registered; in the init table, iron is the only one.
		for (;;)
		{
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			if (randomMaterial.textureType.Contains("metal"))
			{
				return randomMaterial;
			}
		}
	}

	public static MaterialType getTreeWood()
	{
		for (;;)
		{
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			// Texture types wood0 to wood6 qualify, except driftwood, which is excluded by name;
			// that leaves six tree woods.
			if (randomMaterial.textureType.Contains("wood") && randomMaterial.name != "driftwood")
			{
				return randomMaterial;
			}
		}
	}

	public static MaterialType getWood()
	{
		for (;;)
		{
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			// Unlike getTreeWood, this accepts all seven wood materials, driftwood included.
			if (randomMaterial.textureType.Contains("wood"))
			{
				return randomMaterial;
			}
		}
	}

	public static MaterialType getStone()
	{
		for (;;)
		{
			// In the init table, stone is the only match.
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			if (randomMaterial.textureType.Contains("stone"))
			{
				return randomMaterial;
			}
		}
	}

	public static MaterialType getBone()
	{
		for (;;)
		{
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			// In the init table, bone is the only match.
			if (randomMaterial.textureType.Contains("bone"))
			{
				return randomMaterial;
			}
		}
	}

	public static MaterialType getMineral()
	{
		for (;;)
		{
			MaterialType randomMaterial = MaterialTypes.getRandomMaterial();
			// Matches the five mineral entries: sulfur, ironore, gemore, coal and clay.
			if (randomMaterial.textureType.Contains("mineral"))
			{
				return randomMaterial;
			}
		}
	}

	/// <summary>
	/// Null until init runs.
	/// </summary>
	public static Dictionary<string, MaterialType> allMaterialTypes;
}

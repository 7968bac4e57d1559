/*
 * Static registry of named item materials with optional fallback names; init fills it once and
 * must run before validMaterial, since materials starts null.
 */
using System.Collections.Generic;

public class ItemMaterials 
{
	public static Dictionary<string, ItemMaterial> materials;
	
	public static bool _init = false;
	
	public static void init()
	{
		if (_init) return;
		_init = true;
		
		materials = new Dictionary<string, ItemMaterial>();
		addMaterial("wood");
		addMaterial("flesh");
		addMaterial("stone");
		addMaterial("草");
		addMaterial("sand");
		addMaterial("metal");
		addMaterial("plant");
		
		// Only plastic has a fallback, wood; the rest get an empty fallback.
		addMaterial("plastic", "wood");
	}
	
	public static bool validMaterial(string name) 
	{
		return materials.ContainsKey(name);
	}
	
	public static void addMaterial(string name)
	{
		addMaterial(name, string.Empty);
	}
	
	public static void addMaterial(string name, string fallback)
	{
		ItemMaterial m = new ItemMaterial();
		
		m.name = name;
		m.fallback = fallback;
		
		materials[name] = m;
	}
	
	public static string materialBasedOnProperties(ItemProperties ips)
	{
		// Any animal property makes the material flesh; otherwise empty.
		foreach(var ip in ips.properties)
		{
			if (ip is ItemPropertyAnimal)
			{
				return "flesh";
			}
		}
		
		return string.Empty;
	}
}

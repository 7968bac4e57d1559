/*
 * Names a material and its texture type, and applyProperties adds a clone of each stored property
 * template to a given item.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialType  {

	public string name = string.Empty;
	public string displayName = string.Empty;
	public string textureType = string.Empty;

	public float randomChance = 1;

	public List<ItemProperty> properties = new List<ItemProperty>();

	public void addProperty(ItemProperty ip) {
		properties.Add(ip);
	}

	public void applyProperties(Item i) {
		foreach(ItemProperty ip in properties)
			i.addProperty(ip.clone());
	}
	
}

/*
 * On add or unserialize, picks one random material path from textures and applies it to every
 * renderer-bearing child whose name contains nameFilter.
 */
using System;
using System.Linq;
using UnityEngine;

public class ItemPropertyTextureReplacement : ItemProperty
{
	public string[] textures = new string[]{};

	public string nameFilter = string.Empty;

	public ItemPropertyTextureReplacement()
	{

	}

	public override void addedOrUnserialized()
	{
		base.addedOrUnserialized();

		// Integer Random.Range excludes its upper bound, so with three textures index 0, 1 or 2 is
		// chosen.
		string texture = textures[UnityEngine.Random.Range(0, textures.Length)];
		foreach (GameObject obj in GameObjectTools.getAllGameObjects(item.gameObject))
		{
			if (obj.name.Contains(nameFilter) && obj.renderer != null)
			{
				Material m = Resources.Load(texture, typeof(Material)) as Material;
				obj.renderer.material = m;
			}
		}
	}
}

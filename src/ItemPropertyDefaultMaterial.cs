/*
 * Holds material ids for an item until its first update, then turns them into an
 * ItemPropertyMaterial with the matching MaterialType names. It adds nothing if the item already
 * has a Material property. Either way it then flags itself, so it acts only once. overrideApply
 * applies a single given type instead.
 */
using System.Collections.Generic;

public class ItemPropertyDefaultMaterial : ItemProperty
{
	/// <summary>
	/// Without create, the list is just wood.
	/// </summary>
	public ItemPropertyDefaultMaterial()
	{
		List<string> list = new List<string>();
		list.Add("wood");
		this.materialTypes = list;
	}

	public override void update()
	{
		if (this._shouldRemove)
		{
			return;
		}
		// An existing Material property takes precedence: nothing is added, and this property only
		// flags itself as done.
		if (base.item.hasProperty("Material"))
		{
			this._shouldRemove = true;
			return;
		}
		ItemPropertyMaterial itemPropertyMaterial = new ItemPropertyMaterial();
		itemPropertyMaterial.materialTypes = new List<string>();
		foreach (string type in this.materialTypes)
		{
			MaterialType materialType = this.matFor(type);
			itemPropertyMaterial.materialTypes.Add(materialType.name);
		}
		base.item.addProperty(itemPropertyMaterial);
		this._shouldRemove = true;
	}

	/// <summary>
	/// Maps the five known ids to MaterialTypes entries; any other id is logged and yields null.
	/// </summary>
	public MaterialType matFor(string type)
	{
		if (type == "wood")
		{
			return MaterialTypes.getWood();
		}
		if (type == "metal")
		{
			return MaterialTypes.getMetal();
		}
		if (type == "stone")
		{
			return MaterialTypes.getStone();
		}
		if (type == "bone")
		{
			return MaterialTypes.getBone();
		}
		if (type == "mineral")
		{
			return MaterialTypes.getMineral();
		}
		Logging.logError("位置材料类型：" + type);
		return null;
	}

	public static ItemPropertyDefaultMaterial create(string primary, string secondary = "")
	{
		ItemPropertyDefaultMaterial itemPropertyDefaultMaterial = new ItemPropertyDefaultMaterial();
		itemPropertyDefaultMaterial.materialTypes = new List<string>();
		itemPropertyDefaultMaterial.materialTypes.Add(primary);
		// An empty secondary, the default, adds nothing, so create("metal") lists only metal.
		if (secondary != string.Empty)
		{
			itemPropertyDefaultMaterial.materialTypes.Add(secondary);
		}
		return itemPropertyDefaultMaterial;
	}

	/// <summary>
	/// Uses type as given, without matFor, so the stored string is not converted to a MaterialType
	/// name.
	/// </summary>
	public void overrideApply(string type)
	{
		ItemPropertyMaterial itemPropertyMaterial = new ItemPropertyMaterial();
		itemPropertyMaterial.materialTypes = new List<string>();
		itemPropertyMaterial.materialTypes.Add(type);
		base.item.addProperty(itemPropertyMaterial);
		this._shouldRemove = true;
	}

	public List<string> materialTypes;
}

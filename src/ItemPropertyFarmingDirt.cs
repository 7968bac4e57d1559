using UnityEngine;

public class ItemPropertyFarmingDirt : ItemProperty {
	
	public ItemPropertyFarmingDirt() {}

	public override void update ()
	{
	}

	/// <summary>
	/// A seed that touches the dirt is replaced by its plant at the same x and y, and the plant
	/// gets a grow property that starts from progress 0.
	/// </summary>
	public override void handleHit(Item other)
	{
		if (other.hasProperty("Seed")) {
			ItemPropertySeed seed = other.getProperty("Seed") as ItemPropertySeed;
			other._shouldRemove = true;
			Item plant = Item.CreateItem(seed.plantName, other.transform.position.x, other.transform.position.y);
			plant.addProperty(new ItemPropertyGrow { growProgress = 0f });
		}
	}
}

using UnityEngine;

public class ItemPropertyTripPlate : ItemProperty {

	// True while an animal has triggered the plate.
	public	bool	latch;

	public ItemPropertyTripPlate()
	{
	}

	/// <summary>
	/// Returns the distance to the nearest item with the animal property, or -5 if there is none.
	/// A negative result means there are no animals and does not trigger the plate.
	/// </summary>
	public float distanceToAnimal()
	{
		float r = -5;
		foreach (Item i in Item.allItems) {
			if (i.hasProperty("动物")) {
				float d = item.distanceTo(i);
				// r <= 0 takes the first match in place of the -5 starting value.
				if (d < r || r <= 0) {
					r = d;
				}
			}
		}
		return r;
	}

	public override void update ()
	{
		float dist = this.distanceToAnimal();
		if (dist >= 0 && dist < 1) {
			// Fires once per approach. The latch clears only when no animal is within 1.
			if (latch == false) {
				latch = true;
				// Every ActivateFuse in the level fires, not only nearby ones.
				foreach (Item i in Item.allItems) {
					if (i.hasProperty("ActivateFuse")) {
						(i.getProperty("ActivateFuse") as ItemPropertyActivateFuse).activate();
					}
				}
				activatable().activate();
			}
		} else {
			latch = false;
		}
		if (item.gameObject.animation["Down"] != null) {
			// Much faster.
			item.gameObject.animation["Down"].speed = 5;
			item.gameObject.animation["Up"].speed = 5;
			if (latch) {
				item.gameObject.animation.Play("Down");
			} else {
				item.gameObject.animation.Play("Up");
			}
		}
		base.update ();
	}
}

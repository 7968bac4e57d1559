/*
 * Each tick reads the on state from the item's Activatable and sums currentPower over every
 * PowerGenerator in Item.allItems. It sets the item's Glow intensity to a quarter of that sum, or
 * to zero when switched off.
 */
using UnityEngine;

public class ItemPropertyPowerConsumer : ItemProperty {
	
	public	bool	switchedOn = true;

	public ItemPropertyPowerConsumer()
	{

	}

	public override void update()
	{
		switchedOn = (this.item.getProperty("Activatable") as ItemPropertyActivatable)._activated;

		float power = 0;
		foreach (Item i in Item.allItems) {
			if (i.hasProperty("PowerGenerator")) {
				ItemPropertyPowerGenerator p = i.getProperty("PowerGenerator") as ItemPropertyPowerGenerator;
				power += p.currentPower();
				
			}
		}
		
		if (this.item.hasProperty("Glow")) {
			(this.item.getProperty("Glow") as ItemPropertyGlow).intensity = power / 4;
			if (switchedOn == false) {
				(this.item.getProperty("Glow") as ItemPropertyGlow).intensity = 0;
			}

			// Sets switchedOn but only multiplies the intensity already chosen by 5, so an off
			// consumer stays at 0.
			if (GameConfig.hideUI) {
				switchedOn = true;
				(this.item.getProperty("Glow") as ItemPropertyGlow).intensity *= 5;
			}
		}
	}
}

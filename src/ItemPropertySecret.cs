using UnityEngine;

/// <summary>
/// Fades out over 20 ticks once the count of "rock_destroyable_big" items drops below the previous
/// count.
/// </summary>
public class ItemPropertySecret : ItemProperty {

	// Number of blocks remaining in the map.
	public int breakableCount;

	public	int removing;

	public ItemPropertySecret()
	{

	}

	public override void update ()
	{
		// Checked about every 20 ticks. removing == 0 stops the fade from restarting.
		if (randTicks % 20 == 0 && countSecretBlocks() < breakableCount && removing == 0) {
			Audio.playSound("secret_**", item.gameObject);
			removing = 1;
		}

		if (removing > 0) {
			removing ++;
			// Alpha goes 1 - 2/20 = 0.9 down to 0, then the renderer is disabled after tick 20.
			item.gameObject.setAlpha(1 - (removing / 20f));
			if (removing > 20) {
				item.renderer.enabled = false;
			}
		}

		// Updated on check ticks only, so a drop between checks is seen at the next check.
		if (randTicks % 20 == 0) {
			breakableCount = countSecretBlocks();
		}
	}

	public int countSecretBlocks()
	{
		int r = 0;
		foreach (Item i in Item.allItems) {
			if (i != null && i.name.IndexOf("rock_destroyable_big") != -1) {
				r++;
			}
		}
		return r;
	}
}

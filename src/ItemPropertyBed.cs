/*
 * Clicking a bed under the mouse sets the player fast-forwarding, allowed only while unpaused,
 * with lastStandingOnGround not positive and the bed's definition kinematic.
 */
using UnityEngine;

public class ItemPropertyBed : ItemProperty {

	public ItemPropertyBed()
	{

	}

	public override void update ()
	{
		if (this.canSleep() && this.item.MouseOver(true)) {
			if (MouseTools.mouseDownForDragging(0)) {
				Player.current.fastForwarding = true;
			}
		}
	}

	public bool canSleep()
	{
		if (GameManager.isPaused()) {
			return false;
		}
			if (Player.current.playerMovement.lastStandingOnGround > 0) {
				return false;
			}
		return item.definition.kinematic;
	}
}

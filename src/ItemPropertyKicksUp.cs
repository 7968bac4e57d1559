/*
 * Pushes a non-kinematic item away from the player when the player's feet touch it; stopMapReset
 * returns true.
 */
using UnityEngine;

public class ItemPropertyKicksUp : ItemProperty {

	int lastHitPlayer = 0;

	public ItemPropertyKicksUp()
	{

	}

	public override void update ()
	{
		// Check for null or kinematic rigidbody.
		if (item.rigidbody == null || item.rigidbody.isKinematic) {
			return;
		}

		if (collidingWithPlayerFeet() == false) {
			lastHitPlayer++;
		}
		// lastHitPlayer counts only ticks without foot contact, so a new kick needs more than 20
		// such ticks since the last one; the force is 50 to 500 times the mass, sideways away from
		// the player with a quarter of it upward.
		if (lastHitPlayer > 20 && collidingWithPlayerFeet() == true) {
			float force = Random.Range(50f, 500f);
			if (Player.current.transform.position.x > item.transform.position.x) {
				item.rigidbody.AddForce((Vector3.right + Vector3.up * 0.25f) * force * item.rigidbody.mass);
			} else {
				item.rigidbody.AddForce((Vector3.left + Vector3.up * 0.25f) * force * item.rigidbody.mass);
			}
			lastHitPlayer = 0;
		}
	}

	public override bool stopMapReset ()
	{
		return true;
	}

	public override void handlePlayerHit(Player other)
	{
	}
}

/*
 * Drives a catapult arm built into a construction. While detached it rolls a new random turn
 * direction every tick; once attached it adopts the last roll. A click then starts a throw that
 * spins the non-kinematic rigidbody hard for twenty ticks while the matching turning animation
 * plays.
 */
using UnityEngine;

public class ItemPropertyConstructionCatapult : ItemProperty {

	public	int	throwing				= 0;

	// Direction we will turn when attached to a mast.
	public	int	toAttachDirection;

	// Current direction of turning.
	public	int	direction = -1;

	public ItemPropertyConstructionCatapult()
	{

	}

	public override void update ()
	{
		base.update();

		ItemPropertyConstruction c = item.getProperty("Construction") as ItemPropertyConstruction;
		if (c.attached) {
			direction = toAttachDirection;
			if (item.clicking()) {
				throwing = 1;
			}
		} else {
			toAttachDirection = Random.Range(0f, 1f) < 0.5f ? -1 : 1;
		}

		string animationName = "Clockwise";
		if (direction == -1) {
			animationName = "CounterClockwise";
		}
		if (item.animation[animationName] != null) {
			item.animation.Play(animationName);
		}

		// throwing is incremented before the force is applied, so force runs while it counts 2 to
		// 21 and it resets at 21; clicking again while attached restarts the count at 1.
		if (throwing >= 1) {
			throwing++;
			if (item.rigidbody.isKinematic == false) {
				item.rigidbody.mass = 50;
				item.rigidbody.setAngularVelocity(Vector3.back * 100000 * direction);
			}
			if (throwing > 20) {
				throwing = 0;
			}
		}
	}
}

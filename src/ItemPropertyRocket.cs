/*
 * Once activated, a rocket detaches from its construction. For its first 200 activated ticks it
 * emits particles at its generate child, unparents itself and pushes along its local up axis with
 * kinematic turned off.
 */
using UnityEngine;

public class ItemPropertyRocket : ItemProperty {

	public ItemPropertyRocket()
	{
	
	}

	public override void update ()
	{
		if (activated()) {
			// Disconnect from the ship or whatever we're attached to.
			if (item.getConstruction() != null) {
				item.getConstruction().attached = false;
			}
			if (activatable().activatedTicks < 200) {

				Vector3 pos = item.gameObject.findChild("generate").transform.position;
				Debug.DrawLine (pos, pos + Vector3.up);
				Particles.spawnOnce("RocketParticles", pos);


				// Disconnect from our parents.
				if (item.transform.parent != null) {
					item.transform.parent.gameObject.reset(true);
					item.gameObject.reset(true);
					item.transform.parent = null;
				}
			
				// Add some awesome force
				if (item.rigidbody != null) {
					// The direction is local up in world space, so its length follows the
					// transform's scale; the force is that vector times 100.
					Vector3 dir = item.transform.TransformPoint(Vector3.up) - item.transform.position;
					item.rigidbody.AddForce(dir * 100);
					item.definition.kinematic = false;
				}
			
			}
		}
		base.update ();
	}

	public override bool stopMapReset ()
	{
		return true;
	}
}

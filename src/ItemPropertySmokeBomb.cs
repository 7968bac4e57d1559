/*
 * While its Activatable has been active for 1 to 199 ticks, puffs smoke at a random point within a
 * radius that grows to 1 by tick 50. It explodes an Explosive item past tick 10, and the item is
 * removed at tick 200.
 */
using UnityEngine;

public class ItemPropertySmokeBomb : ItemProperty {

	public ItemPropertySmokeBomb()
	{

	}

	public override void update ()
	{
		base.update ();

		activatable().verb = "Light";

		int ticks = activatable().activatedTicks;

		if (ticks > 0 && ticks < 200) {
			Vector3 pos = item.gameObject.transform.position;
			float r = ticks / 50f;
			if (r > 1) {
				r = 1;
			}
			pos += RandomTools.RandomCircleVectorXY(r);
			Particles.spawnOnce("SmokeParticles", pos);
			if (ticks > 10 && item.hasProperty("Explosive")) {
				ItemPropertyExplosive e = item.getProperty("Explosive") as ItemPropertyExplosive;
				e.explode();
			}
		}

		if (ticks == 200) {
			item._shouldRemove = true;
		}
	}

	public override void landed ()
	{
		base.landed ();

	}
}

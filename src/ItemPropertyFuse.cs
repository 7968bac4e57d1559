/*
 * Once lit, a fuse triggers after more than 500 unpaused ticks, activating the item's Activatable
 * and exploding it if it is Explosive. Being thrown lights it, and landing triggers it
 * immediately.
 */
using UnityEngine;

public class ItemPropertyFuse : ItemProperty {

	public	bool	lit;
	public	int		litTicks;

	public ItemPropertyFuse()
	{

	}
	
	public override void update()
	{
		if (lit) {
			if (GameManager.isPaused() == false) {
				litTicks ++;
			}
			if (litTicks > 500) {
				trigger();
			}
		}

		if (item.hasProperty("Throwable")) {
			ItemPropertyThrowable t = item.getProperty("Throwable") as ItemPropertyThrowable;
			if (t.throwing) {
				light();
			}
		}
	}

	public void trigger()
	{
		activatable().activate();
		if (item.hasProperty("Explosive")) {
			ItemPropertyExplosive p = item.getProperty("Explosive") as ItemPropertyExplosive;
			p.explode();
		}
	}

	public override void landed()
	{
		trigger();
		base.landed ();
	}

	public void light()
	{
		// The early return keeps the spark particles from spawning again on each tick a thrown
		// fuse is still flying.
		if (lit) {
			return;
		}
		Particles.create ("FuseLit",item.gameObject.findChild("spark"));
		lit = true;
	}

}

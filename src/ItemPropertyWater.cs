/*
 * A water drop with a trail of ten delayed follower objects. Each tick it updates the trail and
 * freezes x and z velocity for 20 ticks after a respawn. It splashes when more than a quarter
 * submerged, resting, landing on a block or hitting a non-water item. A splash respawns the drop
 * below createdPosition when recycleAtPosition is set, and otherwise removes it. Touching the
 * player resets thirst.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyWater : ItemProperty {

	public	Vector3	lastPosition;
	public	bool	recycleAtPosition;
	public	Vector3	createdPosition = Vector3.zero;
	public int lastRecycled;

	public	List<WaterTrail> trail;

	public ItemPropertyWater()
	{
	}

	public override string[] exceptFields()
	{
		// Adds trail to the excepted fields, since addedOrUnserialized rebuilds it.
		return ArrayTools.concat(base.exceptFields(),new string[]{"trail"});
	}

	public override void addedOrUnserialized()
	{
		base.addedOrUnserialized();

		item.gameObject.layer = GameConfig.layerNormalWater;
		trail = new List<WaterTrail>();
		// Trail object i gets delay i, so delays run 0 to 9; removed destroys these objects.
		for (int i=0;i<10;i++) {
			WaterTrail t = new WaterTrail();
			t.delay = i;
			t.go = Object.Instantiate(ResourcesTools.Load("water")) as GameObject;
			t.go.name = "watertrail";
			trail.Add(t);
		}
	}

	public override void update ()
	{
		foreach (WaterTrail t in trail) {
			t.update(this);
		}

		// Stop splash.
		if (ticks == 5) {
			// Turns off the spawn splash after exactly five ticks; the WaterObject component must
			// be present.
			WaterObject wo = item.gameObject.GetComponent("WaterObject") as WaterObject;
			wo.playSplash = false;
		}

		// Counts ticks since the last respawn; splash resets it to 0.
		lastRecycled ++;

		// Stop velocities in the x and Z-planes.
		if (lastRecycled < 20 && item.rigidbody.isKinematic == false)
		{
			Vector3 vel = item.rigidbody.velocity;
			vel.x = 0;
			vel.z = 0;
			// vel.y != vel.y holds only for NaN, so NaN or a vertical speed beyond ±10000 is
			// zeroed before it is written back.
			if (vel.y != vel.y || vel.y < -10000 || vel.y > 10000)
			{
				vel.y = 0;
			}
				
			item.rigidbody.setVelocity(vel);
		}


		base.update();
	
		if (item.underWaterAmount() > 0.25f) {
			splash();
		}

		// Moved less than 0.01 units since the last tick is treated as resting, so it splashes. Not
		// in the first 20 ticks after a respawn, while a drop that starts at rest is still speeding up.
		if (lastRecycled >= 20 && Vector3.Distance(lastPosition, item.transform.position) < 0.01f) {
			splash();
		}
		// Stored after the rest check, so the next tick compares against this tick's position.
		lastPosition = item.transform.position;

		if (KeyboardTools.GetDeveloperKey(KeyCode.T)) {
			item._shouldRemove = true;
		}

		if (randTicks % 10 == 0) {
			// Every tenth randTicks the drop is snapped to a fixed (90,90,0) rotation.
			item.transform.eulerAngles = new Vector3(90,90,0);
		}

		if (item.distanceToPlayer() < 1) {
			// Applies on every tick the drop is within 1 unit of the player.
			PlayerState.miscMilestone("drinkstream");
			Player.current.thirst.thirst = 0;
		}
	}

	public override void removed ()
	{
		base.removed ();
		foreach (WaterTrail t in trail) {
			Object.Destroy(t.go);
		}
		// Replaced with an empty list so later trail updates touch no destroyed objects.
		trail = new List<WaterTrail>();
	}

	public override bool canIgnoreCollision()
	{
		return false;
	}

	public override bool ignorePhysics(Item other)
	{
		// Other water and waterfalls pass through; everything else, containers included, collides.
		if (other.hasProperty("Water")) {
			return true;
		}
		if (other.hasProperty("Waterfall")) {
			return true;
		}
		if (other.hasProperty("Container")) {
			return false;
		}
		return false;
	}

	public void splash()
	{
		// Only logs; the splash goes ahead anyway.
		if (item.transform.position.isNanOrInfinity()) {
			Debug.Log("没有飞溅！" + item.definition.name + "," + item.transform.position);
		}

		Particles.spawnOnce("water-splash", this.item.gameObject);

		if (recycleAtPosition) {

			lastRecycled = 0;

			if (createdPosition.isNanOrInfinity()) {
				Debug.Log("Nan or ifninity!?");
			}
			// The respawn lies 0 to 1 units below createdPosition with a downward speed of 0 to 5;
			// lastRecycled at 0 restarts the 20-tick horizontal freeze.
			item.transform.position = createdPosition + Vector3.down * Random.Range(0f, 1f);
			if (item.transform.position.isNanOrInfinity()) {
				Debug.Log("Nan or ifninity!?");
			}
			item.rigidbody.setVelocity(Vector3.down * Random.Range(0f, 5f));
		
		} else {
			item._shouldRemove = true;
		}

	}

	public override int collisionLayer()
	{
		return GameConfig.layerNormalWater;
	}

	public override void handleCollision(Collision c)
	{
		if (c.gameObject.GetComponent("Block") != null) {
			// Only a block whose center is below the drop makes it splash.
			if (c.transform.position.y < item.transform.position.y) {
				splash ();
			}
		}
	}

	public override void handleHit(Item other)
	{
		// Hits during either item's first two ticks are ignored.
		if (ticks <= 2 || other.ticks <= 2) {
			return;
		}
		if (other.hasProperty("Water")) {
			return;
		}
		if (other.hasProperty("Container")) {
			// A container above the drop doesn't catch it; below, only its Container property
			// receives the rain drop.
			if (other.transform.position.y > item.transform.position.y) {
				return;
			}
			ItemProperty p = other.getProperty("Container");
			p.handleRainDrop();
			splash();
			return;
		}

		// Any other item passes the drop to all of its properties before the drop splashes.
		foreach (ItemProperty p in other.properties) { p.handleRainDrop(); }
		splash();
	}
}

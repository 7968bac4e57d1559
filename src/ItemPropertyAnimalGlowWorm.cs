/*
 * Drifts a glow worm by pushing its rigidbody with the sine and cosine of two phase counters. A
 * particle child is attached each time it is added or unserialized. Dragging sets agitation to 1,
 * which speeds up the phases and strengthens the push. Agitation then decays by 0.01 per tick.
 */
using UnityEngine;

public class ItemPropertyAnimalGlowWorm : ItemPropertyAnimal {
	
	public float agitation = 0;
	
	public float xticks = 0;
	public float yticks = 0;
	
	public GameObject particles;
	
    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "particles"
        });
    }

	public override void added () {
		base.added();
		
		// Random start phases make separately added worms wobble out of step.
		xticks = UnityEngine.Random.Range(0f, 10000f);
		yticks = UnityEngine.Random.Range(0f, 10000f);
	}
	
	public override void addedOrUnserialized () {
		base.addedOrUnserialized();
		particles = GameObject.Instantiate(GameObject.Find("GlowWormParticles")) as GameObject;
		particles.transform.parent = item.transform;
		particles.transform.localPosition = Vector3.zero;
		CachedAccess.reset(item.gameObject, true);
	}
	
	public override void update () {
		
		if (breathing != null) {
			// Set before base.update on every tick, so the base logic always sees a capacity of
			// 300.
			breathing.breathCapacity = 300f;
		}
		
		base.update();

		if (particles != null) {
			// Emission stops behind z 0, when dead, or while the worm sits in the inventory layer.
			if (item.transform.position.z < 0 || item.dead() || item.gameObject.layer == GameConfig.layerInventoryItems) {
				particles.particleEmitter.emit = false;
			} else {
				particles.particleEmitter.emit = true;
			}
		}

		if (dead) {
			item.animation.Stop();
			return;
		}

		
		
		if (item.rigidbody != null) {
			// Drag rises to 5 above speed 10 and falls back to 1 below it, slowing a fast worm
			// more strongly.
			if (item.rigidbody.velocity.magnitude > 10) {
				item.definition.drag = 5;
			} else {
				item.definition.drag = 1;
			}
			
			Vector3 random;
			random = new Vector3();
			// For example, agitation 0.5 gives mult 6. Each axis then pushes with up to 6 units, x
			// advances 6 degrees per tick and y advances 2.5.
			float mult = 1 + agitation * 10;
			random.x = Mathf.Sin(xticks * Mathf.Deg2Rad) * mult;
			random.y = Mathf.Cos(yticks * Mathf.Deg2Rad) * mult;

			item.gameObject.rigidbody.AddForce(random);
			
			xticks += 1 + agitation * 10;
			yticks += 1 + agitation * 3;

			if (item.isReallyDragging()) {
				agitation = 1;
			}

			// After dragging stops, agitation falls from 1 to 0 in 100 ticks and is clamped at 0.
			agitation -= 0.01f;
			if (agitation < 0) {
				agitation = 0;
			}
			
		}
		
		
	}

	public override void handleHit(Item other) { // impact

	}

	public override bool ignorePhysicsProperty (ItemProperty other) {
		return false;
	}

	public override bool shouldFloat () {
		return !dead;
	}

}

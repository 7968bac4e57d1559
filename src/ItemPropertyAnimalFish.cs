/*
 * Drives a fish that swims between random points in a box set around where it stood at tick 2.
 * When hungry it chases worm prey, and it flees into a larger box when the player's WaterObject
 * reports a recent splash. Each update decays a collision counter, keeps a bubble particle object
 * on the item, and refreshes target and nextPoint. It then turns smoothly towards nextPoint and
 * moves once it is facing it. switchToPoint resets the turn progress and picks a new speed. The
 * bubble object is created on add or unserialize, left out of serialized fields and destroyed on
 * removal.
 */
using System;
using UnityEngine;

public class ItemPropertyAnimalFish:ItemPropertyAnimal {
    /// <summary>
    /// switchedDirection / switchDirectionTime is the Slerp fraction from oldRotation towards the
    /// rotation that faces nextPoint.
    /// </summary>
    public int switchDirectionTime = 20;
    public int switchedDirection = 0;
    public float speedMult = 1f;

    public Vector3 nextPoint;
    public Quaternion oldRotation;
    public GameObject bubbleParticles;

    public float animSpeed = 1f;
    public float nextAnimSpeedChange = 1f;

    public float dying = 1f;

    public Vector3 waterBoundsMinScared;
    public Vector3 waterBoundsMaxScared;
    public Vector3 waterBoundsMin;
    public Vector3 waterBoundsMax;

    public bool scared = false;

    /// <summary>
    /// Rises by 5 for each collision with a Block and falls by 1 each update, clamped to 0..100;
    /// above 70 the fish picks a new point.
    /// </summary>
    public int repeatedCollisions = 0;

    public override void added() {
        base.added();
        // The null check keeps a single particle object if both this and addedOrUnserialized run.
        if(bubbleParticles == null) {
            bubbleParticles = UnityEngine.Object.Instantiate(GameObject.Find("BubbleParticles")) as GameObject;
        }
    }

    public override void addedOrUnserialized() {
        base.addedOrUnserialized();
        if(bubbleParticles == null) {
            bubbleParticles = UnityEngine.Object.Instantiate(GameObject.Find("BubbleParticles")) as GameObject;
        }
    }

    public override bool ignoreDepth() {
        return true;
    }

    public override void removed() {
        base.removed();
        GameObject.Destroy(bubbleParticles);
    }

    /// <summary>
    /// bubbleParticles is a scene object, so it is left out of serialization and recreated by
    /// addedOrUnserialized.
    /// </summary>
    public override string[] exceptFields() {
        return ArrayTools.concat(base.exceptFields(), new string[] { "bubbleParticles" });
    }

    public override bool stopMapReset() {
        return true;
    }

    public override void handleCollision(Collision c) {
        if(c.collider != null && c.collider.gameObject != null) {
            GameObject go = c.collider.gameObject;
            if(go.GetComponent("Block") != null) {
                repeatedCollisions += 5;
            }
        }
    }

    public override void update() {
        // Decrementing before the clamp makes the counter settle at 0 when there are no
        // collisions.
        repeatedCollisions --;
        repeatedCollisions = Interpolation.clamp(repeatedCollisions,0,100);

        // Poison marks the fish dead, which stops bubble emission and skips all movement below.
        if(item.hasProperty("Poisoned")) {
            dead = true;
        }

        if(bubbleParticles != null) {
            bubbleParticles.transform.position = item.transform.position;
            if(dead) {
                bubbleParticles.particleEmitter.emit = false;
            } else {
                bubbleParticles.particleEmitter.emit = true;
            }
        }

        base.update();

        if(item.hasProperty("Breathing")) {
            ItemPropertyBreathing b = item.getProperty("Breathing") as ItemPropertyBreathing;
            b.swims = true;
        }

        if(!dead && item != null && target != null && !scared) {
            nextPoint = target.transform.position;
        }

        // A new target is only sought when hunger exceeds 0.2, no target is set, and randTicks is
        // a multiple of 50.
        if(hunger != null && hunger.hungerAmount() > 0.2f) {
            if(randTicks % 50 == 0 && target == null) {
                target = getTarget();
            }
        }

        if(target != null && !environment.canEat(target)) {
            target = null;
        }

        if(target != null && !target.underWater()) {
            target = null;
        }

        // Bounds are fixed once at tick 2. For a start of (10, 3), the normal box is x 5..15, y
        // 1..3, z 12..15. The scared box is x -5..25, y -7..3, with z always 15.
        if(ticks == 2) {
            startx = item.transform.position.x;
            starty = item.transform.position.y;
            waterBoundsMin = new Vector3(startx - 5,starty - 2,12);
            waterBoundsMax = new Vector3(startx + 5,starty,15);
            waterBoundsMinScared = new Vector3(startx - 15,starty - 10,15);
            waterBoundsMaxScared = new Vector3(startx + 15,starty,15);
            nextPoint = getPointInBounds(waterBoundsMin,waterBoundsMax);
        }

        nextAnimSpeedChange --;
        if(nextAnimSpeedChange < 0) {
            nextAnimSpeedChange = UnityEngine.Random.Range(20,60);
            animSpeed = UnityEngine.Random.Range(0.5f,4f);
        }

        // While the item has a parent transform it takes 0.5 damage every update.
        if(item.gameObject.transform.parent != null) {
            item.damage(new ItemPropertyDamage(),0.5f,new Vector3());
        }

        float injAnimSpeedMult = 1f;

        // Above 75 damage the animation multiplier falls linearly to 0 at 100; 87.5 damage gives 1
        // - (0.875 - 0.75) / 0.25 = 0.5.
        if(item.getDamage() > 75f) {
            injAnimSpeedMult = 1f - ((item.getDamage() / 100f - 0.75f) / 0.25f);
            if(injAnimSpeedMult < 0) {
                injAnimSpeedMult = 0;
            }
        }

        // The random animSpeed and injury multiplier are applied only while the fish is parented
        // or dead.
        if(item.transform.parent != null || dead) {
            foreach(AnimationState state in item.animation) {
                state.speed = animSpeed * injAnimSpeedMult;
            }
        }

        if(item.gameObject.animation["swim"]) {
            item.gameObject.animation.Play("swim");
        }
        
        // Movement needs the fish to be unparented and alive, and needs ticks > 2 so that the
        // bounds and first nextPoint already exist.
        if(item.transform.parent == null && !dead && ticks > 2) {
            Quaternion old = item.gameObject.transform.rotation;
            item.gameObject.transform.LookAt(nextPoint);
            item.gameObject.transform.Rotate(Vector3.up * 90);
            Quaternion new1 = item.gameObject.transform.rotation;

            // Unity's Slerp clamps the fraction to 1, so once switchedDirection passes
            // switchDirectionTime the fish faces nextPoint fully.
            item.gameObject.transform.rotation = Quaternion.Slerp(oldRotation,new1,(float)switchedDirection / (float)switchDirectionTime);
            float a;
            Vector3 origAxis, newAxis;
            old.ToAngleAxis(out a,out origAxis);
            new1.ToAngleAxis(out a,out newAxis);

            bool aboveSurface = WaterController.current.levelFor(nextPoint.x) < nextPoint.y;
            switchedDirection ++;

            float moveAmount = 0.05f * speedMult;
            if(scared && target == null) {
                moveAmount = 0.15f;
            }

            // The fish moves when the rotation axes of its previous and new facing differ by under
            // 5 degrees, when the turn time is over, or when it is scared. A scared fish with no
            // target moves 0.15 per update instead of 0.05 * speedMult.
            if(Vector3.Angle(origAxis,newAxis) < 5 || switchedDirection > switchDirectionTime || scared) {
                item.gameObject.transform.position = Vector3.MoveTowards(item.gameObject.transform.position,nextPoint,moveAmount);
            }

            // Reaching within 0.1 of the point, too many Block collisions, or a point above the
            // water level each calm the fish and pick a normal-box point.
            if(Vector3.Distance(nextPoint,item.gameObject.transform.position) < 0.1f || repeatedCollisions > 70 || aboveSurface) {
                scared = false;
                switchToPoint(getPointInBounds(waterBoundsMin,waterBoundsMax));
            }

            WaterObject o = Player.current.GetComponent("WaterObject") as WaterObject;

            // A splash value below 4 scares a calm fish and sends it to a point in the wider
            // scared box.
            if(o.lastSplashed < 4 && !scared) {
                scared = true;
                switchToPoint(getPointInBounds(waterBoundsMinScared,waterBoundsMaxScared));
            }
        }

        // Touching a Block sets dir to +0.01 or -0.01, using the sign of the first contact
        // normal's x.
        foreach(Collision c in item.collisions.Values) {
            if(c != null) {
                if(c.collider == null) continue;
                if(c.gameObject == null) continue;
                if(c.gameObject.GetComponent("Block") != null) {
                    if(c.contacts[0].normal.x > 0) {
                        dir = 0.01f;
                    } else {
                        dir = -0.01f;
                    }
                }
            }
        }
    }

    public void switchToPoint(Vector3 dest) {
        oldRotation = item.gameObject.transform.rotation;
        switchedDirection = 0;
        nextPoint = dest;
        speedMult = UnityEngine.Random.Range(0.4f,1.2f);
        switchDirectionTime = UnityEngine.Random.Range(20,30);
        // Scared turns override the random values, giving full speed and a 5-tick turn.
        if(scared) {
            speedMult = 1f;
            switchDirectionTime = 5;
        }
    }

    public override bool canEat(Item i) {
        // Prey must be at least 0.2 under water and carry the AnimalWorm property.
        if(i.underWaterAmount() < 0.2f) {
            return false;
        }
        return i.hasProperty("AnimalWorm");
    }

    public Vector3 getPointInBounds(Vector3 a, Vector3 b) {
        float x = UnityEngine.Random.Range(a.x,b.x);
        float y = UnityEngine.Random.Range(a.y,b.y);
        float z = UnityEngine.Random.Range(a.z,b.z);
        return new Vector3(x,y,z);
    }

    public override void handleHit(Item other) {
        
    }
}

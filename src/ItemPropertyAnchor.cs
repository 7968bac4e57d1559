/*
 * Lets an anchor item fasten itself with locked, motor-driven joints to nearby composite items,
 * and switches it between kinematic and non-kinematic by its distance to the nearest block while
 * it is being dragged. update records dragging in the securing flag and calls attachStuff once
 * dragging ends. attach skips items already joined, and a right click destroys every joint and
 * frees the item.
 */
using System;
using System.Linq;
using UnityEngine;

public class ItemPropertyAnchor : ItemProperty {
    public bool securing = false;
    public bool attachParticlesPlayed;
    /// <summary>
    /// attachStuff fires in update when this counter reaches exactly 4 with nothing dragged;
    /// because it starts at 1000, that happens only after the counter has been set to 3 or lower.
    /// </summary>
    public int shouldAttachWhenNotDragging = 1000;

    public void attachStuff() {
        foreach(Item i in Item.allItems) {
            if(GameObjectTools.onScreen(i.gameObject) && i != item) {
                if(i.hasProperty("Composite")) {
                    ItemPropertyComposite comp = i.getProperty("Composite") as ItemPropertyComposite;
                    // Attaches when the edge distance is under 1, or, only while really dragging,
                    // when the run distance is under 1.
                    if(comp.edgeDistanceTo(item) < 1f || item.isReallyDragging() && comp.runDistanceTo(item) < 1f) {
                        attach(i);
                    }
                }
            }
        }
    }

    public override void update() {
        base.update();
        shouldAttachWhenNotDragging++;
        if(shouldAttachWhenNotDragging == 4 && Item.currentDragging == null) {
            attachStuff();
        }
        if(item.isReallyDragging()) {
            securing = true;
            Block closest = null;
            float distance = 0f;
            foreach(GameObject blockobj in BlockMap.current.allBlocks) {
                // The first block seeds closest; later blocks replace it only when they are
                // nearer.
                if(Vector3.Distance(blockobj.transform.position, item.transform.position) < distance || closest == null) {
                    closest = blockobj.GetComponent("Block") as Block;
                    distance = Vector3.Distance(blockobj.transform.position, item.transform.position);
                }
            }
            Vector3 difference = closest.transform.position - item.transform.position;
            // Only x and y count: e.g. a block offset of (1, 2, 5) gives 2, which is above 1.5, so
            // the anchor is made non-kinematic.
            float diffDist = Mathf.Max(Mathf.Abs(difference.x), Mathf.Abs(difference.y));
            if(diffDist > 1.5f) {
                item.definition.kinematic = false;
            } else {
                item.definition.kinematic = true;
            }
        } else {
            if(securing) {
                attachStuff();
                securing = false;

            }

        }
    }

    public override bool handleRightClick() {
        if(item.hasProperty("Joint")) {
            ItemPropertyJoint joint = item.getProperty("Joint") as ItemPropertyJoint;
            foreach(JointInformation info in joint.joints) {
                UnityEngine.Object.Destroy(info.joint);
            }
            item.removeProperty(joint);
            Particles.spawnOnce("AnchorAttach", item.gameObject);
        }
        item.definition.kinematic = false;
        return true;
    }

    public void attach(Item i) {
        ItemPropertyJoint joint = item.getJointProperty();
        if(joint.joinsWith(i)) {
            return;
        }
        JointConfiguration config = JointConfiguration.create(item);
        config.lockMotion();
        config.connect(i);
        config.motor(1000000, 200, 10);
        config.construct();
        joint.addJoint(config);
        if(!CameraControl.current.isFading()) {
            Particles.spawnOnce("AnchorAttach", item.gameObject);
            Audio.playSound("anchorpoint_attach", item.gameObject);
        }
    }

    public override bool canIgnoreCollision() {
        return true;
    }

    public override bool ignorePhysicsProperty(ItemProperty other) {
        return true;
    }

}

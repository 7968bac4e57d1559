/*
 * Builds a rope of link items that hangs straight down from a given first item. It can also tie a
 * given end item to the last link, and it returns the first item and the created links in order.
 * The first item gets a locked joint. Each new link is placed one unit below the one before it
 * and, unless ItemPropertyRope.hackYourOwn is set, jointed to that previous link. Afterwards,
 * collisions inside the group are ignored and each Rope property is linked to its neighbours by
 * reference and by id. The static field i still holds the first item after the call.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemConstructorRope {
    public static Item i;

    public static List<Item> setup(Item _i,Item end, int links) {
        i = _i;

        JointConfiguration hjc = JointConfiguration.create(i);
        hjc.lockMotion();
        hjc.construct();
        i.getJointProperty().addJoint(hjc);

        Item last = i;

        List<ItemPropertyRope> ropes = new List<ItemPropertyRope>();
        List<Item> items = new List<Item>();

        items.Add(i);

        ropes.Add(i.getProperty("Rope") as ItemPropertyRope);

        i.definition.colliderEnabled = false;

        (i.getProperty("Rope") as ItemPropertyRope).showDisplay = true;

        // links counts the first item, so links = 4 creates three new items at y-1, y-2 and y-3
        // below it; links of 1 or less creates none.
        for(int ctr = 1; ctr < links; ctr++) {
            Item _curr = Item.CreateItem("rope",i.transform.position.x,i.transform.position.y - (ctr * 1f));
            (_curr.collider as SphereCollider).center = Vector3.zero;
            ropes.Add(_curr.getProperty("Rope") as ItemPropertyRope);

            if(!ItemPropertyRope.hackYourOwn) {
                _curr.addProperty(new ItemPropertyJoint());
                ItemPropertyJoint curr = _curr.getProperty("ItemPropertyJoint") as ItemPropertyJoint;
                JointConfiguration cjc = JointConfiguration.create(_curr);
                cjc.anchor = Vector3.up;
                cjc.axis = Vector3.up;
                cjc.lockMotion();
                cjc.connect(last);
                cjc.construct();
                curr.addJoint(cjc);
            }

            last = _curr;
            items.Add(_curr);
        }

        if(end != null) {
            Vector3 lastPos = end.gameObject.transform.position;

            // The end item is moved to links units below the first item, one unit past the last
            // link, while its joint to that link is made, and then it is put back where it was.
            end.gameObject.transform.position = i.transform.position + Vector3.down * links;

            ConfigurableJoint l = JointTools.configurableJoint(end.gameObject);
            JointTools.lockMotion(l);
            JointTools.limitAngularMotion(l,15f);
            JointTools.connect(l,last.gameObject);

            end.gameObject.transform.position = lastPos;

            // This second joint on the end item is locked but never connected to another object.
            ConfigurableJoint l2 = JointTools.configurableJoint(end.gameObject);
            JointTools.lockMotion(l2);

            // The end item's Rope property becomes the last chain entry, but the item is not added
            // to items, so it is neither in the collision group nor returned.
            ropes.Add(end.getProperty("Rope") as ItemPropertyRope);
        }

        GameObjectTools.IgnoreCollisionBetweenMonoGroup(items);

        ItemPropertyRope[] rs = ropes.ToArray();

        // With three entries, index 0 gets only nextLink, index 2 gets only lastLink, and index 1
        // gets both.
        for(int j = 0; j < rs.Length; j ++) {
            if(j > 0) {
                rs[j].lastLink = rs[j-1];
                rs[j].lastLinkId = rs[j].lastLink.item.definition.id;
            }
            if(j < rs.Length - 1) {
                rs[j].nextLink = rs[j+1];
                rs[j].nextLinkId = rs[j].nextLink.item.definition.id;
            }
        }

        return items;
    }
}

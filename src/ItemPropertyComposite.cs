/*
 * Splits and joins items built from child pieces. When the item is added or loaded, its root box
 * collider is shrunk and disabled, and each plain child gets its own box collider, so hits land on
 * single pieces. destroyMouseOver finds the piece under the mouse and spawns a fresh item of the
 * same definition. It moves every later child into that item and hands the last joint's anchor
 * over to it, and swapParent decides which side each decoration joins. While the item is dragged,
 * update sizes it by its "woodstick" count and clears shouldAttachWhenNotDragging on the nearest
 * anchors that come within 2 units of either end.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sickhead.Engine.Util;

public class ItemPropertyComposite : ItemProperty {
  public ItemPropertyComposite() {

  }

  //get the width of stuff
  public float getWidth() {
    // Counts every object under the item whose name contains "woodstick", skipping null entries.
    // The count is returned as a width in local units, so three sticks give 3.
    List<GameObject> all = GameObjectTools.getAllGameObjects(item.gameObject);
    int cur = 0;
    foreach (GameObject o in all) {
      if (o == null) {
        continue;
      }
      if (o.name.Contains("woodstick")) {
        cur++;
      }
    }
    return cur;

  }

  public override void update() {
    base.update();
    if (item.isReallyDragging()) {
      float width = getWidth();
      // Only the two anchors nearest this item's edges are checked. Example: width 4 puts the ends
      // at local x 2 and -2, and an anchor 1.5 units from either end has its flag set to 0.
      foreach (Item i in validAnchors()) {
        float[] offsets = new float[] {width / 2f, -width / 2f};
        foreach (float offset in offsets) {
          Vector3 pos = item.gameObject.transform.TransformPoint(new Vector3(offset, 0f, 0f));
          Debug.DrawLine(pos, pos + Vector3.right * offset);
          float dist = Vector3.Distance(pos, i.transform.position);
          if (dist < 2f) {
            ItemPropertyAnchor p = i.getProperty("Anchor") as ItemPropertyAnchor;
            p.shouldAttachWhenNotDragging = 0;
          }
        }
      }

    }
  }


  public List<Item> validAnchors() {
    List<Item> toBeReturned = new List<Item>();

    foreach (Item i in Item.allItems) {
      if (i.hasProperty("Anchor")) {
        toBeReturned.Add(i);
      }
    }
    // The list is sorted by edgeDistanceTo, nearest first, then trimmed to at most two entries, so
    // with no anchor items the list comes back empty.
    toBeReturned.Sort(CompareItems);
    while (toBeReturned.Count > 2) {
      toBeReturned.RemoveAt(toBeReturned.Count - 1);
    }
    return toBeReturned;
  }

  /// <summary>
  /// Returns -1 when a is strictly nearer this item's edges than b, otherwise 1.
  /// </summary>
  public int CompareItems(Item a, Item b) {
    if (edgeDistanceTo(a) < edgeDistanceTo(b)) {
      return -1;
    }
    return 1;
  }

  /// <summary>
  /// Finds the smallest distance from the target to five points spaced one unit apart along the
  /// item's local z axis, from -2 to 2. The -1 start value means nothing has been measured yet, so
  /// the first distance always replaces it.
  /// </summary>
  public float runDistanceTo(Item a) {
    float toBeReturned = -1;
    float[] offsets = new float[] { -2f, -1f, 0f, 1f, 2f};
    foreach (float offset in offsets) {
      Vector3 pos = item.gameObject.transform.TransformPoint(new Vector3(0, 0, offset));
      float curDist = Vector3.Distance(pos, a.transform.position);
      if (curDist < toBeReturned || toBeReturned < 0) {
        toBeReturned = curDist;
      }
    }
    return toBeReturned;
  }

  /// <summary>
  /// Finds the same kind of minimum, but over the two points at local x 2 and -2. Example: with
  /// those points at world x 2 and -2 and the target at x 3 on that line, the distances are 1 and
  /// 5, so 1 is returned.
  /// </summary>
  public float edgeDistanceTo(Item a) {
    float toBeReturned = -1;
    float[] offsets = new float[] { 2f, -2f };
    foreach (float offset in offsets) {
      Vector3 pos = item.gameObject.transform.TransformPoint(new Vector3(offset, 0f, 0f));
      float curDist = Vector3.Distance(pos, a.transform.position);
      if (curDist < toBeReturned || toBeReturned < 0) {
        toBeReturned = curDist;
      }
    }
    return toBeReturned;
  }

  public override void added() {
    base.added();
    if (item.gameObject.transform.childCount == 0) {
      return;
    }
  }

  public override void addedOrUnserialized() {
    base.addedOrUnserialized();

    // When the item has children, the root's own box collider is reduced to 0.01 and disabled, so
    // only the per-child colliders added below take hits.
    if (item.gameObject.transform.childCount > 0 && item.collider is BoxCollider) {
      ((BoxCollider) item.collider).size = Vector3.one * 0.01f;
      ((BoxCollider) item.collider).enabled = false;
    }


    int goodCount = 0;
    //this needs to take place everytime this item is added in construction
    if (!item.name.ToLower().Contains("树")) {
      // Items whose name contains "树" skip this loop. For every other item, each child that has no
      // collider and is not named "decoration" gets a BoxCollider and is counted.
      for (int i = 0; i < item.gameObject.transform.childCount; i++) {
        GameObject curChild = item.gameObject.transform.GetChild(i).gameObject;
        if (curChild.collider == null && !curChild.name.Contains("decoration")) {
          goodCount++;
          BoxCollider c = curChild.AddComponent("BoxCollider") as BoxCollider;

          // For definitions whose name contains "fat", the new collider size is multiplied
          // component-wise by collisionScale.
          if (item.definition.name.Contains("fat")) {
            c.size = Tools.multiplyVectors(c.size, item.definition.collisionScale);
          }
        }
      }
    }

    if (item.name.ToLower().Contains("树")) {
      goodCount++;
    }


    // An item with no counted pieces is destroyed. A "树" item always counts one, so it is kept.
    if (goodCount == 0) {
      item.destroy();
    }  
  }

  /// <summary>
  /// Detaches the last child and turns it into an item of its own. If this item has joints, the
  /// last one is removed, and when that joint sits on another object, the base item's anchor
  /// attaches the new piece.
  /// </summary>
  public void destroyRandomPiece() {
    GameObject[] allChildren = item.gameObject.getChildren();
    GameObject randomChild = allChildren[allChildren.Length - 1];
    randomChild.transform.parent = null;
    Item newItem = Item.CreateItem(randomChild);

    JointInformation[] allJoints = item.getJoints();
    if (allJoints.Length == 0) {
      item.gameObject.reset(true);
      return;
    }
    JointInformation j = allJoints[allJoints.Length - 1];
    j.ipj.removeJoint(j);

    if (j.joint.gameObject != item.gameObject) {
      ItemPropertyAnchor p = (ItemPropertyAnchor) j.jointConfiguration.baseItem.getProperty("ItemPropertyAnchor");
      p.attach(newItem);
    }

    item.gameObject.reset(true);
  }

  public override bool canIgnoreCollision() {
    return true;
  }

	public override bool ignorePhysicsProperty (ItemProperty other){
    if (other is ItemPropertyAnchor) {
      return true;
    }
    return false;
	}

  /// <summary>
  /// Chooses which properties are cloned onto the new half in destroyMouseOver: tree, composite and
  /// material properties are copied, and all others stay behind.
  /// </summary>
  public bool copyProperty(ItemProperty ip) {
    if (ip is ItemPropertyTree) {
      return true;
    }    
    if (ip is ItemPropertyComposite) {
      return true;
    }
    if (ip is ItemPropertyMaterial) {
      return true;
    }
    return false;
  }
  /// <summary>
  /// Counts all objects under the given item except those whose names contain "branch", "bone", "树"
  /// or "leaf", and logs each counted name.
  /// </summary>
  public int countTreeBlocks(Item i) {
    List<GameObject> gs = GameObjectTools.getAllGameObjects(i.gameObject);
    int count = 0;
    foreach (GameObject g in gs) {
      if (g.name.Contains("branch")) {
        continue;
      }
      if (g.name.Contains("bone")) {
        continue;
      }
      if (g.name.Contains("树")) {
        continue;
      }
      if (g.name.Contains("leaf")) {
        continue;
      }
      Debug.Log("计算：" + g.name);
      count++;
    }
    return count;
  }

  /// <summary>
  /// Applies only when the item has a "树" property and the cut point is the child named "7". A
  /// random "treebranch" child is then detached, turned to a random z angle, lifted one unit, given
  /// colliders and set to ignore collisions with the trunk. It returns true in that case even when
  /// no branch exists, which stops destroyMouseOver from splitting.
  /// </summary>
  public bool specialTreeLogic(GameObject severPoint) {
    if (item.hasProperty("树") && severPoint.name == "7") {
      GameObject[] allBranches = GameObjectTools.getChildrenNameContains(item.gameObject, "treebranch");
      if (allBranches.Length > 0) {
        GameObject randomBranch = allBranches[UnityEngine.Random.Range(0, allBranches.Length)];
        randomBranch.reset(true);
        randomBranch.transform.parent = null;
        randomBranch.transform.eulerAngles = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));
        randomBranch.transform.position += Vector3.up;
        Item c = randomBranch.GetComponent("Item") as Item;
        if (c != null) {
          c.definition.colliderEnabled = true;
          c.updateColliders();
          c.reIgnoreCollisions = true;
          List<GameObject> allBranchGos = GameObjectTools.getAllGameObjects(c.gameObject);
          item.gameObject.reset(true);
          GameObjectTools.ignoreCollisionRecursively(c.gameObject, item.gameObject, true);
        }
        item.gameObject.reset(true);
      }
      return true;
    }
    return false;
  }


  public void destroyMouseOver() {
    item.gameObject.reset(true);
    PlayerState.milestone("chop", item.name);

    GameObject[] allChildren = item.gameObject.getChildren();
    int index = 0;
    // The last non-decoration child under the mouse wins. If none is under the mouse, index stays
    // 0 and the cut falls after the first child.
    for (int i = 0; i < allChildren.Length; i++) {
      if (UITools.anyMouseOver(allChildren[i])) {
        if (allChildren[i].name.Contains("decoration")) {
          continue;
        }
        index = i;
        continue;
      }
    }

    if (specialTreeLogic(allChildren[index])) {
      return;
    }

    // Example: with 5 children, a cut at index 2 moves children 3 and 4, while a cut at index 4
    // returns here.
    if (index == allChildren.Length - 1) { //can't separate when tree only has one segment left
      return;
    }

    // The new item is made from the same definition at the same x and y. The children it is built
    // with are destroyed below, so it ends up holding only the pieces moved from this item.
    Item newItem = Item.CreateItem(item.definition.name, item.gameObject.transform.position.x, item.gameObject.transform.position.y);
    if (newItem == null) {
      return;
    }

    foreach (ItemProperty ip in item.properties) {
      if (copyProperty(ip)) {
        newItem.addProperty(ip.clone());
      }
    }
    //set up new item
    newItem.transform.rotation = item.gameObject.transform.rotation;
    GameObject[] newChildren = newItem.gameObject.getChildren();
    for (int i = 0; i < newChildren.Length; i++) {
      GameObject.DestroyImmediate(newChildren[i]);
    }

    item.gameObject.reset(true);
    newItem.gameObject.reset(true);

    // Decorations follow only when swapParent finds them nearer the moved pieces, while other
    // children always move.
    for (int i = index + 1; i < allChildren.Length; i++) { //+1 because joint positions need to start at exit point
      if (allChildren[i].name.Contains("decoration")) {
        if (swapParent(i, allChildren, index)) {
          allChildren[i].transform.parent = newItem.gameObject.transform;
        }
      } else {
        allChildren[i].transform.parent = newItem.gameObject.transform;
      }
    }
  
    item.gameObject.reset(true);
    newItem.gameObject.reset(true);

    if (!item.hasJoint()) { //if we don't have any joint, we need to tune our position
      item.helper.resetCenter();
    }
    newItem.helper.resetCenter();

    // Only the last joint is considered, and nothing more happens if its base item's x is less
    // than this item's. Otherwise the joint is removed, except for names containing "树", and the
    // base item's anchor, when present, attaches the new item.
    JointInformation[] allJoints = item.getJoints();
    if (allJoints.Length == 0) {
      return;
    }
    JointInformation j = allJoints[allJoints.Length - 1];
    if (j.jointConfiguration.baseItem.transform.position.x < item.transform.position.x) {
      return;
    }
    if (item.name.IndexOf("树") == -1) {
      j.ipj.removeJoint(j);
    }

    ItemPropertyAnchor p = (ItemPropertyAnchor) j.jointConfiguration.baseItem.getProperty("ItemPropertyAnchor");
    if (p != null) {
      p.attach(newItem);
    }
  }

  //returns whether or not we should swap parents
  public bool swapParent(int i, GameObject[] children, int severPoint) {
    List<GameObject> fromList = new List<GameObject>();
    List<GameObject> toList = new List<GameObject>();
    for (int j = 0; j < children.Length; j++) {
      if (children[j].name.Contains("decoration")) {
        continue;
      }
      if (j <= severPoint) {
        Debug.Log("旧：" + children[j].transform.position);
        Debug.Log(children[j].name);
        fromList.Add(children[j]);
      } else {
        Debug.Log("新：" + children[j].transform.position);
        Debug.Log(children[j].name);
        toList.Add(children[j]);
      }
    }
    float fromDist = GameObjectTools.closestGameObjectDistance(children[i], fromList);
    float toDist = GameObjectTools.closestGameObjectDistance(children[i], toList);
    return fromDist > toDist;
  }
}

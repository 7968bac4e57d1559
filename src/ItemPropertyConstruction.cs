/*
 * Decides whether an item in construction snaps in place, combines into another item, or hangs
 * from a joint. Each update makes sure a pathfind property exists and runs the crafting-screen
 * combine check. While the item is dragged, and on the update it is released, update calls
 * kinematicAsNeeded, which sets kinematic and attached from shouldMakeKinematic.
 * shouldMakeKinematic, shouldCombine and validGameObject all write collisionObject and
 * collisionItem, and their callers read those fields right afterwards, so the call order matters.
 * flashFromOther is reset by a partner so that both items flash together.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Sickhead.Engine.Util;

public class ItemPropertyConstruction : ItemProperty {
  /// <summary>
  /// Holds the drag state from the previous update, so comparing it with the current state catches
  /// the update where the item is dropped.
  /// </summary>
  public bool lastDragging = false;
  public bool attachableInCraftingScreen = false;
  public bool attachRoot = true;
  public bool attachAsJoint = false;

  /// <summary>
  /// True while the item is snapped or joint-attached. On add or load it causes a child lock to be
  /// added, and stopMapReset returns it.
  /// </summary>
  public bool attached = false;
  /// <summary>
  /// Counts updates since the last add or load, and the plank decoration refresh runs while it is
  /// below 5.
  /// </summary>
  public int lastDeserializedTicks = 0;

  /// <summary>
  /// Counts calls to shouldFlash since a partner last set it to 0. It starts at 100, so nothing
  /// flashes at first.
  /// </summary>
  public int flashFromOther = 100;

  /// <summary>
  /// Holds the last object found by the collision checks and is overwritten every time they run.
  /// </summary>
  public GameObject collisionObject;
  public Item collisionItem;

  public ItemPropertyConstruction() {
  }

  /// <summary>
  /// Adds these three per-update fields to the base class's excluded list.
  /// </summary>
  public override string[] exceptFields() {
    return ArrayTools.concat(base.exceptFields(), new string[] {"lastDragging", "collisionObject", "collisionItem"});
  }

  public bool validScreen() {
    if (item.inConstructionZone()) {
      return true;
    }
    return false;
  }

  public override void addedOrUnserialized() {
    base.addedOrUnserialized();
    lastDeserializedTicks = 0;
    if (attached) {
      item.addProperty(new ItemPropertyChildLock());
    }
  }

  public override bool stopMapReset() {
    return attached;
  }

  /// <summary>
  /// Combining needs the normal layer, no inventory, right-click permission, and no "动物" property
  /// unless the item also has AnimalGlowWorm.
  /// </summary>
  public bool canCombine() {
    if (item.gameObject.layer != GameConfig.layerNormal) {
      return false;
    }

    if (item.inInventory()) {
      return false;
    }

    if (item.hasProperty("动物") && !item.hasProperty("AnimalGlowWorm")) {
      return false;
    }

    if (!item.canRightClick()) {
      return false;
    }

    return true;
  }


  /// <summary>
  /// Runs only in a construction zone, only while draggingHelper.lastDragging is at most 2, and
  /// only when Left Shift is not held.
  /// </summary>
  public void updateCraftingScreenLogic() {
    if (!validScreen()) {
      return;
    }
    if (item.draggingHelper.lastDragging > 2) {
      return;
    }

    if (Input.GetKey(KeyCode.LeftShift)) {
      return;
    }

    if (shouldCombine() && collisionItem != null && GameConfig.canCombine) {
      if (collisionItem.getConstruction() == null) {
        return;
      }
      // Both items must pass canCombine, and then both counters are reset so the pair flashes.
      if (!canCombine() || !collisionItem.getConstruction().canCombine()) {
        return;
      }
      flashFromOther = 0;
      collisionItem.getConstruction().flashFromOther = 0;
      // The actual join waits until the mouse button is up and both items are top-level. This item
      // is then parented under the partner's ultimate parent and both objects are reset.
      if (!Input.GetMouseButton(0) && !item.isReallyDragging() && item.transform.parent == null && collisionObject.transform.parent == null) {
        item.transform.parent = collisionItem.getUltimateParent(true).transform;
        item.gameObject.reset(true);
        collisionObject.reset(true);
      }
    }
  }

  /// <summary>
  /// Increments the counter on every call, so after a partner sets it to 0 the next two calls
  /// return true and the third returns false. While a combinable item is dragged and would snap, it
  /// also restarts the partner's counter.
  /// </summary>
  public bool shouldFlash() {
    flashFromOther++;
    if (flashFromOther < 3) {
      return true;
    }
    if (item.isReallyDragging() && canCombine() && shouldMakeKinematic()) {
      if (collisionItem != null) {
        ItemPropertyConstruction c = collisionItem.getProperty("Construction") as ItemPropertyConstruction;
        if (c != null) {
          c.flashFromOther = 0;
        }
      }
      return true;
    }
    return false;
  }

  /// <summary>
  /// Has two paths. With attachAsJoint, a ConstructionJoint property is created if absent and
  /// attached to collisionItem, but only when that partner has one too, otherwise to null. Without
  /// attachAsJoint, kinematic and attached follow shouldMakeKinematic and old joint attachments are
  /// dropped. A partner with a ConstructionJoint instead makes this item non-kinematic and
  /// joint-attached.
  /// </summary>
  public void kinematicAsNeeded() {
    attached = false;
    if (attachAsJoint) {
      ItemPropertyConstructionJoint j = item.getProperty("ConstructionJoint") as ItemPropertyConstructionJoint;
      if (j == null) {
        j = new ItemPropertyConstructionJoint();
        item.addProperty(j);
      }
      // shouldMakeKinematic must run before collisionItem is read, because it refills that field.
      bool makeKinematic = shouldMakeKinematic();
      attached = makeKinematic;
      Item jointPartner = collisionItem;
      if (jointPartner != null && !jointPartner.hasProperty("ConstructionJoint")) {
        jointPartner = null;
      }
      j.setAttachedTo(jointPartner, makeKinematic, null);

    } else {
      // Each shouldMakeKinematic call clears and recomputes the collision fields, so the fields
      // read below come from the second call.
      item.definition.kinematic = shouldMakeKinematic();
      attached = shouldMakeKinematic();

      item.reIgnoreCollisions = true;
      if (item.hasProperty("ConstructionJoint")) {
        (item.getProperty("ConstructionJoint") as ItemPropertyConstructionJoint).destroyAttachments(null);
      }

      if (collisionItem != null && collisionItem.hasProperty("ConstructionJoint")) {
        item.definition.kinematic = false;
        ItemPropertyConstructionJoint j = item.getProperty("ConstructionJoint") as ItemPropertyConstructionJoint;
        if (j == null) {
          j = new ItemPropertyConstructionJoint();
          item.addProperty(j);
        }
        attached = true;
        j.setAttachedTo(collisionItem, true, null);
      }      
    }
  }

  public override bool canIgnoreCollision() {
    return true;
  }
	/// <summary>
	/// Returns true only when both construction properties are attached and neither item is
	/// kinematic.
	/// </summary>
	public override bool ignorePhysicsProperty (ItemProperty other){
    if (other is ItemPropertyConstruction) {
      ItemPropertyConstruction p = (ItemPropertyConstruction) other;
      if (p.attached && !other.item.definition.kinematic && attached && !item.definition.kinematic) {
        return true;
      }
    }
    return false;
	}

  public override void update() {
    base.update();

    if (!item.hasProperty("ConstructionPathfind")) {
      item.addProperty(new ItemPropertyConstructionPathfind());
    }

    base.update();

    lastDeserializedTicks++;

    updateCraftingScreenLogic();

    if (item.draggingHelper.lastDragging == 2 && isKinematic()) {
      Audio.playSound("construction_snap_**", item.gameObject);
    }

    if (item.inConstruction()) {
      // The state is recomputed on every dragging update and once more on the update the drag
      // ends, using lastDragging from the previous update.
      if (!item.isReallyDragging() && lastDragging) {
        kinematicAsNeeded();
      }

      if (item.isReallyDragging()) {
        kinematicAsNeeded();
      }
    }

  // Outside construction, kinematic items other than fireplacebase stop taking the mouse. Inside
  // construction, mouse input is restored.
  if (!item.inConstruction()) {
      if (item.definition.kinematic && !item.definition.name.Contains("fireplacebase")) {
        item.definition.ignoreMouse = true;
      }
    } else {
      item.definition.ignoreMouse = false;
    }

    lastDragging = item.isReallyDragging();

    if (item.definition.name.Contains("plank")) {
      List<GameObject> objs = GameObjectTools.getAllGameObjects(item.gameObject);
      // Decoration visibility is refreshed when randTicks is a multiple of 100, or within the
      // first 5 ticks of life or of loading, rather than on every update.
      if (randTicks % 100 == 0 || ticks < 5 || lastDeserializedTicks < 5) {
        bool shouldShow = showDecorations();
        foreach (GameObject obj in objs) {
          if (obj != null && obj.name.Contains("decoration") && obj.renderer != null) {
            obj.renderer.enabled = shouldShow;
          }
        }
      }    
    }

  }

  /// <summary>
  /// Decorations show for root pieces, for pieces with a parent, and for pieces with another Item
  /// somewhere below them. A lone non-root piece hides them.
  /// </summary>
  public bool showDecorations() {
    if (attachRoot) {
      return true;
    }
    if (item.transform.parent != null) {
      return true;
    }

    List<GameObject> objs = GameObjectTools.getAllGameObjects(item.gameObject);
    foreach (GameObject obj in objs) {
      if (obj == null) {
        continue;
      }
      if (obj != item.gameObject && obj.GetComponent("Item") != null) {
        return true;
      }
    }
    return false;
  }


  /// <summary>
  /// Returns false when the item would snap instead. Otherwise the first colliding object whose
  /// root is another Item outside the inventory becomes the partner. If either side is a joint
  /// piece, combining is refused outright rather than that object being skipped.
  /// </summary>
  public bool shouldCombine() {
    if (shouldMakeKinematic()) {
      return false;
    }

    if (item.inInventory()) {
      return false;
    }

    List<GameObject> objs = item.helper.collidingObjects(false);

    foreach (GameObject obj in objs) {
      GameObject realObj = obj;
      if (realObj == item.gameObject) {
        continue;
      }
      // Climbs to the root, so a hit on a child counts as a hit on its whole assembly.
      while (realObj.transform.parent != null) {
        realObj = realObj.transform.parent.gameObject;
      }

      if (realObj == item.gameObject) {
        continue;
      }

      if (realObj.GetComponent("Item") == null) {
        continue;
      }
      if (itemIsJoint(realObj.GetComponent("Item") as Item) || itemIsJoint(item)) {
        return false;
      }

      if ((realObj.GetComponent("Item") as Item).inInventory()) {
        continue;
      }

      if (item.inInventory()) {
        continue;
      }

      collisionItem = realObj.GetComponent("Item") as Item;
      collisionObject = realObj;

      return true;
    }

    return false;
  }

  public bool itemIsJoint(Item i) {
    if (!i.hasProperty("Construction")) {
      return false;
    }
    ItemPropertyConstruction j = i.getProperty("Construction") as ItemPropertyConstruction;
    return j.attachAsJoint;
  }

  /// <summary>
  /// Clears the collision fields, then prefers a valid object within 0.1 on z, and failing that
  /// accepts any valid object. validGameObject leaves the fields pointing at the object that
  /// passed.
  /// </summary>
  public bool shouldMakeKinematic() {
    if (item.inInventory()) {
      return false;
    }
    collisionObject = null;
    collisionItem = null;

    List<GameObject> objs = item.helper.collidingObjects(false);

    //must be on the same z plane as another object
    foreach (GameObject obj in objs) {
      if (validGameObject(obj)) {
        if (Mathf.Abs(obj.transform.position.z - item.transform.position.z) < 0.1f) { 
          return true;
        }
      }
    }

    foreach (GameObject obj in objs) {
      if (validGameObject(obj)) {
        return true;
      }
    }
    return false;
  }

  public bool collidingWith(Item other) {
    List<GameObject> objs = item.helper.collidingObjects(false);

    return true;
  }

  public bool validCollision(Collision c) {
    return validGameObject(c.collider.gameObject);
  }

  public float zDistance(Vector3 a, Vector3 b) {
    return Mathf.Abs(a.z - b.z);
  }

  /// <summary>
  /// Resolves shadow colliders to their owner and climbs the hit to its root. Carrying, self hits
  /// and anything more than 5 away on z are rejected. A non-item root counts unless its name
  /// contains "Rain", while an Item root counts only when its construction property is attached and
  /// it is not in the inventory. Example: an item whose construction is not attached returns false
  /// and clears both fields.
  /// </summary>
  public bool validGameObject(GameObject obj) {
    obj = ShadowCollider.resolveCollider(obj);

    if (item.carrying()) {
      return false;
    }
    while (obj.transform.parent != null) {
      obj = obj.transform.parent.gameObject;
    }
    if (obj == item.gameObject) {
      return false;
    }
    if (zDistance(obj.transform.position, item.transform.position) > 5f) {
      Debug.Log("返回太远");
      return false;
    }

    collisionObject = obj;
    if (obj.GetComponent("Item") != null) {
      Item otherItem = obj.GetComponent("Item") as Item;
      collisionItem = otherItem;

      if (otherItem.inInventory()) {
        collisionItem = null;
        collisionObject = null;
        return false;
      }

      if (otherItem.hasProperty("Construction")) {
        ItemPropertyConstruction c = otherItem.getProperty("Construction") as ItemPropertyConstruction;
        if (c.attached) {
          return true;
        }
      }
    } else {
      if (obj.name.Contains("Rain")) {
        return false;
      }
      return true;
    }

    collisionObject = null;
    collisionItem = null;
    return false;
  }


  /// <summary>
  /// Inside construction, right-clicking a parented child detaches it. Shadow colliders on it and
  /// on this item are destroyed, and it is unparented, pushed one unit away from this item's
  /// position and given impact particles. It returns true in construction even when nothing was
  /// detached, and false elsewhere.
  /// </summary>
  public override bool handleRightClick() {
    if (item.inConstruction()) {
      if (Item.staticMouseOverChild == null) {
        return false;
      }
      if (Item.staticMouseOverChild.transform.parent != null) {
        ShadowCollider.destroyShadowCollider(Item.staticMouseOverChild.gameObject);
        ShadowCollider.destroyShadowCollider(item.gameObject);

        Item.staticMouseOverChild.transform.parent.gameObject.reset(true);

      
        Item.staticMouseOverChild.transform.parent = null;
       
        Item.staticMouseOverChild.gameObject.reset(true);

        Vector3 pushDirection = (Item.staticMouseOverChild.transform.position - item.transform.position).normalized;
        Item.staticMouseOverChild.transform.position += pushDirection;

        Particles.spawnOnce("ImpactParticles", Item.staticMouseOverChild.gameObject);

        item.gameObject.reset(true);      
      }

      return true;
    } else {
      return false;
    }
  }
}

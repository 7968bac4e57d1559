/*
 * Restores a tree's pose and collisions after it is added or loaded. addedOrUnserialized sets
 * resetCollisions, and sets resetRotation to 5 when the level is within its first two ticks and
 * the tree has a Joint. The next update then ignores collisions with every block whose cached name
 * starts with "decorationscollide", and for 5 updates it zeroes the velocities and forces
 * startRotation.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using Sickhead.Engine.Util;

public class ItemPropertyTree : ItemProperty {
  public Vector3 startRotation = new Vector3();
  public int resetRotation = 0;

  public bool resetCollisions = false;
  public ItemPropertyTree() {
  }

  public override void update() {
    if (resetCollisions) {
      resetCollisions = false;
      foreach (Block b in Level.current.blockMap.blocks) {
        if (b != null && b.cachedName.StartsWith("decorationscollide")) {
          GameObjectTools.ignoreCollisionRecursively(item.gameObject, b.gameObject, true);
        }
      }
    }
    if (resetRotation > 0) {
      resetRotation--;
      item.rigidbody.setVelocity(Vector3.zero);
      item.rigidbody.setAngularVelocity(Vector3.zero);
      item.transform.eulerAngles = startRotation;
    }

    base.update();
  }

  /// <summary>
  /// Dragging is allowed only when the tree has no Joint property or its joint list is empty.
  /// </summary>
  public override bool canDragInConstruction() {
    if (!item.hasProperty("Joint")) {
      return true;
    }

    return item.getJointProperty().joints.Count == 0;
  }

  public override bool canIgnoreCollision() {
    return true;
  }


  public override bool stopMapReset() {
    return true;
  }

  public override void addedOrUnserialized() {
    base.addedOrUnserialized();
    if (Level.current.intTicks <= 2 && item.hasProperty("Joint")) {
      resetRotation = 5;
    }
    resetCollisions = true;

  }

	public override bool ignorePhysics (Item other){
    if (item.hasProperty("Joint") && !other.hasProperty("树")) {
      return true;
    }

    if (other.hasProperty("Grow") || other.hasProperty("GrowChildren")) {
      return true;
    }

    return false;
	}
}

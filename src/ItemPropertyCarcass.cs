using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns each child except ones named "base" into its own Item without a rigidbody, and keeps all
/// the parts from colliding with each other.
/// </summary>
public class ItemPropertyCarcass : ItemProperty {

	public ItemPropertyCarcass()
	{

	}

	public override void added ()
	{
		List<GameObject> children = item.gameObject.getChildrenList();
		foreach (GameObject child in children) {
			if (child.name.IndexOf("base") != -1) {
				continue;
			}
			Vector3 oldScale = child.transform.localScale;
			// The scale is read before conversion and written back into the definition, so the
			// part keeps its size.
			Item i = Item.CreateItemFromExisting(child);
			i.reIgnoreCollisions = true;
			
			Object.Destroy(i.rigidbody);
			
			// Because we added the carcass parts without the rigidbody, we have to be careful and reposition
			// ourselves the correct way, and re-add to the MeshFilter its true bounds.
			MeshFilter mf = child.GetComponent("MeshFilter") as MeshFilter;
			mf.mesh.RecalculateBounds();
			
			i.definition.scale = oldScale;
		}
		
		item.gameObject.getAllGameObjects().IgnoreCollisionBetweenGroup();
	}

	public override void update ()
	{
		// With 2 or fewer objects left, all limbs have been removed, so the remaining collider is
		// turned on.
		if (item.gameObject.getAllGameObjects().Count <= 2) {
			item.definition.colliderEnabled = true;
		}

		item.updateColliders();

		// We might be recreated if we load from level file or we need to continually
		// call IgnoreCollisionBetweenGroup to prevent people trying to cut off
		// a limb by picking it up.
		item.gameObject.getAllGameObjects().IgnoreCollisionBetweenGroup();
		// About every 50 ticks children re-ignore collisions, because picking up and dropping a
		// limb changes the group.
		if (randTicks % 50 == 0) {
			// Invoke ReIgnoreCollisions on all our children.
			// This is necessary if we pickup a limb and drop it, as the group of
			// all gameobjects has changed.
			foreach (GameObject child in item.gameObject.getAllGameObjects()) {
				if (child.GetComponent("Item") != null) {
					Item i = child.GetComponent("Item") as Item;
					i.reIgnoreCollisions = true;
				}
			}
		}
	}

	public override string useText ()
	{
		return "用刀雕刻";
	}
}

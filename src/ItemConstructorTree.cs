/*
 * Turns a tree item into a full tree. The trunk gets tree-wood material, a near-zero collider and
 * drag physics, and its existing children become items that ignore collisions with the trunk and
 * with each other. Four tilted rings of random branches are then parented under the trunk, and the
 * trunk gets a random tilt. Placed, non-dummy trees also get a locked motor joint and a ground
 * base matching the tile beneath them. The static fields i and branchList hold the tree and
 * branches from the most recent call, and each call replaces them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemConstructorTree {
	public static Item i;
	public static List<GameObject> branchList;
	public static float offx = 0.6f;
	public static float offy = 8.4f;
	public static void setup(Item _i) {
		if (_i.definition.name.Contains("branch")) {
			return;
		}
		if (_i.definition.name == "treepiece") {
			return;
		}
		if (!_i.hasProperty("树")) {
			return;
		}
		string treeWood = MaterialTypes.getTreeWood().name;
		CachedAccess.reset (_i.gameObject, true);
		string bg = string.Empty;
		// Dummy items skip the tile lookup, so bg stays empty and no treebase item is created
		// further down.
		if (!_i.dummy) {
			bg = Level.current.getUnderneathTileType (_i.transform.position.x, _i.transform.position.y);
		}
		i = _i;
		ItemPropertyMaterial ipm = new ItemPropertyMaterial ();
		ipm.setMaterialType (treeWood);
		i.addProperty (ipm);
		BoxCollider bc = (BoxCollider)i.collider;
		// Shrunk to 0.01 on each axis, so the trunk's own box hardly takes part in collisions.
		bc.size = new Vector3 (0.01f, 0.01f, 0.01f);
		i.definition.zdepth = 10;
		Vector3 v = i.transform.position;
		v.z = i.definition.zdepth;
		i.transform.position = v;
		i.definition.dragUsingPhysics = true;
		i.definition.dragPhysicsMax = new Vector3 (0.4f, 1f, 0f);
		// The int overload of Range excludes its upper bound, so each ring has 5, 6 or 7 branches.
		int branchCount = UnityEngine.Random.Range (5, 8);
		branchList = new List<GameObject> ();
		// Children are snapshotted before any branches are parented under the trunk, so this list
		// holds only the original children and never the branches.
		List<GameObject> childList = new List<GameObject> ();
		for (int j = 0; j < i.gameObject.transform.childCount; j++) {
			Transform child = i.gameObject.transform.GetChild (j);
			childList.Add (child.gameObject);
		}
		foreach (GameObject child in childList) {
			MeshTools.fixLocalScale (child);
			Item childi = Item.CreateItem (child);
			if (childi.rigidbody != null) {
				childi.rigidbody.useGravity = false;
			}
			childi.definition.solidInCraftingScreen = true;
			GameObjectTools.IgnoreCollisionNotStupid (i.gameObject.collider, child.collider);
		}
		// Every ordered pair of distinct original children is visited, so n children give n*(n-1)
		// ignore calls, with each pair handled twice.
		foreach (GameObject child in childList) {
			foreach (GameObject childc in childList) {
				if (childc != child) {
					GameObjectTools.IgnoreCollisionNotStupid (child.collider, childc.collider);
				}
			}
		}
		
		// Four rings (j) of branchCount branches. With 6 branches, each ring spaces them 60
		// degrees apart in yaw, jittered by an int in -20..19. Ring j is then turned by 45 - 30j,
		// giving 45, 15, -15 and -45.
		for (int j = 0; j < 4; j++) {
			for (int b = 0; b < branchCount; b++) {
				string[] branches = new string[]{"treebranch","treebranch1","treebranch2"};
				string branch = branches [UnityEngine.Random.Range (0, 3)];
				Item bi = Item.CreateItem (branch, 0f, 0f);
				bi.definition.colliderEnabled = false;
				GameObject branchObject = bi.gameObject;
				branchList.Add (branchObject);
				float extrarot = UnityEngine.Random.Range (-20, 20);
				// Default spot is offx/offy above and to the right of the trunk; a child named
				// leafspawner overrides it.
				branchObject.transform.position = i.transform.position + Vector3.up * offy + Vector3.right * offx;
				GameObject leafspawner = GameObjectTools.findChild (_i.gameObject, "leafspawner");
				CachedAccess.reset (_i.gameObject, true);
				if (leafspawner != null) {
					branchObject.transform.position = leafspawner.gameObject.transform.position;
				}
				branchObject.transform.eulerAngles = new Vector3 (270, b * (360f / branchCount) + extrarot, 0);
				branchObject.transform.Rotate (new Vector3 (0f, (-j * 30) + 45, 0f));
				branchObject.transform.Rotate (new Vector3 (90, 0, 0));
				float scale = UnityEngine.Random.Range (0.65f, 0.67f);
				branchObject.transform.localScale = Vector3.one * scale;
				// TransformPoint applies the rotation and the 0.65–0.67 scale just set. The 1.35
				// local step therefore moves the branch about 0.88–0.90 world units outward along
				// its own facing.
				branchObject.transform.position = branchObject.transform.TransformPoint (Vector3.left * 1.35f);
				bi.definition.scale *= scale;
				branchObject.transform.parent = i.gameObject.transform;
				bi.addProperty (new ItemPropertyChildLock ());
				ipm = new ItemPropertyMaterial ();
				ipm.setMaterialType (treeWood);
				bi.addProperty (ipm);
			}
		}
		addCoconut ();
		// The list now includes the new branches, so trunk, children and branches all ignore one
		// another.
		List<GameObject> ialist = GameObjectTools.getAllGameObjects (i.gameObject);
		GameObjectTools.IgnoreCollisionBetweenGroup (ialist);
		i.transform.eulerAngles = new Vector3 (0, 0f, UnityEngine.Random.Range (-20f, 20f));
		if (!i.dummy) {
			i.addProperty (new ItemPropertyJoint ());
			ItemPropertyJoint ipj = i.getProperty ("ItemPropertyJoint") as ItemPropertyJoint;
			JointConfiguration jc = JointConfiguration.create (i);
			jc.lockMotion ();
			jc.motor (1000000f, 200f, 10f);
			jc.construct ();
			ipj.addJoint (jc);
		}
		if (bg != string.Empty) {
			// The base item name is the prefix plus the tile type found under the trunk, e.g. a
			// tile type "x" gives "treebase-x".
			Item ri = Item.CreateItem ("treebase-" + bg, 0f, 0f);
			ri._collisionEnabled = false;
			ri.forceKinematic = true;
			ri.setColor = false;
			ri.definition.ignoreMouse = true;
			GameObject root = ri.gameObject;
			root.transform.position = i.transform.position + Vector3.right * 0.00001f;
			root.gameObject.rigidbody.isKinematic = true;
			root.gameObject.collider.enabled = false;
		}
		
		CachedAccess.reset (i.gameObject, true);
		ItemPropertyTree iptree = i.getProperty ("树") as ItemPropertyTree;
		// Captured after the random tilt above, so the stored start rotation includes that tilt.
		iptree.startRotation = i.transform.eulerAngles;
		iptree.resetRotation = 5;
		if (i.dummy) {
			i.helper.resetCenter();
		}
		CachedAccess.reset (i.gameObject, true);
	}
	public static void addCoconut() {
	}}

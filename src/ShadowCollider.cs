/*
 * Gives an object's mesh parts trigger-collider copies, called shadows, that follow them every
 * frame. setShadowCollider creates one collider per base object or, if one exists, resets its idle
 * counter. staticUpdate copies position, rotation, scale and layer onto each shadow, and destroys
 * a collider that vanished or went more than 100 updates without a refresh. shadowColliderMap lets
 * resolveCollider turn a hit on a shadow back into the object it copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShadowCollider
{
	public GameObject baseGameObject;

	

	public List<ShadowPair> shadowPairs = new List<ShadowPair>();
	
	/// <summary>
	/// Updates since the last setShadowCollider call; reaching 101 destroys the collider.
	/// </summary>
	public int lastSetup;
	
	private static Dictionary<string, bool> skipList;

	public static List<ShadowCollider> allShadowColliders = new List<ShadowCollider>();

	public static Dictionary<GameObject, ShadowCollider> shadowColliderMap = new Dictionary<GameObject, ShadowCollider>();

	/// <summary>
	/// Iterates a clone because update may destroy a collider and remove it from
	/// allShadowColliders.
	/// </summary>
	public static void staticUpdate()
	{
		foreach (ShadowCollider shadowCollider in Tools.clone<ShadowCollider>(ShadowCollider.allShadowColliders))
		{
			shadowCollider.update();
		}
	}

	public static void setShadowCollider(GameObject gobj)
	{
		ShadowCollider shadowCollider = ShadowCollider.getShadowCollider(gobj);
		if (shadowCollider == null)
		{
			ShadowCollider.createShadowCollider(gobj);
		}
		else
		{
			shadowCollider.lastSetup = 0;
		}
	}

	/// <summary>
	/// For each object under gobj that has a mesh and whose name is not in skipList, makes a shadow
	/// with a kinematic rigidbody and a trigger mesh collider sharing that mesh, and maps the
	/// shadow to this collider. An object with no meshes still gets a registered collider with no
	/// pairs.
	/// </summary>
	private static ShadowCollider createShadowCollider(GameObject gobj)
	{
		if (skipList == null)
		{
			skipList = new Dictionary<string, bool>();
		}
		ShadowCollider shadowCollider = new ShadowCollider();
		shadowCollider.baseGameObject = gobj;
		CachedAccess.reset(gobj, true);
		List<GameObject> allGameObjects = GameObjectTools.getAllGameObjects(gobj);
		foreach (GameObject gameObject in allGameObjects)
		{
			Mesh mesh = GameObjectTools.getMesh(gameObject);
			if (mesh != null)
			{
				if (skipList.ContainsKey(gameObject.name)) {
					continue;
				}
				ShadowPair shadowPair = new ShadowPair();
				shadowPair.main = gameObject;
				shadowPair.shadow = new GameObject();
				shadowPair.shadow.name = "Shadow of " + gobj.name;
				GameDebug.lastMeshCollider = gobj.name;
				Rigidbody rigidbody = shadowPair.shadow.AddComponent("Rigidbody") as Rigidbody;
				rigidbody.isKinematic = true;
				MeshCollider meshCollider = shadowPair.shadow.AddComponent("MeshCollider") as MeshCollider;
				meshCollider.sharedMesh = mesh;
				meshCollider.isTrigger = true;
				shadowCollider.shadowPairs.Add(shadowPair);
				ShadowCollider.shadowColliderMap[shadowPair.shadow] = shadowCollider;
			}
		}
		ShadowCollider.allShadowColliders.Add(shadowCollider);
		return shadowCollider;
	}

	/// <summary>
	/// Linear search by base object; returns null when none exists.
	/// </summary>
	public static ShadowCollider getShadowCollider(GameObject gobj)
	{
		foreach (ShadowCollider shadowCollider in ShadowCollider.allShadowColliders)
		{
			if (shadowCollider.baseGameObject == gobj)
			{
				return shadowCollider;
			}
		}
		return null;
	}

	public static void destroyShadowCollider(GameObject gobj)
	{
		ShadowCollider shadowCollider = ShadowCollider.getShadowCollider(gobj);
		if (shadowCollider != null)
		{
			ShadowCollider.allShadowColliders.Remove(shadowCollider);
			shadowCollider.destroy();
		}
	}

	/// <summary>
	/// Removes each shadow from the map before destroying it so resolveCollider stops resolving it,
	/// then unregisters the collider.
	/// </summary>
	public void destroy()
	{
		foreach (ShadowPair shadowPair in this.shadowPairs)
		{
			ShadowCollider.shadowColliderMap.Remove(shadowPair.shadow);
			UnityEngine.Object.Destroy(shadowPair.shadow);
		}
		if (ShadowCollider.allShadowColliders.Contains(this))
		{
			ShadowCollider.allShadowColliders.Remove(this);
		}
	}

	/// <summary>
	/// A destroyed base object, or any pair missing its shadow or main, tears down the whole
	/// collider; otherwise transforms are written only where they differ.
	/// </summary>
	public void update()
	{
		if (this.baseGameObject == null)
		{
			UnityEngine.Debug.Log("Shadow collider on destroyed game object! ");
			this.destroy();
			return;
		}
		foreach (ShadowPair shadowPair in this.shadowPairs)
		{
			if (shadowPair.shadow == null || shadowPair.main == null)
			{
				UnityEngine.Debug.Log("Destroying because of null shadow collider");
				this.destroy();
				return;
			}
			shadowPair.shadow.layer = this.baseGameObject.layer;
			if (shadowPair.shadow.transform.position != shadowPair.main.transform.position)
			{
				shadowPair.shadow.transform.position = shadowPair.main.transform.position;
			}
			if (shadowPair.shadow.transform.rotation != shadowPair.main.transform.rotation)
			{
				shadowPair.shadow.transform.rotation = shadowPair.main.transform.rotation;
			}
			if (shadowPair.shadow.transform.localScale != GameObjectTools.getScale(shadowPair.main.transform))
			{
				shadowPair.shadow.transform.localScale = GameObjectTools.getScale(shadowPair.main.transform);
			}
		}
		// A caller that keeps calling setShadowCollider holds this counter near zero; once those
		// calls stop, the 101st update destroys the collider.
		this.lastSetup++;
		if (this.lastSetup > 100)
		{
			UnityEngine.Debug.Log("Shadow collider created and ignored " + this.baseGameObject.name);
			this.destroy();
		}
	}

	/// <summary>
	/// Maps a shadow to its base object, or with left Shift held to the specific mesh part it
	/// copies; an object that is not a shadow comes back unchanged.
	/// </summary>
	public static GameObject resolveCollider(GameObject go)
	{
		if (ShadowCollider.shadowColliderMap.ContainsKey(go))
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				foreach (ShadowPair shadowPair in ShadowCollider.shadowColliderMap[go].shadowPairs)
				{
					if (shadowPair.shadow == go)
					{
						return shadowPair.main;
					}
				}
			}
			return ShadowCollider.shadowColliderMap[go].baseGameObject;
		}
		return go;
	}
}

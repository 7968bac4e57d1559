/*
 * Records a GameObject's collider as a type code plus its center and either its box size or its
 * sphere radius, and rebuilds that collider with apply. A mesh collider stores no data, so apply
 * just adds a fresh MeshCollider.
 */
using UnityEngine;


public class ColliderDefinition {

	public int type; //0 : empty, 1 : box, 2 : sphere, 3 : mesh
	public Vector3 center;
	
	//box
	public Vector3 boxSize;
	
	//sphere
	public float sphereRadius;
	
	public static void removeCollider(GameObject gobj)
	{
		GameObject.DestroyImmediate(gobj.collider);
	}
	
	/// <summary>
	/// Returns type 0 when there is no collider; a collider can match only one of the three casts,
	/// so at most one branch fills the fields.
	/// </summary>
	public static ColliderDefinition getDefinition(GameObject gobj)
	{
		ColliderDefinition def = new ColliderDefinition();
		
		if(gobj.collider == null)
		{
			def.type = 0;
			return def;
		}
		if(gobj.collider as BoxCollider != null)
		{
			BoxCollider bcol = gobj.collider as BoxCollider;
			
			def.type = 1;
			def.center = bcol.center;
			def.boxSize = bcol.size;
		}
		if(gobj.collider as SphereCollider != null)
		{
			SphereCollider scol = gobj.collider as SphereCollider;
			
			def.type = 2;
			def.center = scol.center;
			def.sphereRadius = scol.radius;
		}
		if(gobj.collider as MeshCollider != null)
		{
			def.type = 3;
		}
		
		return def;
		
	}
	
	/// <summary>
	/// Type codes outside 0 to 3 change nothing. DestroyImmediate removes the old collider at once,
	/// so collider no longer returns it when the replacement is added.
	/// </summary>
	public void apply(GameObject gobj)
	{
		if(type == 0)
		{
			GameObject.DestroyImmediate(gobj.collider);
		}
		if(type == 1)
		{
			BoxCollider bcol = null;
			
			// The box case reuses any BoxCollider on the object, while the sphere case below
			// reuses only the collider that collider returns.
			if(gobj.GetComponent("BoxCollider") != null)
			{
				bcol = gobj.GetComponent("BoxCollider") as BoxCollider;
			}
			else
			{
				GameObject.DestroyImmediate(gobj.collider);
				bcol = gobj.AddComponent("BoxCollider") as BoxCollider;
			}
			
			bcol.center = center;
			bcol.size = boxSize;
		}
		
		if(type == 2)
		{
			SphereCollider scol = null;
			
			if(gobj.collider as SphereCollider != null)
			{
				scol = gobj.collider as SphereCollider;
			}
			else
			{
				GameObject.DestroyImmediate(gobj.collider);
				scol = gobj.AddComponent("SphereCollider") as SphereCollider;
			}
		
			scol.radius = sphereRadius;
			scol.center = center;
		}
		
		if(type == 3)
		{
			if(gobj.collider != null)
			{
		
				GameObject.DestroyImmediate(gobj.collider);
			}
		
			gobj.AddComponent("MeshCollider");
		}
	}
}

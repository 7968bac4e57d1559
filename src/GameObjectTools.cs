using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Xml.Serialization;
using UnityEngine;
using Debug = UnityEngine.Debug;

/**
 * A toolbox of methods for manpulating GameObjects and their components.
 */
public static class GameObjectTools {
	
	static Dictionary<string, GameObject> findCache = new Dictionary<string, GameObject>();
	public static List<GameObject> list = new List<GameObject>(); 						//Filled by collectChildren
	public static Camera currentCamera; 												//The gameManager stores currentCamera, and all classes that use it reference this variable
	public static Dictionary<GameObject, Vector3> scales = new Dictionary<GameObject, Vector3>();		//Used to store original scale values 
	public static Dictionary<GameObject, List<GameObject>> allGameObjectsCache = new Dictionary<GameObject, List<GameObject>>();
	public static Dictionary<GameObject, List<Collider>> allGameObjectsColliderCache = new Dictionary<GameObject, List<Collider>>();
	public static int allGameObjectsCount = 0;
	
	public static Dictionary<GameObject, string> gameObjectNameMap = new Dictionary<GameObject, string>(); //Caches game object names	
	public static Dictionary<string, GameObject> cachedFind = new Dictionary<string, GameObject>(); 	     //Caches Find results 
	
	
	//Destroy all active GameObjects with this name
	public static void destroyAll(string name) {
		// GameObject.Find returns only one active match, so this loops until none is left.
		// DestroyImmediate removes the object at once, which lets the next Find reach the next
		// match. Inactive objects with this name are never found and are left alone.
		while (true) {
			GameObject gobj = GameObject.Find(name);
			if (gobj != null) {
				GameObject.DestroyImmediate(gobj);
			} else { break; }
		}
	}
	
	//Find game object (cached)
	public static GameObject Find(string name) {
		// A null result is cached like any other, so a name that is missing on its first lookup
		// keeps returning null. This class never clears findCache.
		if (!findCache.ContainsKey(name)) {
			findCache[name] = GameObject.Find(name);
		}
		return findCache[name];
	}
	
	//Returns scale value of specified transform. Factors in scale values of all parents, if any.
	public static Vector3 getScale(this Transform tf) {
		// Multiplies the local scales axis by axis up to the root and ignores rotation. Example: a
		// parent at (2,2,2) with a child at (0.5,1,3) gives (1,2,6).
		Vector3 scale = tf.localScale;
		while(tf.parent != null) {
			tf = tf.parent;
			scale.x *= tf.localScale.x;
			scale.y *= tf.localScale.y;
			scale.z *= tf.localScale.z;
		}
		return scale;
	}

	//Returns the scale values to shrink go to meet size specifications, in a Vector3 format
	//Used to resize objects so that they are not larger than 1 unit in any dimension
	public static Vector3 fitMeshSize(GameObject go, float size) {
		float max = 0;
		Vector3 orig = go.transform.localScale;
		// Bounds are measured at unit local scale so the result is a scale factor, not a
		// correction of the current one. The original scale is put back before returning.
		go.transform.localScale = Vector3.one;
		
		// Both caches are reset so the bounds come from the current tree at unit scale rather than
		// from a stale measurement.
		CachedBounds.reset(go);
		clearAllGameObjectsCache(go);
		Bounds bounds = CachedBounds.getBounds(go);
		
		Vector3 x = bounds.extents;
		
		max = Mathf.Max(x.x, Mathf.Max(x.y, x.z));
		
		go.transform.localScale = orig;
		// Extents are half sizes, so the largest extent times the returned factor equals 0.4 *
		// size. Example: a largest extent of 2 with size 1 gives 0.2 on every axis.
		return Vector3.one * .4f / max * size;
	}
	
	//Returns the vector3 of how much the specified object should be shrunk to, to fit a specified vector3
	//Should be shrunk to just fit in the box, not exceed it.
	public static Vector3 boxFitMeshSizeOnChild(GameObject go, Vector3 box, string child) {
		Vector3 orig = go.transform.localScale;
		go.transform.localScale = Vector3.one;
	
		// findChild matches by substring and may return go itself. The bounds are taken at go's
		// unit scale.
		Bounds bounds = CachedBounds.getBounds(findChild(go, child));
		
		Vector3 x = bounds.extents;
		Vector3 ret = Vector3.zero;
		
		// The box is compared with extents (half sizes), and the smallest ratio is used so no axis
		// exceeds the box. Example: box (1,2,1) with extents (0.5,0.5,2) gives ratios (2,4,0.5),
		// so 0.5 is used on every axis.
		ret.x = box.x / x.x;
		ret.y = box.y / x.y;
		ret.z = box.z / x.z;
		go.transform.localScale = orig;
		return Vector3.one * Mathf.Min(ret.x, ret.y, ret.z);
	}
	
	//Returns the vector3 of how much the specified object should be shrunk to, to fit a specified vector3
	//Should be shrunk to just fit in the box, not exceed it.
	public static Vector3 boxFitMeshSize(GameObject go, Vector3 box) {
		Vector3 orig = go.transform.localScale;
		go.transform.localScale = Vector3.one;
	
		Bounds bounds = CachedBounds.getBounds(go);
		
		Vector3 x = bounds.extents;
		Vector3 ret = Vector3.zero;
		
		// The box is compared with extents (half sizes), and the smallest ratio is used so no axis
		// exceeds the box.
		ret.x = box.x / x.x;
		ret.y = box.y / x.y;
		ret.z = box.z / x.z;
		go.transform.localScale = orig;
		return Vector3.one * Mathf.Min(ret.x, ret.y, ret.z);
	}
	
	//Positions go so that its center is located on its direct children's average position.
	//Also keeps children in its original position.
	public static void centerOnChildren(GameObject go) {
		Vector3 center = Vector3.zero;

		float childCount = 0;
		List<GameObject> children = getChildrenList(go);
		if (children.Count == 0) { return; }
		foreach(GameObject child in children) {
			// Children are detached before the parent moves so their world positions stay
			// unchanged, then they are reattached with the same world positions.
			child.transform.parent = null;
			center += child.transform.position;			
			childCount++;
		}
		// childCount is at least 1 here because of the early return on no children.
		center /= childCount;

		go.transform.position = center;
		
		foreach(GameObject child in children) {
			child.transform.parent = go.transform;
		}
	}
	
	//Resize go to meet size specifications from fitMeshSize
	public static void fitMesh(GameObject go, float size) {
		go.transform.localScale = fitMeshSize(go, size);
	}

	//Move go towards a position
	public static void moveTowardsPoint(GameObject go, Vector3 position, float speed) {
		go.gameObject.transform.position = Vector3.MoveTowards(go.gameObject.transform.position, position, speed);
	}



	//Add some velocity to a gameObject, without increasing its overall speed more than some limit.
	//Velocity against the current direction of motion is added in full.
	public static void addVelocityUntilSpeed(this GameObject go, Vector3 vel, float speed) {
		// Each axis is limited on its own, so the limit applies per component, not to the overall
		// speed.
		addXVelocityUntilSpeed(go, vel.x, speed);
		addYVelocityUntilSpeed(go, vel.y, speed);
		addZVelocityUntilSpeed(go, vel.z, speed);
	}

	public static void addZVelocityUntilSpeed(GameObject go, float zvel, float speed) {
		if (zvel > 0) {
			// Velocity that pushes against the current motion on this axis is added in full.
			if (go.rigidbody.velocity.z < 0) {
				go.rigidbody.AddForce(Vector3.forward * zvel, ForceMode.VelocityChange);
			} else { 
				// Velocity along the current motion is scaled by what is left below speed.
				// Example: speed 10, current 5, adding 4 gives 4*(1-0.5)=2. At or above speed
				// nothing is added.
				float remainingVelocity = go.rigidbody.velocity.z / speed;
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.forward*zvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
		else {
			if (go.rigidbody.velocity.z > 0) {
				go.rigidbody.AddForce(Vector3.forward * zvel, ForceMode.VelocityChange);
			} else {
				float remainingVelocity = Mathf.Abs (go.rigidbody.velocity.z / speed);
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.forward*zvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
	}	
	
	public static void addYVelocityUntilSpeed(this GameObject go, float yvel, float speed) {
		if (yvel > 0) {
			if (go.rigidbody.velocity.y < 0) {
				go.rigidbody.AddForce(Vector3.up * yvel, ForceMode.VelocityChange);
			} else { 
				float remainingVelocity = go.rigidbody.velocity.y / speed;
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.up*yvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
		else {
			if (go.rigidbody.velocity.y > 0) {
				go.rigidbody.AddForce(Vector3.up * yvel, ForceMode.VelocityChange);
			} else {
				float remainingVelocity = Mathf.Abs (go.rigidbody.velocity.y / speed);
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.up*yvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
	}
	
	public static void addXVelocityUntilSpeed(this GameObject go, float xvel, float speed) {
		if (xvel > 0) {
			if (go.rigidbody.velocity.x < 0) {
				go.rigidbody.AddForce(Vector3.right * xvel, ForceMode.VelocityChange);
			} else { 
				float remainingVelocity = go.rigidbody.velocity.x / speed;
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.right*xvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
		else {
			if (go.rigidbody.velocity.x > 0) {
				go.rigidbody.AddForce(Vector3.right * xvel, ForceMode.VelocityChange);
			} else {
				float remainingVelocity = Mathf.Abs (go.rigidbody.velocity.x / speed);
				if (remainingVelocity < 0) remainingVelocity = 0;
				if (remainingVelocity > 1) remainingVelocity = 1;
				go.rigidbody.AddForce (Vector3.right*xvel*(1-remainingVelocity), ForceMode.VelocityChange);
			}
		}
	}
	
	//Apply the amount of force needed to dampen the effect of a x velocity
	//X Velocity is not dampened, it becomes impervious to further X force.
	public static void dampenVelocityX(this GameObject go, float amount) {
		Vector3 vel = go.rigidbody.velocity;
		Vector3 toadd = new Vector3(vel.x,0,0);
		// Multiplying by mass makes the slowdown the same for any mass. The force uses the default
		// ForceMode.Force, so it acts over the physics step.
		go.rigidbody.AddForce (-toadd * go.rigidbody.mass * amount * 50);
	}
	
	//Sets the color of a particle system
	//Could be used on any system that uses colors, but it works for particles
	public static void setParticleColor(GameObject go, Color col) {
		ParticleAnimator pa = go.GetComponent("ParticleAnimator") as ParticleAnimator;
		Color []cols = pa.colorAnimation;
		for (int i=0; i<cols.Length; i++) {
			// Only RGB is replaced, so each key keeps its own alpha.
			cols[i].r = col.r;
			cols[i].g = col.g;
			cols[i].b = col.b;
		}
		pa.colorAnimation = cols;	
	}
	
	//Get a random child of a game object, or itself if it has no children.
	public static GameObject getRandomChild(GameObject go) {
		GameObject []list = getAllGameObjects(go).ToArray();
		if (list.Length > 1) {
			while(true) {
				// The list holds go once plus at least one child, so retrying on go always ends.
				GameObject retv = list[UnityEngine.Random.Range(0, list.Length)];
				if (retv != go) return retv;
			}
		}
		return go;
	}

	//Set GameObject's color, including all its children
	public static void setColor(GameObject go, Color col) {
		List<GameObject> list = getAllGameObjects(go);
		
		foreach(GameObject gobj in list) {
			_setColor(gobj, col);
		}
	}
	
	//Set GameObjects alpha, including all its children
	public static void setAlpha(this GameObject go, float alpha) {
		alpha = Interpolation.clamp(alpha,0,1);
		List<GameObject> list = getAllGameObjects(go);
		
		foreach(GameObject gobj in list) {
			_setAlpha(gobj, alpha);
		}
	}
	
	//Actually sets the renderer color.
	//Checks if it has a _Color or a _TintColor
	public static void _setColor(GameObject go, Color color) {
		Renderer ren = CachedAccess.getRenderer(go);
		// Reading renderer.material gives this object its own material instance, so shared
		// materials elsewhere are not recolored.
		if (ren != null && ren.material != null) {
			
			// _Color wins when both properties exist. Alpha is kept.
			if (ren.material.HasProperty("_Color")) {
				Color ncol = ren.material.color;
				ncol.r = color.r;
				ncol.g = color.g;
				ncol.b = color.b;
				ren.material.color = ncol;
			} else if (ren.material.HasProperty("_TintColor")) {
				Color ncol = ren.material.GetColor("_TintColor");
				ncol.r = color.r;
				ncol.g = color.g;
				ncol.b = color.b;
				ren.material.SetColor("_TintColor", ncol);
			}
		}
	}
	
	//Actually sets the renderer alpha.
	//Checks if it has a _Color or a _TintColor
	public static void _setAlpha(GameObject go, float alpha) {
		Renderer ren = CachedAccess.getRenderer(go);
		if (ren != null && ren.material != null) {
			if (ren.material.HasProperty("_Color")) {
				Color col = ren.material.color;
				col.a = alpha;
				ren.material.color = col;
			} else if (ren.material.HasProperty("_TintColor")) {
				Color col = ren.material.GetColor("_TintColor");
				col.a = alpha;
				ren.material.SetColor("_TintColor", col);
			}
		}
	}
	
	//Apply a delegate function to a gameObject and its direct children
	public static void applyRecursively(GameObject go, Action<GameObject> func) {
		// Reaches only one level below go, not the whole tree.
		func.Invoke(go);
		for(int i=0; i<go.transform.childCount; i++) {
			func.Invoke(go.transform.GetChild(i).gameObject);
		}
	}
	
	//Adds go to the cached list.
	public static void collectChildren(GameObject go) {
		list.Add(go);
	}
	
	//Measures the size of the mesh bounds of go.
	//Currently always returns Vector3.zero.
	public static Vector3 meshBounds(GameObject go) {
		Vector3 res = new Vector3(0, 0, 0);
		MeshFilter mf = go.GetComponent("MeshFilter") as MeshFilter;
		if (mf != null) {
			Vector3 comp = mf.mesh.bounds.max-mf.mesh.bounds.min;
			if (comp.magnitude > res.magnitude) { res = comp; }
		}
		return Vector3.zero;
	}
	
	//Add squares to existing mesh
	public static void addSquaresToMesh(GameObject go, List<float []> verts) {
		// 16320 squares of 4 vertices each is 65280, just under the 65535 limit of 16-bit mesh
		// indices.
		if (verts.Count >= 16320) {
			MonoBehaviour.print("MESH TOO BIG FOR COVER");
			return;
		}
		MeshFilter mf = go.GetComponent("MeshFilter") as MeshFilter;
		Mesh mesh = mf.mesh;

		Vector3[] vertices = mesh.vertices;
		Vector2[] uvmap = mesh.uv;
		int[] triangles = mesh.triangles;

		// New squares are appended after the existing vertices and triangles, so the existing
		// geometry is kept.
		int i = vertices.Length;
		int tri = triangles.Length;
		
		System.Array.Resize(ref vertices, vertices.Length+4*verts.Count);
		System.Array.Resize(ref uvmap, uvmap.Length+4*verts.Count);
		System.Array.Resize(ref triangles, triangles.Length+6*verts.Count);
		
		
		foreach (float []vert in verts) {
			float x = vert[0];
			float y = vert[1];
			float xd = 0.55f;
			float yd = 0.55f;
			float z = 9.5f;
			if (GameConfig.wideTerrain) {
				z-=2.5f;
			}

			// Each square is 1.1 units wide, centred on (x,y), at depth 9.5, or 7 with wide
			// terrain.
			vertices[i+0] = new Vector3(x-xd, y-yd, z);
			vertices[i+1] = new Vector3(x+xd, y-yd, z);
			vertices[i+2] = new Vector3(x+xd, y+yd, z);
			vertices[i+3] = new Vector3(x-xd, y+yd, z);
			
			// Two triangles (2,1,0) and (3,2,0) per square. Their winding decides which side is
			// visible.
			triangles[tri+0] = i+2;
			triangles[tri+1] = i+1;
			triangles[tri+2] = i+0;
			triangles[tri+3] = i+3;
			triangles[tri+4] = i+2;
			triangles[tri+5] = i+0;
			
			uvmap[i+0] = new Vector2(0, 0);
			uvmap[i+1] = new Vector2(1, 0);
			uvmap[i+2] = new Vector2(1, 1);
			uvmap[i+3] = new Vector2(0, 1);
			
			i+=4;
			tri+=6;
		}
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvmap;
		mesh.RecalculateBounds();
	}
	
	public static FixedJoint fixedJoint(GameObject gameObject, GameObject parent) {
		FixedJoint joint = gameObject.AddComponent ("FixedJoint") as FixedJoint;
		joint.anchor = Vector3.zero;
		// parent must have a Rigidbody for the joint to connect to it. Otherwise the joint is
		// attached to the world.
		joint.connectedBody = parent.rigidbody;
		return joint;
	}
	
	public static ConfigurableJoint configurableJoint(GameObject gameObject, GameObject parent) {
		ConfigurableJoint joint = gameObject.AddComponent ("ConfigurableJoint") as ConfigurableJoint;
		joint.anchor = Vector3.zero;
		joint.axis = Vector3.up;
		joint.xMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		joint.zMotion = ConfigurableJointMotion.Locked;
		joint.angularXMotion = ConfigurableJointMotion.Locked;
		joint.angularYMotion = ConfigurableJointMotion.Locked;
		joint.angularZMotion = ConfigurableJointMotion.Locked;
		// A finite break force means the joint can still break under a very large load.
		joint.breakForce = 99999;
		joint.connectedBody = parent.rigidbody;
		return joint;
	}
	
	//Creates a joint between gameObject and parent, while having parent swing
	//gameObject around like it's a chain link
	public static CharacterJoint createCharacterJoint(GameObject gameObject, GameObject parent) {
		CharacterJoint joint = gameObject.AddComponent("CharacterJoint") as CharacterJoint;
		joint.axis = new Vector3(0, 1, 0);
		joint.connectedBody = parent.gameObject.rigidbody;
		return joint;
	}	
	
	//Creates a joint between gameObject and parent, allowing gameObject to 
	//rotate along its Z axis.
	public static HingeJoint createHingeJoint(GameObject gameObject, GameObject parent) {
		HingeJoint joint = gameObject.AddComponent ("HingeJoint") as HingeJoint;
		joint.axis = new Vector3(0, 0, 1);
		joint.anchor = new Vector3(0, -1f, 0);
		joint.connectedBody = parent.gameObject.rigidbody;
		return joint;
	}
	
	//Creates a hinge joint on gameObject at offset, allowing gameObject to 
	//rotate along its X axis.
	//A weak spring returns gameObject to the rest position.
	public static HingeJoint createJointWithoutSpring(GameObject gameObject, Vector3 offset) {
		gameObject.AddComponent ("HingeJoint");
		HingeJoint joint = gameObject.GetComponent ("HingeJoint") as HingeJoint;
		joint.axis = new Vector3(1, 0, 0);
		joint.anchor = offset;
		joint.useSpring = true;
		JointSpring s;
		s = new JointSpring();
		// A softer spring and damper than createJoint's 500/100.
		s.spring = 100; s.damper = 10;
		joint.spring = s;
		return joint;
	}
	
	
	//Creates a hinge joint on gameObject at offset, allowing gameObject to 
	//rotate along its Z axis.
	//Returns gameObject to the rest position with the specified rate.
	public static HingeJoint createJoint(GameObject gameObject, Vector3 offset) {
		gameObject.AddComponent ("HingeJoint");
		HingeJoint joint = gameObject.GetComponent ("HingeJoint") as HingeJoint;
		joint.axis = new Vector3(0, 0, 1);
		joint.anchor = offset;
		joint.useSpring = true;
		JointSpring s;
		s = new JointSpring();
		s.spring = 500; s.damper = 100;
		joint.spring = s;
		return joint;
	}	

	//Stores the local scale value for a GameObject
	public static void storeOriginalScale(GameObject go) {
		scales[go] = go.transform.localScale;
	}
	
	//Gets the stored scale value for a GameObject
	public static Vector3 getOriginalScale(GameObject go) {
		// Throws if storeOriginalScale was never called for go.
		return scales[go];
	}

	//Sets collision detection between colliders.
	//Will always use enabled = true.
	public static void IgnoreCollisionNotStupid(this Collider c1, Collider c2) {
		IgnoreCollisionNotStupid(c1,c2,true);
	}

	//Sets collision detection between colliders.
	//Temporarily enables both colliders to prevent a Unity bug
	public static void IgnoreCollisionNotStupid(Collider c1, Collider c2, bool enabled) {
		// Null or identical colliders are ignored without effect.
		if (c1 == null || c2 == null) { return; }
		if (c1 == c2) { return; }
		bool realC1 = c1.enabled;
		bool realC2 = c2.enabled;
		if (!c1.enabled || !c2.enabled) { return; }
		
		c1.enabled = true;
		c2.enabled = true;
		
		// Exceptions from IgnoreCollision are swallowed so that the enabled states are always
		// written back.
		try {
			Physics.IgnoreCollision(c1,c2,enabled);
		} catch {
			
		}
		c1.enabled = realC1;
		c2.enabled = realC2;
	}
	
	//Sets the offset from parent of the collider.
	public static void setColliderCenter(Collider collider, Vector3 offset) {
		if (collider is BoxCollider) {
			BoxCollider boxy = (BoxCollider)collider;
			boxy.center = offset;
		} else if (collider is SphereCollider) {
			SphereCollider spherey = (SphereCollider)collider;
			spherey.center = offset;
		}	
	}

	//Sets the boxcollider size of the collider.
	public static void setColliderScale(Collider collider, Vector3 size) {
		if (collider is BoxCollider) {
			BoxCollider boxy = (BoxCollider)collider;
			// Scale multiplies per component, so size is a factor, not an absolute size.
			Vector3 ogsize = boxy.size;
			ogsize.Scale(size);
			boxy.size = ogsize;
		} else if (collider is SphereCollider) {
			SphereCollider spherey = (SphereCollider)collider;
			// Only size.x is used for spheres, halved. Example: size.x of 2 leaves the radius
			// unchanged.
			spherey.radius *= size.x/2;
		}
	}

	//Transforms a point using the transform rotation, not scale.
	//Used by mutations on player
	public static Vector3 transformPointNoScale(Transform to, Vector3 off) {
		Vector3 zz = to.TransformPoint(off);
		Vector3 offset = zz - to.transform.position;
		// Keeps the rotated direction but the unscaled length. Example: off (0,2,0) under scale 3
		// lands 2 units away, not 6.
		offset = offset.normalized * off.magnitude;
		return to.transform.position + offset;
	}
	
	//Returns the child gameObjects containing the specified string
	public static GameObject []getChildrenNameContains(this GameObject go, string name) {
		List<GameObject> result = getAllGameObjects(go);
		List<GameObject> ret = new List<GameObject>();
		foreach(GameObject obj in result) {
			if (obj.name.Contains(name)) {
				ret.Add(obj);
			}
		}
		return ret.ToArray();
	}
	
	
	//Returns the direct child gameObjects of a gameObject
	public static GameObject []getChildren(this GameObject go) {
		return getChildrenList(go).ToArray();
	}
	
	//Returns the direct child gameObjects of a gameObject
	public static List<GameObject> getChildrenList(this GameObject go) {
		List<GameObject> children = new List<GameObject>();
		for (int i=0; i<go.transform.childCount; i++) {
			children.Add(go.gameObject.transform.GetChild(i).gameObject);
		}
		return children;
	}
	
	//A attempt at clearing out the cache, since it was supposedly the source of some problems
	public static void clearAllGameObjectsCache(GameObject gobj) {
		if (allGameObjectsCache.ContainsKey(gobj)) {
			allGameObjectsCache.Remove(gobj);
		}	
		if (allGameObjectsColliderCache.ContainsKey(gobj)) {
			allGameObjectsColliderCache.Remove(gobj);
		}
	}
	
	//A attempt at clearing out the cache, since it was supposedly the source of some problems
	public static void clearAllGameObjectsCache() {
		allGameObjectsColliderCache.Clear();
		allGameObjectsCache.Clear();
		allGameObjectsCount = 0;
	}

	//Returns all colliders attached to a gameObject and its children
	//Cached
	public static List<Collider> getAllGameObjectColliders(GameObject go) {
		// Returns the cached list itself, so changes by a caller alter the cache. It is not
		// refreshed when children change until clearAllGameObjectsCache runs.
		if (allGameObjectsColliderCache.ContainsKey(go)) { return allGameObjectsColliderCache[go]; }
		List<GameObject> gameObjects = getAllGameObjects(go);
		List<Collider> result = new List<Collider>();
		foreach(GameObject gobj in gameObjects) { 
			Collider col = CachedAccess.getCollider(gobj);
			if (col != null) { result.Add(col); }
		}
		allGameObjectsColliderCache[go] = result;
		return result;
	}
	
	//Returns only direct child gameObjects
	public static List<GameObject> getDirectGameObjects(GameObject go) {
		if (go == null) { return new List<GameObject>(); }
		List<GameObject> gameObjects = new List<GameObject>();
		for (int i=0; i<go.transform.childCount; i++) {
			gameObjects.Add(go.transform.GetChild(i).gameObject);
		}	
		return gameObjects;
    }	
	
	//Returns all child gameObjects recursively. Is cached.
	public static List<GameObject> getAllGameObjects(this GameObject go) {
		if (go == null) { return new List<GameObject>(); }
		allGameObjectsCount++;
		// Every 1000th call (20 in the editor), a cached tree is checked against a fresh walk.
		// Only the counts are compared.
		int allGameObjectsInterval = 1000; if (GameConfig.isEditor()) { allGameObjectsInterval = 20; }
		if (allGameObjectsCache.ContainsKey(go)) {
			if (allGameObjectsCount % allGameObjectsInterval == 0) {
				checkAllGameObjectsCache(go, allGameObjectsCache[go]);
			} 
			return allGameObjectsCache[go];
		}
		// The list holds go first, then its descendants in depth-first order.
		List<GameObject> gameObjects = _getAllGameObjects(go);
		allGameObjectsCache[go] = gameObjects;
		return gameObjects;
	}
	
	//This checks the recursive walk of the game object against what is cached.
	//The point being, I'm not sure this caching is correct.
	public static void checkAllGameObjectsCache(GameObject go, List<GameObject> cacheGameObjects) {
		List<GameObject> gameObjects = _getAllGameObjects(go);
		if (gameObjects.Count != cacheGameObjects.Count) { 
			Logging.logError(
				"GOT CACHE MISSMATCH: "+go.name+"\n\n\n\n"+serializeTree(cacheGameObjects)
				+"\n\n\n\n\n\n"+serializeTree(gameObjects));
		}
	}
	
	//Recursively gets child gameObjects
	public static List<GameObject> _getAllGameObjects(GameObject go) {
		List<GameObject> gameObjects = new List<GameObject>();
		gameObjects.Add(go);
		for (int i=0; i<go.transform.childCount; i++) {
			GameObject child = go.transform.GetChild(i).gameObject;
			// Names are recorded so serializeTree can still print them after the object is
			// destroyed. The root itself is not recorded.
			gameObjectNameMap[child] = child.name;
			List<GameObject> childGameObjects = _getAllGameObjects(child);
			foreach(GameObject childGameObject in childGameObjects) {
				gameObjects.Add(childGameObject);	
			}
		}
		return gameObjects;
	}
	
	//Is the gameObject on screen?
	public static bool onScreen(GameObject go) {
		Camera cp = currentCamera;
		Vector3 screenPos = cp.WorldToScreenPoint(go.transform.position);
		
		// Counts as on screen only within the pixel rectangle, edges included. Depth is not
		// checked.
		if (screenPos.x < 0 || screenPos.y < 0 || screenPos.x > Screen.width || screenPos.y > Screen.height) {
			return false;
		}
		return true;
	}
	
	//Converts a list of game objects to a list of colliders, 
	//choosing only the first collider in each gameObject.
	public static List<Collider> gameObjectsToColliders(List<GameObject> objs) {
		List<Collider> retLi = new List<Collider>();
		foreach(GameObject obj in objs) {
			Collider col = CachedAccess.getCollider(obj);
			if (col != null) { retLi.Add(col); }
		}
		return retLi;
	}

	//Ignores collisions between all colliders of a and b, including their children.
	public static void ignoreCollisionRecursively(GameObject a, GameObject b, bool ignore=true) {
		List<Collider> ganode = getAllGameObjectColliders(a);
		List<Collider> gbnode = getAllGameObjectColliders(b);
		foreach(Collider cola in ganode) {
			foreach(Collider colb in gbnode) {
				// Skips disabled colliders, a collider paired with itself, and mesh colliders with
				// no mesh.
				if (cola != null && colb != null && cola.enabled && colb.enabled && cola != colb && 
				validMeshCollider(cola) && validMeshCollider(colb)) {
					Physics.IgnoreCollision(cola, colb, ignore);
				}
			}
		}
	}
	
	//Meshes can be colliders without a mesh set. Returns false if that's the case.
	public static bool validMeshCollider(Collider col) {
		if (col is MeshCollider) {
			MeshCollider mcol = col as MeshCollider;
			if (mcol.sharedMesh != null) { 
				return true; 
			}
			return false;
		}
		return true;
	}

	//Returns all materials attached to this gameObject and its children
	public static List<Material> getAllMaterials(this GameObject go) {
		List<Material> ret = new List<Material>();
		List<GameObject> gameObjects = getAllGameObjects(go);
		foreach(GameObject gameObject in gameObjects) {
			if (gameObject == null) {
				continue;
			}
			if (gameObject.renderer != null && gameObject.renderer.material != null) {
				ret.Add(gameObject.renderer.material);
			}
		}
		return ret;
	}
	
		//Set the alpha of all materials in a list
	public static void setMaterialAlpha(List<Material> list, float amount) {
		foreach(Material mat in list) {
			if (mat.HasProperty("_Color")) {
				Color col = mat.color;
				col.a = amount;
				mat.color = col;
			}
		}
	}

	//Used for lever, so that the texture is split into two regions
	public static void manipulateUVs(GameObject gameObject, float u0, float v0, float u1, float v1) {  
		if (!gameObject) { return; }
		// V is flipped. Vertices with x>0 take u1 and the rest u0; vertices with y>0 take the
		// flipped v0 and the rest the flipped v1.
		v0 = 1-v0; v1 = 1-v1;
		MeshFilter mf = gameObject.GetComponent("MeshFilter") as MeshFilter;
		Vector2[] uvs=mf.mesh.uv;
		Vector3[] verts=mf.mesh.vertices;
		for (int i=0; i<uvs.Length; i++) {
			Vector2 uv = uvs[i];
			Vector3 vert = verts[i];
			// uvs and verts are assumed to have the same length, one UV per vertex.
			if (vert.x > 0) {
				uv.x = u1;
			} else {
				uv.x = u0;
			}
			if (vert.y > 0) {
				uv.y = v0;
			} else {
				uv.y = v1;
			}
			uvs[i]=uv;
		}
		mf.mesh.uv=uvs;
	}

	//Moves gameObject to point using physics
	public static void dragTowardsRigidbody(GameObject gameObject, Vector3 point, float weight) {
		if (gameObject.rigidbody == null) {
			gameObject.transform.position = point;
			return;
		}
		if (gameObject.rigidbody.isKinematic) {
			gameObject.transform.position = point;
			return;
		}
		Vector3 vel = point - gameObject.transform.position;
		// Example: 1 unit away with weight 4 gives 5. Upward it is further divided by sqrt(4),
		// giving 2.5. The result is added to the current velocity.
		vel *= (20f / weight);
		
		if (vel.y > 0) {
			vel.y = vel.y/Mathf.Sqrt(weight);
		}
		Vector3 newVel = gameObject.rigidbody.velocity + vel;
		
		Vector3 np = gameObject.transform.position;
		// Z is snapped directly to the target, so only x and y are moved through physics.
		np.z = point.z;
		gameObject.transform.position = np;
		
		GameObjectTools.setVelocity(
			gameObject.rigidbody,
			newVel
		);
	}
	
	//Pass a list of MonoBehaviours and they will all ignore each other’s colliders.
	public static void IgnoreCollisionBetweenMonoGroup<T>(List<T> objs) {
		List<GameObject> others = new List<GameObject>();
		foreach(T obj in objs) {
			others.Add((obj as MonoBehaviour).gameObject);
		}
		IgnoreCollisionBetweenGroup(others);
	}
	
	//Note that ignoring collisions between colliders (triggers or not) that are either inactive or disabled is a completely useless operation.
	public static void IgnoreCollisionBetweenGroup(this List<GameObject> objs) {
		foreach(GameObject a in objs) {
			foreach(GameObject b in objs) {
				// Each pair is visited in both orders. Only the first collider of each object is
				// used.
				if (a == b) {
					continue;
				}
				GameObjectTools.IgnoreCollisionNotStupid(
					a.collider,
					b.collider
				);
			}
		}
	}
	
	//Set GameObject local scale if not already set.
	//Just a little helper to reduce some lines of code.
	public static void maybeSetLocalScale(GameObject gobj, Vector3 scale) {
		// Writes only when the scale differs by more than 0.001, which avoids redundant transform
		// changes.
		if (Vector3.Distance(gobj.transform.localScale, scale) > 0.001f) {
			gobj.transform.localScale = scale;
		}
	}
	
	//Find child object
	public static GameObject findChild(this GameObject gobj, string name) {
		List<GameObject> gameObjects = getAllGameObjects(gobj);
		foreach(GameObject go in gameObjects) {
			// Returns the first substring match in depth-first order, which may be gobj itself.
			if (go.name.Contains(name)) {
				return go;
			}
		}
		return null;
	}
	
	//Returns the distance to the closest object in the list of GameObjects
	public static float closestGameObjectDistance(GameObject gobj, List<GameObject> objs) {
		// -1 means the list was empty.
		float ret = -1;
		GameObject g = null;
		foreach(GameObject obj in objs) {
			if (ret < 0 || Vector3.Distance(gobj.transform.position, obj.transform.position) < ret) {
				g=obj;
				ret = Vector3.Distance(gobj.transform.position, obj.transform.position);
			}
		}
		if (g != null) {
			Debug.Log("Closest: "+g.name);
		}
		return ret;
	}
	
	//Removes a certain material
	public static void deleteMaterial(GameObject obj, string matName) {
		List<Material> mats = new List<Material>();
		foreach(Material mat in obj.renderer.materials) {
			if (!mat.name.Contains(matName)) {
				mats.Add(mat);
			}
		}
		// The materials array is read and written as a copy, so it must be assigned back for the
		// removal to take effect.
		obj.renderer.materials = mats.ToArray();
	}
	
	//Find gameObject by name, caching results.
	public static GameObject staticCachedFind(string name) {
		if (!cachedFind.ContainsKey(name)) {
			cachedFind[name] = GameObject.Find(name);
		}
		return cachedFind[name];
	}
	
	//Instantiates a gameObject from its name. Used for misc. objects.
	public static GameObject instantiateFromScene(string obj) {
		GameObject go = Find(obj);
		if (go == null) { return null; }
		
		return UnityEngine.Object.Instantiate(go) as GameObject;
	}
	
	//Instantiates a gameObject from its path by using Resources.load
	public static GameObject instantiateFromPath(string path) {
		UnityEngine.Object obj = ResourcesTools.Load(path);
		if (obj == null) { return null; }
		
		return UnityEngine.Object.Instantiate(obj) as GameObject;
	}
	
	//Returns the parent with parent == null.
	public static GameObject getAbsoluteParent(GameObject obj) {
		if (obj == null) { return null; }
		// Walks up until the topmost transform. An object with no parent returns itself.
		while (obj.transform.parent != null) { obj = obj.transform.parent.gameObject; }
		return obj;
	}
	
	//Applies a force factoring in the amount of children underwater
	//At this point, this is basically a magic number adder.
	//The remaining force after factoring in children is applied to the gameObject itself.
	public static void applyForceAroundChildren(GameObject obj, Vector3 force, bool onlyUnderWater=true) {
		if (obj == null) { return; }
		List<GameObject> childs = getAllGameObjects(obj);
		int amnt = childs.Count; 
		// A lone object gets the full force at its own position.
		if (amnt == 1) { obj.rigidbody.AddForceAtPosition(force, obj.transform.position); return; }
		
		foreach(GameObject child in childs) {
			if (child == null) { continue; }
			if (WaterController.current.levelFor(child.transform.position.x) > child.transform.position.y  || !onlyUnderWater) {
				// Each child's share is force divided by the count including obj itself. Example:
				// 4 objects, 2 under water, gives half the force in total.
				obj.rigidbody.AddForceAtPosition(force/amnt, child.transform.position);
			}
		}
	}

	//Returns the mesh used (usually) by a MeshFilter or SkinnedMeshRenderer
	public static Mesh getMesh(GameObject gobj) {
		MeshFilter mf = gobj.GetComponent("MeshFilter") as MeshFilter;
		if (mf != null) { 
			return mf.sharedMesh;
		}
		
		SkinnedMeshRenderer smr = gobj.GetComponent("SkinnedMeshRenderer") as SkinnedMeshRenderer;
		if (smr != null) {
			return smr.sharedMesh;
		}
		return null;
	}
	
	//Safe set Angular Velocity
	public static void setAngularVelocity(this Rigidbody r, Vector3 vel) {
		if (r == null) { return; }
		// Every push is matched by a pop below. Both early exits happen before the pushes.
		GameDebug.ghettoStackPush("Set Angular Velocity");
		GameDebug.ghettoStackPush(r.gameObject.name);

		// NaN is the only value not equal to itself, so each NaN component becomes 0.
		if (vel.x != vel.x) vel.x = 0; //NaN false test
		if (vel.y != vel.y) vel.y = 0;
		if (vel.z != vel.z) vel.z = 0;		
		// Kinematic bodies are left unchanged.
		if (!r.isKinematic) r.angularVelocity = vel;
		GameDebug.ghettoStackPop();
		GameDebug.ghettoStackPop();
	}
	
	//Safe set Velocity
	public static void setVelocity(this Rigidbody r, Vector3 vel) {
		if (r == null) { return; }
		GameDebug.ghettoStackPush("Set Velocity");
		GameDebug.ghettoStackPush(r.gameObject.name);
		

		if (vel.x != vel.x) vel.x = 0; //NaN false test
		if (vel.y != vel.y) vel.y = 0;
		if (vel.z != vel.z) vel.z = 0;		
		// Kinematic bodies are left unchanged.
		if (!r.isKinematic) r.velocity = vel;
		GameDebug.ghettoStackPop();
		GameDebug.ghettoStackPop();
	}

	//Get the material of a gameObject
	public static Material getMaterial(GameObject gobj) {
		if (gobj.renderer != null) {
			return gobj.renderer.material;
		}
		return null;
	}
	
	//Set the material of gameObject
	public static void setMaterial(GameObject gobj, Material mat) {
		if (mat == null) {
			Debug.Log("Null material to set: "+gobj.name);
			return;
		}
		if (gobj.renderer != null) {
			gobj.renderer.material = mat;
		}
	}

	//Dumps the gameObject names to string, separated by new line
	public static string serializeTree(List<GameObject> objs) {
		StringBuilder sb = new StringBuilder();
		foreach(GameObject obj in objs) {
			if (obj == null) {
				if (gameObjectNameMap.ContainsKey(obj)) {
					sb.Append(gameObjectNameMap[obj]);
					sb.Append("\n");
				} else {
					sb.Append("Null Game Object\n");
				}
			} else {
				sb.Append(obj.name);
				sb.Append("\n");
			}
		}
		return sb.ToString();
	}
	
	//Returns all gameObjects in scene.
	public static List<GameObject> allGameObjectsInScene() {
		// FindObjectsOfTypeAll also returns assets and prefabs. The active check keeps only active
		// objects.
		object[] objs = GameObject.FindObjectsOfTypeAll(typeof(GameObject));
		List<GameObject> ret = new List<GameObject>();
		foreach(object obj in objs) {
			GameObject go = obj as GameObject;
			if (go.active) {
				ret.Add(go);
			}
		}
		return ret;
	}
	
	//debug method: Sanity check for prefab bloat
	public static void printGameObjects() {
		Dictionary<string, int> statMap = new Dictionary<string, int>();
		List<GameObject> objs = allGameObjectsInScene();
		foreach(GameObject obj in objs) {
			if (statMap.ContainsKey(obj.name)) {
				statMap[obj.name]++;
			} else {
				statMap[obj.name] = 1;
			}
		}
		foreach(string key in statMap.Keys) {
			// Only names that appear 5 or more times are logged.
			if (statMap[key] >= 5) {
				Debug.Log(key+" "+statMap[key]);
			}
		}
	}
}

/*
 * Resolves what the mouse is pointing at and keeps screen-anchored objects in place.
 * detectMouseOver casts rays from the GUI, inventory and main cameras in a fixed priority order.
 * It records the winner in mouseHits and every object that passed the filters in anyMouseHits.
 * mouseOver and anyMouseOver only read those dictionaries, so they reflect the most recent
 * detectMouseOver call. Each UITools component pins its object to viewport coordinates x, y at the
 * given depth, or lets the player drag it with the left button and keeps the drop point as its new
 * anchor.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class UITools : MonoBehaviour {
	/// <summary>
	/// Distance from the camera, used both for the viewport anchor and for following the cursor
	/// during a drag.
	/// </summary>
	public float depth = 10.0f;
	/// <summary>
	/// Viewport coordinates of the first camera that the object is pinned to.
	/// </summary>
	public float x, y;
	public bool draggable, dragging;
	/// <summary>
	/// Set when a drag ends and never cleared here.
	/// </summary>
	public bool hasBeenDragged;
	public bool setPosition=true, setRotation=true;
	public int ticks = 0;

	/// <summary>
	/// Holds at most one entry, the highest-priority hit from the last detectMouseOver, keyed by
	/// instance ID.
	/// </summary>
	public static Dictionary<int, GameObject> mouseHits = new Dictionary<int, GameObject>();
	/// <summary>
	/// Every object that passed the filters in any of the casts made by the last detectMouseOver.
	/// </summary>
	public static Dictionary<int, GameObject> anyMouseHits = new Dictionary<int, GameObject>();
	public static GameObject lastHit = null;
	/// <summary>
	/// While this developer key is held, each cast step is logged and the editor is paused with
	/// Debug.Break.
	/// </summary>
	public static KeyCode shiftKeyCode = KeyCode.F11;
	
	public static Vector3 lastCameraPosition = Vector3.zero;
	/// <summary>
	/// Main camera movement since the previous detectMouseOver; ray origins are moved back by this
	/// amount.
	/// </summary>
	public static Vector3 collisionOffset = Vector3.zero;

	void Start () {
	}

	/// <summary>
	/// Maps an object name to names that outrank it: if any hit in the same cast has one of those
	/// names, the lower-priority object is ignored.
	/// </summary>
	public static Dictionary<string,List<string>> priorityDict;
	public static void setupPriorityDict () {
		priorityDict = new Dictionary<string, List<string>>();
		// A tomato bush is therefore skipped whenever a tomato is also hit, even when the bush is
		// nearer.
		priorityAdd("tomatobush","tomato");
	}
	public static void priorityAdd(string lowPriority, string highPriority) {
		if (priorityDict.ContainsKey(lowPriority)) {
			priorityDict[lowPriority].Add(highPriority);
		} else {
			priorityDict[lowPriority] = new List<string>(new string[] { highPriority });
		}
	}
	
	public static void detectMouseOver() {
		collisionOffset = CachedAccess.mainCamera.transform.position - lastCameraPosition;
		// Lazy setup, because _detectMouseOver reads priorityDict.
		if (priorityDict == null) setupPriorityDict();
			
		if (KeyboardTools.GetDeveloperKey(shiftKeyCode)) Debug.Log ("***********************************************************");
		// Fresh dictionaries on each call, so hits from earlier calls do not linger.
		mouseHits = new Dictionary<int, GameObject>();
		anyMouseHits = new Dictionary<int, GameObject>();

		// search for the closest game object
		GameObject guiHit = _detectMouseOver(0.001f, mouseUIScreenCoordinates(), -99999f, 100f, CachedAccess.guiCamera);
		GameObject inventoryHit = _detectMouseOver(0.001f, mouseUIScreenCoordinates(), -99999f, 100f, CachedAccess.inventoryCamera);
		
		// Radius grows from 0.001 for the UI cameras to 0.2, and the main camera's casts are split
		// by collider z: below -10, then from -10 to 1000.
		GameObject propHit = _detectMouseOver(0.01f, mouseUIScreenCoordinates(), -99999f, -10, CachedAccess.mainCamera);
		GameObject monsterHit = null;
		GameObject medHit = _detectMouseOver(0.1f, mouseGameScreenCoordinates(), -10, 1000, CachedAccess.mainCamera);
		GameObject crowHit = _detectMouseOver(0.2f, mouseGameScreenCoordinates(), -10, 1000, CachedAccess.mainCamera);
		
		// The first non-null hit wins in the order GUI, inventory, prop, monster, medium, crow,
		// whatever the distances between casts.
		GameObject highestPriorityHit = guiHit != null ? guiHit 
			: (inventoryHit != null ? inventoryHit 
			: (propHit != null ? propHit 
			: (monsterHit != null ? monsterHit 
			: (medHit != null ? medHit 
			: crowHit))));
		
		if (highestPriorityHit != null) {
			mouseHits[highestPriorityHit.GetInstanceID()] = highestPriorityHit;
		}
		
		if (KeyboardTools.GetDeveloperKey(shiftKeyCode)) {
			Debug.Log (guiHit+","+inventoryHit +","+propHit+","+monsterHit+","+medHit+","+crowHit);
			
			if (highestPriorityHit != null) Debug.Log(highestPriorityHit.name);
			else Debug.Log ("final object null");
			Debug.Break();
		}
		// Stored after the casts, so the next call's collisionOffset measures this call's camera
		// movement.
		lastCameraPosition = CachedAccess.mainCamera.transform.position;
		lastHit=highestPriorityHit;
	}
	
	
	/// <summary>
	/// Returns the nearest object along camera cur's mouse ray that survives the filters, combining
	/// a sphere cast of radius width with a plain raycast; an object hit by both simply passes the
	/// same checks twice.
	/// </summary>
	public static GameObject _detectMouseOver(float width, Vector3 mouseCoordinates, float minZ, float maxZ, Camera cur) {
		bool printOut = KeyboardTools.GetDeveloperKey(shiftKeyCode);
		
		Ray r = cur.ScreenPointToRay(Input.mousePosition);
		r.origin -= collisionOffset;
		
		if (printOut) Debug.DrawLine(r.origin, r.origin+r.direction*1000, cur == CachedAccess.guiCamera ? Color.red : Color.white);
		RaycastHit[] hits = Physics.SphereCastAll(r, width);
		RaycastHit[] mainHits = Physics.RaycastAll(r);
		hits = ArrayTools.concat(hits, mainHits);

		float nearDistanceSoFar = 99999;
		GameObject nearestObject = null;
		
		if (printOut) Debug.Log ("**");
		
		for(int i=0; i<hits.Length; i++) {
			float distance = Vector3.Distance(hits[i].point, cur.transform.position);
			if (KeyboardTools.GetDeveloperKey(shiftKeyCode)) Debug.Log (hits[i].collider.gameObject.name+","+distance);
			// Shadow objects count as half as far away, so a shadow at 8 units (treated as 4)
			// beats an object at 5.
			if (hits[i].collider.gameObject.name.Contains("Shadow")) {
				distance /= 2;
			}
			string nm = hits[i].collider.gameObject.name;
			// skip keeps only the last failing filter for the debug log; any nonzero value drops
			// the hit.
			int skip = 0;
			if (hits[i].collider.transform.position.z > maxZ) skip = 1;
			if (hits[i].collider.transform.position.z < minZ) skip = 2;
			if (hits[i].collider.gameObject.GetComponent("Block") != null) skip = 3;
			if (nm == "UI对手") skip = 4;
			if (nm == "RainDrop(Clone)") skip = 5;
			if (nm == "Split") skip = 6;
			// Objects on a layer that belongs to another camera are left to that camera's cast.
			if (GameConfig.cameraForLayer(hits[i].collider.gameObject.layer) != cur) skip = 7;
			if (!validGameObject(hits[i].collider.gameObject)) skip = 8;
			if (skip>0) {
				if (KeyboardTools.GetDeveloperKey(shiftKeyCode)) Debug.Log ("Skip reason: "+skip);
				continue;
			}
			
			// Searches all hits of this cast, including ones that fail the filters, for a
			// higher-priority name.
			if (priorityDict.ContainsKey(nm))
			{
				bool skipRest = false;
				foreach (string highPriority in priorityDict[nm])
				{
					for (int j=0; j<hits.Length; j++)
					{
						if (hits[j].collider.gameObject.name == highPriority)
						{
							skipRest = true;
						}
					}
				}
				if (skipRest) continue;
			}
			
			anyMouseHits[hits[i].collider.gameObject.GetInstanceID()] = hits[i].collider.gameObject;
			if (printOut) Debug.Log ("Got through: "+hits[i].collider.gameObject.name+","+distance);
			// Strict less-than keeps the first of equally distant hits.
			if (nearestObject==null || distance < nearDistanceSoFar) {
				nearestObject = hits[i].collider.gameObject;
				nearDistanceSoFar = distance;
			}
		}
		
		if (printOut) Debug.Log ("Result: "+nearestObject);
		return nearestObject;
	}
	
	/// <summary>
	/// Walks up to the root object and rejects it only when that root's Item reports
	/// ignoreMouseHits, so child colliders follow their root's setting.
	/// </summary>
	public static bool validGameObject(GameObject go) {
		if (go == null) return false;
		while (go.transform.parent != null) {
			go = go.transform.parent.gameObject;
			if (go==null) return false;
		}
		
		if (go.GetComponent("Item") != null) {
			Item item = go.GetComponent("Item") as Item;
			if (item != null && item.layerHelper!=null && item.layerHelper.ignoreMouseHits()) {
				return false;
			}
		}
		
		return true;
	}
	public static Vector3 mouseUIScreenCoordinates() {
		Vector3 pos = Camera.allCameras[0].ScreenToViewportPoint(Input.mousePosition);
		
		return viewportCoordinatesToGame(pos, -Camera.allCameras[0].transform.position.z-42);
	}
	
	public static Vector3 mouseGameScreenCoordinates() {
		Vector3 pos = Camera.allCameras[0].ScreenToViewportPoint(Input.mousePosition);
		return viewportCoordinatesToGame(pos, -Camera.allCameras[0].transform.position.z+10);
	}

	/// <summary>
	/// Stretches the ray from the camera through the viewport point so its z offset equals camz: a
	/// gameVec with z 5 and a camz of 20 is scaled fourfold.
	/// </summary>
	public static Vector3 viewportCoordinatesToGame(Vector3 pos, float camz) {
		Camera cam = Camera.allCameras[0];

		pos.z = camz;
		Vector3 worldPoint = cam.ViewportToWorldPoint(pos);
		Vector3 gameVec = worldPoint-cam.transform.position;
		return cam.transform.position+ gameVec*(camz/gameVec.z);
	}
	
	void Update () {
		ticks++;
		Camera cam = Camera.allCameras[0];
		
		// Zeroes the rigidbody's velocity each frame before placement.
		GameObjectTools.setVelocity(rigidbody,Vector3.zero);
		Vector3 cp = transform.position;
		// dc stays true unless a drag is in progress, and only then is the viewport anchor
		// skipped.
		bool dc = true;
		
		if (draggable) {
			if (!dragging) {
				// A drag starts only if this object won the last detectMouseOver while the left
				// button is held.
				if (mouseOver(gameObject) && Input.GetMouseButton(0)) {
					dragging=true;
				}
			} else {
				dc = false;
				if (!Input.GetMouseButton(0)) {
					hasBeenDragged = true;
					dragging=false;
					// On release the drop point becomes the new viewport anchor, so the object
					// stays where it was left.
					Vector3 pos = Camera.allCameras[0].WorldToViewportPoint(cp);
					x=pos.x;
					y=pos.y;
					dc=true;
				} else {
					// While the button is held, the object follows the cursor at depth units from
					// the first camera.
					Vector3 tempCoords = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, depth);
					Vector3 coords = Camera.allCameras[0].ScreenToWorldPoint(tempCoords);
					transform.position = coords;
				}
			}
		}

		if (dc) {
			if (setPosition) {
				transform.position = cam.ViewportToWorldPoint(new Vector3(x, y, depth));
				if (setRotation) transform.eulerAngles = new Vector3(0,0,0);
			}
		}
	}


	/// <summary>
	/// Adds a BoxCollider if one is missing, then checks whether the first object hit by a plain
	/// ray from the first camera is obj; unlike mouseOver, it ignores priorities and filters.
	/// </summary>
	public static bool mouseRayOver(GameObject obj) {
		if (obj.collider == null) {
			obj.AddComponent("BoxCollider");
		}
		if (obj.collider == null) return false;
		
		Camera cam = Camera.allCameras[0];
		Ray r = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit; hit = new RaycastHit();
		bool result = Physics.Raycast(r, out hit);
		if (!result) return false;
		return hit.collider.gameObject == obj;
	}
	
	/// <summary>
	/// Reads the dictionary that detectMouseOver rebuilds, so it reports nothing until that method
	/// has run.
	/// </summary>
	public static bool anyMouseOver(GameObject obj) {
		return anyMouseHits.ContainsKey(obj.GetInstanceID());
	}
	
	public static bool mouseOver(GameObject obj) {
		return mouseHits.ContainsKey(obj.GetInstanceID());
	}
}

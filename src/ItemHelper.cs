/*
 * Collision and placement helper for an Item's GameObject hierarchy. collidingObjects turns each
 * object's local line segments into world-space rays and reports the distinct outside objects they
 * hit, using cached segments and the shared globalLines buffer. collidingObjectsRecursive merges
 * these passes for every Item in the hierarchy. Other methods recenter the pivot, probe for a roof
 * block, test map overlap, reparent with cache resets and check backpack membership.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ItemHelper 
{
	public Item item;
	
	public Vector3[][] globalLines;
	
	/// <summary>
	/// Segments per GameObject from CollisionTools.getLines, reused by collidingObjects until a
	/// refresh tick.
	/// </summary>
	public Dictionary<GameObject, Vector3[][]> cachedLocalLines = new Dictionary<GameObject, Vector3[][]>();
	
	
	public void testConditions()
	{
		int timeout = 10000;
		
		if (GameConfig.dev) timeout = 500;
		
		// Runs only on ticks divisible by the timeout: every 10000th tick, or every 500th in dev
		// mode.
		if (item.randTicks % timeout != 0) return;
		
		Dictionary<string, bool> oneAtATime = new Dictionary<string, bool>();
		
		foreach(ItemProperty ip in item.properties)
		{
			if (ip.allowPropertyStacking())
			{
				// The first instance of a stackable type must be stackingPrimary and later ones
				// must not; either mismatch is logged.
				if (oneAtATime.ContainsKey(ip.getTypeName()) != ip.stackingPrimary)
				{
					Logging.logError("配置主键！" + item.definition.name + " " + ip.getTypeName());
				}
				
				oneAtATime[ip.getTypeName()] = true;
			}
		}
	}
	
	//dangerous?
	public List<GameObject> collidingObjectsRecursive(bool topLevel = false)
	{
		var result = new List<GameObject>();
		
		var all = GameObjectTools.getAllGameObjects(item.gameObject);
		var allDic = new Dictionary<GameObject, bool>();
		foreach(var a1 in all) allDic[a1] = true;
		
		// Each Item in the hierarchy runs its own pass; hits inside this hierarchy are dropped,
		// but the same object hit by several parts is added each time.
		foreach(var a in all)
		{
			if (a.GetComponent("Item") != null)
			{
				var partItem = a.GetComponent("Item") as Item;


				var col = partItem.helper.collidingObjects(topLevel);
				foreach(var o in col)
				{
					if (!allDic.ContainsKey(o))
					{
						result.Add(o);
					}
				}
			}
		}
		
		return result;
	}
	
	public List<GameObject> collidingObjects(bool topLevel = false)
	{
		var fullCollision = new Dictionary<GameObject, GameObject>();
		
		var all = GameObjectTools.getAllGameObjects(item.gameObject);
		var allDic = new Dictionary<GameObject, GameObject>();
		foreach(var a1 in all) allDic[a1] = a1;
		
		foreach(var a in all)
		{
			if (a == null) continue;
			
			Vector3[][] localLines;
			
			// Segments are recomputed the first time an object is seen and on ticks divisible by
			// 100.
			if (cachedLocalLines.ContainsKey(a) && item.randTicks % 100 != 0)
			{
				localLines = cachedLocalLines[a];
			}
			else
			{
				localLines = CollisionTools.getLines(a);
				
				cachedLocalLines[a] = localLines;
			}
			
			float height = a.transform.position.z;
			
			if (localLines != null)
			{
				// globalLines is shared across objects and calls, so it is reallocated whenever
				// the segment count changes.
				if (globalLines == null)
				{
					globalLines = new Vector3[localLines.Length][];
				}
				else if (globalLines.Length != localLines.Length)
				{
					globalLines = new Vector3[localLines.Length][];
				}
				
				for(int i = 0 ; i < globalLines.Length ; i ++)
				{
					Vector3 lineStart = a.transform.TransformPoint(localLines[i][0]);
					Vector3 lineEnd = a.transform.TransformPoint(localLines[i][1]);
					
					// Flattens depth to two layers: for an object at z 5, an end at z 3 becomes 0
					// and one at z 7 becomes 20.
					if (lineStart.z < height)
					{
						lineStart.z = 0;
					}
					else
					{
						lineStart.z = 20;
					}
					
					if (lineEnd.z < height)
					{
						lineEnd.z = 0;
					}
					else
					{
						lineEnd.z = 20;
					}
					
					globalLines[i] = new Vector3[]{lineStart, lineEnd};
				}
				
				for(int i = 0 ; i < globalLines.Length ; i ++)
				{
					Vector3[] line = globalLines[i];
					
					Ray ray = new Ray();
					ray.origin = line[0];
					ray.direction = line[1] - line[0];
					
					Debug.DrawLine(line[0], line[1]);
					
					float mag = Vector3.Distance(line[0], line[1]);
					
					// Casts along the full segment length; hits in this hierarchy or already
					// recorded are skipped.
					var collided = Physics.RaycastAll(ray, mag);
					foreach(RaycastHit r in collided)
					{
						GameObject collidedObject = r.collider.gameObject;
						
						if (!allDic.ContainsKey(collidedObject) && !fullCollision.ContainsKey(collidedObject))
						{
							fullCollision[collidedObject] = collidedObject;
						}
					}
				}
			}
		}
		
		List<GameObject> send = new List<GameObject>();
		foreach(GameObject g in fullCollision.Values)
		{
			// Maps a shadow collider to its owner, optionally climbs to the root, and omits the
			// item itself.
			GameObject top = ShadowCollider.resolveCollider(g);
			
			if (topLevel)
			{
				while(top.transform.parent != null)
				{
					top = top.transform.parent.gameObject;
				}
			}
			
			if (top == item.gameObject) continue;
			
			send.Add(top);
		}
		
		return send;
	}
	
	
	public void resetCenter()
	{
		var all = GameObjectTools.getDirectGameObjects(item.gameObject);
		
		var savedPositions = new Dictionary<GameObject, Vector3>();
		var savedRotations = new Dictionary<GameObject, Quaternion>();
		
		foreach(var a in all)
		{
			savedPositions[a] = a.transform.position;
			savedRotations[a] = a.transform.rotation;
		}
		Quaternion q = item.transform.rotation;
		
		// Zeroing rotation measures the bounds in the unrotated frame; the pivot moves to their
		// center and rotation is restored.
		item.transform.eulerAngles = Vector3.zero;
		
		CachedAccess.reset(item.gameObject);
		
		var bounds = CachedBounds.getBounds(item.gameObject);
		
		item.transform.position = bounds.center;
		item.transform.rotation = q;
		
		// Children regain their saved world poses so they stay put while the parent moves.
		foreach(var a in all)
		{
			a.transform.position = savedPositions[a];
			a.transform.rotation = savedRotations[a];
			
			if (a.GetComponent("Item") != null)
			{
				var aitem = a.GetComponent("Item") as Item;
				
				if (aitem.hasProperty("ChildLock")) 
				{
					(aitem.getProperty("ChildLock") as ItemPropertyChildLock).resetValues();
				}
			}
		}
	}
	
	public Vector3 getRoofPosition(Vector3 inPos)
	{
		// Hits within 5 units above are sorted nearest first; the first Block hit returns the
		// block's position, not the hit point.
		var hits = Physics.RaycastAll(new Ray(inPos, Vector3.up), 5);
		List<RaycastHit> sortedHits = new List<RaycastHit>();
		foreach(RaycastHit h in hits)
		{
			sortedHits.Add(h);
		}
		sortedHits.Sort(
			
			delegate(RaycastHit ra, RaycastHit rb)
			{
				return ra.distance.CompareTo(rb.distance);
			}
			
			);
		
		foreach (RaycastHit h in sortedHits)
		{
			if (h.collider.gameObject.GetComponent("Block") != null)
			{
				return h.transform.position;	
			}
		}
		return inPos;
	}
	
	
	public bool anyOffMap()
	{
		Bounds b = CachedBounds.getBounds(item.gameObject);
		// Samples the x and y extents in 0.2 steps; any sample on a filled block-map cell counts
		// as off map.
		for (float i = -1 ; i <= 1.0f ; i += 0.2f)
		{
			for (float j = -1 ; j <= 1.0f ; j += 0.2f)
			{
				if (offMap(b.center + (b.extents.x*i) * Vector3.right + (b.extents.y * j) * Vector3.up))
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool offMap(Vector3 pos)
	{
		return Level.current.blockMap.filledAtWorldSpace(pos.x, pos.y);
	}
	
	
	public void setParent(Item i)
	{
		setParent(i.gameObject);
	}
	
	public void setParent(GameObject go)
	{
		// CachedAccess is reset for the item before the move and for the new parent after it.
		CachedAccess.reset(item.gameObject);
		
		item.transform.parent = go.transform;
		
		CachedAccess.reset(go);
	}
	
	public bool inBackpack()
	{
		// True only if the item is in an inventory and the open interface's first inventory
		// contains it.
		if (!item.inInventory()) return false;
		
		if (Player.current.inventoryInterface != null)
		{
			return Player.current.inventoryInterface.inventories[0].fi.containsItem(item);
		}
		
		return false;
	}
}

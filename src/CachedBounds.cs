/*
 * Computes a world-space bounding box for a GameObject and stores one per object in a static
 * dictionary. On a later lookup, the stored box is shifted by how far the object has moved since
 * it was cached. Rotation, child or shape changes therefore only show up after reset removes the
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class CachedBounds
{
	/// <summary>
	/// The box as computed, with its center at caching time; paired with position to translate it
	/// on later lookups.
	/// </summary>
	public Bounds b;

	public Vector3 position;

	public static Dictionary<GameObject, CachedBounds> cachedBounds = new Dictionary<GameObject, CachedBounds>();

	public static Dictionary<string, bool> useBounds;

	public static void setupBoundsDictionary()
	{
		if (CachedBounds.useBounds != null)
		{
			return;
		}
		CachedBounds.useBounds = new Dictionary<string, bool>();
		CachedBounds.useBounds["player"] = true;
		CachedBounds.useBounds["bear"] = true;
	}

	public static void reset(GameObject go)
	{
		if (CachedBounds.cachedBounds.ContainsKey(go))
		{
			CachedBounds.cachedBounds.Remove(go);
		}
	}

	public static Bounds getBounds(GameObject go)
	{
		CachedBounds cachedBounds;
		if (CachedBounds.cachedBounds.TryGetValue(go, out cachedBounds))
		{
			Bounds result = cachedBounds.b;
			// E.g. cached center (5,0,0), stored position (4,0,0) and current position (10,0,0)
			// give center (11,0,0); size is unchanged.
			result.center = result.center - cachedBounds.position + go.transform.position;
			return result;
		}
		CachedBounds.setupBoundsDictionary();
		Bounds b = default(Bounds);
		Quaternion rotation = go.transform.rotation;
		// The root box comes from the renderer, else the collider, else a zero-size box at the
		// object's position.
		Renderer renderer = CachedAccess.getRenderer(go);
		if (renderer != null)
		{
			b = renderer.bounds;
		}
		else if (go.collider != null)
		{
			b = go.collider.bounds;
		}
		else
		{
			b.center = go.transform.position;
			b.min = go.transform.position;
			b.max = go.transform.position;
		}
		// Objects whose name is a key in useBounds get only their root box and are never cached,
		// so they are recomputed on every call.
		if (CachedBounds.useBounds.ContainsKey(go.name))
		{
			return b;
		}
		go.transform.rotation = rotation;
		if (go.transform.childCount > 0)
		{
			List<GameObject> allGameObjects = GameObjectTools.getAllGameObjects(go);
			// Grows the box to cover each descendant renderer, skipping ones that carry a particle
			// emitter or particle system.
			foreach (GameObject current in allGameObjects)
			{
				if (current == null)
				{
					string text = "Bad cached all game objects " + go.name;
					if (GameObjectTools.gameObjectNameMap.ContainsKey(current))
					{
						text = text + "\n" + GameObjectTools.gameObjectNameMap[current];
					}
					Logging.logError(text);
				}
				else
				{
					Renderer renderer2 = CachedAccess.getRenderer(current);
					if (renderer2 != null)
					{
						if (!(CachedAccess.getParticleEmitter(current) != null))
						{
							if (!(CachedAccess.getParticleSystem(current) != null))
							{
								Bounds bounds = renderer2.bounds;
								b.min = Tools.Vector3Min(bounds.min, b.min);
								b.max = Tools.Vector3Max(bounds.max, b.max);
							}
						}
					}
				}
			}
		}
		CachedBounds cachedBounds2 = new CachedBounds();
		cachedBounds2.b = b;
		cachedBounds2.position = go.transform.position;
		CachedBounds.cachedBounds[go] = cachedBounds2;
		return b;
	}
}

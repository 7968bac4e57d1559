/*
 * Caches component lookups per GameObject and holds the shared camera references. Each getter
 * returns the cached component if an entry exists. An object seen for the first time, or reset
 * less than three frames ago, gets a direct lookup instead, and only later calls build an entry
 * through setupGameObject. reset drops entries and stamps lastReset so the cache is not rebuilt at
 * once. resetCameras must run before anything reads the camera fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class CachedAccess {

    private Collider collider;
    private Rigidbody rigidbody;
    private Renderer renderer;
    private ParticleSystem particleSystem;
    private ParticleEmitter particleEmitter;

    /// <summary>
    /// One entry per GameObject, built by setupGameObject and removed by reset. Entries hold the
    /// components that existed when they were built, so adding or removing a component needs a
    /// reset.
    /// </summary>
    public static Dictionary<GameObject, CachedAccess> gameObjects = new Dictionary<GameObject, CachedAccess>();
    /// <summary>
    /// Frame of an object's first uncached lookup, or of the latest reset of its cached entry; the
    /// getters use it to delay caching.
    /// </summary>
    public static Dictionary<GameObject, int> lastReset = new Dictionary<GameObject, int>();

	public static Camera mainCamera = null;
	public static Camera guiCamera = null;
	public static Camera inventoryCamera = null;
	public static Camera bloomCamera = null;
	public static Camera mapCamera = null;
	
	public static void reset(GameObject gobj, bool recursive = true)
	{
        if (gobj == null)
        {
            return;
        }
        // Recursive mode climbs to the root and resets every object under it, so a change anywhere
        // in a hierarchy clears cached state for the whole tree.
        if (recursive)
        {
            while (gobj.transform.parent != null)
            {
                gobj = gobj.transform.parent.gameObject;
            }
            List<GameObject> godList = GameObjectTools._getAllGameObjects(gobj);
            foreach (GameObject nestedGob in godList)
            {
                reset(nestedGob, false);
            }
            return;
        }
        //the depth has changed so we need to handle some caching stuff
        GameDebug.addLastReset(gobj.name);
        // Only objects that had an entry get a fresh lastReset stamp, which keeps them on direct
        // lookups for the next few frames.
        if (gameObjects.ContainsKey(gobj))
        {
            lastReset[gobj] = Time.frameCount;
            gameObjects.Remove(gobj);
        }
        GameObjectTools.clearAllGameObjectsCache(gobj);
        CachedBounds.reset(gobj);

        if (gobj.GetComponent("Item") != null)
        {
            //automatically recalculate when ask
            Item item = gobj.GetComponent("Item") as Item;
            item.cachedUltimateParent = null;
        }
	}
	
	public static Renderer getRenderer(GameObject gobj)
	{
        if (gobj == null)
        {
            return null;
        }
		if (gameObjects.ContainsKey(gobj))
		{
            return gameObjects[gobj].renderer;
		}
        // Example: an object first requested on frame 100 is stamped and read directly. On frames
        // 101 and 102 it is still read directly, since the difference is below 3. From frame 103
        // an entry is built. Unstamped objects take the else branch.
        if (lastReset.ContainsKey(gobj))
        {
            if (Time.frameCount - lastReset[gobj] < 3)
            {
                //gah, we don't want to build a cache scheme if it's only going to be used for three frames.
                return gobj.renderer;
            }
        }
        else
        {
            lastReset[gobj] = Time.frameCount;
            return gobj.renderer;
        }
        setupGameObject(gobj);
        return gameObjects[gobj].renderer;
    }

    public static Rigidbody getRigidbody(GameObject gobj)
    {
        if (gobj == null)
        {
            return null;
        }
        if (gameObjects.ContainsKey(gobj))
        {
            return gameObjects[gobj].rigidbody;
        }
        // Same policy as getRenderer: cached entry, then direct lookup while new or recently
        // reset, otherwise build the entry.
        if (lastReset.ContainsKey(gobj))
        {
            if (Time.frameCount - lastReset[gobj] < 3)
            {
                //gah, we don't want to build a cache scheme if it's only going to be used for three frames.
                return gobj.rigidbody;
            }
        }
        else
        {
            lastReset[gobj] = Time.frameCount;
            return gobj.rigidbody;
        }
        setupGameObject(gobj);
        return gameObjects[gobj].rigidbody;
    }

    public static Collider getCollider(GameObject gobj)
    {
        if (gobj == null)
        {
            return null;
        }
        if (gobj == null)
        {
            return null;
        }
        if (gameObjects.ContainsKey(gobj))
        {
            return gameObjects[gobj].collider;
        }
        if (lastReset.ContainsKey(gobj))
        {
            if (Time.frameCount - lastReset[gobj] < 3)
            {
                //gah, we don't want to build a cache scheme if it's only going to be used for three frames.
                return gobj.collider;
            }
        }
        else
        {
            lastReset[gobj] = Time.frameCount;
            return gobj.collider;
        }
        setupGameObject(gobj);
        return gameObjects[gobj].collider;
    }

    public static ParticleEmitter getParticleEmitter(GameObject gobj)
    {
        if (gobj == null)
        {
            return null;
        }
        if (gameObjects.ContainsKey(gobj))
        {
            return gameObjects[gobj].particleEmitter;
        }
        if (lastReset.ContainsKey(gobj))
        {
            if (Time.frameCount - lastReset[gobj] < 3)
            {
                //gah, we don't want to build a cache scheme if it's only going to be used for three frames.
                return gobj.particleEmitter;
            }
        }
        else
        {
            lastReset[gobj] = Time.frameCount;
            return gobj.particleEmitter;
        }
        setupGameObject(gobj);
        return gameObjects[gobj].particleEmitter;
    }

    public static ParticleSystem getParticleSystem(GameObject gobj)
    {
        if (gobj == null)
        {
            return null;
        }
        if (gameObjects.ContainsKey(gobj))
        {
            return gameObjects[gobj].particleSystem;
        }
        if (lastReset.ContainsKey(gobj))
        {
            if (Time.frameCount - lastReset[gobj] < 3)
            {
                //gah, we don't want to build a cache scheme if it's only going to be used for three frames.
                return gobj.GetComponent("ParticleSystem") as ParticleSystem;
            }
        }
        else
        {
            lastReset[gobj] = Time.frameCount;
            return gobj.GetComponent("ParticleSystem") as ParticleSystem;
        }
        setupGameObject(gobj);
        return gameObjects[gobj].particleSystem;
    }

    /// <summary>
    /// Snapshots all five components in one pass and overwrites any existing entry, so every getter
    /// is served from this object afterwards.
    /// </summary>
    public static void setupGameObject(GameObject gobj)
    {
        CachedAccess ca = new CachedAccess();
        ca.collider = gobj.collider;
        ca.rigidbody = gobj.rigidbody;
        ca.renderer = gobj.renderer;
        ca.particleSystem = gobj.GetComponent("ParticleSystem") as ParticleSystem;
        ca.particleEmitter = gobj.particleEmitter;
        gameObjects[gobj] = ca;
    }

	public static void resetCameras()
	{
		// Cameras are chosen by their index in Camera.allCameras, so this depends on the order
		// Unity reports them. The inventory camera then copies the main camera's field of view.
		mainCamera = Camera.allCameras[0];
		guiCamera = Camera.allCameras[4];
		bloomCamera = Camera.allCameras[2];
		inventoryCamera = Camera.allCameras[1];
		mapCamera = Camera.allCameras[3];
		inventoryCamera.fov = mainCamera.fov;
	}
	
	/// <summary>
	/// Layers other than the special UI and inventory item layers fall back to the main camera.
	/// </summary>
	public static Camera cameraForLayer(int layer)
	{
        if (layer == GameConfig.layerSpecialUI)
        {
            return guiCamera;
        }
        else if (layer == GameConfig.layerInventoryItems)
        {
            return inventoryCamera;
        }
        else
        {
            return mainCamera;
        }
    }
}

public static class CachedAccessExtensions {
	/// <summary>
	/// Lets callers write gameObject.reset(), which defaults to a recursive reset of the whole
	/// hierarchy.
	/// </summary>
	public static void reset(this GameObject gobj, bool recursive = true) { CachedAccess.reset(gobj, recursive); }
}

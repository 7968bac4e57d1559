/*
 * Groups UI elements, lights and GameObjects so they can be switched off and on together for
 * separated rendering passes. hide disables lights, hides root UI and shifts GameObjects 100 units
 * right, and show reverses exactly that. The visible flag keeps both idempotent, so the shift is
 * never applied twice. Groups made through create are registered in allRenderGroups, whose order
 * is the pass order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRenderGroup
{
    public bool renderMapCamera;
    public List<UI> elements = new List<UI>();
    public List<GameObject> gobjs = new List<GameObject>();
    public List<Light> lights = new List<Light>();
    public bool enabled = true;
    public string name = string.Empty;
    public bool visible = true;
    public bool showInventory = true;
    public bool showGUI = true;
    public bool shouldRender = true;
    public bool shouldRenderInventory = true;
    public bool shouldRenderGUI = true;
    /// <summary>
    /// The registry iterated by the render hooks; groups built with new instead of create are left
    /// out of it.
    /// </summary>
    public static List<UIRenderGroup> allRenderGroups = new List<UIRenderGroup>();

    public static UIRenderGroup create()
    {
            UIRenderGroup output = new UIRenderGroup();
            allRenderGroups.Add(output);
            return output;
    }

    static UIRenderGroup _defaultRenderGroup;
    public static UIRenderGroup defaultRenderGroup()
    {
        if (_defaultRenderGroup == null)
        {
            _defaultRenderGroup = create();
        }
        return _defaultRenderGroup;
    }

    /// <summary>
    /// Inventory rendering is needed when any GameObject is listed or any element sits on a non-GUI
    /// layer, and GUI rendering only for elements on a GUI layer. Elements without a display object
    /// count for neither, and a disabled group leaves both flags false.
    /// </summary>
    public void calculateShouldRender()
    {
        shouldRender = true;
        shouldRenderGUI = false;
        shouldRenderInventory = false;
        if (!enabled)
        {
            shouldRender = false;
            return;
        }
        shouldRenderInventory = (gobjs.Count > 0);
        foreach (UI u in elements)
        {
            if (u.displayObject != null)
            {
                if (GameConfig.guiLayer(u.displayObject.layer))
                {
                    shouldRenderGUI = true;
                }
                else
                {
                    shouldRenderInventory = true;
                }
            }
        }
    }

    public void hide()
    {
        if (!visible)
        {
            return;
        }
        visible = false;
        foreach (UI u in elements)
        {
            if (u != null)
            {
                // Only elements without a parent are toggled here, with the change applied
                // recursively.
                if (u.parent == null)
                {
                    u.setLayerVisibilityRecursive(false);
                }
            }
        }
        foreach (Light l in lights)
        {
            if (l != null)
            {
                l.enabled = false;
            }
        }
        foreach (GameObject gobj in gobjs)
        {
            if (gobj != null)
            {
                // Hidden objects are shifted rather than disabled. show subtracts the same 100
                // units, so hide and show must stay paired.
                gobj.transform.position += Vector3.right * 100f;
                if (gobj.particleEmitter != null)
                {
                    gobj.GetComponent<ParticleRenderer>().renderer.enabled = false;
                }
            }
        }
    }

    public void show()
    {
        if (visible)
        {
            return;
        }
        visible = true;
        foreach (UI u in elements)
        {
            if (u != null)
            {
                if (u.parent == null)
                {
                    u.setLayerVisibilityRecursive(true);
                }
            }
        }
        List<GameObject> garbageCollection = null;
        foreach (Light l in lights)
        {
            if (l != null)
            {
                l.enabled = true;
            }
        }
        foreach (GameObject gobj in gobjs)
        {
            if (gobj != null)
            {
                gobj.transform.position -= Vector3.right * 100f;
                if (gobj.particleEmitter != null)
                {
                    gobj.GetComponent<ParticleRenderer>().renderer.enabled = true;
                }
            }
            else
            {
                // Destroyed objects compare equal to null in Unity. They are collected here and
                // removed after the loop, because the list cannot change while it is being
                // enumerated.
                if (garbageCollection == null)
                {
                    garbageCollection = new List<GameObject>();
                }
                garbageCollection.Add(gobj);
            }
        }
        if (garbageCollection != null)
        {
            foreach (GameObject g in garbageCollection)
            {
                gobjs.Remove(g);
            }
        }
    }

    public void addLight(Light l)
    {
        lights.Add(l);
    }

    public void removeLight(Light l)
    {
        lights.Remove(l);
    }

    public void addGameObject(GameObject go)
    {
        gobjs.Add(go);
        // An object added while the group is hidden gets the same shift, so the next show returns
        // it to where it was added.
        if (!visible && go != null)
        {
            go.transform.position += Vector3.right * 100f;
        }
    }

    public void removeGameObject(GameObject go)
    {
        gobjs.Remove(go);
    }

    public void destroy()
    {
        allRenderGroups.Remove(this);
    }

    /// <summary>
    /// Moving the group to the end of the list makes it render last in BloomPreRender's pass loop.
    /// </summary>
    public void bringToFront()
    {
        if (allRenderGroups.Contains(this))
        {
            allRenderGroups.Remove(this);
            allRenderGroups.Add(this);
        }
    }

    public bool findObject(GameObject go)
    {
        foreach (GameObject gobj in gobjs)
        {
            if (gobj == go)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first registered group that lists the object, or null if none does.
    /// </summary>
    public static UIRenderGroup findObjectGlobal(GameObject go)
    {
        foreach (UIRenderGroup rendgroup in allRenderGroups)
        {
            if (rendgroup.findObject(go))
            {
                return rendgroup;
            }
        }
        return null;
    }
}

/*
 * Static helpers for swapping textures, colours, shaders and materials on renderers, applied to
 * one object or, through GameObjectTools.getAllGameObjects, to a whole hierarchy. Two static
 * dictionaries carry state between calls. oldShaders stores each object's shader from
 * temporarilyReplaceShaders so revertShaders can restore it later. uniquifiedMaterials maps each
 * source material to one clone that later calls reuse. The string overloads load assets by name
 * and pass them to the Texture overloads.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialTools
{
    /// <summary>
    /// Entries are never removed, and a second temporarilyReplaceShaders call before revertShaders
    /// overwrites the stored shader with the replacement.
    /// </summary>
    public static Dictionary<GameObject, Shader> oldShaders = new Dictionary<GameObject, Shader>();

    public static Dictionary<Material, Material> uniquifiedMaterials = new Dictionary<Material, Material>();

    public static void setMaterialTexture(Material mat, string textureName, string indexName = "")
    {
        Object ot = ResourcesTools.Load(textureName);

        if (ot == null)
        {
            Debug.Log("Null texture name: " + textureName);
            return;
        }
        // If the loaded object is not a Texture, the as-cast yields null and the material's
        // texture is cleared rather than left alone.
        Texture tt = ot as Texture;

        setMaterialTexture(mat, tt, indexName);
    }

    public static void setMaterialTexture(Material mat, Texture tex, string indexName = "")
    {
        if (mat != null)
        {
            // An empty indexName targets the main texture; any other value is passed to SetTexture
            // as the shader property name.
            if (indexName == string.Empty)
            {
                mat.mainTexture = tex;
            }
            else
            {
                mat.SetTexture(indexName, tex);
            }
        }
    }

    /// <summary>
    /// Edits the given materials in place and returns the same array. Only materials whose main
    /// texture name contains fromName change; materials without a main texture are skipped.
    /// </summary>
    public static Material[] replaceTextures(Material[] mats, string fromName, string toName)
    {
        if (mats == null)
        {
            return mats;
        }
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].mainTexture == null)
            {
                continue;
            }
            if (mats[i].mainTexture.name.Contains(fromName))
            {
                mats[i].mainTexture = Resources.Load(toName, typeof(Texture2D)) as Texture2D;
            }
        }
        return mats;
    }

    // temporarily replace shaders
    public static void temporarilyReplaceShaders(GameObject obj, Shader newShader)
    {
        List<GameObject> objs = GameObjectTools.getAllGameObjects(obj);

        foreach (GameObject go in objs)
        {
            if (go.renderer != null)
            {
                if (go.renderer.material != null)
                {
                    oldShaders[go] = go.renderer.material.shader;
                    go.renderer.material.shader = newShader;
                }
            }
        }
    }

    public static void revertShaders(GameObject obj)
    {
        List<GameObject> objs = GameObjectTools.getAllGameObjects(obj);

        foreach (GameObject go in objs)
        {
            if (go.renderer != null)
            {
                if (go.renderer.material != null)
                {
                    // Objects that temporarilyReplaceShaders never recorded keep their current
                    // shader.
                    if (oldShaders.ContainsKey(go))
                    {
                        go.renderer.material.shader = oldShaders[go];
                    }
                }
            }
        }
    }

    public static void setSharedColor(GameObject obj, Color col)
    {
        setColor(obj, col, true);
    }

    public static void setSharedTexture(GameObject obj, string textureName, string indexName="")
    {
        setTexture(obj, textureName, indexName, true);
    }

    public static void setColor(GameObject obj, Color col, bool shared=false)
    {
        if (obj.renderer != null)
        {
            if (obj.renderer.sharedMaterial != null)
            {
                // With shared set, the colour goes onto the shared material and shows on every
                // renderer using it. Otherwise Unity's renderer.material first gives this renderer
                // its own copy. The sharedMaterial null check guards both paths.
                Material mat = shared ? obj.renderer.sharedMaterial : obj.renderer.material;
                mat.color = col;
                if (shared)
                {
                    obj.renderer.sharedMaterial = mat;
                }
                else
                {
                    obj.renderer.material = mat;
                }
            }
        }
    }

    public static void setTexture(GameObject obj, string textureName, string indexName = "", bool shared=false)
    {
        if (obj.renderer != null)
        {
            if (obj.renderer.sharedMaterial != null)
            {
                Material mat = shared ? obj.renderer.sharedMaterial : obj.renderer.material;
                setMaterialTexture(mat, textureName, indexName);
                if (shared)
                {
                    obj.renderer.sharedMaterial = mat;
                }
                else
                {
                    obj.renderer.material = mat;
                }
            }
        }
    }

    /// <summary>
    /// Repeated calls with one source material return the same clone, so objects that shared a
    /// material before still share one after uniquifyObjectMaterials. A null material gives null.
    /// </summary>
    public static Material uniquify(Material m)
    {
        if (m == null)
        {
            return null;
        }

        if (!uniquifiedMaterials.ContainsKey(m))
        {
            uniquifiedMaterials[m] = new Material(m);
        }

        return uniquifiedMaterials[m];
    }

    public static void setIndependentMaterials(GameObject gobj)
    {
        List<GameObject> objs = GameObjectTools.getAllGameObjects(gobj);
        foreach (GameObject go in objs)
        {
            if (go.renderer != null)
            {
                // Only the first material is copied; renderers with several materials are logged.
                // Each call gives every renderer a fresh copy, unlike uniquifyObjectMaterials,
                // which shares clones.
                if (go.renderer.sharedMaterials.Length > 1)
                {
                    Debug.Log("More tahn one material, not supported!");
                }

                go.renderer.sharedMaterial = new Material(go.renderer.sharedMaterial);
            }
        }
    }

    public static Material getMaterial(GameObject go)
    {
        if (go != null && go.renderer != null)
        {
            return go.renderer.material;
        }

        return null;
    }

    public static Material setMaterial(GameObject go, Material m)
    {
        if (go != null && go.renderer != null)
        {
            go.renderer.material = m;
        }

        return null;
    }

    public static void uniquifyObjectMaterials(GameObject gobj)
    {
        List<GameObject> objs = GameObjectTools.getAllGameObjects(gobj);
        foreach (GameObject go in objs)
        {
            if (go.renderer != null)
            {
                if (go.renderer.sharedMaterials.Length > 1)
                {
                    Debug.Log("More tahn one material, not supported!");
                }

                go.renderer.sharedMaterial = uniquify(go.renderer.sharedMaterial);
            }
        }
    }
}

/*
 * Bends block geometry to follow a height field taken from items that have the "LevelHeight"
 * property. resetPoints gathers those items' positions into a shared static array, and it must run
 * before vertexOffset, offsetBlock or deformBlock, which all read that array. offsetBlock lifts a
 * whole object by the offset at its position. deformBlock instead writes the offset into each mesh
 * vertex of the object and its descendants.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class BlockDeformation
{
    public static Vector3[] levelHeightPoints;

    public BlockDeformation()
    {
    }

    public static void resetPoints()
    {
        List<Vector3> levelHeightPointList = new List<Vector3>();
        foreach (Item t in Item.allItems)
        {
            if (t.hasProperty("LevelHeight"))
            {
                levelHeightPointList.Add(t.transform.position);
            }
        }

        // Falls back to the origin so the array is never empty; with one point its weight is 0, so
        // every offset becomes 0.
        if (levelHeightPointList.Count == 0)
        {
            levelHeightPointList.Add(Vector3.zero);
        }

        levelHeightPoints = levelHeightPointList.ToArray();
    }

    public static void offsetBlock(GameObject go)
    {
        go.transform.position += vertexOffset(go.transform.position) * Vector3.up;
    }

    public static void deformBlock(GameObject go)
    {
        float xPos = (go.transform.position.x - 15f) / 8f;
        Vector3 originalScale = go.transform.localScale;
        // Folds the root's scale into each descendant's local scale and resets the root to one, so
        // the root's scale no longer multiplies the vertex offsets added below.
        go.transform.localScale = Vector3.one;
        foreach (GameObject t in GameObjectTools.getAllGameObjects(go))
        {
            if (t != go)
            {
                t.transform.localScale = Tools.multiplyVectors(t.transform.localScale, originalScale);
                MeshTools.fixLocalScale(t);
            }

            var msh = MeshTools.getMesh(t);
            if (msh != null)
            {
                var verts = msh.vertices;
                var bounds = msh.bounds;
                var extents = bounds.extents;
                
                for (int vertIndex = 0; vertIndex < verts.Length; vertIndex++)
                {
                    // Samples the height field at the root position plus the vertex's mesh-local
                    // coordinates; the child's own offset and rotation are not applied here.
                    float vertX = go.transform.position.x + verts[vertIndex].x;
                    float vertY = go.transform.position.y + verts[vertIndex].y;
                    float vertZ = go.transform.position.z + verts[vertIndex].z;
                    Vector3 worldVert = new Vector3(vertX, vertY, vertZ);
                    // Only y changes, so vertices move straight up or down in mesh space.
                    verts[vertIndex].y += vertexOffset(worldVert);
                }

                msh.vertices = verts;
                // Bounds are recomputed because the vertices moved, and renderer culling uses
                // these bounds.
                msh.RecalculateBounds();
                // Rebuilds the collider so it picks up the deformed mesh.
                if (t.GetComponent("MeshCollider") != null)
                {
                    // DestroyImmediate removes the old collider at once, before the new
                    // MeshCollider is added and built from the changed mesh.
                    Object.DestroyImmediate(t.GetComponent("MeshCollider"));
                    t.AddComponent("MeshCollider");
                }
            }
        }
    }

    /// <summary>
    /// Weights each point's height by the total distance minus its own distance, over the total
    /// times one less than the point count (at least 1), so the weights sum to 1.
    /// Distances are clamped to at least 1. Example with two points 1 and 3 away, heights 4 and 0:
    /// (3/4)*4 + (1/4)*0 = 3. With one point the weight is 0, so the offset is always 0.
    /// </summary>
    public static float vertexOffset(Vector3 position)
    {
        // levelHeightPoints must already be filled by resetPoints; a null array fails here.
        float[] distance = new float[levelHeightPoints.Length];
        float distanceTotal = 0.0f;
        for (int pointIndex = 0; pointIndex < distance.Length; pointIndex++)
        {
            distance[pointIndex] = Vector3.Distance(position, levelHeightPoints[pointIndex]);
            if (distance[pointIndex] < 1f)
            {
                distance[pointIndex] = 1f;
            }

            distanceTotal += distance[pointIndex];
        }

        float heightOffset = 0.0f;
        for (int pointIndex = 0; pointIndex < distance.Length; pointIndex++)
        {
            heightOffset += (distanceTotal - distance[pointIndex]) / (distanceTotal * Mathf.Max(1, distance.Length - 1)) * levelHeightPoints[pointIndex].y;
        }

        return heightOffset;
    }
}

/*
 * Swaps colliders in an object hierarchy for mesh colliders, keeping each object's prior collider
 * so it can be restored, and builds line segments around a box collider or a mesh's bounds.
 * Converting stores a ColliderDefinition in the shared static history by instance id, and
 * reverting applies that entry, so only objects converted since the last resetColliderHistory are
 * restored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollisionTools {
    /// <summary>
    /// Shared by all callers, with one saved definition per converted object's instance id.
    /// </summary>
    public static Dictionary<int, ColliderDefinition> colliderHistory = new Dictionary<int, ColliderDefinition>();

    public static void setCollidersToMesh(GameObject gobj) {
        List<GameObject> objects = GameObjectTools.getAllGameObjects(gobj);
        foreach (GameObject obj in objects) {
            if (obj.GetComponent("MeshFilter") != null) {
                setColliderToMesh(obj);
            }
        }
    }

    public static void setColliderToMesh(GameObject gobj) {
        // Returning early keeps a second call from overwriting the saved definition with the mesh
        // collider's own.
        if (gobj.GetComponent("MeshCollider") != null) {
            return;
        }

        colliderHistory[gobj.GetInstanceID()] = ColliderDefinition.getDefinition(gobj);
        if (gobj.collider != null) {
            UnityEngine.Object.DestroyImmediate(gobj.collider);
        }

        gobj.AddComponent("MeshCollider");
        CachedAccess.reset(gobj, true);
    }

    public static void resetColliderHistory() {
        colliderHistory = new Dictionary<int, ColliderDefinition>();
    }

    public static void revertCollisions(GameObject gobj) {
        List<GameObject> objects = GameObjectTools.getAllGameObjects(gobj);
        foreach (GameObject obj in objects) {
            revertCollision(obj);
        }
    }

    public static void revertCollision(GameObject gobj) {
        // Objects that were never converted are left as they are; the entry is kept, so a repeated
        // revert applies it again.
        if (colliderHistory.ContainsKey(gobj.GetInstanceID())) {
            ColliderDefinition def = colliderHistory[gobj.GetInstanceID()];
            def.apply(gobj);
        }
        CachedAccess.reset(gobj, true);
    }

    public static Vector3[][] getLines(GameObject gobj) {
        // A box collider takes precedence over the mesh bounds; the result is null when the object
        // has neither.
        if (gobj.GetComponent("BoxCollider") != null) {
            BoxCollider bcol = gobj.GetComponent("BoxCollider") as BoxCollider;
            return boxColliderLines(bcol);
        } else if (gobj.GetComponent("MeshFilter") != null) {
            MeshFilter mf = gobj.GetComponent("MeshFilter") as MeshFilter;
            return meshLines(mf.mesh);
        }
        return null;
    }

    public static Vector3[][] getLines(Vector3 center, Vector3 size) {
        // Two choices on each of three axes give 8 corners, and two segments per corner fill all
        // 16 slots.
        Vector3[][] lines = new Vector3[16][];

        int index = 0;
        for (float x = 0; x <= 1; x++) {
            for (float y = 0; y <= 1; y++) {
                for (float z = 0; z <= 1; z++) {
                    // Every segment starts at the box's minimum or maximum corner and ends at one
                    // corner of the expanded box; e.g. center 0 and size 2 give sp1 (-1,-1,-1),
                    // sp2 (1,1,1) and, for x=y=z=0, an end point of (-1.2,-1.2,-1.2).
                    Vector3 sp1 = meshPosition(center, size, 0, 0, 0);
                    Vector3 sp2 = meshPosition(center, size, 1, 1, 1);
                    Vector3 ep = meshPosition(center, size, expand(x), expand(y), expand(z));
                    lines[index] = new Vector3[] { sp1, ep };
                    lines[index + 1] = new Vector3[] { sp2, ep };

                    index += 2;
                }
            }
        }

        return lines;
    }

    public static Vector3[][] boxColliderLines(BoxCollider bcol) {
        Vector3 center = bcol.center;
        Vector3 size = bcol.size;
        return getLines(center, size);
    }


    public static Vector3[][] meshLines(Mesh bcol) {
        Bounds bounds = bcol.bounds;
        Vector3 center = bounds.center;
        Vector3 size = bounds.size;
        return getLines(center, size);
    }

    public static Vector3 meshPosition(Vector3 center, Vector3 size, float xpos, float ypos, float zpos) {
        return new Vector3 {
            x = center.x - size.x / 2 + xpos * size.x,
            y = center.y - size.y / 2 + ypos * size.y,
            z = center.z - size.z / 2 + zpos * size.z
        };
    }

    /// <summary>
    /// Maps 0 to -0.1 and 1 to 1.0, so only the low side is pushed outward.
    /// </summary>
    public static float expand(float f) {
        return -0.1f + 1.1f * f;
    }

}

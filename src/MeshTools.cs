/*
 * Static helpers that merge, batch, rescale and fragment Unity meshes. Merging either happens at
 * once through combineMeshes, or in two steps. In the two-step path, queueMeshCombine snapshots a
 * source mesh converted into the target's local space into mergeInfo. applyAllQueues later appends
 * every queued list to its target with applyQueue and flatten, then empties the queue. batchMeshes
 * groups single-material renderers by shared material, passes each group to StaticBatchingUtility
 * and records the roots for destroyMeshBatching to remove. explode repeatedly slices visible
 * meshes with random planes and turns the surviving pieces into separate rigidbody objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MeshTools {
	/// <summary>
	/// Makes the vertex-limit message in combineMeshes log only once per run.
	/// </summary>
	public static bool alreadyWarned = false;
	/// <summary>
	/// Pending merge parts keyed by target object: queueMeshCombine fills it, and applyAllQueues
	/// consumes it and replaces it.
	/// </summary>
	public static Dictionary<GameObject,List<MeshCombineInfo>> mergeInfo = new Dictionary<GameObject, List<MeshCombineInfo>>();
	
	public static void queueMeshCombine(GameObject target, GameObject source) {
		MeshCombineInfo info = getMeshCombineInfo(target,source);
		if (mergeInfo.ContainsKey(target)) mergeInfo[target].Add(info);
		else mergeInfo[target] = new List<MeshCombineInfo>(){ info };
	}
	/// <summary>
	/// Sorts ascending by the z of each part's first vertex, scaled by 1000 and truncated. Example:
	/// a.z 0.5 and b.z 0.2 give 300, so a goes after b. Gaps under 0.001 compare as equal.
	/// </summary>
	public static int compareMeshInfo(MeshCombineInfo a, MeshCombineInfo b) {
		return (int)(1000*-(b.sourceVertices[0].z-a.sourceVertices[0].z));
	}
	
	public static void applyQueue(GameObject target, List<MeshCombineInfo> info, bool sort = true) {
		
		info.Sort(compareMeshInfo);
		MeshFilter mf = target.GetComponent("MeshFilter") as MeshFilter;
		Mesh m = mf.mesh;
		
		// Each part's triangle indices are shifted by the number of vertices placed before it.
		// With a 100-vertex target and parts of 20 and 30 vertices, the first part gets +100 and
		// the second +120. The queued arrays are changed in place.
		int triangleIndex = m.vertices.Length;
		foreach (MeshCombineInfo mci in info) {
			for (int i = 0; i < mci.sourceTriangles.Length; i++) {
				mci.sourceTriangles[i] += triangleIndex;
			}
			triangleIndex += mci.sourceVertices.Length;
		}
		
		// Slot 0 holds the target's existing data and slots 1 onward hold the parts in sorted
		// order, matching the offsets computed above.
		int lengths = 1+info.Count;
		Vector3[][] vertsArray = new Vector3[lengths][];
		Vector2[][] uvArray = new Vector2[lengths][];
		Vector2[][] uv1Array = new Vector2[lengths][];
		Vector2[][] uv2Array = new Vector2[lengths][];
		int[][] triArray = new int[lengths][];
		Color[][] colArray = new Color[lengths][];
		Vector3[][] normArray = new Vector3[lengths][];
		Vector4[][] tangArray = new Vector4[lengths][];
		
		vertsArray[0] = m.vertices;
		uvArray[0] = m.uv;
		uv1Array[0] = m.uv1;
		uv2Array[0] = m.uv2;
		triArray[0] = m.triangles;
		colArray[0] = m.colors;
		normArray[0] = m.normals;
		tangArray[0] = m.tangents;
		
		int partIndex = 1;
		
		foreach (MeshCombineInfo mci in info) {
			vertsArray[partIndex] = mci.sourceVertices;
			uvArray[partIndex] = mci.sourceUVs;
			uv1Array[partIndex] = mci.sourceUV1s;
			uv2Array[partIndex] = mci.sourceUV2s;
			triArray[partIndex] = mci.sourceTriangles;
			colArray[partIndex] = mci.sourceColors;
			normArray[partIndex] = mci.sourceNormals;
			tangArray[partIndex] = mci.sourceTangents;
			partIndex++;
		}
		
		// Vertices are assigned before triangles, because Unity rejects triangle indices beyond
		// the current vertex count.
		m.vertices = flatten<Vector3>(vertsArray);
		m.uv = flatten<Vector2>(uvArray);
		m.uv1 = flatten<Vector2>(uv1Array);
		m.uv2 = flatten<Vector2>(uv2Array);
		m.triangles = flatten<int>(triArray);
		m.colors = flatten<Color>(colArray);
		m.normals = flatten<Vector3>(normArray);
		m.tangents = flatten<Vector4>(tangArray);
		
	}
	
	public static void applyAllQueues() {
		foreach (GameObject go in mergeInfo.Keys) {
			applyQueue(go,mergeInfo[go]);
		}
		// The dictionary is replaced after the loop rather than cleared inside it, since changing
		// it while enumerating its keys would throw.
		mergeInfo = new Dictionary<GameObject, List<MeshCombineInfo>>();
	}
	
	/// <summary>
	/// Copies the arrays end to end in order, e.g. [[a,b],[c]] gives [a,b,c]. Every inner array
	/// must be non-null.
	/// </summary>
	public static T[] flatten<T>(T[][] arrs) {
		int totalSize = 0;
		for (int mi = 0; mi < arrs.Length; mi++) {
			totalSize += arrs[mi].Length;
		}
		T[] flattened = new T[totalSize];
		int ci = 0;
		for (int mi = 0; mi < arrs.Length; mi++) {
			arrs[mi].CopyTo(flattened,ci);
			ci += arrs[mi].Length;
		}
		return flattened;
	}
	
	public static MeshCombineInfo getMeshCombineInfo(GameObject target, GameObject source) {
		MeshCombineInfo mci = new MeshCombineInfo();
		
		MeshFilter sourceMeshFilter = source.GetComponent("MeshFilter") as MeshFilter;
		
		Mesh sourceMesh = sourceMeshFilter.mesh;
		
		mci.sourceVertices = sourceMesh.vertices;
		mci.sourceUVs = sourceMesh.uv;
		mci.sourceUV1s = sourceMesh.uv1;
		mci.sourceUV2s = sourceMesh.uv2;
		mci.sourceTriangles = sourceMesh.triangles;
		mci.sourceColors = sourceMesh.colors;
		mci.sourceNormals = sourceMesh.normals;
		mci.sourceTangents = sourceMesh.tangents;
		
		// Vertices are mapped from the source's local space to world space and then into the
		// target's local space, so the merged part keeps its place under the target's transform.
		for (int i = 0; i < mci.sourceVertices.Length; i++) {
			Vector3 v = mci.sourceVertices[i];
			Vector3 worldPoint = source.transform.TransformPoint(v);
			Vector3 targetPoint = target.transform.InverseTransformPoint(worldPoint);
			mci.sourceVertices[i] = targetPoint;
		}
		return mci;
	}
	/// <summary>
	/// The immediate merge: it does no sorting, and it writes the result to the target only if the
	/// merged mesh stays within the vertex limit.
	/// </summary>
	public static void combineMeshes(GameObject target, GameObject source) {
		MeshFilter targetMeshFilter = target.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter sourceMeshFilter = source.GetComponent("MeshFilter") as MeshFilter;
		
		Mesh targetMesh = targetMeshFilter.mesh;
		Mesh sourceMesh = sourceMeshFilter.mesh;
		
		Vector3[] sourceVertices = sourceMesh.vertices;
		Vector2[] sourceuv = sourceMesh.uv;
		Vector2[] sourceuv1 = sourceMesh.uv1;
		Vector2[] sourceuv2 = sourceMesh.uv2;
		int[] sourceTriangles = sourceMesh.triangles;
		Color[] sourceColors = sourceMesh.colors;
		Vector3[] sourceNormals = sourceMesh.normals;
		Vector4[] sourceTangents = sourceMesh.tangents;
		
		Vector3[] targetVertices = targetMesh.vertices;
		Vector2[] targetuv = targetMesh.uv;
		Vector2[] targetuv1 = targetMesh.uv1;
		Vector2[] targetuv2 = targetMesh.uv2;
		int[] targetTriangles = targetMesh.triangles;
		Color[] targetColors = targetMesh.colors;
		Vector3[] targetNormals = targetMesh.normals;
		Vector4[] targetTangents = targetMesh.tangents;
		
		// Source indices are offset by the target's vertex count, since the source vertices are
		// appended after the target's.
		for (int i = 0; i < sourceTriangles.Length; i++) {
			sourceTriangles[i] += targetVertices.Length;
		}
		
		for (int i = 0; i < sourceVertices.Length; i++) {
			Vector3 v = sourceVertices[i];
			Vector3 worldPoint = source.transform.TransformPoint(v);
			Vector3 targetPoint = target.transform.InverseTransformPoint(worldPoint);
			sourceVertices[i] = targetPoint;
		}
		
		
		targetVertices = targetVertices.concat(sourceVertices);
		targetuv = targetuv.concat(sourceuv);
		targetuv1 = targetuv1.concat(sourceuv1);
		targetuv2 = targetuv2.concat(sourceuv2);
		targetNormals = targetNormals.concat(sourceNormals);
		targetTangents = targetTangents.concat(sourceTangents);
		targetTriangles = targetTriangles.concat(sourceTriangles);
		targetColors = targetColors.concat(sourceColors);
			
			
		// Above 50000 vertices, the target mesh is left as it was and the concatenated arrays are
		// discarded.
		if (targetVertices.Length > 50000) {
			if (!alreadyWarned) Debug.Log ("Error - vertices getting too large!");
			alreadyWarned = true;
			return;	
		}
		
		targetMesh.vertices = targetVertices;
		targetMesh.uv = targetuv;
		targetMesh.triangles = targetTriangles;
		targetMesh.colors = targetColors;
		targetMesh.uv1 = targetuv1;
		targetMesh.uv2 = targetuv2;
		targetMesh.normals = targetNormals;
		targetMesh.tangents = targetTangents;
	}
	
	/// <summary>
	/// Roots created by batchMeshes, kept so destroyMeshBatching can remove them.
	/// </summary>
	public static List<GameObject> batchedMeshes = new List<GameObject>();
	
	public static void destroyMeshBatching() {
		foreach (GameObject go in batchedMeshes) {
			UnityEngine.Object.Destroy(go);
		}
		batchedMeshes = new List<GameObject>();
		
	}
	
	public static void batchMeshes(List<GameObject> objs) {
		// Batching is skipped entirely while GameConfig.depthRunning is set.
		if (GameConfig.depthRunning) return;
		
		Dictionary<Material,List<GameObject>> d = new Dictionary<Material, List<GameObject>>();
		foreach (GameObject root in objs) {
			List<GameObject> gos = root.getAllGameObjects();
			foreach (GameObject go in gos) {
				if (go.renderer != null) {
					// Only renderers with exactly one material are grouped, marked static and
					// stripped of shadows. Multi-material renderers are logged and left alone.
					if (go.renderer.sharedMaterials.Length == 1) {
						if (d.ContainsKey(go.renderer.sharedMaterial)) {
							d[go.renderer.sharedMaterial].Add(go);
						}
						else {
							d[go.renderer.sharedMaterial] = new List<GameObject>(){go};
						}
						go.isStatic = true;
						go.renderer.castShadows = false;
						go.renderer.receiveShadows = false;
					}
					else {
						Debug.Log ("Multi material on: "+go.name);
					}
				}
			}
		}
		// Each material gets its own new root, and StaticBatchingUtility.Combine batches that
		// material's objects under it.
		foreach (Material mat in d.Keys) {
			
			GameObject root = new GameObject();
			batchedMeshes.Add(root);
			root.name = "Static batching root "+mat.ToString();
			StaticBatchingUtility.Combine(d[mat].ToArray(),root);
		}
	}
    
	/// <summary>
	/// Bakes the absolute value of localScale into the mesh vertices and leaves only the sign on
	/// the transform. Example: scale (2,-3,1) multiplies vertices by (2,3,1) and sets localScale to
	/// (1,-1,1), so the mirroring is kept. The box collider size is scaled to match, and a mesh
	/// collider is replaced.
	/// </summary>
	public static void fixLocalScale(GameObject go) {
        if (go.transform.localScale.vectorClose(Vector3.one)) return;
		if (go.renderer == null) return;
		MeshFilter filter = go.GetComponent("MeshFilter") as MeshFilter;
		if (filter == null) return;
			
		Mesh mesh = filter.mesh;
		
		Vector3[] vertices = mesh.vertices;
		
		Vector3 newScale = go.transform.localScale;
		newScale.x = Mathf.Abs(newScale.x);
		newScale.y = Mathf.Abs(newScale.y);
		newScale.z = Mathf.Abs(newScale.z);
		
        for (int i = 0; i < vertices.Length; i++) {
			Vector3 v = vertices[i];
			v = new Vector3(v.x*newScale.x,v.y*newScale.y,v.z*newScale.z);
            vertices[i] = v;
        }
		mesh.vertices = vertices;
		// Bounds are recomputed because the vertices moved.
		mesh.RecalculateBounds();

		Vector3 scale = go.transform.localScale;
		scale.x = sgn(scale.x);
		scale.y = sgn(scale.y);
		scale.z = sgn(scale.z);
		go.transform.localScale = scale;
		
		if (go.GetComponent("BoxCollider") != null) {
			BoxCollider box = go.GetComponent("BoxCollider") as BoxCollider;
			box.size = box.size.multiplyVectors(newScale);
		}
		if (go.GetComponent("MeshCollider") != null) {
			// The mesh collider is destroyed and added again, so the new collider is built against
			// the rescaled mesh.
			GameObject.DestroyImmediate(go.GetComponent("MeshCollider"));
			go.AddComponent("MeshCollider");
		}
	}
	
	/// <summary>
	/// Returns -1, 1 or 0 for negative, positive or zero input.
	/// </summary>
	public static float sgn(float n) {
		if (n < 0) return -1;
		else if (n > 0) return 1;
		else return 0;
	}
	
	public static void resetBounds(GameObject go) {
		if (go.renderer == null) return;
		MeshFilter filter = go.GetComponent("MeshFilter") as MeshFilter;
		Mesh mesh = filter.mesh;
		mesh.RecalculateBounds();
	}
	
	/// <summary>
	/// Each component is drawn from -1 to 1. explodeSingular uses the result as a slicing plane
	/// normal.
	/// </summary>
	public static Vector3 rndVector() {
		Vector3 v = new Vector3();
		v.x = UnityEngine.Random.Range(-1f,1f);
		v.y = UnityEngine.Random.Range(-1f,1f);
		v.z = UnityEngine.Random.Range(-1f,1f);
		return v;
		
	}
	
	/// <summary>
	/// Only parts with an enabled renderer and a MeshFilter are fragmented. The returned list holds
	/// the new fragments, and each fragmented part is destroyed.
	/// </summary>
	public static List<GameObject> explode(GameObject go) {
		List<GameObject> ret = new List<GameObject>();
		foreach (GameObject part in go.getAllGameObjects()) {
			MeshFilter filter = part.GetComponent("MeshFilter") as MeshFilter;
			if (part.renderer != null && part.renderer.enabled && filter != null) {
				explodeSingular(part,ret);
			}
		}
		return ret;
	}
	public static void dent(GameObject go) {
		
	}
	
	
	/// <summary>
	/// Returns null when there is no renderer or no MeshFilter.
	/// </summary>
	public static Mesh getMesh(GameObject go) {
		if (go.renderer == null) return null;
		MeshFilter filter = go.GetComponent("MeshFilter") as MeshFilter;
		if (filter != null) return filter.mesh;
		return null;
	}
	
	public static void explodeSingular(GameObject go, List<GameObject> outl) {
		
		Slicer sl = new Slicer();
		
		MeshUtilities.VirtualMesh vm = new MeshUtilities.VirtualMesh((go.GetComponent("MeshFilter") as MeshFilter).mesh);
		
		List<MeshUtilities.VirtualMesh> meshes = new List<MeshUtilities.VirtualMesh>(){vm};
		
		// Runs up to ten rounds. Each round takes a random piece out of the pool and slices it
		// with a random plane through the centre of its bounds. Pieces with more than 9 vertices
		// go back into the pool, and smaller ones are dropped.
		for (int i = 0; i < 10; i++) {
			if (meshes.Count == 0) continue;
			vm = meshes[UnityEngine.Random.Range(0,meshes.Count)];
			meshes.Remove(vm);
			MeshUtilities.VirtualMesh[] mm = sl.Slice(vm,new Plane(rndVector(),vm.Bounds.center),new MeshUtilities.SliceSettings());
			
			foreach (MeshUtilities.VirtualMesh piece in mm) {
				piece.RecalculateBounds();
				if (piece.VertexCount > 9) meshes.Add(piece);
			}
		
		}
		
		// The fragment vertices stay in the original's local space, so copying its position, scale
		// and rotation puts each fragment where the original mesh was.
		foreach (MeshUtilities.VirtualMesh v in meshes) {
			GameObject fragment = new GameObject();
			fragment.layer = GameConfig.layerOnlyTerrain;
			fragment.AddComponent("Rigidbody");
			fragment.name = "Split";
			fragment.transform.position = go.transform.position;

			MeshFilter mf = fragment.AddComponent("MeshFilter") as MeshFilter;
			mf.mesh = v.ToMesh();
			fragment.AddComponent("MeshRenderer");
			fragment.transform.localScale = go.transform.getScale();
			fragment.renderer.material = go.renderer.material;
			fragment.transform.rotation = go.transform.rotation;
			outl.Add(fragment);
		}
		UnityEngine.Object.Destroy(go);
		
		
	}
}

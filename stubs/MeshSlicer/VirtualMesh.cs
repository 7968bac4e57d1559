// Stand-in for the mesh slicer library's MeshUtilities (not the original): a mesh held as editable lists.
using System.Collections.Generic;
using UnityEngine;

namespace MeshUtilities {
	public class SliceSettings {
	}

	public class VirtualMesh {
		internal List<Vector3> Vertices = new List<Vector3>();
		internal List<Vector3> Normals = new List<Vector3>();
		internal List<Vector2> Uvs = new List<Vector2>();
		internal List<int> Triangles = new List<int>();
		public Bounds Bounds;

		public int VertexCount { get { return Vertices.Count; } }

		internal VirtualMesh() {
		}

		public VirtualMesh(Mesh mesh) {
			Vertices.AddRange(mesh.vertices);
			if (mesh.normals != null && mesh.normals.Length == Vertices.Count) Normals.AddRange(mesh.normals);
			if (mesh.uv != null && mesh.uv.Length == Vertices.Count) Uvs.AddRange(mesh.uv);
			Triangles.AddRange(mesh.triangles);
			RecalculateBounds();
		}

		public void RecalculateBounds() {
			if (Vertices.Count == 0) { Bounds = new Bounds(); return; }
			Vector3 min = Vertices[0], max = Vertices[0];
			foreach (Vector3 v in Vertices) {
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			Bounds = new Bounds((min + max) / 2f, max - min);
		}

		public Mesh ToMesh() {
			Mesh mesh = new Mesh();
			mesh.vertices = Vertices.ToArray();
			if (Normals.Count == Vertices.Count) mesh.normals = Normals.ToArray();
			if (Uvs.Count == Vertices.Count) mesh.uv = Uvs.ToArray();
			mesh.triangles = Triangles.ToArray();
			mesh.RecalculateBounds();
			return mesh;
		}

		// Copies a vertex of the source (once per side) and gives its index here.
		internal int Map(VirtualMesh source, Dictionary<int, int> map, int i) {
			int j;
			if (map.TryGetValue(i, out j)) return j;
			j = Vertices.Count;
			Vertices.Add(source.Vertices[i]);
			if (source.Normals.Count > 0) Normals.Add(source.Normals[i]);
			if (source.Uvs.Count > 0) Uvs.Add(source.Uvs[i]);
			map[i] = j;
			return j;
		}

		internal void AddTriangle(VirtualMesh source, Dictionary<int, int> map, int a, int b, int c) {
			Triangles.Add(Map(source, map, a));
			Triangles.Add(Map(source, map, b));
			Triangles.Add(Map(source, map, c));
		}

		// Adds the point at t along the source edge a-b and gives its index here.
		internal int AddLerp(VirtualMesh source, int a, int b, float t) {
			Vertices.Add(Vector3.Lerp(source.Vertices[a], source.Vertices[b], t));
			if (source.Normals.Count > 0) Normals.Add(Vector3.Lerp(source.Normals[a], source.Normals[b], t).normalized);
			if (source.Uvs.Count > 0) Uvs.Add(source.Uvs[a] + (source.Uvs[b] - source.Uvs[a]) * t);
			return Vertices.Count - 1;
		}
	}
}

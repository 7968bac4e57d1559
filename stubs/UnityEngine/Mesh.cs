// Stand-in for Unity's UnityEngine (not the real engine): meshes keep their arrays (getters give copies), real bounds and normals.
namespace UnityEngine {
	public class Mesh : Object {
		Vector3[] _vertices = new Vector3[0];
		Vector3[] _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv1 = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		Vector4[] _tangents = new Vector4[0];
		int[] _triangles = new int[0];
		internal MeshFilter owner;
		public Bounds bounds;

		public Vector3[] vertices { get { return Copy(_vertices); } set { _vertices = Copy(value); } }
		public Vector3[] normals { get { return Copy(_normals); } set { _normals = Copy(value); } }
		public Vector2[] uv { get { return Copy(_uv); } set { _uv = Copy(value); } }
		public Vector2[] uv1 { get { return Copy(_uv1); } set { _uv1 = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(_uv2); } set { _uv2 = Copy(value); } }
		public Color[] colors { get { return Copy(_colors); } set { _colors = Copy(value); } }
		public Vector4[] tangents { get { return Copy(_tangents); } set { _tangents = Copy(value); } }
		/// <summary>
		/// Unity recalculates bounds when triangles are assigned; this setter only copies the
		/// array, so call RecalculateBounds after changing vertices.
		/// </summary>
		public int[] triangles { get { return Copy(_triangles); } set { _triangles = Copy(value); } }

		static T[] Copy<T>(T[] a) {
			return a == null ? new T[0] : (T[])a.Clone();
		}

		internal Mesh Clone() {
			Mesh m = new Mesh();
			m.name = name;
			m._vertices = _vertices;
			m._normals = _normals;
			m._uv = _uv;
			m._uv1 = _uv1;
			m._uv2 = _uv2;
			m._colors = _colors;
			m._tangents = _tangents;
			m._triangles = _triangles;
			m.bounds = bounds;
			return m;
		}

		public void RecalculateBounds() {
			if (_vertices.Length == 0) {
				bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices) {
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) / 2f, max - min);
		}

		// Each vertex gets the normalised sum of the normals of the triangles that use it.
		public void RecalculateNormals() {
			Vector3[] n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3) {
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				if ((uint)a >= (uint)n.Length || (uint)b >= (uint)n.Length || (uint)c >= (uint)n.Length)
					continue;
				Vector3 u = _vertices[b] - _vertices[a], v = _vertices[c] - _vertices[a];
				Vector3 f = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
				n[a] = n[a] + f;
				n[b] = n[b] + f;
				n[c] = n[c] + f;
			}
			for (int i = 0; i < n.Length; i++)
				n[i] = n[i].normalized;
			_normals = n;
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;

		// Like Unity: the first read gives this filter its own copy (or a new empty mesh).
		public Mesh mesh {
			get {
				if (sharedMesh == null || sharedMesh.owner != this) {
					sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Clone();
					sharedMesh.owner = this;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; }
		}
	}
}

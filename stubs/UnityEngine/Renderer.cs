// Stand-in for Unity's UnityEngine (not the real engine): renderers keep their materials and report bounds; nothing is drawn.
namespace UnityEngine {
	public class Renderer : Component {
		// Every renderer of the scene and of the prefabs had a material; a placeholder starts with a blank one.
		Material[] shared = { new Material((Material)null) };
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;

		public Material sharedMaterial {
			get { return shared.Length > 0 ? shared[0] : null; }
			set {
				Material[] m = shared.Length > 0 ? (Material[])shared.Clone() : new Material[1];
				m[0] = value;
				shared = m;
			}
		}

		public Material[] sharedMaterials {
			get { return (Material[])shared.Clone(); }
			set { shared = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// Like Unity, the first read gives this renderer its own copy, so changes don't reach other objects.
		public Material material {
			get { return shared.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				for (int i = 0; i < shared.Length; i++)
					Own(i);
				return (Material[])shared.Clone();
			}
			set { sharedMaterials = value; }
		}

		Material Own(int i) {
			Material m = shared[i];
			if (m != null && m.owner != this) {
				m = new Material(m);
				m.name += " (Instance)";
				m.owner = this;
				Material[] copy = (Material[])shared.Clone();
				copy[i] = m;
				shared = copy;
			}
			return m;
		}

		// World box of the mesh (or text) through the transform; an object without either gives a point box.
		public Bounds bounds {
			get {
				Bounds local;
				MeshFilter mf = gameObject.GetComponent<MeshFilter>();
				Mesh mesh = mf != null ? mf.sharedMesh : this is SkinnedMeshRenderer ? ((SkinnedMeshRenderer)this).sharedMesh : null;
				TextMesh tm = gameObject.GetComponent<TextMesh>();
				if (mesh != null)
					local = mesh.bounds;
				else if (tm != null)
					local = tm.LocalBounds();
				else
					return new Bounds(transform.position, Vector3.zero);
				Vector3 min = local.min, max = local.max;
				Vector3 wmin = Vector3.zero, wmax = Vector3.zero;
				for (int i = 0; i < 8; i++) {
					Vector3 p = transform.TransformPoint(new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z));
					if (i == 0) {
						wmin = p;
						wmax = p;
					} else {
						wmin = new Vector3(Mathf.Min(wmin.x, p.x), Mathf.Min(wmin.y, p.y), Mathf.Min(wmin.z, p.z));
						wmax = new Vector3(Mathf.Max(wmax.x, p.x), Mathf.Max(wmax.y, p.y), Mathf.Max(wmax.z, p.z));
					}
				}
				return new Bounds((wmin + wmax) / 2f, wmax - wmin);
			}
		}
	}

	public class MeshRenderer : Renderer {
	}

	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
	}

	public class TrailRenderer : Renderer {
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
	}
}

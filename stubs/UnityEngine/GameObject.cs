// Stand-in for Unity's UnityEngine (not the real engine): GameObject with components found by type or name, Find by name or path, primitives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		// Every GameObject in creation order, scene objects and assets alike; destroyed ones are dropped at frame end.
		internal static readonly List<GameObject> all = new List<GameObject>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();
		static readonly Dictionary<string, int> missStamp = new Dictionary<string, int>();
		static volatile int assembliesLoaded;

		static GameObject() {
			AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => assembliesLoaded++;
		}

		internal List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool activeSelf = true;
		internal bool isAsset;
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			all.Add(this);
		}

		internal GameObject(string name, bool asset) : this(name) {
			isAsset = asset;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		// Unity 4: the setter switches this object; the getter is true only when it and all its parents are on.
		public bool active {
			get {
				if (isAsset || destroyed) return false;
				for (Transform t = m_Transform; (object)t != null; t = t.parentRef) {
					if (!t.m_GameObject.activeSelf) return false;
				}
				return true;
			}
			set { activeSelf = value; }
		}

		// Live, active scene objects; safe against objects added or destroyed while iterating.
		internal static IEnumerable<GameObject> sceneObjects {
			get {
				for (int i = 0; i < all.Count; i++) {
					GameObject g = all[i];
					if (!g.destroyed && g.active) yield return g;
				}
			}
		}

		internal static void Register(GameObject go) {
			all.Add(go);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className) {
			Type type = FindType(className);
			if (type == null) {
				Debug.Log("AddComponent: no class named " + className);
				return null;
			}
			return AddComponent(type);
		}

		internal Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			components.Add(c);
			PlayerLoop.Register(c);
			return c;
		}

		public T GetComponent<T>() {
			for (int i = 0; i < components.Count; i++) {
				if (components[i] is T t) return t;
			}
			return default(T);
		}

		public Component GetComponent(string type) {
			Type t = FindType(type);
			if (t == null) return null;
			for (int i = 0; i < components.Count; i++) {
				if (t.IsInstanceOfType(components[i])) return components[i];
			}
			return null;
		}

		// A component class by its simple name in any loaded assembly (the game's own, in the global namespace, first);
		// on a miss the assemblies referenced by loaded ones are loaded and searched too. A miss is remembered until another assembly loads.
		static Type FindType(string name) {
			if (typesByName.TryGetValue(name, out Type found) && (found != null || missStamp[name] == assembliesLoaded)) return found;
			found = Scan(name);
			if (found == null) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					foreach (AssemblyName r in a.GetReferencedAssemblies()) {
						try {
							Assembly.Load(r);
						} catch (Exception) {
						}
					}
				}
				found = Scan(name);
			}
			typesByName[name] = found;
			if (found == null) missStamp[name] = assembliesLoaded;
			return found;
		}

		static Type Scan(string name) {
			Type found = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = a.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t == null || t.Name != name || !typeof(Component).IsAssignableFrom(t)) continue;
					if (found == null || t.Namespace == null) found = t;
				}
			}
			return found;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// By name, or by path when it holds '/': "a/b" is any b under an a, "/a" a root named a. Active objects only.
		public static GameObject Find(string name) {
			string[] parts = name.IndexOf('/') < 0 ? null : name.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string last = parts == null ? name : parts.Length > 0 ? parts[parts.Length - 1] : null;
			for (int i = 0; i < all.Count; i++) {
				GameObject g = all[i];
				if (g.m_Name != last || g.destroyed || !g.active) continue;
				if (parts == null || MatchesPath(g.m_Transform, parts, name[0] == '/')) return g;
			}
			return null;
		}

		static bool MatchesPath(Transform t, string[] parts, bool rooted) {
			for (int i = parts.Length - 2; i >= 0; i--) {
				t = t.parentRef;
				if (t == null || t.m_GameObject.m_Name != parts[i]) return false;
			}
			return !rooted || t.parentRef == null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = PrimitiveMesh(type);
			if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
			else go.AddComponent<SphereCollider>();
			Material material = new Material((Material)null);
			material.name = "Default-Diffuse";
			go.AddComponent<MeshRenderer>().sharedMaterial = material;
			return go;
		}

		// A unit cube, or for the sphere an octahedron of radius 0.5 (its bounds are the sphere's).
		internal static Mesh PrimitiveMesh(PrimitiveType type) {
			Mesh mesh = new Mesh();
			mesh.name = type.ToString();
			if (type == PrimitiveType.Cube) {
				Vector3[] v = new Vector3[8];
				for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
				mesh.vertices = v;
				mesh.triangles = new int[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 };
			} else {
				mesh.vertices = new Vector3[] { new Vector3(0.5f, 0f, 0f), new Vector3(-0.5f, 0f, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(0f, -0.5f, 0f), new Vector3(0f, 0f, 0.5f), new Vector3(0f, 0f, -0.5f) };
				mesh.triangles = new int[] { 0, 2, 4, 2, 1, 4, 1, 3, 4, 3, 0, 4, 2, 0, 5, 1, 2, 5, 3, 1, 5, 0, 3, 5 };
			}
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			return mesh;
		}

		internal override void DestroyNow() {
			List<GameObject> tree = new List<GameObject>();
			Gather(this, tree);
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					if (c is MonoBehaviour mb) PlayerLoop.SendDestroy(mb);
				}
			}
			foreach (GameObject g in tree) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			Transform p = m_Transform.parentRef;
			if (p != null) p.children.Remove(m_Transform);
			PlayerLoop.dirty = true;
		}

		static void Gather(GameObject g, List<GameObject> tree) {
			if (g.destroyed) return;
			tree.Add(g);
			foreach (Transform child in g.m_Transform.children) Gather(child.m_GameObject, tree);
		}
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): Object with names, ids, null-on-destroy, Destroy and Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextId;
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<Type, FieldInfo[]> refFields = new Dictionary<Type, FieldInfo[]>();

		internal string m_Name = "";
		int instanceId = ++nextId;
		internal bool destroyed, queued;

		public string name {
			get { return this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.m_Name : m_Name; }
			set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.m_Name = value; else m_Name = value; }
		}

		public int GetInstanceID() {
			return instanceId;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		public static void Destroy(Object obj) {
			if (IsNull(obj) || obj.queued) return;
			obj.queued = true;
			destroyQueue.Add(obj);
		}

		public static void DestroyObject(Object obj) {
			Destroy(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() {
			destroyed = true;
		}

		// Destroys the queued objects (OnDestroy included); objects queued meanwhile go too.
		internal static void ProcessDestroyQueue() {
			while (destroyQueue.Count > 0) {
				Object[] batch = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in batch) {
					if (!o.destroyed) o.DestroyNow();
				}
			}
		}

		public static Object[] FindObjectsOfType(Type type) {
			return Collect(type, false);
		}

		public static Object[] FindObjectsOfTypeAll(Type type) {
			return Collect(type, true);
		}

		/// <summary>
		/// Only GameObjects in GameObject.all and their components are searched, so Materials,
		/// Meshes, Shaders and other objects are never found, though Unity's FindObjectsOfTypeAll
		/// returns loaded assets of such types.
		/// </summary>
		static Object[] Collect(Type type, bool all) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.all) {
				if (go.destroyed || (!all && !go.active)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) {
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		// Live components of type T on active scene objects.
		internal static IEnumerable<T> SceneComponents<T>() where T : class {
			List<GameObject> all = GameObject.all;
			for (int g = 0; g < all.Count; g++) {
				GameObject go = all[g];
				if (go.destroyed || !go.active) continue;
				List<Component> cs = go.components;
				for (int i = 0; i < cs.Count; i++) {
					if (!cs[i].destroyed && cs[i] is T t) yield return t;
				}
			}
		}

		public static Object Instantiate(Object original) {
			if (original is GameObject go) return CloneHierarchy(go);
			if (original is Component comp) {
				GameObject copy = CloneHierarchy(comp.gameObject);
				return copy.components[comp.gameObject.components.IndexOf(comp)];
			}
			// MemberwiseClone is shallow, so a cloned Material shares its property dictionary with
			// the original and SetColor on one shows on both, whereas Unity's clone is
			// independent.
			Object clone = original.CloneRaw();
			clone.name = original.name + "(Clone)";
			return clone;
		}

		internal Object CloneRaw() {
			Object clone = (Object)MemberwiseClone();
			clone.instanceId = ++nextId;
			clone.destroyed = clone.queued = false;
			return clone;
		}

		// Copies a GameObject with its children and components; references into the copied hierarchy point at the copies.
		static GameObject CloneHierarchy(GameObject source) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> sources = new List<GameObject>();
			Gather(source.transform, sources);
			foreach (GameObject g in sources) {
				GameObject c = (GameObject)g.CloneRaw();
				c.isAsset = false;
				c.components = new List<Component>(g.components.Count);
				map[g] = c;
				foreach (Component comp in g.components) {
					if (comp.destroyed) continue;
					Component cc = (Component)comp.CloneRaw();
					if (cc is MonoBehaviour mb) mb.started = false;
					c.components.Add(cc);
					map[comp] = cc;
				}
			}
			foreach (GameObject g in sources) {
				GameObject c = (GameObject)map[g];
				foreach (Component cc in c.components) RemapFields(cc, map);
				c.m_Transform = (Transform)map[g.transform];
				c.transform.children = new List<Transform>();
				foreach (Transform child in g.transform.children) {
					if (map.TryGetValue(child, out Object mapped)) c.transform.children.Add((Transform)mapped);
				}
			}
			GameObject root = (GameObject)map[source];
			root.transform.parentRef = null;
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			root.transform.localScale = source.transform.lossyScale;
			root.m_Name = source.m_Name + "(Clone)";
			foreach (GameObject g in sources) {
				GameObject c = (GameObject)map[g];
				GameObject.Register(c);
				foreach (Component cc in c.components) PlayerLoop.Register(cc);
			}
			return root;
		}

		static void Gather(Transform t, List<GameObject> list) {
			if (t.gameObject.destroyed) return;
			list.Add(t.gameObject);
			foreach (Transform child in t.children) Gather(child, list);
		}

		static void RemapFields(Object obj, Dictionary<Object, Object> map) {
			foreach (FieldInfo f in RefFields(obj.GetType())) {
				if (f.GetValue(obj) is Object v && map.TryGetValue(v, out Object mapped)) f.SetValue(obj, mapped);
			}
		}

		static FieldInfo[] RefFields(Type type) {
			if (refFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Only fields typed as object or an Object are remapped; arrays and lists of
					// objects keep pointing at the originals, while Unity also remaps references
					// inside serialized arrays and lists.
					if (f.FieldType == typeof(object) || typeof(Object).IsAssignableFrom(f.FieldType)) list.Add(f);
				}
			}
			fields = list.ToArray();
			refFields[type] = fields;
			return fields;
		}

		internal static void ResetState() {
			destroyQueue.Clear();
		}
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): the Transform tree with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform parentRef;
		internal List<Transform> children = new List<Transform>();

		internal Transform() {
		}

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		// Setting keeps the world position, rotation and scale, as Unity does.
		public Transform parent {
			get { return parentRef; }
			set {
				if (value == parentRef) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentRef != null) parentRef.children.Remove(this);
				parentRef = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}

		static float Div(float a, float b) {
			return b == 0f ? a : a / b;
		}

		public int childCount { get { return children.Count; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) {
			return children[index];
		}

		// A child by name, or a path of names below this transform ("man/C:cape").
		public Transform Find(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform c in t.children) {
					if (c.m_GameObject.m_Name == part && !c.destroyed) {
						next = c;
						break;
					}
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		internal Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return (object)parentRef == null ? m : parentRef.localToWorldMatrix * m;
			}
		}

		internal Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position {
			get { return (object)parentRef == null ? localPosition : parentRef.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = (object)parentRef == null ? value : parentRef.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation {
			get { return (object)parentRef == null ? localRotation : parentRef.rotation * localRotation; }
			set { localRotation = (object)parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		internal Vector3 lossyScale {
			get {
				Vector3 s = localScale;
				for (Transform t = parentRef; (object)t != null; t = t.parentRef) s = Vector3.Scale(s, t.localScale);
				return s;
			}
		}

		/// <summary>
		/// These three are read-only here, where Unity's forward, up and right also have setters
		/// that rotate the transform.
		/// </summary>
		internal Vector3 forward { get { return rotation * Vector3.forward; } }
		internal Vector3 up { get { return rotation * Vector3.up; } }
		internal Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 position) {
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			return worldToLocalMatrix.MultiplyPoint3x4(position);
		}

		internal Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		// Like Unity's default Space.Self.
		public void Translate(Vector3 translation) {
			position += TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles) {
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public void LookAt(Transform target) {
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition) {
			LookAt(worldPosition, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude < 1e-10f) return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}
	}
}

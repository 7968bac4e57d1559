// Stand-in for Unity's UnityEngine (not the real engine): Component, Behaviour and MonoBehaviour.
namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
		internal T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public Animation animation { get { return m_GameObject.GetComponent<Animation>(); } }
		public Camera camera { get { return m_GameObject.GetComponent<Camera>(); } }
		public Collider collider { get { return m_GameObject.GetComponent<Collider>(); } }
		public ParticleSystem particleSystem { get { return m_GameObject.GetComponent<ParticleSystem>(); } }
		public Renderer renderer { get { return m_GameObject.GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return m_GameObject.GetComponent<Rigidbody>(); } }

		internal override void DestroyNow() {
			// Destroying a Transform is silently skipped here; Unity refuses it too but logs an
			// error.
			if (this is Transform) return;
			if (this is MonoBehaviour mb) PlayerLoop.SendDestroy(mb);
			destroyed = true;
			if (!ReferenceEquals(m_GameObject, null)) m_GameObject.components.Remove(this);
			PlayerLoop.dirty = true;
		}
	}

	public class Behaviour : Component {
		/// <summary>
		/// No OnEnable or OnDisable is sent when this changes, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		internal bool destroySent;
		internal PlayerLoop.Messages messages;

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): the frame loop that calls the MonoBehaviour messages, as the Unity player did.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class PlayerLoop {
		internal const int Start = 0, FixedUpdate = 1, Update = 2, LateUpdate = 3, OnGUI = 4, OnDestroy = 5,
			OnApplicationQuit = 6, OnPreRender = 7, OnPostRender = 8, OnWillRenderObject = 9;
		static readonly string[] names = { "Start", "FixedUpdate", "Update", "LateUpdate", "OnGUI", "OnDestroy",
			"OnApplicationQuit", "OnPreRender", "OnPostRender", "OnWillRenderObject" };

		// The messages a behaviour class has, found once per class.
		internal sealed class Messages {
			internal readonly MethodInfo[] methods = new MethodInfo[names.Length];
			internal readonly Dictionary<string, MethodInfo> byName = new Dictionary<string, MethodInfo>();
			internal readonly Type type;

			internal Messages(Type type) {
				this.type = type;
				for (int i = 0; i < names.Length; i++) methods[i] = Find(names[i], Type.EmptyTypes);
			}

			internal MethodInfo Find(string name, Type[] args) {
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
					if (m != null) return m;
				}
				return null;
			}
		}

		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		// Scene behaviours in the order they were added.
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		// Set when something was destroyed; the lists are compacted at frame end.
		internal static bool dirty;

		internal static void Register(Component c) {
			if (!(c is MonoBehaviour mb) || mb.m_GameObject.isAsset) return;
			Type type = mb.GetType();
			if (!messageCache.TryGetValue(type, out Messages m)) {
				m = new Messages(type);
				messageCache[type] = m;
			}
			mb.messages = m;
			behaviours.Add(mb);
		}

		static bool Live(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.m_GameObject.active;
		}

		internal static void Send(MonoBehaviour b, int message) {
			MethodInfo m = b.messages.methods[message];
			if (m != null) Call(b, m, null);
		}

		static void Call(MonoBehaviour b, MethodInfo m, object[] args) {
			try {
				m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		static void Phase(int message) {
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				MethodInfo m = b.messages.methods[message];
				if (m != null && b.started && Live(b)) Call(b, m, null);
			}
		}

		public static void RunFrame() {
			Time.Advance();
			for (int i = 0; i < behaviours.Count; i++) {
				MonoBehaviour b = behaviours[i];
				if (b.started || !Live(b)) continue;
				b.started = true;
				Send(b, Start);
			}
			while (Time.NextFixedStep()) {
				Phase(FixedUpdate);
				Physics.Simulate(Time.fixedDeltaTime);
			}
			// Every frame's deltaTime is one fixed step scaled by timeScale here, unlike Unity,
			// where it is the measured time of the last frame.
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Phase(Update);
			Phase(LateUpdate);
			Render();
			// OnGUI runs once a frame here. Unity calls it several times a frame, once per GUI
			// event such as layout and repaint.
			Phase(OnGUI);
			Object.ProcessDestroyQueue();
			if (dirty) {
				dirty = false;
				behaviours.RemoveAll(b => b.destroyed);
				GameObject.all.RemoveAll(g => g.destroyed);
			}
			Input.EndFrame();
		}

		// Per camera in depth order: OnWillRenderObject on objects with an enabled renderer, then OnPreRender and OnPostRender on the camera's object.
		static void Render() {
			foreach (Camera cam in Camera.allCameras) {
				for (int i = 0; i < behaviours.Count; i++) {
					MonoBehaviour b = behaviours[i];
					if (b.messages.methods[OnWillRenderObject] == null || !b.started || !Live(b)) continue;
					Renderer r = b.m_GameObject.GetComponent<Renderer>();
					// This is sent whether or not the camera can see the object, unlike Unity,
					// which sends it only while the object is visible to that camera.
					if (r != null && r.enabled) Send(b, OnWillRenderObject);
				}
				CameraMessage(cam, OnPreRender);
				CameraMessage(cam, OnPostRender);
			}
		}

		static void CameraMessage(Camera cam, int message) {
			if (cam.destroyed) return;
			foreach (Component c in cam.m_GameObject.components.ToArray()) {
				if (c is MonoBehaviour b && b.messages != null && b.started && Live(b)) Send(b, message);
			}
		}

		internal static void SendDestroy(MonoBehaviour b) {
			if (b.destroySent || b.messages == null) return;
			b.destroySent = true;
			Send(b, OnDestroy);
		}

		// Calls a message by name on every behaviour of the object, with the argument or without (OnCollisionEnter/Exit).
		internal static void SendMessage(GameObject go, string name, object arg) {
			foreach (Component c in go.components.ToArray()) {
				if (!(c is MonoBehaviour b) || b.destroyed || b.messages == null) continue;
				Messages ms = b.messages;
				string key = arg == null ? name : name + "|" + arg.GetType().FullName;
				if (!ms.byName.TryGetValue(key, out MethodInfo m)) {
					m = arg == null ? null : ms.Find(name, new[] { arg.GetType() });
					if (m == null) m = ms.Find(name, Type.EmptyTypes);
					ms.byName[key] = m;
				}
				if (m != null) Call(b, m, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
		}

		// Clears the scene and all static state of the stand-in, for a fresh scene.
		public static void Reset() {
			foreach (GameObject g in GameObject.all) {
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			GameObject.all.Clear();
			behaviours.Clear();
			dirty = false;
			Object.ResetState();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Resources.Reset();
			Physics.ResetState();
			RenderSettings.Reset();
		}
	}
}

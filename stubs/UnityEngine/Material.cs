// Stand-in for Unity's UnityEngine (not the real engine): materials keep their shader and properties; shaders are names.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<string, object> props = new Dictionary<string, object>();
		internal Renderer owner;
		public Shader shader;
		public int renderQueue = 2000;

		public Material(Material source) {
			if (source == null) {
				shader = Shader.Find("Diffuse");
				return;
			}
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			props = new Dictionary<string, object>(source.props);
		}

		public Color color {
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture {
			get { return Get("_MainTex") as Texture; }
			set { props["_MainTex"] = value; }
		}

		public bool HasProperty(string name) {
			// True for _Color and _MainTex whatever the shader, unlike Unity, where the shader
			// decides.
			return name == "_Color" || name == "_MainTex" || props.ContainsKey(name);
		}

		public Color GetColor(string name) {
			object v = Get(name);
			if (v is Color)
				return (Color)v;
			return name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetColor(string name, Color value) {
			props[name] = value;
		}

		public void SetFloat(string name, float value) {
			props[name] = value;
		}

		public void SetTexture(string name, Texture value) {
			props[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 offset) {
			props[name + "#offset"] = offset;
		}

		object Get(string name) {
			object v;
			return props.TryGetValue(name, out v) ? v : null;
		}
	}

	public class Shader : Object {
		static Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name gets a shader here; Unity gives null for an unknown one.
		/// </summary>
		public static Shader Find(string name) {
			if (name == null)
				return null;
			Shader s;
			if (!found.TryGetValue(name, out s)) {
				s = new Shader();
				s.name = name;
				found[name] = s;
			}
			return s;
		}
	}
}

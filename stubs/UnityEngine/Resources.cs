// Stand-in for Unity's UnityEngine (not the real engine): Resources.Load reads Assets/Resources/<path>.<ext> under the working directory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		static readonly string[] extensions = { ".prefab", ".png", ".jpg", ".mat", ".physicmaterial", ".wav", ".ogg", ".mp3" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance) {
			foreach (string ext in extensions) {
				if (!systemTypeInstance.IsAssignableFrom(AssetType(ext))) continue;
				string key = path + ext;
				if (!cache.TryGetValue(key, out Object asset)) {
					string file = Path.Combine("Assets", "Resources", key);
					asset = File.Exists(file) ? Read(file, ext) : null;
					cache[key] = asset;
				}
				if (asset != null) return asset;
			}
			return null;
		}

		static Type AssetType(string ext) {
			switch (ext) {
				case ".prefab": return typeof(GameObject);
				case ".png":
				case ".jpg": return typeof(Texture2D);
				case ".mat": return typeof(Material);
				case ".physicmaterial": return typeof(PhysicMaterial);
				default: return typeof(AudioClip);
			}
		}

		// A prefab is a blank asset object; each non-empty line of its file names a component to add, as
		// "Type", "child/Type" (on a child of that name, made if missing; "child/" makes only the child),
		// "Animation:clip1,clip2" (an Animation holding those clips), "MeshFilter:Cube" (a primitive's mesh) or
		// "Transform:x,y,z" (the local position).
		static Object Read(string file, string ext) {
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			switch (ext) {
				case ".prefab":
					GameObject go = new GameObject(name, true);
					foreach (string line in File.ReadAllLines(file)) {
						string[] path = line.Trim().Split('/');
						GameObject owner = go;
						for (int i = 0; i < path.Length - 1; i++) {
							Transform child = owner.transform.Find(path[i]);
							if (child == null) {
								child = new GameObject(path[i], true).transform;
								child.parent = owner.transform;
							}
							owner = child.gameObject;
						}
						string[] type = path[path.Length - 1].Split(':');
						if (type[0].Length == 0) continue;
						if (type[0] == "Transform") {
							string[] v = type[1].Split(',');
							owner.transform.localPosition = new Vector3(float.Parse(v[0]), float.Parse(v[1]), float.Parse(v[2]));
							continue;
						}
						Component c = owner.AddComponent(type[0]);
						if (type.Length > 1 && c is MeshFilter)
							((MeshFilter)c).sharedMesh = GameObject.PrimitiveMesh((PrimitiveType)Enum.Parse(typeof(PrimitiveType), type[1]));
						else if (type.Length > 1) {
							foreach (string clip in type[1].Split(','))
								((Animation)c).AddClip(new AnimationClip(), clip);
						}
					}
					return go;
				case ".png":
				case ".jpg": return Texture2D.FromFile(file);
				case ".mat": asset = new Material((Material)null); break;
				case ".physicmaterial": asset = new PhysicMaterial(); break;
				default: asset = new AudioClip(); break;
			}
			asset.name = name;
			return asset;
		}

		public static void UnloadUnusedAssets() {
		}

		internal static void Reset() {
			cache.Clear();
		}
	}
}

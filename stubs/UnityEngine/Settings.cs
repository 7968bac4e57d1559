// Stand-in for Unity's UnityEngine (not the real engine): render and quality settings keep their values; static batching does nothing.
namespace UnityEngine {
	public static class RenderSettings {
		public static Color ambientLight;
		public static Color fogColor;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Material skybox;

		static RenderSettings() {
			Reset();
		}

		internal static void Reset() {
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			skybox = null;
		}
	}

	public static class QualitySettings {
		public static int GetQualityLevel() {
			return 3;
		}
	}

	public static class StaticBatchingUtility {
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) {
		}
	}
}

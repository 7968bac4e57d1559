// Stand-in for Unity's UnityEngine (not the real engine): a 1280x720 window.
namespace UnityEngine {
	public struct Resolution {
		public int width;
		public int height;
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }
		public static bool showCursor = true;
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): a light keeps its values; nothing is lit.
namespace UnityEngine {
	public class Light : Behaviour {
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public int cullingMask = -1;
	}
}

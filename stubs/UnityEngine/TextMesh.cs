// Stand-in for Unity's UnityEngine (not the real engine): a text mesh keeps its text and size; its renderer's bounds estimate the text's extent.
namespace UnityEngine {
	public class TextMesh : Component {
		public string text = "";
		public int fontSize;
		public float characterSize = 1f;

		// About 10 font pixels a unit per line at characterSize 1; CJK glyphs a full line high wide, others half.
		internal Bounds LocalBounds() {
			float line = (fontSize > 0 ? fontSize : 13) * 0.1f * characterSize;
			string[] lines = (text ?? "").Split('\n');
			float width = 0f;
			foreach (string l in lines) {
				float w = 0f;
				foreach (char c in l)
					w += c >= '\u2e80' ? line : line * 0.5f;
				width = Mathf.Max(width, w);
			}
			return new Bounds(Vector3.zero, new Vector3(width, line * lines.Length, 0f));
		}
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): Rect (x, y from the lower-left in viewports, width, height).
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}
}

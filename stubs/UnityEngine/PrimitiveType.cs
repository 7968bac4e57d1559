// Stand-in for Unity's UnityEngine (not the real engine): the primitive shapes GameObject.CreatePrimitive makes.
namespace UnityEngine {
	public enum PrimitiveType {
		Sphere = 0,
		Cube = 3
	}
}

// Stand-in for Unity's UnityEngine (not the real engine): Matrix4x4, column-major, this[row, col], column vectors.
using System.Runtime.CompilerServices;
using N = System.Numerics.Matrix4x4;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		// Declared column by column so that this[index] is column-major as in Unity.
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		/// <summary>
		/// Unlike Unity, which throws IndexOutOfRangeException outside 0 to 15, this indexer checks
		/// no range.
		/// </summary>
		public float this[int index]
		{
			get => Unsafe.Add(ref m00, index);
			set => Unsafe.Add(ref m00, index) = value;
		}

		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		N ToN() => new N(m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);

		static Matrix4x4 FromN(N n) => new Matrix4x4 {
			m00 = n.M11, m01 = n.M12, m02 = n.M13, m03 = n.M14, m10 = n.M21, m11 = n.M22, m12 = n.M23, m13 = n.M24,
			m20 = n.M31, m21 = n.M32, m22 = n.M33, m23 = n.M34, m30 = n.M41, m31 = n.M42, m32 = n.M43, m33 = n.M44 };

		public Matrix4x4 inverse => N.Invert(ToN(), out N r) ? FromN(r) : default;

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => FromN(a.ToN() * b.ToN());

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 x = q * new Vector3(s.x, 0f, 0f), y = q * new Vector3(0f, s.y, 0f), z = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4 {
				m00 = x.x, m10 = x.y, m20 = x.z, m01 = y.x, m11 = y.y, m21 = y.z,
				m02 = z.x, m12 = z.y, m22 = z.z, m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f };
		}

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f), d = zNear - zFar;
			return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = (zFar + zNear) / d, m23 = 2f * zFar * zNear / d, m32 = -1f };
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) => new Matrix4x4 {
			m00 = 2f / (right - left), m11 = 2f / (top - bottom), m22 = -2f / (zFar - zNear),
			m03 = -(right + left) / (right - left), m13 = -(top + bottom) / (top - bottom), m23 = -(zFar + zNear) / (zFar - zNear), m33 = 1f };

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float w = 1f / (m30 * p.x + m31 * p.y + m32 * p.z + m33);
			return MultiplyPoint3x4(p) * w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m03, m13, m23);

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(
			m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
	}
}

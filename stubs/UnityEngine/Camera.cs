// Stand-in for Unity's UnityEngine (not the real engine): Camera with real projections; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1 }

	public enum RenderingPath { VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	// Camera space looks down -z as in Unity (worldToCameraMatrix); the camera's object looks down its +z.
	public class Camera : Behaviour
	{
		public float depth, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderingPath renderingPath = RenderingPath.Forward;
		Matrix4x4? customProjection;

		public static Camera[] allCameras =>
			Object.SceneComponents<Camera>().Where(c => c.enabled).OrderBy(c => c.depth).ToArray();

		public float fov { get => fieldOfView; set => fieldOfView = value; }

		/// <summary>
		/// Read-only here; Unity's aspect can also be set to override the screen ratio.
		/// </summary>
		public float aspect => Screen.width * rect.width / (Screen.height * rect.height);

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (customProjection.HasValue) return customProjection.Value;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float w = orthographicSize * aspect;
				return Matrix4x4.Ortho(-w, w, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
			}
			set => customProjection = value;
		}

		public void ResetProjectionMatrix() => customProjection = null;

		public Matrix4x4 worldToCameraMatrix =>
			Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f, 1f, -1f)) *
			Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;

		/// <summary>
		/// Draws nothing; Unity renders the camera's view to its target at once.
		/// </summary>
		public void Render() { }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(position), n = projectionMatrix.MultiplyPoint(c);
			return new Vector3((n.x + 1f) * 0.5f, (n.y + 1f) * 0.5f, -c.z);
		}

		// The point at z world units in front of the camera, on the line through the viewport point.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
			Vector3 near = inv.MultiplyPoint(new Vector3(x, y, -1f)), far = inv.MultiplyPoint(new Vector3(x, y, 1f));
			Vector3 c = near + (far - near) * ((position.z + near.z) / (near.z - far.z));
			return worldToCameraMatrix.inverse.MultiplyPoint3x4(c);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 v = ScreenToViewportPoint(position);
			Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(a, ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane)) - a);
		}

		Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
	}
}

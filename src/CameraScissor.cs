/*
 * Makes a camera draw only a sub-rectangle of its normal view. The image inside that rectangle is
 * cropped from the full view rather than squeezed. OnPreRender takes the rectangle from
 * scissorRect, which the map interface can update first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraScissor : MonoBehaviour
{
	public Rect scissorRect = new Rect (0f, 0f, 1f, 1f);

	public static void SetScissorRect (Camera cam, Rect r)
	{
		// A rect hanging off the left or bottom loses that overhang from its width or height. For
		// example, x -0.2 with width 0.5 becomes x 0 with width 0.3.
		if (r.x < 0) {
			r.width += r.x;
			r.x = 0;
		}
		if (r.y < 0) {
			r.height += r.y;
			r.y = 0;
		}
		// This trims the rect at the right and top edges of the viewport.
		r.width = Mathf.Min (1 - r.x, r.width);
		r.height = Mathf.Min (1 - r.y, r.height);
		cam.rect = new Rect (0f, 0f, 1f, 1f); // Raycasting messes if I set after calculations, not before.  So whatever.
		cam.ResetProjectionMatrix ();
		Matrix4x4 m1 = cam.projectionMatrix;
		cam.rect = r;
		Matrix4x4 m2 = Matrix4x4.TRS (
			               new Vector3 (r.x, r.y, 0),
			                 Quaternion.identity,
			               new Vector3 (r.width, r.height, 1f)
		               );
		Matrix4x4 m3 = Matrix4x4.TRS (
			               new Vector3 (1 / r.width - 1f, 1 / r.height - 1, 0),
            Quaternion.identity,
            new Vector3 (1 / r.width, 1 / r.height, 1)
        );
		Matrix4x4 m4 = Matrix4x4.TRS (
			               new Vector3 (-r.x * 2 / r.width, -r.y * 2 / r.height, 0),
            Quaternion.identity,
            Vector3.one
        );
		// The matrices applied after m1 stretch the chosen part of the full-view projection over
		// the small viewport. For r = (0.5, 0, 0.5, 1), x maps to 2x+1 and then to 2x-1, so the
		// right half of the full view fills the rect.
		cam.projectionMatrix = m4 * m3 * m1;
	}

	/// <summary>
	/// The map interface gets to adjust scissorRect before every render of this camera.
	/// </summary>
	void OnPreRender ()
	{
		if (MapInterface.current != null) {
			MapInterface.current.setScissorRect ();
		}
		SetScissorRect (camera, scissorRect);
	}
}

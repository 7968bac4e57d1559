using UnityEngine;
using System.Collections.Generic;

public class CameraScissor : MonoBehaviour
{
	public Rect scissorRect = new Rect (0f, 0f, 1f, 1f);

	/// <summary>
	/// Clamps the rectangle to the unit viewport, then sets the viewport and rescales the
	/// full-screen projection so the scene is cut off at the rectangle rather than squeezed into
	/// it.
	/// </summary>
	public static void SetScissorRect (Camera cam, Rect r)
	{
		if (r.x < 0) {
			r.width += r.x;
			r.x = 0;
		}
		if (r.y < 0) {
			r.height += r.y;
			r.y = 0;
		}
		r.width = Mathf.Min (1 - r.x, r.width);
		r.height = Mathf.Min (1 - r.y, r.height);
		// The viewport is reset to full screen before reading the projection so m1 is the
		// unclipped matrix.
		cam.rect = new Rect (0f, 0f, 1f, 1f); // Raycasting messes if I set after calculations, not before.  So whatever.
		cam.ResetProjectionMatrix ();
		Matrix4x4 m1 = cam.projectionMatrix;
		cam.rect = r;
		Matrix4x4 m2 = Matrix4x4.TRS (
			               new Vector3 (r.x, r.y, 0),
			                 Quaternion.identity,
			               new Vector3 (r.width, r.height, 1f)
		               );
		// Scales by 1 / width and 1 / height, so a zero width or height after clamping yields
		// infinite values.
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
		cam.projectionMatrix = m4 * m3 * m1;
	}

	/// <summary>
	/// Lets the map interface update scissorRect each frame before it is applied.
	/// </summary>
	void OnPreRender ()
	{
		if (MapInterface.current != null) {
			MapInterface.current.setScissorRect ();
		}
		SetScissorRect (camera, scissorRect);
	}
}

public class IslandMapPathDefinition
{
	public string level;
	public static float curveAmount = 1f;
	public IslandMapPointDefinition startPoint;
	public IslandMapPointDefinition endPoint;
	public List<IslandMapPointDefinition> midPoints = new List<IslandMapPointDefinition> ();
	public float[] curveParams;

	/// <summary>
	/// Rerolls 1 to 4 random curve terms until the sampled offset stays within 0.5 everywhere,
	/// keeping curves inside their tile band.
	/// </summary>
	public IslandMapPathDefinition ()
	{
		while (true) {
			curveParams = new float[Random.Range (1, 5) * 2];
			for (int i = 0; i < curveParams.Length; i++) {
				curveParams [i] = Random.Range (-1f, 1f);
			}
			bool good = true;
			for (float f = 0; f < 1f; f += 0.01f) {
				if (Mathf.Abs (offset (f)) > 0.5f) {
					good = false;
				}
			}
			if (good) {
				break;
			}
		}
	}

	public List<IslandMapPointDefinition> allPoints ()
	{
		List<IslandMapPointDefinition> ret = new List<IslandMapPointDefinition> ();
		ret.Add (startPoint);
		ret.Add (endPoint);
		foreach (IslandMapPointDefinition pd in midPoints) {
			ret.Add (pd);
		}
		return ret;
	}

	public bool hasPoint (IslandMapPointDefinition pd)
	{
		if (startPoint == pd) {
			return true;
		}
		if (endPoint == pd) {
			return true;
		}
		foreach (IslandMapPointDefinition ipd in midPoints) {
			if (ipd == pd) {
				return true;
			}
		}
		return false;
	}

	public float offset (float x)
	{
		float ret = 0;
		for (int i = 0; i < curveParams.Length / 2; i++) {
			ret += somemod (x, curveParams [i * 2], curveParams [i * 2 + 1]);
		}
		return ret;
	}

	/// <summary>
	/// The x * (1 - x) factor makes every curve 0 at both ends, so paths always meet their start
	/// and end points.
	/// </summary>
	public float somemod (float x, float off, float mult = 1f)
	{
		return x * (1 - x) * (x - off) * mult;
	}

	public Vector2 curveVector (Vector2 inv)
	{
		// Tile x runs from -5 to 5 across the path, mapped to 0 to 1 for the curve, and the offset
		// is scaled back by 10.
		inv.y += offset ((inv.x + 5f) / 10f) * 10f * curveAmount;
		return inv;
	}

	/// <summary>
	/// Projects the point's relative position onto the straight line between endpoints, then shifts
	/// it sideways by the curve offset so mid-points sit on the drawn curve.
	/// </summary>
	public void fixMidPoint (IslandMapPointDefinition mp)
	{
		float totalDistance = Vector2.Distance (startPoint.position, mp.position);
		float distanceToEnd = Vector2.Distance (endPoint.position, mp.position);
		float cfromstart = totalDistance / (totalDistance + distanceToEnd);
		Vector2 rotationvector = endPoint.position - startPoint.position;
		Vector2 standardVector = startPoint.position * (1 - cfromstart) + endPoint.position * cfromstart;
		Vector2 offsetvector = new Vector2 (-rotationvector.y, rotationvector.x).normalized;
		standardVector += offsetvector * offset (cfromstart) * curveAmount;
		mp.position = standardVector;
	}
}

public class BackgroundDecorationDefinition
{
	public int numLow = 1;
	public int numHigh = 1;
	public float scaleLow = 1f;
	public float scaleHigh = 1f;
	public string seed;
	public List<string> models;
	public bool modelFromScene = false;
	public Vector3 positionLow;
	public Vector3 positionHigh;
	public float rotationLow;
	public float rotationHigh;
	public string themeMultiplier = string.Empty;
	public string mergeClass = string.Empty;
	public bool orientToStart = false;
	public bool removeFromStory = false;
	public string placeOn = string.Empty;
	public Vector3 finalScale = Vector3.one;
	public float scaleFalloff = 10f;
	public float scaleFalloffConstant = 0.3f;
	public bool tiles = false;
	public float tileScaleYLow = 0.1f;
	public float tileScaleYHigh = 1f;
	public int variation = 0;
	public int terrainType = 0;
	public bool allowUnderwater = true;
	public string themeHeightMultiplier = string.Empty;
	public bool consumeNode = false;
	public bool setColor = true;
	public bool colorLikeTerrain = false;
	public int placePosition = 0;

	public BackgroundDecorationDefinition ()
	{
	}
}

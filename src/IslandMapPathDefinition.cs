/*
 * Defines one path on the island map by its start, end and middle points, with a random sideways
 * bend. The constructor draws 1 to 4 cubic terms and redraws them until the summed offset stays
 * within ±0.5 over 0 to 1. offset drives two uses: curveVector bends tile-mesh vertices for
 * drawing, and fixMidPoint moves middle points onto the same bend, perpendicular to the
 * start-to-end line. The shared static curveAmount scales both.
 */
using UnityEngine;
using System.Collections.Generic;

public class IslandMapPathDefinition
{
	/// <summary>
	/// This holds the name of the screen assigned to this path, and the island's screen generation
	/// fills it in.
	/// </summary>
	public string level;
	public static float curveAmount = 1f;
	public IslandMapPointDefinition startPoint;
	public IslandMapPointDefinition endPoint;
	public List<IslandMapPointDefinition> midPoints = new List<IslandMapPointDefinition> ();
	public float[] curveParams;

	public IslandMapPathDefinition ()
	{
		while (true) {
			// The integer Random.Range excludes its upper bound, so this gives 2, 4, 6 or 8
			// values, read as (off, mult) pairs.
			curveParams = new float[Random.Range (1, 5) * 2];
			for (int i = 0; i < curveParams.Length; i++) {
				curveParams [i] = Random.Range (-1f, 1f);
			}
			bool good = true;
			// The check samples 100 points from 0 to 0.99, so it ignores peaks between samples.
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
		// The order is start, then end, then the middle points.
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

	public float somemod (float x, float off, float mult = 1f)
	{
		// The x(1−x) factor makes every term zero at 0 and 1, so path ends never move. With x 0.5,
		// off 0 and mult 1, the term is 0.25 × 0.5 = 0.125.
		return x * (1 - x) * (x - off) * mult;
	}

	public Vector2 curveVector (Vector2 inv)
	{
		// Mesh X in −5..5 maps to 0..1 along the path, and the offset is scaled by 10 to mesh
		// units.
		inv.y += offset ((inv.x + 5f) / 10f) * 10f * curveAmount;
		return inv;
	}

	public void fixMidPoint (IslandMapPointDefinition mp)
	{
		float totalDistance = Vector2.Distance (startPoint.position, mp.position);
		float distanceToEnd = Vector2.Distance (endPoint.position, mp.position);
		// This is the fraction of the way from start to end, judged by the point's distances to
		// both ends. Distances 3 and 1 give 0.75.
		float cfromstart = totalDistance / (totalDistance + distanceToEnd);
		Vector2 rotationvector = endPoint.position - startPoint.position;
		Vector2 standardVector = startPoint.position * (1 - cfromstart) + endPoint.position * cfromstart;
		// The start-to-end direction rotated 90 degrees and normalized gives the sideways
		// direction for the bend.
		Vector2 offsetvector = new Vector2 (-rotationvector.y, rotationvector.x).normalized;
		standardVector += offsetvector * offset (cfromstart) * curveAmount;
		mp.position = standardVector;
	}
}

/*
 * Stores an x, y map position together with a def string.
 */
using UnityEngine;

public class InterestPoint
{
	public InterestPoint()
	{
	}

	public float x;

	public float y;

	public string def;
}

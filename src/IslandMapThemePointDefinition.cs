/*
 * Holds a named theme placed at a position, with a range and a strength.
 */
using UnityEngine;

public class IslandMapThemePointDefinition
{
	public IslandMapThemePointDefinition()
	{
	}

	public Vector3 position;

	public string theme;

	public float range;

	public float strength;
}

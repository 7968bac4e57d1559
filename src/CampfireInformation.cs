/*
 * Holds a respawn point: its level, campfire coordinates and an optional recorded player position.
 */
using UnityEngine;

public class CampfireInformation
{
	public bool exists;

	public string context = string.Empty;

	public string level;

	public float x;

	public float y;

	public bool gotPlayerLocation;

	public float playerLocationX;

	public float playerLocationY;
}

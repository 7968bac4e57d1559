/*
 * Picks island width and height from hashes of the current island seed with fixed suffixes, and
 * reports a chance of 100.
 */
using UnityEngine;

public class IslandPropertySize : IslandProperty {

	public int width;
	public int height;

	public override void init () {
		width = Tools.jenkinsRange (
			RandomIsland.current.jenkinsSeed + "_islandwidth", 10, 30);
		height = Tools.jenkinsRange (
			RandomIsland.current.jenkinsSeed + "_islandheight", 10, 10);
	}
	public override float chance () {
		return 100.0f;
	}
}

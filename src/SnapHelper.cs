/*
 * Keeps snap positions and rotations for one game object; addLocation appends one entry per call.
 */
using UnityEngine;
using System.Collections.Generic;


public class SnapHelper
{
	public GameObject obj;
	

	public List<SnapLocation> locations = new List<SnapLocation>();



	public void addLocation(Vector3 position, Quaternion rotation){
		SnapLocation loc = new SnapLocation();
		loc.position = position;
		loc.rotation = rotation;
		locations.Add(loc);
	}
	public void updateSnap ()
	{
		
	}
}

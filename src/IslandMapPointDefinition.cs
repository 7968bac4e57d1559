/*
 * A plain data holder for one map point: its position, type, n and midpoint flag.
 */
using UnityEngine;

public class IslandMapPointDefinition{
	public Vector3 position;
	public string type;
	public int n;
	public bool midpoint;
	public IslandMapPointDefinition(){
		
	}
}

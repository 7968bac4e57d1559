/*
 * Holds an object's starting transform, its collider snapshot and two placement flags.
 */
using UnityEngine;

public class CraftingScreenObject {
	
	public Vector3 startPosition;
	public Vector3 startScale;
	public Quaternion startRotation;
	
	public bool initial;
	public ColliderDefinition colliderDefinition;
	
	public bool resetPositionToPlayer = true;
}

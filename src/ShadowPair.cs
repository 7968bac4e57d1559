using UnityEngine;

/// <summary>
/// A mesh object of a ShadowCollider and the trigger object that mirrors it.
/// </summary>
public class ShadowPair
{
	public GameObject main;

	public GameObject shadow;
}

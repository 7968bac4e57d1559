/*
 * Shrinks its object linearly from full scale to zero over 50 Update calls, one tick each, then
 * destroys it.
 */
using System;
using UnityEngine;

public class ObjectParticlesBehaviour : MonoBehaviour
{
	public float ticks;

	private void Start()
	{
	}
	
	private void Update()
	{
		this.ticks += 1f;
		float lifetime = 50f;
		base.transform.localScale = Vector3.one * (1f - this.ticks / lifetime);
		if (this.ticks > lifetime) {
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}

/*
 * Floats the item upward on each update, swaying sideways on a sine of randTicks.
 */
using UnityEngine;

public class ItemPropertyDrift : ItemProperty {

	public override void update(){
		item.transform.position += Vector3.up * 0.01f;
		item.transform.position += Vector3.right * Mathf.Sin(randTicks / 100.0f) * 0.01f;
	}

}

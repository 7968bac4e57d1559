/*
 * Straight-line flight: flyTowards snaps the item to face the point, then moves it at most speed
 * units per call without overshooting, and does nothing while the item link is null.
 */
using UnityEngine;

public class AnimalMovementFly : AnimalMovement {
	
	public void flyTowards(Vector3 position, float speed){
		if (item==null) return;
		Quaternion from = item.gameObject.transform.rotation;
		item.gameObject.transform.rotation = Quaternion.identity; // reset rotation
		item.gameObject.transform.LookAt(position);
		Quaternion to = item.gameObject.transform.rotation;
		
		item.gameObject.transform.rotation = to;
		
		float angle = 0;
		Vector3 fromAxis, toAxis;
		from.ToAngleAxis(out angle, out fromAxis);
		to.ToAngleAxis(out angle, out toAxis);
		
		Debug.DrawLine(item.transform.position, position);
		
		item.gameObject.transform.position = Vector3.MoveTowards(item.gameObject.transform.position, position, speed);
	}
}

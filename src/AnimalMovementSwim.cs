/*
 * Swimming movement: swimTowards turns the fish gradually toward a point and moves it there, while
 * updateMovement and idleSwim do nothing.
 */
using UnityEngine;

public class AnimalMovementSwim : AnimalMovement {
	
	public float distanceDot;
	public Quaternion fromToRotation;
	
	public float rotateSpeed = 0.01f;
	public Vector3 rotateVector = Vector3.up*90;
	
	public override void updateMovement(){
	}
	
	public void idleSwim(){
		
	}
	
	public void swimTowards(Vector3 position, float speed){
		Quaternion from = item.gameObject.transform.rotation;
		item.gameObject.transform.LookAt(position);
		item.gameObject.transform.Rotate(rotateVector);
		Quaternion to = item.gameObject.transform.rotation;

		
		float angle;
		Vector3 fromAxis, toAxis;
		from.ToAngleAxis(out angle, out fromAxis);
		to.ToAngleAxis(out angle, out toAxis);
		fromToRotation = Quaternion.FromToRotation(fromAxis, toAxis);
		distanceDot = Quaternion.Dot(from, to);
		
		// With rotateSpeed at 0.01 each call covers 1% of the turn. The goal faces the point plus
		// rotateVector, which is 90 degrees about up by default.
		item.gameObject.transform.rotation = Quaternion.Slerp(from,to, rotateSpeed);
		
		float sangle, sswimwardAngle;
		Vector3 scenterAxis, sswimAxis;
		from.ToAngleAxis(out sangle, out scenterAxis);
		to.ToAngleAxis(out sswimwardAngle, out sswimAxis);
		
		item.gameObject.transform.position = Vector3.MoveTowards(item.gameObject.transform.position, position, speed);
		
		// Velocity is zeroed so the physics body adds no drift to the position set directly above.
		GameObjectTools.setVelocity(item.gameObject.rigidbody, Vector3.zero);
	}
}

/*
 * Makes go follow an item's transform with a lag of delay updates by queuing each update's
 * position and rotation. Until more than delay samples are queued the object stays hidden. After
 * that, each update shows it at the oldest sample and drops that sample, keeping delay entries
 * queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterTrail
{
	public GameObject go;

	public int delay;

	public List<Vector3> positions = new List<Vector3>();

	public List<Quaternion> rotations = new List<Quaternion>();
	
	public void update(ItemPropertyWater waterProperty)
	{
		if (go == null) {
			return;
		}
		positions.Add(waterProperty.item.transform.position);
		rotations.Add(waterProperty.item.transform.rotation);
		if (positions.Count > delay) {
			Vector3 position = positions[0];
			Quaternion localRotation = rotations[0];
			positions.RemoveAt(0);
			rotations.RemoveAt(0);
			go.transform.position = position;
			go.transform.rotation = localRotation;
			go.renderer.enabled = true;
		} else {
			go.renderer.enabled = false;
		}
	}
}

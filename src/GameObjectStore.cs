using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps an object's position, rotation and scale so they can be put back after it was moved for a while.
/// </summary>
public class GameObjectStore {
	static Dictionary<GameObject, Vector3> positions = new Dictionary<GameObject, Vector3>();
	static Dictionary<GameObject, Quaternion> rotations = new Dictionary<GameObject, Quaternion>();
	static Dictionary<GameObject, Vector3> scales = new Dictionary<GameObject, Vector3>();

	public static void storeTransform(GameObject go){
		positions[go] = go.transform.position;
		rotations[go] = go.transform.rotation;
		scales[go] = go.transform.localScale;
	}

	// Does nothing for an object that was not stored; each stored transform is applied once.
	public static void applyTransform(GameObject go){
		if(!positions.ContainsKey(go)) return;
		go.transform.localScale = scales[go];
		go.transform.position = positions[go];
		go.transform.rotation = rotations[go];
		positions.Remove(go);
		rotations.Remove(go);
		scales.Remove(go);
	}
}

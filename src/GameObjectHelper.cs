/*
 * Provides a rising-edge latch per name. latch returns true only on a true call whose previous
 * call for that name was false or absent, storing the state as 0 or 1 under name + "_latch".
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectHelper
{
	public GameObject go;
	
	public Dictionary<string, float> vals = new Dictionary<string, float>();
	
	public bool latch(string name, bool isTrue)
	{
		// Past 10000 keys this only logs; the entry is still added.
		if (vals.Keys.Count > 10000) {
			Debug.Log("LogicTools dictionary full");
		}
		string key = name + "_latch";
		if (!vals.ContainsKey(key)) {
			vals[key] = 0.0f;
		}
		if (isTrue) {
			if (vals[key] < 0.5f) {
				vals[key] = 1.0f;
				return true;
			}
		} else {
			vals[key] = 0.0f;
		}
		return false;
	}
}

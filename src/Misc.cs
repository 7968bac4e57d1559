/*
 * Picks a material from a GameObject's name, checking stone before sand, otherwise "default".
 */
using UnityEngine;

public class Misc {

	public Misc() {}

	public static string getMaterial(GameObject go) {
		if(go == null) return "default";
		if(go.name.IndexOf("stone") != -1) return "stone";
		if(go.name.IndexOf("sand") != -1) return "sand";
		return "default";
	}
}

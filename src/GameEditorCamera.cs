/*
 * While a game editor exists and is not running, puts the main camera 150 units above a point
 * panned with WASD and pitches it 60 degrees down. Each held key moves the point one unit per
 * call.
 */
using UnityEngine;

public class GameEditorCamera {
	public static Vector3 pos = Vector3.zero;

	public static void updateCamera(){
		if (GameEditor.editor != null && !GameEditor.editor.running){
			CachedAccess.mainCamera.transform.position = pos+Vector3.up*150f;
			CachedAccess.mainCamera.transform.LookAt(Player.current.transform.position);
			CachedAccess.mainCamera.transform.eulerAngles = Vector3.right*60;
		} 
		if (GameEditor.editor != null && !GameEditor.editor.running) {
			if (Input.GetKey(KeyCode.A)) {
				pos+=Vector3.left;
			}
			if (Input.GetKey(KeyCode.D)) {
				pos+=Vector3.right;
			}
			if (Input.GetKey(KeyCode.W)) {
				pos+=Vector3.forward;
			}
			if (Input.GetKey(KeyCode.S)) {
				pos+=Vector3.back;
			}
		}
	}
}

/*
 * Acts as an in-game cursor. Each physics step it moves this object to the mouse as seen through
 * the GUI camera. The system cursor is shown only while newCursorEnabled is false.
 */
using UnityEngine;

public class Cursor : MonoBehaviour {
	
	public static string image;
	
	public float scale = 0.08f;
	
	public static bool newCursorEnabled = false;

	// Use this for initialization
	void Start () {
		
		Screen.showCursor = !newCursorEnabled;
		
		
		gameObject.renderer.material.shader = Shader.Find("Self-Illumin/Diffuse");
		Destroy(this.collider);
	}
	
	void FixedUpdate () {
		
		Screen.showCursor = !newCursorEnabled;
		
		
		image = "cursor";
		
		if(Player.current.getCurrentItem() != null)
		{
			if(Player.current.getCurrentItem().hasProperty("Throwable"))
			{
			   image = "cursor-throw";
			}
		}
		
		for(int i = 0; i < transform.childCount; i++)
		{
			if(transform.GetChild(i).collider != null)
			{
				transform.GetChild(i).collider.enabled = false;
			}
		}
		
		image = "cursor";
		gameObject.transform.eulerAngles = new Vector3(0.0f,0.0f,180.0f);
		gameObject.layer = 26;
		Camera camera = CachedAccess.guiCamera;
		Vector3 screenPos = Input.mousePosition;
		// Projects the mouse to 5 units in front of the GUI camera, then nudges the cursor
		// slightly down and right.
		screenPos.z = 5.0f;
		transform.position = camera.ScreenToWorldPoint(screenPos);
		
		transform.position += Vector3.down*0.014f+Vector3.right*0.004f;
		
		transform.localScale = new Vector3(scale,scale,0.001f);
		
		// When the custom cursor is off, it is moved 1000 units down instead of being disabled.
		if(!newCursorEnabled)
		{
			transform.position += Vector3.down*1000.0f;
		}
	}
}

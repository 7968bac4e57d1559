/*
 * Controls where one item sits on a shared layer scale, how it turns while dragged, and how
 * see-through it is drawn. staticUpdate moves the static currentLayer within -2..2 from keys and
 * the wheel axis, and updates the shared in-front-of-player fade. Each instance's update reads
 * those statics to set its item's layer and zdepth, apply rotation, and choose alphaOut or
 * alphaIn. Every instance shares the static oldShaders map, so a faded material's first shader can
 * be put back later.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemLayerHelper {

	public float layerDifference = 1;

	public static int currentLayer = 0;

	/// <summary>
	/// Keyed by the material instance ID as a string. Holds the shader a material had before its
	/// first fade, and nothing here removes entries.
	/// </summary>
	public static Dictionary<string,Shader> oldShaders = new Dictionary<string, Shader>();
	public Item item;


	public float currentAlpha = 1;

	public bool alphadOut = false;

	/// <summary>
	/// Signed hold counter: falls by 1 per update while turning left and rises by 1 for right. It
	/// is clamped to ±20 and, once released, decays by 0.75 each update (20, 15, 11.25).
	/// </summary>
	public float rotationDownTime = 0;
	public int rotationDownTimeOverall = 0;

	public float acceleration = 0;

	public int ticks = 0;

	public static bool objectsInFrontOfPlayer = false;
	/// <summary>
	/// Steps by 0.05 per staticUpdate within 0.1..1. The display value snaps to 1 above 0.5 and to
	/// 0.1 otherwise, so starting from 1 it takes ten steps to switch.
	/// </summary>
	public static float inFrontOfPlayerAlpha = 1;

	public static float inFrontOfPlayerAlphaDisplay = 1;

	public bool leftRotateDown(){
		return Input.GetAxis("Rotate") < -0.5f;
	}

	public bool rightRotateDown(){
		return Input.GetAxis("Rotate") > 0.5f;
	}

	public bool leftRotateHit(){
		return Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.Home);
	}

	public bool rightRotateHit(){
		return Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.End);
	}

	/// <summary>
	/// True for every non-kinematic item, in construction or not, so only kinematic items keep a
	/// non-zero layer once released.
	/// </summary>
	public bool resetLayer(){
		if(!item.definition.kinematic && !item.inConstruction()){
			return true;
		}
		if(!item.definition.kinematic){
			return true;
		}
		return false;
	}
	public void update(){

		if(Player.current.item == item){
			return;
		}

		ticks++;

		// While the layer panel is shown, a dragged item takes the current layer; layer -1 with
		// layerDifference 1 gives zdepth 9.
		if(LayerGUIInterface.visible() && item.isReallyDragging()){
			item.definition.layer = currentLayer;
			item.definition.zdepth = 10 + currentLayer*layerDifference;
		}

		if(!item.isReallyDragging () && item.definition.layer !=0 && resetLayer()){
			item.definition.layer = 0;
			item.definition.zdepth = 10;
		}

		if(LayerGUIInterface.visible()){
			item.rigidbody.setAngularVelocity(Vector3.zero);

		}

		if(GameConfig.keyboardRotate){
			if(leftRotateDown()){
				rotationDownTime -= 1;
				rotationDownTimeOverall -= 1;
			}else if(rightRotateDown()){
				rotationDownTime += 1;
				rotationDownTimeOverall += 1;
			}else{
				rotationDownTimeOverall = 0;
				rotationDownTime*=0.75f;
			}
			if(rotationDownTime < - 20){
				rotationDownTime = - 20;
			}
			if(rotationDownTime > 20){
				rotationDownTime = 20;
			}
		}

		if(item.isReallyDragging()){
			if(GameConfig.mouseRotate){
				updateRotationMouse();
			}


			if(GameConfig.keyboardRotate){
				updateRotation();
			}
		


		}


		// With the panel hidden, only items on layer -1 or below fade, and only while the shared
		// in-front fade is at 0.1.
		if(!LayerGUIInterface.visible()){
			if(inFrontOfPlayerAlphaDisplay < 1){
				if(item.definition.layer <= -1){
					alphaOut(inFrontOfPlayerAlphaDisplay);
				}else{
					alphaIn();
				}
			}else{
				alphaIn();
			}
		}else{	
			// Kinematic items below the current layer fade to 0.4. Those on layers the panel hides
			// fade to 0.05, which is low enough for ignoreMouseHits. The rest stay opaque.
			if(canAlphaItem()){
				if(item.definition.layer < currentLayer){
					alphaOut(0.4f);
				}else if(!LayerGUIInterface.layerShouldBeVisible(item.definition.layer)){
					alphaOut(0.05f);
				}else{
					alphaIn ();
				}
			
			}else{
				alphaIn();
			}
		}




		if(item.inInventory()){
			item.definition.layer = 0;
		}

	}

	public bool canAlphaItem(){
		return item.definition.kinematic;
	}

	public bool snapEnabled(){
		return false;
	}

	public void updateRotationMouse(){
		// staticUpdate reads this same axis for layer changes but ignores it when mouseRotate is
		// on. A value of 0.1 with zero acceleration turns 2 degrees.
		float mouseWheel = Input.GetAxis("鼠标滚轴");
		acceleration *= 0.95f;
		if(Mathf.Abs(mouseWheel) > 0.0001f){

			Vector3 a = item.transform.eulerAngles;
			a.z+= mouseWheel * 20 * (1 + acceleration);
			item.transform.eulerAngles = a;
			acceleration += 2;
		}
	}

	public void updateRotation(){

		// At the ±20 clamp this is ±5 degrees per update. Holding left for 8 updates gives -2, and
		// subtracting it adds 2 degrees to z.
		float ROTATE_MULTIPLIER = rotationDownTime/4;

		if(item.inConstruction() && snapEnabled()){
			updateRotationSnap();
			return;
		}

		if(leftRotateDown()){
			item.rigidbody.setAngularVelocity(Vector3.zero);

			Vector3 a = item.transform.eulerAngles;
			a.z-= ROTATE_MULTIPLIER;
			item.transform.eulerAngles = a;
		}

		if(rightRotateDown()){
			item.rigidbody.setAngularVelocity(Vector3.zero);

			Vector3 a = item.transform.eulerAngles;
			a.z-= ROTATE_MULTIPLIER;
			item.transform.eulerAngles = a;
		}
		// Recomputes dragOffset from dragLocalPosition in the new rotation, so it follows the
		// turned item.
		item.draggingHelper.dragOffset = item.transform.TransformPoint(item.draggingHelper.dragLocalPosition) - item.transform.position;
	}

	public void updateRotationSnap(){

		item.rigidbody.setAngularVelocity(Vector3.zero);

		Vector3 eulers = item.transform.eulerAngles;



		int skip = 5;
		if(rotationDownTime > 10 || rotationDownTime < -10){
			skip = 2;
		}

		bool snap = (Mathf.Abs(rotationDownTimeOverall) % skip) == 1;

		if(leftRotateDown() && snap){
			eulers.z = Mathf.Floor((eulers.z+2.5f)/5)*5;
			eulers.z+=5;
		}

		if(rightRotateDown()  && snap){
			eulers.z = Mathf.Floor((eulers.z+2.5f)/5)*5;
			eulers.z-=5;
		}

		item.transform.eulerAngles = eulers;

		item.draggingHelper.dragOffset = item.transform.TransformPoint(item.draggingHelper.dragLocalPosition) - item.transform.position;

	}

	public bool ignoreMouseHits(){
		// Among the fade targets used here, only the 0.05 fade for hidden layers falls below 0.1.
		return currentAlpha < 0.1f;
	}


	public bool wrongLayer(){
		return false;
	}

	/// <summary>
	/// Returns early if already at the target. Otherwise it records each material's shader only the
	/// first time, so a later fade to another value does not store the transparent shader instead.
	/// </summary>
	public void alphaOut(float target = 0.2f){
		if(currentAlpha == target){
			return;
		}

		currentAlpha = target;

		List<GameObject> gos = item.gameObject.getAllGameObjects();
		foreach(GameObject go in gos){
			List<Material> mats = go.getAllMaterials();
			foreach(Material mat in mats){
				string d = mat.GetInstanceID().ToString();
				if(!oldShaders.ContainsKey(d)){
					oldShaders[d] = mat.shader;
				}
				mat.shader = Shader.Find("Transparent/Diffuse");
				Color c =  mat.color;
				c.a = target;
				mat.color = c;
			}
		}
	}

	/// <summary>
	/// Restores the recorded shader, or "Diffuse" if none was recorded. It starts from white when
	/// the material lacks _Color, so alpha can still be set to 1.
	/// </summary>
	public void alphaIn(){
		if(currentAlpha == 1){
			return;
		}

		currentAlpha = 1;

		List<GameObject> gos = item.gameObject.getAllGameObjects();
		foreach(GameObject go in gos){
			List<Material> mats = go.getAllMaterials();
			foreach(Material mat in mats){
				string d = mat.GetInstanceID().ToString();
				if(oldShaders.ContainsKey(d)){
					mat.shader = oldShaders[d];
				}else{
					mat.shader = Shader.Find("Diffuse");
				}
				Color c =  mat.HasProperty("_Color") ? mat.color:Color.white;
				c.a = 1;
				mat.color = c;
			}
		}
	}

	/// <summary>
	/// Layer keys apply in order, so F1 to F5 (setting 2, 1, 0, -1, -2) override Page Up/Down and
	/// Z/C. The wheel or bracket step is then added before clamping.
	/// </summary>
	public static void staticUpdate(){
		if(MainMenu.inMainMenu){
			return;
		}
		if(KeyboardTools.GetDeveloperKeyDown(KeyCode.F8)){
			LevelHibernate.quickSave();
		}

		int oldLayer = currentLayer;

		if(Input.GetKeyDown(KeyCode.PageUp) || Input.GetKeyDown(KeyCode.Z)){
			currentLayer++;
		}
		if(Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.C)){
			currentLayer--;
		}

		for(int i = 0;  i < 5; i++){
			if(Input.GetKeyDown(KeyCode.F1+i)){
				currentLayer = -(i-2);
			}
		}

		// With mouseRotate on, wheel input is left to updateRotationMouse; the bracket keys still
		// force a step of -1 or 1.
		float axis = Input.GetAxis("鼠标滚轴");

		if(GameConfig.mouseRotate){
			axis = 0;
		}

		if(Input.GetKeyDown(KeyCode.LeftBracket)){
			axis = -1;
		}

		if(Input.GetKeyDown(KeyCode.RightBracket)){
			axis = 1;
		}

		if(Mathf.Abs(axis) > 0.05f){
			if(axis > 0){
				currentLayer ++;
			}else{
				currentLayer --;
			}
		}
		currentLayer = Interpolation.clamp(currentLayer, -2,2);

		if(oldLayer != currentLayer){
			Audio.playSound("layer_switch");
		}

		objectsInFrontOfPlayer=Player.current.pointsInFrontCount() > 2;
		if(objectsInFrontOfPlayer){
			inFrontOfPlayerAlpha -= 0.05f;
		}else{
			inFrontOfPlayerAlpha += 0.05f;
		}
		inFrontOfPlayerAlpha = Mathf.Clamp(inFrontOfPlayerAlpha, 0.1f,1);
		inFrontOfPlayerAlphaDisplay = inFrontOfPlayerAlpha > 0.5f ? 1:0.1f;
	}
}

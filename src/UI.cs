/*
 * Screen-space UI element drawn as a flattened cube in front of the GUI camera, placed in a
 * virtual screen 16 units wide whose height follows the window's aspect ratio. create computes
 * screenHeight, then setup builds the display object, joins the default render group and the
 * current GUILayer, queues the element in UIManager.toAdd and parks it at 1000,1000. Each update
 * handles the tooltip and hover fade, follows the parent and, once an element has been hidden or
 * off-screen for more than 50 ticks, stops early before reaching updateLocation. Otherwise it
 * calls updateLocation, which maps x/y to a world position and caches it. Parent, children and
 * link groups form a tree that show, destroy, bringToFront and render-group changes walk
 * recursively.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI
{
	//Camera parameters
	public  static float screenWidth=16;
	public static  float screenHeight=10;
	/// <summary>
	/// Set once from the initial values; create recomputes screenHeight and screenSize every time
	/// it runs.
	/// </summary>
	public static Vector2 screenSize=new Vector2(screenWidth,screenHeight);
	
	public  Vector3 lastPosition;
	public Vector3 lastCameraPosition;
	//For object Management
	public  float x=15.5F;
	public  float y=9.5f;
	public float width = 1f;
	public float height = 1f;
	public bool visible = true;
	
	public string name = string.Empty;
	
	public float baseAlpha = 1f;
	
	public float 	transitionAlpha = 1f;
	
	/// <summary>
	/// A random start spreads updateLocation's periodic full refresh (randTicks % 50 == 0) across
	/// frames for elements created together.
	/// </summary>
	public int randTicks = UnityEngine.Random.Range (0,10000);
	
	public Color baseColor = Color.white;
	public List<UI> children = new List<UI>();
	public List<UI> linkGroup = new List<UI>();
	
	public  GameObject displayObject;
	/// <summary>
	/// Parallax offsets added to x and y when rendering, unless dampen is 0 or shouldFloat is
	/// false.
	/// </summary>
	public  float renderoffx, renderoffy;
	
	public string creationStackTrace = string.Empty;
	
	public float dampen = 1;

	public int alignOverride = -100;
	
	public bool shouldFloat = true;
	
	public Camera camera = CachedAccess.guiCamera;

	public bool addToLayer = true;

	/// <summary>
	/// Taken from currentOffset at setup; worldZ subtracts it, so each newer element sits slightly
	/// closer to the camera.
	/// </summary>
	public float offset;
	
	public bool destroyed=false; //Used to avoid update after destroy
	
	//To Render the Object
	public float handleX=0,handleY=0; //0:topleft 1:centre 2: bottomright //Relative position inside the box
	
	/// <summary>
	/// updateLocation subtracts width*handleX/2 from x; for example, width 2 with handleX 1 renders
	/// one unit left of x.
	/// </summary>
	public int ticks=0; //Number of updates since creation //Used for animations
	
	
	//Rotation
	public float rotation=0;
	
	//Layers
	public GUILayer layer=null;
	
	public UI parent;
	
	public float parentOffsetX;
	
	public float parentOffsetY;
	
	public bool anchor = false;

	public int overTicks;

	public bool setAlphaOnMouseOver;
		
	public bool useApproximateMouseOver;

	public List<ToolTipLine> toolTip;
	public bool toolTipForce;

	public int internalTicks;
	
	public bool skipTransition;
	
	public UIRenderGroup renderGroup;
	
	public bool hiddenFromLayer = false;
	
	public Color lastColor;
	
	public int cachedTileWidth;
	public int cachedTileHeight;

	public float textUIWidth;

	public static bool mouseOverAny (){
		foreach (UI u in UIManager.allUI){
			if (u.mOver ()){
				return true;
			}
		}
		return false;
	}
	
	public void setParent(UI p){
		// Moves this element from the old parent's children to p's. It records the current offset
		// from p so update keeps it following, and gives the whole subtree p's render group. p
		// must not be null.
		if (parent != null && parent.children.Contains (this)){
			parent.children.Remove (this);
		}
		p.children.Add (this);
		parent = p;
		parentOffsetX = x - p.x;
		parentOffsetY = y - p.y;
		setRenderGroupRecursively (parent.renderGroup);
	}
	
	/// <summary>
	/// No clamped alpha can come within 0.001 of this value, so the first setAlpha always applies.
	/// </summary>
	public float lastAlpha = -1230;
	
	//Texture
	public string textureName=string.Empty;
	
	public bool correctLayer(){
		return (layer == GUILayer.getCurrentLayer());
	}
	
	#region Static methods
	public static UI create(){
	
	   // Example: a 1920x1080 window gives screenHeight 16*1080/1920 = 9.
	   screenHeight=screenWidth*(float)UnityEngine.Screen.height/(float)UnityEngine.Screen.width;
	   screenSize=new Vector2(screenWidth,screenHeight);
	   UI res=new UI();
	   res.setup();
	   return res;
	}
	
	public static float currentOffset = 0;
	
	/// <summary>
	/// Each setup advances this shared offset by 0.0001, so later elements get a slightly smaller
	/// worldZ.
	/// </summary>
	public static void advanceCurrentOffset(float multiplier = 1){
		currentOffset += .0001f*multiplier;	
	}
	
	#endregion
	#region Constructor and Realism
	//Load a UI and setup display params
	
	 public virtual void show(bool isVisible = true){
		visible = isVisible;
		foreach (UI u in children){
			u.show (isVisible);
		}
	}
	
	public virtual void hide() {
		show (false);	
	}
	
	public virtual void setup(){
		if (Application.isEditor){
			// Kept only in the editor; mHit prints it when the display object is missing.
			creationStackTrace = Environment.StackTrace.ToString ();
		}
		  setRenderGroup (UIRenderGroup.defaultRenderGroup ());
		  offset = currentOffset;
		  // Order matters here: setTexture needs displayObject, and the renderer stays off at
		  // 1000,1000 until the first updateLocation places the element.
		  displayObject=GameObject.CreatePrimitive(PrimitiveType.Cube);
		  displayObject.name="UI对手";
		  displayObject.renderer.material.shader=Shader.Find("Unlit/UnlitAlphaWithFade");
		  setTexture("empty");
		  displayObject.layer=GameConfig.layerSpecialUI;
		   advanceCurrentOffset();
			if (addToLayer){
				layer = GUILayer.getCurrentLayer ();
				
				GUILayer.addToCurrentLayer (this);
			}
		UIManager.toAdd.Add (this);
		   x=1000;
		y = 1000;
		  displayObject.renderer.enabled=false;
	}
	
	public virtual void setRenderGroupRecursively(UIRenderGroup rg){
		setRenderGroup (rg);
		foreach (UI u in children){
			u.setRenderGroupRecursively (rg);	
		}
	}
	
	public virtual void setRenderGroup(UIRenderGroup rg){
		
		// Keeps group membership exclusive: the element leaves its previous group before joining
		// rg, which must not be null.
		if (renderGroup != null){
			renderGroup.elements.Remove (this);
		}
		renderGroup = rg;
		renderGroup.elements.Add (this);
	}
	

	public virtual void setLayer(GUILayer newLayer){
		if (layer != null){
			layer.removeUI (this);
		}
		if (newLayer != null){
			newLayer.addUI (this);
		}
		layer = newLayer;
	}

	
	public float lastSetAlpha = 1;
	
	public virtual void setAlpha(float alpha){
		lastSetAlpha = alpha;
		// The stored request is clamped and multiplied by baseAlpha and transitionAlpha; for
		// example 0.8 × 0.5 × 1 gives 0.4.
		alpha = Mathf.Clamp01 (alpha) * Mathf.Clamp01 (baseAlpha) * Mathf.Clamp01 (transitionAlpha);
		
		// Skips the renderer update when the result is within 0.001 of the last applied alpha,
		// internalTicks is past 5 and the colour is unchanged.
		if (Mathf.Abs (alpha - lastAlpha) < .001f && internalTicks > 5 && lastColor == baseColor){
			return;
		}
		lastAlpha = alpha;
		lastColor = baseColor;
		GameObjectTools.setAlpha (displayObject, alpha);
		GameObjectTools.setColor (displayObject, baseColor);
	}
	
	public void setDefaultTexture(){
		displayObject.renderer.sharedMaterial.color = new Color (1,1,1,0);
	}
	
	public void setTexture(string texture){
		textureName=texture;

		Texture2D tex = (ResourcesTools.Load (texture) as Texture2D);
		// A missing texture is only logged, and the null texture is still assigned; UVs are then
		// reset to the full image, undoing any setTile.
		if (tex == null){
			Debug.Log ("Texture not found: " +texture);	
		}
		if (displayObject == null){
			return;	
		}
		displayObject.renderer.sharedMaterial.mainTexture = tex;
		
		displayObject.renderer.sharedMaterial.color = Color.white;
		
		GameObjectTools.manipulateUVs(displayObject,0,0,1,1);
		
	}
	
	public void setUVs(float u0, float v0, float u1, float v1){
		GameObjectTools.manipulateUVs(displayObject,u0,v0,u1,v1);
	}
	
	public void setTile(int x, int y){
		setTile (x,y,cachedTileWidth,cachedTileHeight);
	}
	
	/// <summary>
	/// Selects cell (x,y) of a grid of width by height cells and caches the grid size for the
	/// two-argument overload. Example: cell 1,2 of a 4x4 grid gives UVs 0.25,0.5 to 0.5,0.75.
	/// </summary>
	public void setTile(int x, int y, int width, int height){
		if (width == 0 || height == 0){
			Logging.logError ("Zero width/height");	
		}
		float widthF = width;
		float heightF = height;
		float xF = x;
		float yF = y;
		cachedTileWidth = width;
		cachedTileHeight = height;
		setUVs(xF/widthF,yF/heightF,(xF+1)/widthF,(yF+1)/heightF);
	}

	public float textSize = 1f;
	
	public string text = string.Empty;
	
	
	public int maxLength = 5;
	
	public string font = defaultFont;

	public static string defaultFont = string.Empty;
	
	public float baseDistance = 10;
	
	public void setText(string txt, float size = -1f){
		// Identical text returns early, so passing a new size alone does not re-render.
		if (size < 0) {
			size = textSize;
		}
		if (text == txt){
			return;
		}
		text = txt;
		// Pushes the next updateLocation past its unchanged-position shortcut.
		lastrx = -10000f;
		width = 1;
		height = 1;
		UnityEngine.Object.Destroy (displayObject);
		// The old display object is replaced by a fresh copy of the font's TextBase prefab, which
		// then needs its layer and position set again.
		displayObject = (UnityEngine.Object.Instantiate(GameObjectTools.Find ("TextBase" + font)) as GameObject);
		displayObject.transform.position = (camera.transform.position+Vector3.forward*baseDistance);
		displayObject.layer=GameConfig.layerSpecialUI;
		   TextMesh t = (displayObject.GetComponent ("TextMesh") as TextMesh);
		t.text=formatText(txt);
		float s = size;
		if (font == "Handwriting"){
			s *= .88f;
		}
		// Font size is 64 per unit: textSize 0.3 gives 19; Handwriting first scales by 0.88 (0.264
		// gives 16).
		t.fontSize=(int)(64f*s);
		// Positions the mesh before its bounds are measured; the second, forced call places it
		// again using the measured size.
		updateLocation (false);

		Bounds b = displayObject.renderer.bounds;
		Vector3 tl = ScreenTools.worldToViewportPosition (b.center + Vector3.left * b.extents.x + Vector3.up * b.extents.y, camera);
		Vector3 br = ScreenTools.worldToViewportPosition (b.center + Vector3.right * b.extents.x + Vector3.down * b.extents.y,camera);
		// Viewport span multiplied by the virtual screen size; the y result is negated because the
		// top-left viewport y exceeds the bottom-right one.
		width = ((br.x - tl.x) * screenWidth);
		height = -((br.y - tl.y) * screenHeight);
		lastAlpha = -1000;
		updateLocation (true);
		
	}
	
	public string formatText(string txt){
		// Adds a newline after the word that pushes the running character count past maxLength.
		// Example with maxLength 5: "big red dog" counts 3, then 6 (break), then 3, giving "big
		// red \ndog ". A word containing \n resets the count, and the result always ends in a
		// space or newline.
		string[] split = txt.Split (" "[0]);
		int charsSinceLineBreak = 0;
		string ret = string.Empty;
		for (int i = 0; i < split.Length; i ++){
			if (split[i].Contains ("\n")){
				charsSinceLineBreak = 0;
				ret += split[i] + " ";
			}else{
			charsSinceLineBreak += split[i].Length;
			ret += split[i] + " ";
			if (charsSinceLineBreak > maxLength){
				charsSinceLineBreak = 0;
				ret += "\n";	
			}
			}
		}
		return ret;
	}
	
	#endregion
	#region Updates
//Object updating
	
	public virtual void update(){

		// While the element is hovered, a tooltip is shown with its mainAlpha doubled.
		if (toolTip != null && mOver ()){
			ToolTip tp = ToolTip.createToolTip (displayObject, toolTip, toolTipForce);
			if (tp != null){
				tp.mainAlpha *= 2f;
			}
		}

		// overTicks climbs toward 10 while the linked element (or this one) is hovered on the
		// current layer. Example: baseAlpha 1 gives 0.6 at rest and 0.6 × (1 + 10/15) = 1.0 when
		// fully hovered.
		if (setAlphaOnMouseOver){
			float alpha = baseAlpha * .6f;
			UI checkOver = this;
			if (link != null){
				checkOver = link;	
			}
			if (checkOver.mOver () && checkOver.correctLayer()){
				overTicks ++;
					
			}else{
				overTicks --;
			}
			overTicks = Interpolation.clamp (overTicks, 0, 10);
			alpha *= 1+((float)overTicks/15f);
			
			setAlpha (alpha);
		}

		 if (parent!=null){
			x=parent.x+parentOffsetX;
			y=parent.y+parentOffsetY;
		}


		// Elements outside x -10..26 or y -10..20, or hidden, count invisibleTicks. At exactly 50
		// one forced updateLocation runs; past that, update returns here, skipping alpha, ticks
		// and placement until the element is back in range and visible.
		if (x < -10 || y < -10 || x > 26 || y > 20 || !shouldBeVisible ()){
			invisibleTicks++;
			if (invisibleTicks == 50){
				updateLocation (true); //This is to update the UI location once before disabling for better performance	
			}
			if (invisibleTicks > 50){
				return;
			}
		}else{
			invisibleTicks = 0;	
		}
		
		// Reapplies the last requested alpha each frame, so changes to baseAlpha or
		// transitionAlpha take effect.
		setAlpha (lastSetAlpha);
		
		
		ticks++;
		internalTicks ++;
		randTicks++;
		updateLocation(false);
	}

	public bool shouldBeVisible (){
		return visible && !hiddenFromLayer;	
	}

	public virtual float worldZ(){
		return camera.transform.position.z+baseDistance-offset;	
	}

	public virtual void setLayerVisibilityRecursive(bool _visible){
		setLayerVisibility (_visible);
		foreach (UI u in children){
			u.setLayerVisibilityRecursive (_visible);	
		}
	}
	public virtual void setLayerVisibility(bool _visible){
		// Elements that update has stopped placing are left untouched.
		if (invisibleTicks > 50){
			//offscreen, skip	
			return;
		}
		if (displayObject != null){
			// Only elements whose own visible flag is set are toggled, so an element hidden itself
			// stays off when its layer is shown.
			if (visible){
				displayObject.renderer.enabled = shouldBeVisible () && _visible;
			}
		}
	}
	
	public virtual void updateLocationRecursive(bool force = false){
		updateLocation (force);
		foreach (UI u in children){
			u.updateLocationRecursive (force);
		}
	}
	
	public int invisibleTicks;
	
	public bool lastVisible;
	
	public float lastrx;
	public float lastry;
	
	public virtual void updateLocation(bool force = false){
		// Converts the UI position to a world position on the GUI camera's view plane and scales
		// the display object to cover width by height UI units.
		if (displayObject == null){
			return;	
		}
		if (parent != null){
			x=parent.x+parentOffsetX;
			y=parent.y+parentOffsetY;
		}
		if (displayObjectCollider == null){
				displayObjectCollider = CachedAccess.getCollider(displayObject);
		}
		Collider c = displayObjectCollider;
		Camera guiCamera = CachedAccess.guiCamera;
	
		
		//This is for parallax effects
		var rx = x+renderoffx;
		var	ry = y+renderoffy;
		
		if (dampen == 0 || !shouldFloat){
			rx = x;
			ry = y;	
		}
		
		
		// When position and visibility are unchanged and force is false, the object just keeps its
		// cached offset from the camera; a full pass still runs whenever randTicks is a multiple
		// of 50.
		if (randTicks % 50 != 0 && Mathf.Abs (rx-lastrx) < 0.001f && Mathf.Abs (ry-lastry) < 0.001f && lastVisible == visible && !force) {
			displayObject.transform.position = guiCamera.transform.position + (lastPosition - lastCameraPosition);
			return;
		}

		//This is to compensate for scaling
		var	uiw = width;
		var	uih = height;
		
		// Text meshes keep unit scale because their size comes from the font, not the transform.
		if (text != string.Empty){
			uiw = 1; //Assumes uniform scaling
			uih = 1;
		}
		
		// Scale and position the object
		var	xp = (rx-width*handleX/2)/screenWidth;
		var	yp = (ry-height*handleY/2)/screenHeight;
		var	sx = uiw/screenWidth;
		var	sy = uih/screenHeight;
		Vector3 pos = ScreenTools.fixedViewportToWorldPosition(vec(xp,yp,0),worldZ(),camera);
		bool vis = shouldBeVisible ();
		
		
		displayObject.renderer.enabled = vis;
		
		if (c != null){
			c.enabled = vis;
			c.isTrigger = true;//For performance
		}
		
		// Scale is the world span of the element's viewport size; z is fixed at 0.001 so the cube
		// stays flat.
		Vector3 newScale = ScreenTools.fixedViewportToWorldPosition	(vec(xp+sx,yp+sy,0),worldZ(),camera);
		newScale -= pos;
		newScale.z = .001f;
		
		if (!Tools.vectorClose (displayObject.transform.localScale,  newScale)){
			displayObject.transform.localScale = newScale;
		}
		
		displayObject.transform.position = pos;
		
		
		if (!Tools.vectorClose (displayObject.transform.localEulerAngles, new Vector3 (0,0,rotation))){
			displayObject.transform.localEulerAngles = new Vector3(0,0,rotation);
		}
		lastrx = rx;
		lastry = ry;
		lastVisible = vis;
		lastPosition = pos;
		lastCameraPosition = guiCamera.transform.position;
	}
	
	#endregion
	#region Interface

	
	public Vector3 vec(float x, float y, float z){
		return new Vector3 (x,y,z);	
	}

	
	//When the UI is clicked
	public bool mHit(){
		// A click means mouse-over plus mouse button 0 clicking. An element still carrying the
		// name given in setup is renamed to name when checked.
		if (displayObject == null){
			Debug.Log ("Missing display object: " + creationStackTrace);
			return false;	
		}
		if (displayObject.name == "UI对手"){
			displayObject.name = name;
			Debug.Log ("Mhit on weird name");
		}

		if (mOver() && MouseTools.mouseClicking(0)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Box test around x,y in UI units, scaled by sizeBias; for example, width 2 with sizeBias 1
	/// accepts mouse x within x±1.
	/// </summary>
	public virtual bool approximateMouseOver(float sizeBias = 1){
		Vector3 pos = MouseTools.UIMousePosition();
		if (pos.x > x-sizeBias*width/2 && pos.x < x+sizeBias*width/2 && pos.y > y-sizeBias*height/2 && pos.y < y+sizeBias*height/2){
			return true;	
		}
		return false;
	}
	
	public Collider displayObjectCollider;
	
	public virtual bool mOver(){
		
		// Invisible elements never report hover; a hovered member of linkGroup counts as hovering
		// this element.
		if (!visible){
			return false;	
		}
		if (linkGroup != null){
			foreach (UI group in linkGroup){
				if (group.mOver ()){
					return true;	
				}
			}
		}
		if (useApproximateMouseOver){
				return approximateMouseOver();
		}else{
			return UITools.mouseOver (displayObject);
		}
	}

	#endregion

	public UI link;
	//Removal
	public virtual void destroy() { 
		// Detaches from the parent's lists, destroys the children through a copy because each one
		// removes itself from children, then destroys the display object.
		if (parent != null){
			if (parent.linkGroup.Contains (this)){
				parent.linkGroup.Remove (this);	
			}
			if (parent.children.Contains (this)){
				parent.children.Remove (this);	
			}
		}
		foreach (UI u in Tools.clone (children)){
			u.destroy ();	
		}
		destroyed = true;
		UnityEngine.Object.Destroy (displayObject);
	}

	public virtual void inFrontOfFade(){
		baseDistance = .5f;	
	}


	#region Follow Objects
	//Follow Objects
	public	 static float getXForObject(Vector3 obj){
		// Uses the first entry of Camera.allCameras rather than the GUI camera, scaling viewport x
		// to 0..screenWidth.
		Camera camera = Camera.allCameras[0];
		return camera.WorldToViewportPoint(obj).x*screenWidth;	
	}
	
	public	 static float getXForObject(GameObject gobj){
		return getXForObject(gobj.transform.position);	
	}
	
	public  static float getYForObject(Vector3 obj){
		Camera camera = Camera.allCameras[0];
		return camera.WorldToViewportPoint(obj).y*screenHeight;	
	}
	
	public  static float getYForObject(GameObject gobj){
		return getYForObject(gobj.transform.position);	
	}
	#endregion
	
	#region Mouse relative position
	
	//Returns a vector ranging from -1,-1 to 1,1 if the mouse is hovering over the item
	public Vector3 mouseRelativePositionUnscaled(){
		// Offset of the mouse from x,y in UI units; y uses a height of 9 on 16:9 and 10 otherwise,
		// not screenHeight.
		Camera camera = CachedAccess.mainCamera;
		Vector3 mp = camera.ScreenToViewportPoint(Input.mousePosition);
		mp.x *= screenWidth;
		if (GameConfig.sixteenByNine()){
			mp.y *=9;
		}else{
			mp.y *= 10;	
		}
		return new Vector3 (mp.x-x, mp.y-y,0);
	}
	public Vector3 mouseRelativePosition (){
		Camera camera = CachedAccess.mainCamera;
		Vector3 mp = camera.ScreenToViewportPoint(Input.mousePosition);
		mp.x *= screenWidth;
		if (GameConfig.sixteenByNine()){
			mp.y *=9;
		}else{
			mp.y *= 10;	
		}
		// Divides by half extents, so each axis runs from -1 to 1 across a box centred on x,y.
		return new Vector3 ((mp.x-x)/(width/2), (mp.y-y)/(height/2),0);
	}
		#endregion
	
	public void linkUI(UI other){
		link = other;	
	}
	
	public bool isLinked (UI other){
		return link == other;	
	}
	
	public static void setGroupLink(UI parent, UI [] uis){
		// Creates parent.linkGroup if needed, then links each element back to parent: parent.mOver
		// becomes true when any member is hovered, and each member's hover fade checks the parent.
		if (parent.linkGroup == null){
			parent.linkGroup = new List<UI> ();	
		}
		foreach (UI ui in uis){
			parent.linkGroup.Add (ui);
			ui.linkUI (parent);
		}
	}
	
	public virtual void bringToFront(){
		// Queues this element and then all its descendants in UIManager.toBringToFront, parents
		// before children.
		UIManager.toBringToFront.Add (this);
		foreach (UI u in children){
			u.bringToFront();	
		}
	}
	
	public UI ultimateParent(){
		// Follows parent links up to the root; returns this element when it has no parent.
		if (parent != null){
			return parent.ultimateParent();	
		}
		return this;	
	}
}

/*
 * Runs the map window, an interface that owns an island map display, a frame model and an extra
 * light. update keeps the full-screen preference in Config and decides whether the map is open,
 * ghosted (drawn centred while closed) or parked off-screen. It then lays out the map, frame and
 * paths and sets the map camera's scissor rect. showMovement lets a path display open or ghost the
 * map, and the latest instance is kept in current.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapInterface : ExtensibleInterface{

	public IslandMap mapDisplay;

	public bool forceMapDisplay = true;

	public static MapInterface current;

	/// <summary>
	/// Returns null unless mapHack is on or a RandomIsland exists, so callers must check the
	/// result.
	/// </summary>
	public static MapInterface createMapInterface(){
		if(!GameConfig.mapHack && RandomIsland.current == null){
			return null;
		}
		MapInterface mi = new MapInterface();
		mi.setupExtensibleInterface("display-map");
		mi.renderGroup.renderMapCamera = true;
		return mi;
	}

	public UIModelDisplay frame;
	public MapInterface(){
		openX = 2;
		current = this;
	}

	public static bool ghostedMapDisplay = false;

	public GameObject secondLightObject;
	public Light secondLight;

	public int showFullMap = 0;

	public override void setup(){
		base.setup();


		frame = UIModelDisplay.createModelDisplay();
		frame.setModel("mapframe");
		frame.shouldFloat = false;
		frame.dampen = 0;
		frame.layer = GameConfig.layerSpecialUI;

		secondLightObject = new GameObject("第二盏读书灯");
		secondLight = secondLightObject.AddComponent<Light>();
		// Doubles the new Light's default intensity; the culling mask limits it to the special UI
		// layer the frame uses.
		secondLight.intensity *= 2;
		secondLight.cullingMask = GameConfig.cullingMask(GameConfig.layerSpecialUI);

		lights.Add(secondLight);
	}

	public override void setupExtensibleInterface (string modelName){
		base.setupExtensibleInterface(modelName);
		// frame is used right after the base call, so it must already exist by then.
		frame.setRenderGroup(renderGroup);
	}


	public override void destroy(){
		base.destroy();
		frame.destroy();
		mapDisplay.destroy();
	}

	public override List<ToolTipLine> getBaseToolTips(){
		string title = "地图";
		string desc = "帮你探索岛屿";
		string lastDesc = "单击打开！";

		return ToolTipLine.fromValues(title,desc,lastDesc);
	}

	public override bool hasInventory(){
		return false;
	}

	public override void update(){
		base.update();

		if(Input.GetKeyDown(KeyCode.Tab) || KeyboardTools.GetDeveloperKeyDown(KeyCode.M)){
			Config.getConfig().fullScreenMap = !Config.getConfig().fullScreenMap;
			Config.save();
		}

		// lastFullScreenMap is set when full-screen is on and cleared once the map is open;
		// showMovement uses it to choose between ghosting and opening.
		if(Config.getConfig().fullScreenMap && !Config.getConfig().lastFullScreenMap){
			Config.getConfig().lastFullScreenMap = true;
			Config.save();
		}

		if(open && Config.getConfig().lastFullScreenMap){
			Config.getConfig().lastFullScreenMap = false;
			Config.save();
		}

		if(GameConfig.mapHack && KeyboardTools.GetDeveloperKeyDown(KeyCode.N)){
			mapDisplay.destroy();
			mapDisplay = IslandMap.createIslandMap();
		}

		secondLight.transform.position = frame.displayObject.transform.position;

		// The map is ghosted by the full-screen setting, a running showFullMap countdown, or
		// mapHack.
		ghostedMapDisplay = Config.getConfig().fullScreenMap ||  showFullMap > 0 || GameConfig.mapHack;

		// Counts down by one per update and stops at 0, so the 50 set in showMovement ghosts the
		// map for 50 updates.
		showFullMap--;
		if(showFullMap < 0){
			showFullMap = 0;
		}

		if(open || forceMapDisplay){
			if(mapDisplay == null){
				mapDisplay = IslandMap.createIslandMap();
				mapDisplay.setRenderGroupRecursively(renderGroup);
			}
		}else{
			if(mapDisplay != null){
				mapDisplay.destroy();
				mapDisplay = null;
			}
		}



		if(mapDisplay != null){
			mapDisplay.x = this.x+mapDisplay.offset.x;
			mapDisplay.y = this.y+mapDisplay.offset.y;
			mapDisplay.visible = true;
			// A closed, unghosted map is moved far off-screen and hidden; a ghosted one is centred
			// on the screen instead of on the window.
			if(!open && !ghostedMapDisplay){
				mapDisplay.x = -10000;
				mapDisplay.y = -1000;
				mapDisplay.visible = false;
			}
			if(ghostedMapDisplay && !open){
				mapDisplay.x = UI.screenWidth/2+mapDisplay.offset.x;
				mapDisplay.y = UI.screenHeight/2+mapDisplay.offset.y;
			}

			
		}

		if(ghostedMapDisplay && !open){
			mapDisplay.setScale(0.5f);
		}else{
			mapDisplay.setScale(0.5f);
		}
		updateLocation(true);
		setScissorRect();

		frame.x = x;
		frame.y = y;
		frame.width = width + 0.5f;
		frame.height = height + 0.5f;
		frame.visible = open;

		frame.updateLocation(true);
		mapDisplay.updateLocation(true);
		mapDisplay.tileMap.updateLocation(true);
		foreach(IslandMapPath path in mapDisplay.paths){
			path.updateLocation(false);
			path.md.updateLocation(false);
		}
		updateLocation(true);
	}

	public void setScissorRect(){
		CameraScissor cs = CachedAccess.mapCamera.GetComponent("CameraScissor") as CameraScissor;


		updateLocation(true);

		Rect r = new Rect();
		Vector2 offset = getRenderPosition();
		// Converts the window to screen fractions and centres it. Render x 500 and width 400 on a
		// 1000-wide screen give width 0.44 and x 0.5 - 0.22 = 0.28. A ghosted, closed map uses the
		// whole screen.
		r.x = offset.x/UI.screenWidth;
		r.y = offset.y/UI.screenHeight;
		r.width = width*1.1f/UI.screenWidth;
		r.height = height/UI.screenHeight;

		r.x -= r.width/2;
		r.y -= r.height/2;

		if(ghostedMapDisplay && !open){
			r = new Rect(0,0,1,1);
		}

		cs.scissorRect = r;
	}

	public override void bringToFront (){
		base.bringToFront ();
		mapDisplay.bringToFront();
		mapDisplay.tileMap.bringToFront();
		frame.bringToFront();
	}

	public Vector2 getRenderPosition(){
		Vector2 vec = new Vector2(x,y);
		// Moves from x,y toward targetX,targetY through the Interpolation helper, with arguments
		// 0.25 and 1.
		Vector2 result = Interpolation.tendTowardsExpMaxSpeed(vec, new Vector2(targetX, targetY), 0.25f, 1);
		return result;
	}

	public bool showMovement(IslandMapPathDefinition destPath){
		bool b = false;
		if(mapDisplay != null){
			b = mapDisplay.showMovement(destPath, false);
		}
		// For a shown path on an unghosted map, a closed map is ghosted for 50 updates if
		// full-screen was last in use, and opened otherwise. On an open map, a running weakOpen is
		// refilled to 50.
		if(b && !ghostedMapDisplay){
			if(!open){
				if(Config.getConfig().lastFullScreenMap){
					showFullMap = 50;
				}else{
					swapOpenState(true);
				}
			}else if(weakOpen > 0){
				weakOpen = 50;
			}
		}
		return b;
	}

	public override string openSound(){
		return "mapopen_**";
	}
	public override string closeSound(){
		return "mapclose_**";
	}

}

/*
 * Drives a map-path switch item that moves the player to another level screen. Each update keeps
 * the item pinned in place, places the player when they arrive through this switch, and shows door
 * or cave art based on the destination screen. When the player is near and not latched, it shows
 * the map path; W, S, or walking past the level edge for block switches then triggers the level
 * switch. A block switch without a destination instead stops the player from passing it.
 * latchPosition stops an arriving player from switching straight back until they leave the
 * switch's range.
 */
using System;
using System.Collections.Generic;

public class ItemPropertyLevelSwitch:ItemProperty{
	/// <summary>
	/// Shared by all switches: once any non-block switch is used, the tutorial tip stops appearing
	/// everywhere.
	/// </summary>
	public static bool everUsedSwitch = false;
	public bool front;
	public bool block;
	public IslandMapPathDefinition destPath;

	public UnityEngine.GameObject light;
	public UnityEngine.Vector3 startPosition;
	
	public bool latchPosition;
	
	public override string[] exceptFields(){
		return ArrayTools.concat(base.exceptFields(),new string[]{"light"});
	}

	public bool frontOrientated(){
		// On the right half of the level front is used as given, and on the left half it is
		// inverted.
		if(item.transform.position.x>Level.current.levelMiddleX){
			return front;
		}
		return !front;
	}
	
	public override bool stopMapReset(){
		return true;
	}
	
	public override void added(){
		base.added();
	}

	public override void addedOrUnserialized(){
		// A new light object is made on both add and unserialize; light is listed in exceptFields,
		// which is why it is rebuilt here.
		light = new UnityEngine.GameObject();
		light.name = "电平开关灯";
		light.AddComponent("Light");
		light.light.range = 5;
		light.light.intensity = 4;
		base.addedOrUnserialized();
		// Resetting ticks after base setup restarts the tick-based positioning in update.
		ticks = 0;
	}
	
	public void updateBlocking(){
		if(item.transform.position.x>Level.current.levelMiddleX){
			// Switches on the right half are mirrored on x so they face the level edge.
			item.definition.scale = new UnityEngine.Vector3(-1f,1f,1f);
		}

		// With no destination, the player is clamped so they cannot walk past the switch toward
		// the nearer level edge.
		if(destPath==null){//block section;
			if(item.transform.position.x>Level.current.levelMiddleX){
				if(Player.current.transform.position.x>item.transform.position.x){
					Player.current.transform.position = Tools.setX(Player.current.transform.position,item.transform.position.x);
				}
			}else{
				if(Player.current.transform.position.x<item.transform.position.x){
					Player.current.transform.position = Tools.setX(Player.current.transform.position,item.transform.position.x);
				}
			}
		}else{
			// With a destination, the switch's collider and every renderer under it are turned
			// off.
			item.definition.colliderEnabled = false;
			List<UnityEngine.GameObject> allObjects = GameObjectTools.getAllGameObjects(item.gameObject);
			foreach(UnityEngine.GameObject g in allObjects){
				if(g.renderer!=null){
					g.renderer.enabled = false;
				}
			}
		}
	}

	public override void removed(){
		base.removed();
		if(light!=null){
			UnityEngine.Object.Destroy(light);
		}
	}

	public override bool skipHibernation(){
		return true;
	}

	public bool inBeach(){
		return RandomIsland.current.getCurrentScreen().overrideName.Contains("beach");
	}

	public void updateDisplays(){
		List<UnityEngine.GameObject> allObjects = GameObjectTools.getAllGameObjects(item.gameObject);
		foreach(UnityEngine.GameObject g in allObjects){
			if(g == null){
				continue;
			}
			if(g.renderer == null){
				continue;
			}
			if(g.collider == null){
				continue;
			}
			// Every object is skipped when destPath is null, so the branches below only run with a
			// destination set; then collisionbox colliders and block renderers are switched off.
			if(destPath == null){
				continue;
			}

			if(g.name.Contains("collisionbox")){
				g.collider.enabled = destPath==null&&!inBeach();
			}else if(g.name.Contains("block")){
				g.renderer.enabled = destPath==null&&!inBeach();
			}else if(g.name.Contains("doorcave")){
				if(destPath!=null){
					string name = RandomIsland.current.getScreen(destPath.level).overrideName;
					g.renderer.enabled = name.Contains("cave");
				}else{
					g.renderer.enabled = false;
				}
			}else if(g.name.Contains("door")){
				if(destPath!=null){
					string name = RandomIsland.current.getScreen(destPath.level).overrideName;
					g.renderer.enabled = !name.Contains("cave");
				}else{
					g.renderer.enabled = false;
				}
			}
		}
	}
	
	public bool blockForceSwitch(){
		// Forces the switch when the player stands over one unit beyond the level edge on this
		// switch's side while holding the key toward it.
		if(!block) return false;
		if(item.transform.position.x>Level.current.levelMiddleX){
			if(Player.current.transform.position.x>Level.current.levelMaxX+1 && MappedInput.GetKey(UnityEngine.KeyCode.D)){
				return true;
			}
		}
		if(item.transform.position.x<Level.current.levelMiddleX){
			if(Player.current.transform.position.x<Level.current.levelMinX-1 && MappedInput.GetKey(UnityEngine.KeyCode.A)){
				return true;
			}
		}
		return false;
	}

	public bool pathToCave(){
		if(RandomIsland.current==null) return false;
		if(destPath!=null){
			return RandomIsland.current.getScreen(destPath.level).overrideName.Contains("cave");
		}
		// With no destination this reports true, and update then keeps the light off.
		return true;
	}
	
	public void doInitialPositioning(){
		// The player starts 3 units above the switch, clamped to at least 1 unit inside each level
		// edge.
		UnityEngine.Vector3 pos = item.transform.position+UnityEngine.Vector3.up*3;
		pos.x = Interpolation.clamp(pos.x,Level.current.levelMinX+1,Level.current.levelMaxX-1);
		Player.current.transform.position = pos;
		
		if(Player.current.fromBelowWater){
			// Arriving from underwater places the player at water level plus the stored height,
			// but never below the ground position from pushDown.
			float y = WaterController.current.levelFor(Player.current.transform.position.x) + Player.current.fromBelowWaterHeight;
			
			if(Player.current.pushDownToGroundPosition.y>y){
				y = Player.current.pushDownToGroundPosition.y;
			}
			UnityEngine.Vector3 tPos = Player.current.transform.position;
			tPos.y = y;
			Player.current.transform.position = tPos;
		}else{
			Player.current.pushDownOntoGround();
		}
		if(GameObjectTools.findChild(item.gameObject,"walk")!=null){
			Player.current.transitionStart = GameObjectTools.findChild(item.gameObject,"walk").transform.position;
			Player.current.transitionEnd = Player.current.transform.position;
			Player.current.doTransition = true;
		}else{
			Player.current.doTransition = true;
			Player.current.transitionEnd = Player.current.transform.position;
			// With no walk child, the transition starts 7.5 units outward toward the nearer edge
			// and ends at the placed position.
			if(item.transform.position.x<Level.current.levelMiddleX){
				Player.current.transitionStart = Player.current.transitionEnd+UnityEngine.Vector3.left*7.5f;
			}else{
				Player.current.transitionStart = Player.current.transitionEnd+UnityEngine.Vector3.right*7.5f;
			}
		}
		
		// Loops over a clone, so destroying SwitchBlocker items within 3 units does not disturb
		// the list being looped.
		foreach(Item it in Tools.clone(Item.allItems)){
			if(it.hasProperty("SwitchBlocker") && it.distanceTo(item)<3){
				it.destroy();
			}
		}
	}

	public bool switchBlockClose(){
		// Block switches ignore SwitchBlockers; other switches are disabled while one is within 3
		// units.
		if(block) return false;
		foreach(Item it in Item.allItems){
			if(it.hasProperty("SwitchBlocker") && it.distanceTo(item)<3){
				return true;
			}
		}
		return false;
	}

	public override void update(){
		if(light!=null){
			light.transform.position = item.transform.position;
			// The light only shines in a cave level when the path leads out of caves.
			if(pathToCave() || !Level.current.inCave()){
				light.light.intensity = 0;
				light.light.enabled = false;
			}else{
				light.light.intensity = LevelLighting.caveLightIntensity;
				light.light.enabled = true;
			}
		}

		if(ticks==1){
			// On the first tick, a destination equal to the player's last level means the player
			// came through this switch, so they are placed here.
			if(destPath!=null && destPath.level==Player.current.pls.lastLevel){
				doInitialPositioning();
			}
		}else if(ticks>1){
			// Later ticks pin the item to startPosition with no rotation; kinematic is turned off
			// only while velocities are cleared.
			item.transform.position = startPosition;
			item.transform.eulerAngles = UnityEngine.Vector3.zero;
			if(item.rigidbody!=null){
				item.rigidbody.isKinematic = false;
				item.rigidbody.velocity = UnityEngine.Vector3.zero;
				item.rigidbody.angularVelocity = UnityEngine.Vector3.zero;
				item.rigidbody.isKinematic = true;
			}
		}

		updateDisplays();

		base.update();
		if(block){
			updateBlocking();
		}

		// Distance is measured with the given axis scaling, so it is in effect less strict
		// vertically; a forced block switch also counts as near.
		bool near = item.distanceToPlayer(new UnityEngine.Vector3(1.0f,0.2f,1.0f))<1|| blockForceSwitch();

		if(!near){
			latchPosition = false;
		}

		// While in a transition, and until the player leaves range, the switch stays latched and
		// cannot fire.
		if(Player.current.inTransition()){
			latchPosition = true;
		}

		if(destPath!=null && !latchPosition && !switchBlockClose() && near){
			if(!block){
				bool can = Player.current.mapInterface.showMovement(destPath);
				if(front){
					Player.current.playerMovement.mapRotation = 0;
				}else{
					Player.current.playerMovement.mapRotation = 180;
				}
			}
			if(!everUsedSwitch && !block){//tutorial
				string control;
				// The tutorial names "down" for front-facing switches and "up" otherwise.
				if(front){
					control = "down";
				}else{
					control = "up";
				}

				List<ToolTipLine> tips = new List<ToolTipLine>();
				tips.Add(ToolTipLine.header("地图叉"));
				tips.Add(ToolTipLine.fromString("使用你的地图查看路的方向！"));
				tips.Add(ToolTipLine.usePadding());
				tips.Add(ToolTipLine.use("按"+control+"旅行"));
				ToolTip tip = ToolTip.createToolTip(Player.current.gameObject,tips,true);
				if(tip!=null){
					tip.latchToTarget = true;
				}
			}
			if(MappedInput.GetKeyDown(UnityEngine.KeyCode.W) || MappedInput.GetKeyDown(UnityEngine.KeyCode.S) || blockForceSwitch()){
				if(!block){
					everUsedSwitch = true;
				}
				IslandMap map = Player.current.mapInterface.mapDisplay;
				// The switch only fires when the map display exists; the milestone names
				// horizontal block paths and vertical paths apart.
				if(map!=null && destPath!=null){
					if(block){
						PlayerState.miscMilestone("hpath");
					}else{
						PlayerState.miscMilestone("vpath");
					}
					Player.current.pls.doLevelSwitch(destPath.level,-1);
					// Records whether the player was underwater so doInitialPositioning can place
					// them by the water on the far side.
					Player.current.fromBelowWater = Player.current.underWater();
					if(GameObjectTools.findChild(item.gameObject,"walk")!=null){
						Player.current.doTransition = true;
						Player.current.transitionStart = Player.current.transform.position;
						Player.current.transitionEnd = GameObjectTools.findChild(item.gameObject,"walk").transform.position;
					}
				}
			}
		}
	}
}

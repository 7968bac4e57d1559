/*
 * Implements a 3D model panel that shrinks to a closed icon and grows into an open panel holding
 * inventory zones. setupExtensibleInterface must run first: it loads the model, builds the zones,
 * and creates the light and render group. Each update advances openProgress and interpolates size
 * and rotation from it. The panel eases toward a target set by dragging, snapping or an attached
 * parent, then drives the take animation and updates each inventory. Interfaces find each other
 * through UIManager.allUI for hover checks, for opening while an item is dragged, and for
 * attachment, where one panel follows another's position and open state.
 */
using UnityEngine;
using System.Collections.Generic;


public class ExtensibleInterface : UIModelDisplay {

	/// <summary>
	/// Drag state: the mouse position and the target at the moment the drag began.
	/// </summary>
	public bool dragging = false;
	public Vector3 draggingStart;
	public float draggingStartX;
	public float draggingStartY;
	
	public virtual void showContent() {
		
	}
	
	public virtual void hideContent() {
		
	}
	
	/// <summary>
	/// Where the panel goes when opened while snapped. Each open update copies the target here, so
	/// reopening returns to the last open position.
	/// </summary>
	public float openX = 8f;
	public float openY = 5f;
	
	public float openWidth = 4f;
	public float openHeight = 4f;
	public float closedWidth = 1f;
	public float closedHeight = 1f;
	
	public Vector3 openRotation = Vector3.zero;
	public Vector3 closedRotation = new Vector3(17f, 18f, 354f);
	
	/// <summary>
	/// Home spot for the closed panel. updateSnap pulls a closed target within 1 unit of it onto
	/// it.
	/// </summary>
	public float snapX = 2.7f;
	public float snapY = 0.58f;
	
	
	public float targetX = 2.7f;
	public float targetY = 0.58f;
	
	public GameObject lightObject;
	public Light light;
	
	public bool scaleManually = false;
	
	
	public static ExtensibleInterface createExtensibleInterface(string modelName = "display-map") {
		ExtensibleInterface ei = new ExtensibleInterface();
		
		ei.setupExtensibleInterface(modelName);
		
		return ei;
	}
	
	/// <summary>
	/// Slots are laid out 1 unit apart starting at 0.6, so slot 2 gives x 2.6; y is kept.
	/// </summary>
	public void setPosition(int slot) {
		setPosition(new Vector2(0.6f + slot*1f, y));
	}
	
	
	/// <summary>
	/// Sets snap, current and target together, so the panel appears there with no easing.
	/// </summary>
	public void setPosition(Vector2 pos) {
		snapX = pos.x;
		x = pos.x;
		targetX = pos.x;
		snapY = pos.y;
		y = pos.y;
		targetY = pos.y;
	}
	
	public bool snapped = false;
	
	
	public virtual List<ToolTipLine> getBaseToolTips() {
		string title = "物品栏";
		string description = "在此存储物品";
		string verb = "单击打开！";
		
		return ToolTipLine.fromValues(title, description, verb);
	}

	public virtual bool shouldPlaceInWorld() {
		return true;
	}

	
	/// <summary>
	/// Returns the last hovered interface in allUI order, or null if none is hovered.
	/// </summary>
	public static ExtensibleInterface currentMouseOver() {
		ExtensibleInterface ret = null;
		foreach (UI u in UIManager.allUI) {
			if (u is ExtensibleInterface) {
				ExtensibleInterface ei = u as ExtensibleInterface;
				if (ei.mOver()) {
					ret = ei;
				}
			}
		}
		return ret;
	}
	
	public bool open = false;
	public float openProgress = 0;
	
	/// <summary>
	/// Countdown for a brief open; swapOpenState sets it and update counts it down.
	/// </summary>
	public int weakOpen = 0;
	
	public virtual void buildInventory() {
		if (hasInventory()) {
			createInventoryZone("inventoryhide");
		}
	}
	
	public List<ExtensibleInterfaceInventory> inventories = new List<ExtensibleInterfaceInventory>();
	public List<Light> lights = new List<Light>();
	
	/// <summary>
	/// Each zone gets a new FlexibleInventory registered in the global list. Zones after the first
	/// share the first inventory's render group. The zone is updated once right away so it has a
	/// position at once.
	/// </summary>
	public void createInventoryZone(string meshModelName, KeyCode selection = KeyCode.None, int slot = -1) {
		FlexibleInventory fi = new FlexibleInventory();
		fi.ei = this;
		fi.selectionKey = selection;
		
		FlexibleInventory._allInventories.Add(fi);
		
		if (inventories.Count > 0) {
			fi.renderGroup = inventories[0].fi.renderGroup;
		}
		
		InventoryZone iz = InventoryZone.create(slot);
		iz.fixPoint = meshModelName;
		iz.x = x;
		iz.y = y;
		iz.setParent(this);
		iz.ei = this;
		iz.fi = fi;
		iz.update();
		
		ExtensibleInterfaceInventory toa = new ExtensibleInterfaceInventory();
		toa.fi = fi;
		toa.inventoryZone = iz;
		
		inventories.Add(toa);
	}
	
	
	/// <summary>
	/// Order matters here. buildInventory runs before the light loop, so the light is also added to
	/// the first inventory's render group. The render group is created after layout and position
	/// are set.
	/// </summary>
	public virtual void setupExtensibleInterface(string modelName = "crafting-hands") {
		GUIHelper gh = new GUIHelper();
		
		setup();
		shouldFloat = false;
		setTexture("empty");
		setModel(modelName);
		toolTipForce = true;
		displayObject.name = "UI对手";
		
		placeInWorld = shouldPlaceInWorld();
		
		width = 5;
		height = 3;
		
		
		anchor = true;
		
		layer = GameConfig.layerInventoryItems;
		
		// The take animation is optional, so every use checks for it first.
		if (model.animation["拿走001"] != null) {
			model.animation["拿走001"].normalizedSpeed = 4;
		}
		offset -= 0.5f;
		
		buildInventory();
		
		gh.attachLayout(gh.horiz(new object[]{this}), screenWidth/2f, screenHeight/2f);
		
		x = 2.5f;
		y = 0.5f;
		
		lightObject = new GameObject("读书灯" + this.GetType().Name);
		light = lightObject.AddComponent<Light>();
		light.intensity *= 2;
		light.cullingMask = GameConfig.cullingMask(GameConfig.layerInventoryItems);
		
		lights.Add(light);
		
		useApproximateMouseOver = true;
		
		floatBacking = gh.image("uifloat");
		floatBacking.x = x;
		floatBacking.y = y;
		floatBacking.dampen = 0;
		floatBacking.camera = CachedAccess.mainCamera;
		floatBacking.displayObject.layer = GameConfig.layerNormal;
		
		
		renderGroup = UIRenderGroup.create();
		renderGroup.name = "可延长的界面：" + modelName;
		
		setRenderGroup(renderGroup);
		
		
		foreach (Light l in lights) {
			renderGroup.addLight(l);
			if (inventories.Count > 0) {
				inventories[0].fi.renderGroup.addLight(l);
			}
		}
		
		
	}
	
	public static int currentRenderLayer = 0;
	
	
	/// <summary>
	/// While hidden, lights stay enabled if the bloom pass is currently rendering the first
	/// inventory's group, so items in it keep their light.
	/// </summary>
	public override void setLayerVisibility(bool visible) {
		
		bool renderingWithinInventory = false;	
		if (inventories.Count > 0) {
			renderingWithinInventory = BloomPreRender.currentRenderGroup == inventories[0].fi.renderGroup;
		}
		
		foreach (Light l in lights) {
			l.enabled = visible || renderingWithinInventory;
		}
		
		base.setLayerVisibility (visible);
	}
	
	public UIRenderGroup renderGroup;
	
	/// <summary>
	/// True when fi belongs to this interface and the mouse is roughly over its zone.
	/// </summary>
	public bool mouseOverForInventoryPlace(FlexibleInventory fi) {
		
		foreach (ExtensibleInterfaceInventory oii in inventories) {
			if (fi == oii.fi && oii.inventoryZone.approximateMouseOver(1)) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Also raises every inventory and, when open, the interface attached to this one.
	/// </summary>
	public override void bringToFront() {
		base.bringToFront();
		
		renderGroup.bringToFront();
		
		foreach (ExtensibleInterfaceInventory oii in inventories) {
			oii.fi.renderGroup.bringToFront();
			oii.fi.bringToFront();
		}
		
		if (open && getAttached() != null) {
			getAttached().bringToFront();
		}
	}
	
	
	public UI floatBacking;
	
	
	public List<ToolTipLine> baseToolTips;
	
	public bool openForItemDrag = false;
	
	public virtual bool hasInventory() {
		return true;
	}
	
	/// <summary>
	/// With the take animation, items show once it is past 70%; without it, whenever the panel is
	/// open.
	/// </summary>
	public bool showItems() {
		if (model.animation["拿走001"] != null) {
			return model.animation["拿走001"].normalizedTime > 0.7f; 
		} else {
			return open;
		}
	}
	
	/// <summary>
	/// False only when the hovered item is on the inventory items layer, so pressing on such an
	/// item does not start a panel drag.
	/// </summary>
	public bool invalidStaticMouseOver() {
		if (Item.staticMouseOver != null && Item.staticMouseOver.gameObject.layer == GameConfig.layerInventoryItems) {
			return false;
		}
		return true;
	}
	
	public float attachedX;
	public float attachedY;
	
	public ExtensibleInterface attached;
	
	public int contentVisibleTicks = 0;
	
	/// <summary>
	/// Ignored for attached interfaces, which follow their parent, and for QuickSlotInterface. A
	/// weak open sets weakOpen to 5 so update closes the panel again. While snapped, the target
	/// switches between the open and snap positions.
	/// </summary>
	public void swapOpenState(bool _weakOpen = false) {
		if (attached != null) {
			return;
		}
		
		if (this is QuickSlotInterface) {
			return;
		}
		
		open = !open;
		
		weakOpen = open && _weakOpen ? 5 : 0;
		
		if (open) {
			if (snapped) {
				targetX = openX;
				targetY = openY;
			}
		} else {
			if (snapped) {
				targetX = snapX;
				targetY = snapY;
			}
		}
		
		
		if (open) {
			Audio.playSound(openSound(), Player.current.gameObject);
		} else {
			Audio.playSound(closeSound(), Player.current.gameObject);
		}
		
		bringToFront();
	}
	
	public virtual string openSound() {
		return "satchelopen_**";
	}
	
	public virtual string closeSound() {
		return "satchelclose_**";
	}
	
	/// <summary>
	/// Refuses while Item.lastDragging is below 4, while any item is hovered, while a non-interface
	/// UI is hovered, or when another interface is the last hovered one.
	/// </summary>
	public bool canOpen() {
		if (Item.lastDragging < 4) {
			return false;
		}
		
		if (Item.staticMouseOver != null) {
			return false;
		}
		
		foreach (UI ui in UIManager.allUI) {
			if (ui.mOver() && !(ui is ExtensibleInterface)) {
				return false;
			}
		}
		
		if (currentMouseOver() != this) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Refuses when a child of this interface is hovered, so the child gets the press.
	/// </summary>
	public bool canDrag() {
		foreach (UI ui in UIManager.allUI) {
			if (ui != this && ui.mOver() && ui.ultimateParent() == this) {
				return false;
			}
		}
		
		if (currentMouseOver() != this) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Destroys the backing and render group, then the base, then each inventory and each light's
	/// object.
	/// </summary>
	public override void destroy() {
		if (floatBacking != null) {
			floatBacking.destroy();
		}
		if (renderGroup != null) {
			renderGroup.destroy();
		}
		base.destroy();
		
		if (inventories != null) {
			foreach (ExtensibleInterfaceInventory oii in inventories) {
				oii.fi.destroy();
			}
		}
		if (lights != null) {
			foreach (Light l in lights) {
				if (l != null && l.gameObject != null) {
					UnityEngine.Object.Destroy(l.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Copies the parent's open state. When open, this panel is placed at once at the stored offset
	/// from the parent; when closed, it eases toward the parent's position.
	/// </summary>
	public void updateAttached() {
		if (attached != null && !dragging) {	
			open = attached.open;
			if (open) {
				x = attached.x + attachedX;
				y = attached.y + attachedY;
				targetX = x;
				targetY = y;
			} else {
				targetX = attached.x;
				targetY = attached.y;
			}
			updateLocation(true);
			
			foreach (ExtensibleInterfaceInventory oii in inventories) {
				oii.update();
			}
		}
	}
	
	public virtual bool toolTipWhenOpen() {
		return false;
	}
	
	
	/// <summary>
	/// While an item is dragged over a closed interface that has an inventory and is fully shut,
	/// that interface opens for the drag. It first closes any other interface opened the same way,
	/// and it closes again when the drag ends.
	/// </summary>
	public override void update() {	
		
		if (hasInventory() && !open && approximateMouseOver(0.5f) && openProgress < 0.001f && Item.currentDragging != null) {
			foreach (UI ui in UIManager.allUI) {
				if (ui is ExtensibleInterface) {
					ExtensibleInterface other = ui as ExtensibleInterface;
					
					if (other != this && other.open && other.openForItemDrag) {
						other.swapOpenState(false);
						other.openForItemDrag = false;
					}
				}
			}
			
			openForItemDrag = true;
			swapOpenState(false);
		}
		
		if (openForItemDrag) {
			if (open) {
				if (Item.currentDragging == null) {
					swapOpenState(false);
				}
			} else {
				openForItemDrag = false;
			}
		}
		
		if (KeyboardTools.GetDeveloperKeyDown(KeyCode.Space)) {
			setTexture("full");
		}
		
		if (baseToolTips == null) {
			baseToolTips = getBaseToolTips();
		}
		
		// At 0.08 per update, openProgress takes 13 updates to go from 0 to 1 after clamping.
		if (open) {
			openProgress += 0.08f;
		} else {
			openProgress -= 0.08f;
		}
		openProgress = Mathf.Clamp01(openProgress);
		
		MeshTools.resetBounds(model);
		
		base.update();
		
		lightObject.transform.position = model.transform.position + Vector3.back*5f;
			lightObject.light.intensity = 2*LevelLighting.bookLightIntensity;
		
		
		if (mOver()) {
			// A click toggles the panel only if canOpen passes.
			if (MouseTools.mouseClicking(0) || MouseTools.mouseClicking(1)) {

				if (canOpen()) {
					PlayerState.milestone("UI", this.GetType().Name);
					if (weakOpen < 40) {
						swapOpenState(false);
					}
				}
			}
			
			
		}
		
		if (open) {
			if (toolTipWhenOpen()) {
				toolTip = baseToolTips;
			} else {
				toolTip = null;
			}
			
			if (model.animation["拿走001"] != null) {
				model.animation["拿走001"].normalizedSpeed = 4;
			}
			
			lastrx = -100;
			
			openX = targetX;
			openY = targetY;
		} else {
			toolTip = baseToolTips;
			
			if (model.animation["拿走001"] != null) {
				model.animation["拿走001"].normalizedSpeed = -4;
			}
			
			lastrx = -100;
		}
		
		
		// With the default sizes, openProgress 0.5 gives width 1 + 0.5*(4-1) = 2.5.
		width = Interpolation.linear(closedWidth, openWidth, openProgress);
		height = Interpolation.linear(closedHeight, openHeight, openProgress);
		
		
		Vector3 currentPos = new Vector3(x, y, 0);
		Vector3 desiredPos = new Vector3(targetX, targetY, 0);
		
		model.transform.eulerAngles = Interpolation.linearEuler(closedRotation, openRotation, openProgress);
		// Eases the position toward the target with a cap on speed.
		currentPos = Interpolation.tendTowardsExpMaxSpeed(currentPos, desiredPos, 0.25f, 1.0f);
		x = currentPos.x;
		y = currentPos.y;
		
		if (model.animation["拿走001"] != null) {
			model.animation["拿走001"].normalizedTime = Mathf.Clamp(model.animation["拿走001"].normalizedTime, 0, 1);
			model.animation.Play("拿走001");
		}
		
		foreach (ExtensibleInterfaceInventory oii in inventories) {
			oii.fi.show = open;
			oii.fi.update();
		}
		
		// A drag continues while button 0 is held. It starts on a fresh press over the panel when
		// no inventory item or child is hovered, and starting one detaches this interface. The
		// target then moves by the mouse delta since the press.
		if ((Input.GetMouseButton(0) && dragging) || (mOver() && Input.GetMouseButtonDown(0) && invalidStaticMouseOver() && canDrag())) {
			if (!dragging) {
				draggingStart = MouseTools.UIMousePosition();
				draggingStartX = targetX;
				draggingStartY = targetY;
				dragging = true;
				
				if (attached != null) {
					attached = null;
				}
			} else {
				targetX = draggingStartX - (draggingStart-MouseTools.UIMousePosition()).x;
				targetY = draggingStartY - (draggingStart-MouseTools.UIMousePosition()).y;
				
				bringToFront();
			}
		} else {
			dragging = false;
		}
		
		// Keeps the target inside the screen rectangle.
		if (targetX < 0) {
			targetX = 0;
		}
		if (targetY < 0) {
			targetY = 0;
		}
		if (targetX > UI.screenWidth) {
			targetX = UI.screenWidth;
		}
		if (targetY > UI.screenHeight) {
			targetY = UI.screenHeight;
		}
		
		updateSnap();
		
		// A weak open of 5 counts down 4, 3, 2, 1 and closes the panel on the fourth update.
		if (weakOpen > 0) {
			weakOpen--;
			if (weakOpen == 1) {
				swapOpenState(false);
				weakOpen = 0;
			}
		}
		
		// showContent fires on the fifth open update; hideContent fires only if that counter had
		// started.
		if (open) {
			contentVisibleTicks++;
			if (contentVisibleTicks == 5) {
				showContent();
			}
		} else {
			if (contentVisibleTicks > 0) {
				hideContent();
			}
			contentVisibleTicks = 0;
		}
		
		updateLocation(true);
		
		floatBacking.x = x;
		floatBacking.y = y;
		floatBacking.width = closedWidth*1.5f;
		floatBacking.height = closedHeight*1.5f;
		floatBacking.visible = !open;
		floatBacking.updateLocation(true);
		
		
		foreach (ExtensibleInterfaceInventory oii in inventories) {
			oii.update();
		}
		
		// A child attached to this panel is updated after this one has moved; then this panel
		// follows its own parent.
		if (getAttached() != null) {
			getAttached().updateAttached();
		}
		
		updateAttached();
	}
	
	/// <summary>
	/// Returns the first interface whose attached field is this one.
	/// </summary>
	public ExtensibleInterface getAttached() {
		foreach (UI ui in UIManager.allUI) {
			if (ui is ExtensibleInterface) {
				ExtensibleInterface ex = ui as ExtensibleInterface;
				if (ex.attached == this) {
					return ex;
				}
			}
		}
		return null;
	}
	
	public bool fullyOpen() {
		return open && openProgress > 0.99f;
	}
	
	/// <summary>
	/// Example: a target at (3.2, 0.58) with the snap point at (2.7, 0.58) is 0.5 away, so it
	/// snaps. An open panel keeps its snapped flag unchanged.
	/// </summary>
	public void updateSnap() {
		if (!open) {
			snapped = false;
			if (Tools.distance(targetX, targetY, snapX, snapY) < 1) {
				snapped = true;
				targetX = snapX;
				targetY = snapY;
			}
		}
	}
	
	/// <summary>
	/// For each hovered interface, walks allRenderGroups in order and returns true if rg comes
	/// before that interface's own group.
	/// </summary>
	public static bool mouseOverAnyAfter(UIRenderGroup rg) {
		foreach (UI ui in UIManager.allUI) {
			if (ui is ExtensibleInterface) {
				ExtensibleInterface ei = ui as ExtensibleInterface;
				
				if (ei.mOver()) {
					foreach (UIRenderGroup uirg in UIRenderGroup.allRenderGroups) {
						if (uirg == rg) {
							return true;
						} else {
							if (uirg == ei.renderGroup) {
								break;
							}
						}
					}
				}
			}
		}
		
		return false;
	}
	
	public void lateUpdate() {
	}
}

/// <summary>
/// Pairs an inventory with its zone. update runs the inventory's lateUpdate before repositioning
/// the zone.
/// </summary>
public class ExtensibleInterfaceInventory {
	public FlexibleInventory fi;
	public InventoryZone inventoryZone;
	
	public void update() {
		fi.lateUpdate();
		inventoryZone.updateLocationRecursive();
	}
}

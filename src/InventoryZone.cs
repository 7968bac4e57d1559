/*
 * Draws an inventory outline over a named child of the owning interface's model. Each update it
 * measures that child's bounds through the inventory camera and sizes itself and its frame to
 * match. It tints by whether the dragged item would fit and fades with hover. Slot zones add a
 * numbered button and pin their items to the zone centre.
 */
using UnityEngine;


public class InventoryZone : UI {
	
	public ExtensibleInterface ei;
	
	public string fixPoint = "inventoryhide";
	
	public UI frame;
	public UI buttonImage;
	
	public float overProgress = 0.0f;
	
	public FlexibleInventory fi;
	
	public int slot = -1;
	
	/// <summary>
	/// slot must be set before setup, because setup picks textures and builds the button from it.
	/// </summary>
	public static InventoryZone create(int slot = -1) {
		InventoryZone toReturn = new InventoryZone();
		
		toReturn.slot = slot;
		
		toReturn.useApproximateMouseOver = true;
		
		toReturn.setup();
		toReturn.setTexture(toReturn.baseTexture() + "1");
		toReturn.dampen = 0.1f;
		toReturn.camera = CachedAccess.inventoryCamera;
		toReturn.displayObject.layer = GameConfig.layerInventoryItems;
		
		return toReturn;
	}
	
	public string baseTexture() {
		if (slot >= 0) {
			return "inventoryslotimg";
		} else {
			return "inventoryzoneimg";
		}
	}
	
	public override void setup() {
		base.setup();
		
		GUIHelper gh = new GUIHelper();
		
		frame = gh.image(baseTexture());
		frame.x = x;
		frame.y = y;
		frame.setParent(this);
		frame.camera = CachedAccess.inventoryCamera;
		frame.displayObject.layer = GameConfig.layerInventoryItems;
		frame.dampen = 0.1f;
		
		if (slot >= 0) {
			buttonImage = gh.image("inventoryslotbutton");
			buttonImage.x = x;
			buttonImage.y = y;
			buttonImage.setParent(this);
			buttonImage.camera = CachedAccess.inventoryCamera;
			buttonImage.displayObject.layer = GameConfig.layerInventoryItems;
			buttonImage.dampen = 0.0f;
			buttonImage.width = 0.3f;
			buttonImage.height = 0.3f;
			buttonImage.setTile(slot, 0, 10, 1);
			buttonImage.visible = false;
		}
	}
	
	/// <summary>
	/// Never reports a hover itself; hover is read through approximateMouseOver instead.
	/// </summary>
	public override bool mOver() {
		return false;
	}
	
	public override void update() {
		base.update();
		
		displayObject.collider.enabled = false;
		
		// overProgress rises while hovered or while the owner is closed, and is clamped to 0..20
		// below, giving overAlpha from 0 to 1.
		if (approximateMouseOver(1) || !ei.open) {
			overProgress++;
		} else {
			overProgress--;
		}
		
		if (fi != null) {
			int place = 0;
			if (Item.currentDragging != null) {
				place = fi.speculativelyPlace(Item.currentDragging);
			}
			
			if (place == 2) { // Yes
				baseColor = Color.green;
			} else if (place == 1) { //No
				baseColor = Color.red;
			} else { // Nothing
				baseColor = Color.white;
			}
		}
		
		
		frame.baseColor = baseColor;
		
		overProgress = Mathf.Clamp(overProgress, 0, 20);
			
		// baseAlpha pulses between 0.1 and 0.2. The frame uses 0.5 + 0.5*alpha, so full hover at
		// the lowest pulse gives 0.5 + 0.5*1.1 = 1.05.
		float baseAlpha = (1+Mathf.Sin(randTicks/24f))*0.05f + 0.1f;
		float overAlpha = overProgress/20f;
		float alpha = baseAlpha + overAlpha;
		
		
		setAlpha(alpha);
		frame.setAlpha(0.5f + 0.5f*alpha);
		
		if (buttonImage != null) {
			buttonImage.setAlpha(1);
		}
		
		// Size is twice the UI-space distance from the bounds centre to its max corner. The parent
		// offset is recomputed so the zone keeps this spot relative to the owner.
		GameObject inventoryhide = GameObjectTools.findChild(ei.model, fixPoint);
		if (inventoryhide != null) {
		
			visible = true;
			
			CachedBounds.reset(inventoryhide);
			
			Bounds bounds = CachedBounds.getBounds(inventoryhide);
			
			
			Vector3 pos = ScreenTools.worldToUIPosition(bounds.center, CachedAccess.inventoryCamera);
			
			x = pos.x;
			y = pos.y;
			
			Vector3 test = ScreenTools.worldToUIPosition(bounds.max, CachedAccess.inventoryCamera);
			test -= pos;
			test *= 2;
			width = test.x;
			height = test.y;
			
			parentOffsetX = x - parent.x;
			parentOffsetY = y - parent.y;
			
			frame.width = width;
			frame.height = height;
			
		} else {
			visible = false;
		}
		
		// If the child is missing or the owner is closed, the zone, frame and button all hide.
		if (!ei.open) {
			visible = false;
		}
		
		
		frame.visible = visible;
		
		if (buttonImage != null) {
			// The button sits in the positive x and y corner, inset by half its own size and
			// shifted by 0.03.
			buttonImage.parentOffsetX = width/2 - buttonImage.width/2 + 0.03f;
			buttonImage.parentOffsetY = height/2 - buttonImage.height/2 + 0.03f;
			
			buttonImage.visible = visible;
			buttonImage.updateLocation(true);
		}
		
		// Clicking an empty slot clears the selection in every inventory.
		if (slot >= 0 && approximateMouseOver(1) && MouseTools.mouseClicking(0) && fi.allItems.Count == 0) {
			FlexibleInventory.deselectAll();
		}
		
		// Slot items are placed at the zone centre at depth 10 with zero rotation.
		if (slot >= 0) {
			Vector3 pos = new Vector3(x, y, 0);
			foreach (FlexibleInventoryItem fii in fi.allItems) {
				fii.i.transform.position = ScreenTools.fixedUIToWorldPosition(pos, 10, camera);
				fii.i.transform.eulerAngles = Vector3.zero;
				fii.rotation = Quaternion.identity;
				fii.resetRelativeToModel();
			}
		}
		
		updateLocation(true);
		frame.updateLocation(true);
	}
	
	/// <summary>
	/// Drawn 2 units less than the owner in z.
	/// </summary>
	public override float worldZ() {
		return ei.worldZ() - 2;
	}
}

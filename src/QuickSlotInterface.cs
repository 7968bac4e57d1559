/*
 * Quick-slot panel built on ExtensibleInterface. Its size depends on the model name. Every
 * inventoryhideN child of the model becomes a one-item inventory zone tied to a number key. While
 * dragged, the panel snaps to points above or below the player's open inventory panel.
 * buildInventory keeps items across rebuilds: it serializes the old inventories and restores them
 * into the new zones in order, and any surplus is returned to the world.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class QuickSlotInterface : ExtensibleInterface {
	/// <summary>
	/// Counts updates while the panel is open. The tooltip shows only while the count is below
	/// 3000.
	/// </summary>
	public int openedTicks;
	/// <summary>
	/// num 0 and 1 select their own sizes, and any other value selects the largest.
	/// </summary>
	public static Vector2 getSize(int num) {
		if (num == 0) return new Vector2(2.694f,0.8f);
		else if (num == 1) return new Vector2(4f,1.2f);
		else return new Vector2(4.5f,1.4f);
	}
	
	public static Vector2 getInventorySize(int num) {
		if (num == 0) return new Vector2(3.357f,4);
		else if (num == 1) return new Vector2(4.5f,4.5f);
		else return new Vector2(5,5);
	}
	
	public override bool toolTipWhenOpen() {
		return openedTicks < 3000;	
	}
	/// <summary>
	/// Returns a title line, a description line and an empty third line.
	/// </summary>
	public override List<ToolTipLine> getBaseToolTips() {
		string ln1 = "即时备战插槽";
		string ln2 = "在此存储频繁使用的物品。可从主物品栏中拆分。";
		string ln3 = string.Empty;
		
		return ToolTipLine.fromValues(ln1,ln2,ln3);
	}
	
	/// <summary>
	/// setupExtensibleInterface must run first, because updateSize reads modelName.
	/// </summary>
	public static QuickSlotInterface createQuickSlotInterface(string model) {
		QuickSlotInterface iface = new QuickSlotInterface();
		iface.setupExtensibleInterface(model);
		iface.updateSize();
		return iface;
	}
	
	public void updateSize() {
		int i = 0;
		if (modelName.Contains("medium")) i = 1;
		// This check runs after the medium check, so a name containing both words selects size 2.
		if (modelName.Contains("heavy")) i = 2;
		Vector2 size = getSize(i);
		openWidth = size.x;
		openHeight = size.y;
	}
	
	public override void buildInventory() {
		
		List<List<FlexibleInventoryItem>> oldInventories = new List<List<FlexibleInventoryItem>>();
		foreach (ExtensibleInterfaceInventory inv in inventories) {
			oldInventories.Add(inv.fi.serialize());
			inv.fi.destroy();
			inv.inventoryZone.destroy();
		}
		inventories = new List<ExtensibleInterfaceInventory>();
		
		KeyCode nextCode = KeyCode.Alpha1;
		// Zone N is bound to Alpha1 plus N-1 and gets slot index N-1. A missing child leaves a
		// gap: inventoryhide3 still gets Alpha3.
		for (int i = 1; i <= 20; i++) {
			GameObject invhide1 = GameObjectTools.findChild(model.gameObject,"inventoryhide"+i);
			if (invhide1 != null) {
				createInventoryZone("inventoryhide"+i,(KeyCode)((int)nextCode+(i-1)),i-1);
			}
		}
		
		foreach (ExtensibleInterfaceInventory inv in inventories) {
			// Each zone holds one item. The saved lists are handed out to the new zones in their
			// original order.
			inv.fi.maxItems = 1;
			if (oldInventories.Count > 0) {
				inv.fi.deserialize(oldInventories[0]);
				oldInventories.RemoveAt(0);
			}
		}
		// Lists that found no zone are turned back into world items placed above the player.
		foreach (List<FlexibleInventoryItem> fil in oldInventories) {
			foreach (FlexibleInventoryItem fi in fil) {
				Item i = LevelHibernate.unhibernateItem(fi.itemSerialized);
				i.findFreePositionAbovePlayer();
			}
		}
	}
	
	public override bool mOver() {
		// When attached and closed, the panel never reports mouse-over.
		if (attached != null && !open) return false;
		return base.mOver();
	}
	
	/// <summary>
	/// The item goes into the first empty zone, placed at that zone's screen point converted to
	/// world space at distance 10. If no zone is empty, nothing happens.
	/// </summary>
	public void tryToPlaceItem(Item i) {
		foreach (ExtensibleInterfaceInventory inv in inventories) {
			if (inv.fi.allItems.Count == 0) {
				Vector3 v3 = new Vector3(inv.inventoryZone.x,inv.inventoryZone.y,0);
				i.transform.position = ScreenTools.fixedUIToWorldPosition(v3,10,inv.inventoryZone.camera);
				inv.fi.addItem(i);
				break;
			}
		}	
	}
	
	public override void update() {
		base.update();
		if (open) openedTicks++;
		if (attached != null) {
			closedWidth = 0.25f;
			closedHeight = 0.25f;
		}
		else {
			closedWidth = 1;
			closedHeight = 1;
		}
		updateAttaching();	
	}
	
	public bool canAttach() {
		if (!dragging) return false;
		if (!open) return false;
		if (!Player.current.inventoryInterface.open) return false;
		return true;
	}
	public void updateAttaching() {
		
		// There are two snap points, at the player panel's target x and half its height above and
		// below. With targetY 2 and height 4, they sit at y 4 and y 0. A drag within 1 unit snaps
		// and stores the offset, and the later point wins if both are in range. Dragging while out
		// of range detaches the panel. When canAttach is false, the attachment is left unchanged.
		float playerTargetX = Player.current.inventoryInterface.targetX;
		float playerTargetY = Player.current.inventoryInterface.targetY;
		float playerHeight = Player.current.inventoryInterface.height;
		List<Vector2> attachPositions = new List<Vector2>();
		attachPositions.Add(new Vector2(playerTargetX,playerTargetY+playerHeight/2));
		attachPositions.Add(new Vector2(playerTargetX,playerTargetY-playerHeight/2));
		if (canAttach()) {
			bool foundT = false;
			foreach (Vector2 v2 in attachPositions) {
				if (Tools.distance(targetX,targetY,v2.x,v2.y) < 1.0f) {
					targetX = v2.x;
					targetY = v2.y;
					attached = Player.current.inventoryInterface;
					attachedX = v2.x-playerTargetX;
					attachedY = v2.y-playerTargetY;
					foundT = true;
				}
			}
			if (!foundT) attached = null;
		}
	}
}

/*
 * A container item with a floating inventory interface ei. Update creates the interface when the
 * item is near the player or shown in the backpack, fades it in, and keeps it snapped above the
 * item while closed. It destroys the interface once the interface is no longer shown. While ei
 * exists, the live contents are in its first inventory. They are copied into items when ei is
 * destroyed or before serialization, and loaded back from items when ei is next created.
 */
using System.Collections.Generic;
using System;

public class ItemPropertyStorage : ItemProperty
{
	public string modelName = string.Empty;
	
	public float fadeIn;
	
	public ExtensibleInterface ei;
	/// <summary>
	/// Holds the contents only as last saved; while ei exists, the live contents are in
	/// ei.inventories[0].
	/// </summary>
	public List<FlexibleInventoryItem> items = new List<FlexibleInventoryItem>();
	
	public UnityEngine.Vector3 closedRotation = new UnityEngine.Vector3(17, 18, 354);
	public UnityEngine.Vector3 openRotation = UnityEngine.Vector3.zero;
	
	public float openWidth = 5f;
	public float openHeight = 5f;
	
	/// <summary>
	/// Until the interface is first opened, its open position follows 3 units above the snap point
	/// on every update.
	/// </summary>
	public bool neverBeenOpen = true;
	
	/// <summary>
	/// ei is left out of serialization, and items carries the contents instead.
	/// </summary>
	public override string[] exceptFields()
	{
		return ArrayTools.concat(base.exceptFields(), new string[] {"ei"});
	}
	
	/// <summary>
	/// While the player is dragging in the inventory, only an open interface stays displayed.
	/// Otherwise the interface displays only when the inventory is fully open.
	/// </summary>
	public virtual bool allowBackpackDisplay()
	{
		if (Player.current.inventoryInterface.dragging)
		{
			if (ei != null)
			{
				if (!ei.open) return false;
			}
			else
			{
				return false;
			}
		}
		
		return Player.current.inventoryInterface.fullyOpen();
	}
	
	
	/// <summary>
	/// The interface is shown in the backpack when allowed, and a closed one is brought to the
	/// front there. Outside inventories it shows within 4 units of the player, and never while this
	/// item is dragged.
	/// </summary>
	public bool showCraftingInterface()
	{
		if (item.isReallyDragging()) return false;
		
		if (item.helper.inBackpack() && allowBackpackDisplay())
		{
			if (ei != null)
			{
				if (!ei.open)
				{
					ei.bringToFront();
				}
			}
			return true;
		}
		
		if (item.inInventory()) return false;
		
		return item.distanceToPlayer() < 4f;
	}
	
	public virtual string getModel()
	{
		return modelName;
	}
	
	public UnityEngine.Vector3 snapPosition()
	{
		// The snap point bobs between 1.9 and 2.1 units above the item, with a period of 60π,
		// about 188 ticks.
		float bob = 2f + 0.1f * UnityEngine.Mathf.Sin(ticks / 30f);
		
		return item.transform.position + UnityEngine.Vector3.up * bob ;
	}
	
	/// <summary>
	/// In an inventory and closed, the interface is pinned exactly on the snap point after
	/// movement, with no easing.
	/// </summary>
	public override void lateUpdate()
	{
		//snapping
		if (ei != null)
		{
			if (item.inInventory() && !ei.open)
			{
				ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).x;
				ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).y;
				
				ei.targetX = ei.snapX;
				ei.targetY = ei.snapY;
				ei.x = ei.targetX;
				ei.y = ei.targetY;
				
				ei.updateLocation(true);
			}
		}
	}
	
	public override void update()
	{
		base.update();
		
		item.animation.Stop();
		
		if (ei != null)
		{
			// fadeIn rises by 0.075 per update, reaching full after about 14 updates, and it sets
			// the closed size.
			fadeIn += 0.075f;
			
			fadeIn = UnityEngine.Mathf.Clamp(fadeIn, 0, 1);
			
			ei.snapped = true;
			
			ei.closedWidth = Interpolation.squareSquareInterpolateLock(0, 1, fadeIn);
			ei.closedHeight = ei.closedWidth;
			
			ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).x;
			ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), GameConfig.cameraForLayer(item.lastLayerSet)).y;
			
			if (!ei.open)
			{
				ei.targetX = ei.snapX;
				ei.targetY = ei.snapY;
				
				if (neverBeenOpen)
				{
					ei.openX = ei.snapX;
					ei.openY = ei.snapY + 3;
				}
				
				float weeX = ei.targetX - ei.x;
				float weeY = ei.targetY - ei.y;
				
				float hypotenuse = UnityEngine.Mathf.Sqrt(weeX*weeX + weeY*weeY);
				
				// Once a closed interface is within 0.5 of its target, it jumps onto the snap
				// point.
				if (hypotenuse < 0.5f)
				{
					
					ei.x = ei.snapX;
					ei.y = ei.snapY;
				}
				
			}
			else
			{
				neverBeenOpen = false;
			}
		}
		else
		{
			fadeIn = 0f;
		}
		
		// When the interface is not shown, the rise of 0.075 above still runs first, so the net
		// change is -0.075 and a full fade is destroyed after 14 updates. Dragging or being in an
		// inventory destroys it at once.
		if (!showCraftingInterface())
		{
			fadeIn -= 0.15f;
			if (fadeIn < 0 || item.isReallyDragging() || item.inInventory())
			{
				destroyCraftingInterface();
			}
		}
		else if (ei == null && !item.dummy)
		{
			// Dummy items never get an interface. A new interface starts at size 0 on the snap
			// point and is filled from items.
			ei = createInterface();
			ei.snapped = true;
			
			ei.snapX = ScreenTools.worldToUIPosition(snapPosition(), null).x;
			ei.snapY = ScreenTools.worldToUIPosition(snapPosition(), null).y;

			ei.openX = ei.snapX;
			ei.openY = ei.snapY + 3;
			
			ei.closedWidth = 0;
			ei.closedHeight = 0;
			
			ei.targetX = ei.snapX;
			ei.targetY = ei.snapY;
			ei.x = ei.snapX;
			ei.y = ei.snapY;
			
			ei.update();
			ei.updateLocation(true);
			
			// Only the first inventory is loaded and saved.
			ei.inventories[0].fi.deserialize(items);
		}
	}
	
	public override void readyForSerialization()
	{
		if (ei != null)
		{
			items = ei.inventories[0].fi.serialize();
		}
	}
	
	public void destroyCraftingInterface()
	{
		if (ei != null) 
		{
			// reset the visual layer so that everything is shrunk down for serialization
			foreach(var ebob in ei.inventories)
			{
				foreach(var fish in ebob.fi.allItems)
				{
					CachedAccess.reset(fish.i.gameObject);
				}
			}
			
			// Saving before destroy lets the next createInterface restore the same contents.
			items = ei.inventories[0].fi.serialize();
			ei.destroy();
			ei = null;
		}
	}
	
	/// <summary>
	/// Destroys the interface without copying its contents into items.
	/// </summary>
	public override void removed()
	{
		if (ei != null)
		{
			ei.destroy();
		}
	}
	
	public override bool canUse()
	{
		return true;
	}
	
	public override string useText() 
	{
		return "右击开始制造。";
	}
	
	/// <summary>
	/// Right-click toggles the interface if it exists and always reports the click as handled.
	/// </summary>
	public override bool handleRightClick()
	{
		if (ei != null)
		{
			ei.swapOpenState(false);
		}
		
		return true;
	}
	
	/// <summary>
	/// Subclasses choose the model through getModel, which this uses for the interface.
	/// </summary>
	public virtual ExtensibleInterface createInterface()
	{
		var newInterface = ExtensibleInterface.createExtensibleInterface(getModel());
		newInterface.closedRotation = closedRotation;
		newInterface.openRotation = openRotation;
		newInterface.scaleManually = true;
		newInterface.openWidth = openWidth;
		newInterface.openHeight = openHeight;
		return newInterface;
	}
}

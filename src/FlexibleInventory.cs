/*
 * Manages item collections shown in screen-space inventory panels. Each instance keeps a list of
 * FlexibleInventoryItem wrappers, a render group that draws their objects, and its own selection,
 * while static members track every registered inventory and one global selection. Each frame,
 * update drops wrappers whose item is gone or being dragged, keeps shadow colliders alive for the
 * rest, repositions them and handles click or key selection; the main inventory also moves its
 * lights. Placement goes through speculativelyPlace, which reports 0, 1 or 2, and tryToPlace adds
 * the item only on 2. Adding through addItem or deserialize and removing through
 * removeInventoryItem keeps the wrapper list, the item's back-reference and the render group in
 * step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlexibleInventory
{
	/// <summary>
	/// Item definition names that update never gives a shadow collider; filled once by the first
	/// constructor call and shared by every instance.
	/// </summary>
	public static Dictionary<string, bool> skipShadowColliders;
	
	/// <summary>
	/// This inventory's selected item; setCurrentItem clears it on every registered inventory
	/// before setting it, so after that call at most one of them holds a non-null value.
	/// </summary>
	public Item currentItem;

	public List<FlexibleInventoryItem> allItems = new List<FlexibleInventoryItem>();

	public bool show = true;

	public GameObject backing;

	public UI lockButton;

	public float prog;

	public float slideHeight;

	public ExtensibleInterface ei;

	public GameObject lightObject;

	public Light light;
	
	public GameObject selectedLightObject;
	
	public Light selectedLight;

	/// <summary>
	/// Once allItems.Count reaches this limit, speculativelyPlace reports a blocked placement (1)
	/// instead of 2.
	/// </summary>
	public int maxItems = 99999999;
	
	public UIRenderGroup renderGroup;

	/// <summary>
	/// Selection shared across inventories and read by selectedItem; set by setCurrentItem, and
	/// cleared when the selected item is removed or dragged and by resetAll.
	/// </summary>
	public static Item globalCurrentItem;

	/// <summary>
	/// On the frame this key goes down, update offers selection to every selectable item, and
	/// clears the selection if none claimed it.
	/// </summary>
	public KeyCode selectionKey;

	/// <summary>
	/// Creates the render group that draws this inventory's items, with GUI drawing off and
	/// inventory drawing on; the constructor does not add the instance to _allInventories.
	/// </summary>
	public FlexibleInventory()
	{
		if (skipShadowColliders == null)
		{
			skipShadowColliders = new Dictionary<string, bool>();
			skipShadowColliders["thatching"] = true;
			skipShadowColliders["树"] = true;
			skipShadowColliders["tree-big"] = true;
		}
		this.renderGroup = UIRenderGroup.create();
		this.renderGroup.name = "灵活的储存";
		this.renderGroup.showGUI = false;
		this.renderGroup.showInventory = true;
	}

	/// <summary>
	/// Registered inventories in draw order, with the last entry frontmost; bringToFront keeps this
	/// order and speculativelyPlaceGlobal relies on it by checking in reverse.
	/// </summary>
	public static List<FlexibleInventory> _allInventories = new List<FlexibleInventory>();

	/// <summary>
	/// Returns the first inventory of the current player's inventory interface, or null when the
	/// player has no such interface; mainInventory compares against this.
	/// </summary>
	public static FlexibleInventory getPrimaryInventory()
	{
		if (Player.current.inventoryInterface != null) {
			return Player.current.inventoryInterface.inventories [0].fi;
		}
		return null;
	}

	public bool mainInventory()
	{
		return FlexibleInventory.getPrimaryInventory() == this;
	}

	public static void deselectAll()
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			flexibleInventory.setCurrentItem(null);
		}
	}

	public static List<FlexibleInventory> allInventories()
	{
		return FlexibleInventory._allInventories;
	}

	/// <summary>
	/// Reverses a copy so the shared list keeps its order; callers use it to visit the frontmost
	/// inventory first.
	/// </summary>
	public static List<FlexibleInventory> allInventoriesReversed()
	{
		List<FlexibleInventory> reversed = Tools.clone<FlexibleInventory>(FlexibleInventory._allInventories);
		reversed.Reverse();
		return reversed;
	}

	/// <summary>
	/// Moves this inventory to the end of the list, making it frontmost; an unregistered inventory
	/// is left out.
	/// </summary>
	public void bringToFront()
	{
		if (FlexibleInventory._allInventories.Contains(this))
		{
			FlexibleInventory._allInventories.Remove(this);
			FlexibleInventory._allInventories.Add(this);
		}
	}
	
	public static float cutoffPlaceHeight()
	{
		return 0.85f;
	}
	
	/// <summary>
	/// Viewport y above which the mouse counts as over the inventory strip; for example y = 0.9
	/// passes and y = 0.5 does not.
	/// </summary>
	public static float cutoffHeight()
	{
		return 0.8f;
	}

	/// <summary>
	/// True when the player has locked the inventory open, otherwise only when the mouse's viewport
	/// y is above 0.8.
	/// </summary>
	public bool inventoryOnScreen()
	{
		if (PlayerState.playerState != null && PlayerState.playerState.inventoryLocked)
		{
			return true;
		}
		float y = ScreenTools.mouseViewportPosition(null).y;
		return y > FlexibleInventory.cutoffHeight();
	}
	
	/// <summary>
	/// True only when the mouse is over the interface of some inventory other than the main one.
	/// </summary>
	public static bool mouseOverGlobal()
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			if (!flexibleInventory.mainInventory() && flexibleInventory.ei.mOver())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Calls destroy on each contained item and drops all wrappers; unlike removeInventoryItem it
	/// does not touch shadow colliders, render group entries or the items' back-references.
	/// </summary>
	public void reset()
	{
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			if (flexibleInventoryItem.i != null)
			{
				flexibleInventoryItem.i.destroy();
			}
		}
		this.allItems = new List<FlexibleInventoryItem>();
	}

	/// <summary>
	/// Clears the global selection, empties every inventory and unregisters all but the main one;
	/// it iterates a clone because it removes entries from _allInventories.
	/// </summary>
	public static void resetAll()
	{
		FlexibleInventory.globalCurrentItem = null;
		foreach (FlexibleInventory flexibleInventory in Tools.clone<FlexibleInventory>(FlexibleInventory._allInventories))
		{
			flexibleInventory.reset();
			if (!flexibleInventory.mainInventory())
			{
				FlexibleInventory._allInventories.Remove(flexibleInventory);
			}
		}
	}

	/// <summary>
	/// Removes every wrapper of the item from each inventory; the inner clone lets
	/// removeInventoryItem shrink allItems during the loop.
	/// </summary>
	public static void removeItem(Item i)
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			foreach (FlexibleInventoryItem flexibleInventoryItem in Tools.clone<FlexibleInventoryItem>(flexibleInventory.allItems))
			{
				if (flexibleInventoryItem.i == i)
				{
					flexibleInventory.removeInventoryItem(flexibleInventoryItem);
				}
			}
		}
	}

	/// <summary>
	/// A dummy item counts as contained in every inventory, so anyContainsItem returns true for it
	/// as soon as one inventory is registered.
	/// </summary>
	public bool containsItem(Item i)
	{
		if (i.dummy)
		{
			return true;
		}
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			if (flexibleInventoryItem.i == i)
			{
				return true;
			}
		}
		return false;
	}

	public static bool anyContainsItem(Item i)
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			if (flexibleInventory.containsItem(i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Repositions all wrappers without the removal and selection checks that update performs.
	/// </summary>
	public void lateUpdate()
	{
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			flexibleInventoryItem.updatePositioning();
		}
	}

	public static void staticUpdate()
	{
	}

	/// <summary>
	/// Undoes what addItem set up: shadow collider, dummy copy, back-reference, list entry and
	/// render group entries, then clears the selection if it pointed at this item. Each step checks
	/// fii.i for null because update also routes wrappers of destroyed items here.
	/// </summary>
	public void removeInventoryItem(FlexibleInventoryItem fii)
	{
		if (fii.i != null)
		{
			ShadowCollider.destroyShadowCollider(fii.i.gameObject);
		}
		if (fii.dummyItem != null)
		{
			fii.dummyItem.destroy();
		}
		if (fii.i != null)
		{
			fii.i.flexibleInventory = null;
		}
		this.allItems.Remove(fii);
		if (fii.i != null)
		{
			this.removeRenderGameObjects(fii.i);
		}
		if (this.currentItem == fii.i)
		{
			this.currentItem = null;
			FlexibleInventory.globalCurrentItem = null;
		}
	}

	public static Item selectedItem()
	{
		return FlexibleInventory.globalCurrentItem;
	}

	/// <summary>
	/// Returns the first selection found in _allInventories order, replaced by the wrapper's dummy
	/// copy when it has one.
	/// </summary>
	public static Item getCurrentOrDummy()
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			Item currentOrDummyIndividual = flexibleInventory.getCurrentOrDummyIndividual();
			if (currentOrDummyIndividual != null)
			{
				return currentOrDummyIndividual;
			}
		}
		return null;
	}

	public Item getCurrentOrDummyIndividual()
	{
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			if (flexibleInventoryItem.i == this.currentItem)
			{
				if (flexibleInventoryItem.dummyItem != null)
				{
					return flexibleInventoryItem.dummyItem;
				}
				return flexibleInventoryItem.i;
			}
		}
		return null;
	}

	public static Item resolveDummyGlobally(Item dummyItem)
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			Item item = flexibleInventory.resolveDummy(dummyItem);
			if (item != null)
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Scans this inventory's wrappers for the one holding the given dummy and returns that
	/// wrapper's item, or null when no wrapper holds it.
	/// </summary>
	public Item resolveDummy(Item dummyItem)
	{
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			if (flexibleInventoryItem.dummyItem == dummyItem)
			{
				return flexibleInventoryItem.i;
			}
		}
		return null;
	}

	/// <summary>
	/// Creates two lights on first use, both limited to the inventory-items layer. A broad light
	/// sits 20 units behind the backing along Vector3.back, and a 3-range light moves onto the
	/// selected item. With nothing selected, the selection light is parked 10000 units up. Nothing
	/// happens until backing is assigned.
	/// </summary>
	public void updateLights()
	{
		if (this.backing == null)
		{
			return;
		}
		if (this.light == null)
		{
			this.lightObject = new GameObject("储存的灯");
			this.light = this.lightObject.AddComponent<Light>();
			this.light.intensity *= 5f;
			this.light.range = 50f;
			this.light.cullingMask = GameConfig.cullingMask(GameConfig.layerInventoryItems);
			this.selectedLightObject = new GameObject("选择灯");
			this.selectedLight = this.selectedLightObject.AddComponent<Light>();
			this.selectedLight.range = 3f;
			this.selectedLight.intensity *= 8f;
			this.selectedLight.cullingMask = this.light.cullingMask;
		}
		// Intensities are set again on every call, so the multipliers applied at creation only
		// last until here; the broad light follows the level's bookLightIntensity.
		this.light.intensity = 2f * LevelLighting.bookLightIntensity;
		this.selectedLight.intensity = 8f;
		this.light.transform.position = this.backing.transform.position + Vector3.back * 20f;
		if (this.currentItem != null)
		{
			this.selectedLightObject.transform.position = this.currentItem.transform.position;
		}
		else
		{
			this.selectedLightObject.transform.position = Vector3.up * 10000f;
		}
	}

	/// <summary>
	/// Per-frame pass. Dragging the selected item drops the selection first. Then, over a clone so
	/// removal is allowed, each wrapper is removed if its item is gone or dragged. Otherwise it
	/// gets a shadow collider unless its definition name is in skipShadowColliders, is
	/// repositioned, and is offered selection.
	/// </summary>
	public void update()
	{
		this.renderGroup.enabled = this.show;
		if (this.currentItem != null && this.currentItem.isReallyDragging())
		{
			this.currentItem = null;
			FlexibleInventory.globalCurrentItem = null;
		}
		// Records whether any wrapper took the click or key press this frame, so the key-down
		// check after the loop clears the selection only when the key selected nothing.
		bool selectionClaimed = false;
		foreach (FlexibleInventoryItem flexibleInventoryItem in Tools.clone<FlexibleInventoryItem>(this.allItems))
		{
			if (flexibleInventoryItem.i == null || flexibleInventoryItem.i.isReallyDragging())
			{
				this.removeInventoryItem(flexibleInventoryItem);
			}
			else
			{
				if (!FlexibleInventory.skipShadowColliders.ContainsKey(flexibleInventoryItem.i.definition.name))
				{
					ShadowCollider.setShadowCollider(flexibleInventoryItem.i.gameObject);
				}
				flexibleInventoryItem.updatePositioning();
				// Clicking the selected item toggles it off. On a key press, every selectable
				// wrapper qualifies and each one replaces the selection in turn, so with two or
				// more of them the last one processed ends up selected.
				if (this.canSelect() && this.shouldSelect(flexibleInventoryItem))
				{
					selectionClaimed = true;
					if (this.currentItem == flexibleInventoryItem.i)
					{
						this.setCurrentItem(null);
					}
					else
					{
						PlayerState.miscMilestone("inventoryselect");
						this.setCurrentItem(flexibleInventoryItem.i);
					}
				}
			}
		}
		if (Input.GetKeyDown(this.selectionKey) && !selectionClaimed)
		{
			this.setCurrentItem(null);
		}
		if (this.mainInventory())
		{
			this.updateLights();
		}
	}

	/// <summary>
	/// An item qualifies when it allows selection and is either under the mouse during a left
	/// click, or the selection key went down this frame; the key check ignores the mouse position.
	/// </summary>
	public bool shouldSelect(FlexibleInventoryItem fii)
	{
		if (!fii.canSelect())
		{
			return false;
		}
		if (fii.mouseOver() && MouseTools.mouseClicking(0))
		{
			return true;
		}
		if (Input.GetKeyDown(this.selectionKey))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Clears currentItem on all registered inventories before setting this one, so selection is
	/// exclusive across inventories; passing null deselects everywhere.
	/// </summary>
	public void setCurrentItem(Item i)
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventories())
		{
			flexibleInventory.currentItem = null;
		}
		FlexibleInventory.globalCurrentItem = i;
		this.currentItem = i;
	}

	/// <summary>
	/// Only the main inventory and quick-slot interfaces take part in selection in update.
	/// </summary>
	public bool canSelect()
	{
		return this.mainInventory() || this.ei is QuickSlotInterface;
	}

	/// <summary>
	/// Reports whether the item overlaps any other item held by this inventory. Each hit is mapped
	/// from a shadow collider back to its base object, climbed to its root, and reduced to its
	/// ultimate parent item, so hits on the item's own parts compare equal to i and are ignored.
	/// </summary>
	public bool collidingInInventory(Item i)
	{
		foreach (GameObject hit in i.helper.collidingObjectsRecursive(false))
		{
			GameObject root = ShadowCollider.resolveCollider(hit);
			while (root.transform.parent != null)
			{
				root = root.transform.parent.gameObject;
			}
			if (!(root.GetComponent("Item") == null))
			{
				Item item = root.GetComponent("Item") as Item;
				item = item.getUltimateParent(true);
				if (!(item == i))
				{
					if (this.containsItem(item))
					{
						// Developer log, only with F6 held and on 5 of every 100 ticks (ticks %
						// 100 in 0 to 4), to limit output.
						if (GameConfig.dev && (KeyboardTools.GetDeveloperKey(KeyCode.F6) && GameConfig.ticks % 100 < 5))
						{
							Debug.Log(item.definition.name + "," + i.definition.name);
							Debug.Log(item.name);
						}
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns 0 when the item cannot go here at all: it is a dummy, it has a joint, the mouse is
	/// not over the place area, or items are hidden. Returns 1 when the mouse is over the area but
	/// an overlap or maxItems blocks placement, and 2 when addItem may proceed. For example, Count
	/// 5 with maxItems 5 gives 1.
	/// </summary>
	public int speculativelyPlace(Item i)
	{
		if (i.dummy)
		{
			return 0;
		}
		if (i.hasJoint())
		{
			return 0;
		}
		if (this.ei.mouseOverForInventoryPlace(this) && this.ei.showItems())
		{
			if (this.collidingInInventory(i) || this.allItems.Count >= this.maxItems)
			{
				return 1;
			}
			return 2;
		}
		return 0;
	}

	public bool tryToPlace(Item i)
	{
		if (this.speculativelyPlace(i) == 2)
		{
			this.addItem(i, false);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the frontmost inventory first and returns the first non-zero result, so a blocked
	/// front inventory (1) hides a free one behind it.
	/// </summary>
	public static int speculativelyPlaceGlobal(Item i)
	{
		foreach (FlexibleInventory flexibleInventory in FlexibleInventory.allInventoriesReversed())
		{
			int placement = flexibleInventory.speculativelyPlace(i);
			if (placement > 0)
			{
				return placement;
			}
		}
		return 0;
	}

	/// <summary>
	/// Records the item's viewport position in the inventory camera, its offset from the interface
	/// model and its rotation, then lets the wrapper position itself; resetPosition zeroes the
	/// offset. The offset line reads ei.model even when the null check above skipped eix and eiy,
	/// so ei must be set.
	/// </summary>
	public void addItem(Item i, bool resetPosition = false)
	{
		FlexibleInventoryItem flexibleInventoryItem = new FlexibleInventoryItem();
		if (this.ei != null)
		{
			flexibleInventoryItem.eix = this.ei.x;
			flexibleInventoryItem.eiy = this.ei.y;
		}
		flexibleInventoryItem.fi = this;
		flexibleInventoryItem.i = i;
		flexibleInventoryItem.i.flexibleInventory = this;
		flexibleInventoryItem.viewportPosition = ScreenTools.worldToViewportPosition(i.transform.position, CachedAccess.inventoryCamera);
		flexibleInventoryItem.relativeToModel = i.transform.position - this.ei.model.transform.position;
		if (resetPosition)
		{
			flexibleInventoryItem.relativeToModel = Vector3.zero;
		}
		flexibleInventoryItem.rotation = i.transform.rotation;
		flexibleInventoryItem.doStandardPositioning(null);
		this.addRenderGameObjects(i);
		this.allItems.Add(flexibleInventoryItem);
	}

	/// <summary>
	/// Registers the item's object with the render group, plus the light, glow object and glow-worm
	/// particles when the item has those properties. The glow-worm check runs only inside the Glow
	/// branch, and removeRenderGameObjects mirrors this structure, so the two must change together.
	/// </summary>
	public void addRenderGameObjects(Item i)
	{
		this.renderGroup.addGameObject(i.gameObject);
		if (i.hasProperty("Glow"))
		{
			ItemPropertyGlow itemPropertyGlow = i.getProperty("Glow") as ItemPropertyGlow;
			if (itemPropertyGlow.light != null)
			{
				this.renderGroup.addLight(itemPropertyGlow.light.light);
			}
			if (itemPropertyGlow.glow != null)
			{
				this.renderGroup.addGameObject(itemPropertyGlow.glow);
			}
			if (i.hasProperty("AnimalGlowWorm"))
			{
				ItemPropertyAnimalGlowWorm itemPropertyAnimalGlowWorm = i.getProperty("AnimalGlowWorm") as ItemPropertyAnimalGlowWorm;
				if (itemPropertyAnimalGlowWorm.particles != null)
				{
					this.renderGroup.addGameObject(itemPropertyAnimalGlowWorm.particles);
				}
			}
		}
	}

	public void removeRenderGameObjects(Item i)
	{
		this.renderGroup.removeGameObject(i.gameObject);
		if (i.hasProperty("Glow"))
		{
			ItemPropertyGlow itemPropertyGlow = i.getProperty("Glow") as ItemPropertyGlow;
			if (itemPropertyGlow.light != null)
			{
				this.renderGroup.removeLight(itemPropertyGlow.light.light);
			}
			if (itemPropertyGlow.glow != null)
			{
				this.renderGroup.removeGameObject(itemPropertyGlow.glow);
			}
			if (i.hasProperty("AnimalGlowWorm"))
			{
				ItemPropertyAnimalGlowWorm itemPropertyAnimalGlowWorm = i.getProperty("AnimalGlowWorm") as ItemPropertyAnimalGlowWorm;
				if (itemPropertyAnimalGlowWorm.particles != null)
				{
					this.renderGroup.removeGameObject(itemPropertyAnimalGlowWorm.particles);
				}
			}
		}
	}

	/// <summary>
	/// Unregisters this inventory, empties it and tears down its render group; an inventory that is
	/// not registered returns early, so a second call does nothing.
	/// </summary>
	public void destroy()
	{
		if (!FlexibleInventory._allInventories.Contains(this))
		{
			return;
		}
		FlexibleInventory._allInventories.Remove(this);
		this.reset();
		this.renderGroup.destroy();
	}

	/// <summary>
	/// Returns each wrapper's serialize result, in list order.
	/// </summary>
	public List<FlexibleInventoryItem> serialize()
	{
		List<FlexibleInventoryItem> serialized = new List<FlexibleInventoryItem>();
		foreach (FlexibleInventoryItem flexibleInventoryItem in this.allItems)
		{
			serialized.Add(flexibleInventoryItem.serialize());
		}
		return serialized;
	}

	/// <summary>
	/// Rebuilds wrappers from saved data and reattaches the inventory links and render entries.
	/// Null entries, entries whose item did not resolve, and entries that throw are skipped
	/// silently so the rest still load. Unlike addItem, it does not call doStandardPositioning.
	/// </summary>
	public void deserialize(List<FlexibleInventoryItem> items)
	{
		foreach (FlexibleInventoryItem flexibleInventoryItem in items)
		{
			if (flexibleInventoryItem != null)
			{
				try
				{
					FlexibleInventoryItem deserialized = flexibleInventoryItem.deserialize();
					if (deserialized.i != null)
					{
						deserialized.fi = this;
						deserialized.i.flexibleInventory = this;
						this.addRenderGameObjects(deserialized.i);
						this.allItems.Add(deserialized);
					}
				}
				catch (Exception)
				{
				}
			}
		}
	}
}

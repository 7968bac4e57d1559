/*
 * Adds crafting to an expandable interface panel. Each update it gathers every item in the panel's
 * inventories and asks Recipe.detectRecipes for matches in this panel's context. It keeps one
 * CraftingButton per detected recipe, stacked beside the open panel. A click on a button starts a
 * craft, and a finished craft places its products inside the first inventory zone near the
 * consumed items. Buttons whose recipe stops being detected are destroyed and dropped from the
 * dictionary after the loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class CraftingInterface : ExtensibleInterface {

	public string context = "";
	
	public Dictionary<Recipe, CraftingButton> craftingButtons = new Dictionary<Recipe, CraftingButton>();
	
	public float settingScale = 1f;
	
	/// <summary>
	/// Context decides the tooltip text, the craft sounds, whether open and close sounds play, and
	/// which recipes detectRecipes returns.
	/// </summary>
	public static CraftingInterface createCraftingInterface(string context, string model = "crafting-hands") {
		CraftingInterface ci = new CraftingInterface();
		ci.context = context;
		ci.setupExtensibleInterface(model);
		
		return ci;
	}
	
	
	/// <summary>
	/// Chooses the title and description by comparing context with the Recipe context constants. An
	/// unknown context logs an error and returns empty title and description with the usual verb.
	/// </summary>
	public override List<ToolTipLine> getBaseToolTips() {
		
		string title = "";
		string description = "";
		string verb = "单击打开！";
		if (context == Recipe.contextHands) {
			title = "工具栏";
			description = "在此制造基本物品";
		} else if (context == Recipe.contextWorkbench) {
			title = "工作台";
			description = "在此制造石头与木头物品";
		} else if (context == Recipe.contextAdvancedWorkbench) {
			title = "先进的工作台";
			description = "在此制造高级的石头与木头物品";
		} else if (context == Recipe.contextForge) {
			title = "炉灶";
			description = "在此制造金属与电气物品";
		} else if (context == Recipe.contextAdvancedForge) {
			title = "高级锻造";
			description = "在此制造高级金属与电气物品";
		} else {
			Logging.logError("未知上下文："+context);
		}
		
		return ToolTipLine.fromValues(title, description, verb);
	}
	
	/// <summary>
	/// Clamps the items' mean position into the first inventory zone. The zone's UI rectangle
	/// corners are converted to world space at depth 10, and each axis is then limited to that
	/// range. At least one inventory must exist.
	/// </summary>
	public Vector3 fixedAveragePosition(List<Item> items) {
		Vector3 pos = averagePosition(items);
		FlexibleInventory fi = inventories[0].fi;
		InventoryZone z = inventories[0].inventoryZone;
		Vector3 min = new Vector3(z.x-z.width/2f, z.y-z.height/2f, 0);
		Vector3 max = new Vector3(z.x+z.width/2f, z.y+z.height/2f, 0);
		
		min = ScreenTools.fixedUIToWorldPosition(min, 10);
		max = ScreenTools.fixedUIToWorldPosition(max, 10);
		
		if (pos.x < min.x) {
			pos.x = min.x;
		}
		if (pos.y < min.y) {
			pos.y = min.y;
		}
		if (pos.x > max.x) {
			pos.x = max.x;
		}
		if (pos.y > max.y) {
			pos.y = max.y;
		}
		
		return pos;
	}
	
	/// <summary>
	/// Example: items at (0,0,0) and (2,4,0) give (1,2,0). An empty list returns the origin instead
	/// of dividing by zero.
	/// </summary>
	public Vector3 averagePosition(List<Item> items) {
		if (items.Count == 0) {
			return Vector3.zero;
		}
		Vector3 sum = Vector3.zero;
		foreach (Item i in items) {
			sum += i.transform.position;
		}
		
		return sum/(float) items.Count;
	}
	
	/// <summary>
	/// Lets only one button craft at a time.
	/// </summary>
	public bool anyInProgress() {
		foreach (CraftingButton craftingButton in craftingButtons.Values) {
			if (craftingButton.inProgress()) {
				return true;
			}
		}
		return false;
	}
	
	public override void update() {
		base.update ();
		
		List<Item> allItems = new List<Item>();
		foreach (ExtensibleInterfaceInventory oii in inventories) {
			foreach (FlexibleInventoryItem fii in oii.fi.allItems) {
				allItems.Add(fii.i);
			}
		}

		// Recipes are detected only while the panel is open and showItems allows it. Each detected
		// recipe resets its button's lastUsed.
		if (open && showItems()) {
			List<Recipe> recipes = Recipe.detectRecipes(allItems, context);
			
			foreach (Recipe r in recipes) {
				if (!craftingButtons.ContainsKey(r)) {
					Debug.Log("创建制造按键");
					CraftingButton cb = CraftingButton.createCraftingButton(r);
					
					craftingButtons[r] = cb;
				}
				
				craftingButtons[r].lastUsed = 0;
			}
		}

		
		List<CraftingButton> toRemove = null;
		
		// Buttons sit to the right of the open panel, starting openHeight/2 from its centre and
		// stepping 0.8 units down, so the third button is 1.6 below the first.
		float curYOffset = 0;
		
		
		foreach (CraftingButton cb in craftingButtons.Values) {
			cb.x = x + openWidth/2 + cb.width/2;
			cb.y = y + curYOffset + openHeight/2 - cb.height/2f;
			curYOffset -= 0.8f;
			
			
			
			// lastUsed counts updates since the recipe was last seen. A recipe seen this update
			// ends at 1. If it stops being detected, the counter reaches 4 on the third later
			// update and the button is removed.
			cb.lastUsed++;
			
			
			// A click starts a craft only when no button is in progress and lastHit exceeds 50.
			// lastHit is zeroed after each finished craft. The sound played follows the context.
			if (cb.mHit() && !anyInProgress() && cb.lastHit > 50) {
				cb.craft();
				if (context == Recipe.contextHands) {
					Audio.playSound("toolbelt_**", Player.current);
				} else if (context == Recipe.contextWorkbench || context == Recipe.contextAdvancedWorkbench) {
					Audio.playSound("workbench_**", Player.current);				
				} else if (context == Recipe.contextForge || context == Recipe.contextAdvancedForge) {
					Audio.playSound("forge_**", Player.current);	
				}
			}
			
			// Products stack one unit apart, going down from the clamped average of the consumed
			// items, and are added to the first inventory.
			if (cb.craftReady()) {
				List<Item> used = cb.recipe.appliedItems;
				List<Item> crafted = cb.recipe.craft(false);
				float off = 0;
				foreach (Item i in crafted) {
					i.transform.position = fixedAveragePosition(used);
					i.transform.position += Vector3.down*off;
					inventories[0].fi.addItem(i, false);
					off += 1;
				}
				
				cb.lastHit = 0;
			}
			
			
			
			// Buttons are dropped at once when items are hidden. Removal waits until after the
			// loop because changing a Dictionary while enumerating its Values throws.
			if (!showItems() || cb.lastUsed > 3) {
				cb.destroy();
				
				if (toRemove == null) {
					toRemove = new List<CraftingButton>();
				}
				
				toRemove.Add(cb);
			}
			
			
			cb.updateLocationRecursive();
		}
		
		if (toRemove != null) {
			foreach (CraftingButton cb in toRemove) {
				craftingButtons.Remove(cb.recipe);
			}
		}
		
	}
	

	/// <summary>
	/// Only the hands context plays the base open and close sounds; other contexts return an empty
	/// name.
	/// </summary>
	public override string openSound() {
		if (context == Recipe.contextHands) {
			return base.openSound();
		}
		return "";
	}
	public override string closeSound() {
		if (context == Recipe.contextHands) {
			return base.closeSound();
		}
		return "";
	}
	
	/// <summary>
	/// Buttons are destroyed before the base teardown releases the inventories and lights.
	/// </summary>
	public override void destroy() {
		
		foreach (CraftingButton cb in craftingButtons.Values) {
			cb.destroy();
		}
		
		base.destroy();
	}
	
	
}

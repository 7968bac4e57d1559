/*
 * A UI button for one recipe: it shows the recipe's output items as model displays beside the
 * recipe name, and it runs a timed craft progress bar. createCraftingButton builds a hidden
 * progress bar, then calls setupIngredients, which lays out the outputs and sizes the button to
 * fit them. craft() starts progress, update() advances it each tick by 1/creationDelay, and
 * craftReady() returns true and resets progress once it passes 1. destroy() also tears down the
 * model displays and everything in cleanUp.
 */
using System.Collections.Generic;

public class CraftingButton : Button
{
	public Recipe recipe;
	public int lastUsed = 0;
	public ProgressBar progressBar;
	/// <summary>
	/// Zero means idle; craft() sets it to 0.01, and update() advances it until craftReady() sees a
	/// value above 1.
	/// </summary>
	public float craftProgress = 0;
	public int lastHit = 100;
	/// <summary>
	/// UI pieces owned by this button that destroy() tears down after the base button.
	/// </summary>
	public List<UI> cleanUp = new List<UI>();
	public List<UIModelDisplay> display = new List<UIModelDisplay>();
	
	public static CraftingButton createCraftingButton(Recipe r)
	{
		CraftingButton c = new CraftingButton();
		c.progressBar = ProgressBar.createProgressBar();
		c.setupButton(" ");
		c.setTexture("craft-button");
		c.recipe = r;
		
		c.width = 3f;
		c.height = 1.4f;
		
		c.progressBar.setParent(c);
		c.progressBar.onTop.setTexture("bar-full");
		c.progressBar.progress = 0.2f;
		c.progressBar.height = 0.2f;
		c.progressBar.parentOffsetY = -0.2f;
		c.progressBar.width = c.width;
		c.progressBar.visible = false;
		
		c.cleanUp.Add(c.progressBar);
		
		// The button starts hidden, and its first update() makes it visible.
		c.visible = false;
		
		c.setupIngredients();
		
		return c;
	}
	
	public bool inProgress()
	{
		return craftProgress > 0;
	}
	
	public void setupIngredients()
	{
		GUIHelper helper = new GUIHelper();
		
		// The items from recipe.craft(true) are used here only as previews, and colliderEnabled is
		// cleared on each item's definition.
		List<Item> i = recipe.craft(true);
		List<UIModelDisplay> d = new List<UIModelDisplay>();
		
		
		string menuName = string.Empty;
		
		foreach(Item o in i)
		{
			o.definition.colliderEnabled = false;
			
			if (menuName == string.Empty)
			{
				menuName = o.getName();
			}
			
			UIModelDisplay r = UIModelDisplay.createModelDisplay();
			r.useApproximateMouseOver = true;
			r.width = 0.6f;
			r.height = 0.6f;
			r.setTexture("recipeoutputbacking");
			r.useItems = true;
			r.i = o;
			r.model = o.gameObject;
			
			d.Add(r);
			
			display.Add(r);
		}
		
		
		helper.defaultFont = "Handwriting";
		
		Layout outputs = helper.horiz(d.ToArray(),0);
		UI itemName = helper.text(recipe.displayName,0.8f,100);
		
		cleanUp.Add(itemName);
		
		Layout final = helper.horiz(new object[]{outputs,itemName},0);
		
		// The button takes its size from the laid-out row of outputs and name, plus 0.25 extra
		// height.
		width = final._width;
		height = final._height + 0.25f;
		
		helper.attachLayout(final,this.x,this.y,this);
		
		// After attaching, every flattened element recomputes its location so the layout follows
		// this button's position.
		foreach(UI ui in final.flatten(0,0,false))
		{
			ui.updateLocationRecursive(true);
		}
	}
	
	public override void destroy()
	{
		base.destroy();
		
		// We need to clean up all of the models...
		
		foreach(UIModelDisplay i in display)
		{
			i.destroy();
		}
		
		foreach(UI ui in cleanUp)
		{
			ui.destroy();
		}
			
	}
	
	public bool craftReady()
	{
		// The check is strictly above 1, and the reset means it reports true once per craft; with
		// creationDelay 4, progress runs 0.01, 0.26, 0.51, 0.76, 1.01 and fires on that fourth
		// update.
		if (craftProgress > 1)
		{
			
			craftProgress = 0;			
			return true;
		}
		
		return false;
	}
	
	public void craft()
	{
		// Only an idle button starts a craft; calling this mid-craft leaves progress unchanged.
		if (craftProgress < 0.001f)
		{
			craftProgress = 0.01f;
		}
	}

	
	public override void update()
	{
		visible = true;
		
		if (craftProgress >= 0.01f)
		{
			if (recipe.creationDelay == 0)
			{ // this will trigger the update in CraftingMenu
				craftProgress = 1.1f;
			}
			else
			{
				// A zero delay is handled above, which also keeps this line from dividing by zero.
				craftProgress += 1.0f/((float)recipe.creationDelay);
			}
		}
		
		progressBar.progress = craftProgress;
		progressBar.width = width;
		progressBar.onTop.updateLocation(true);
		
		lastHit ++;
		
		base.update();
		
		// While hovered, markLightNextFrame is set on the wetness property of each applied item
		// that has one.
		if (mOver())
		{
			foreach(Item i in recipe.appliedItems)
			{
				if (i != null && i.hasProperty("Wetness"))
				{
					ItemPropertyWetness w = i.getProperty("Wetness") as ItemPropertyWetness;
					
					w.markLightNextFrame = true;
				}
			}
			
		}
		
		
		// Check for mouse movement...
		foreach(UIModelDisplay r in display)
		{
			// With a single output, hovering anywhere on the button shows its tooltip; with
			// several, only the hovered model's item tooltip appears.
			if (r.mOver() || (mOver() && display.Count == 1))
			{
				List<ToolTipLine> lines = r.i.getToolTip();
				
				foreach(ToolTipLine l in lines)
				{
					// Use-order tooltip lines are replaced by a fixed crafting prompt.
					if (l.order == ToolTipLine.orderUse)
						l.line = "左击开始制造";
				}
				
				ToolTip t = ToolTip.createToolTip(displayObject,lines,true);
				
				if (t != null)
				{
					t.mainAlpha = 1;
				}
			}
		}
	}
}

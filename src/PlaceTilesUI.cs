/*
 * Runs the editor's placement tool. setup builds a button for each placeable model in three
 * categories, plus a row of category buttons. update lets the user pick a model and carry a
 * grid-snapped copy under the mouse, rotate it and raise or lower it, then drop it with a left
 * click or cancel with a right click. Existing items under the mouse can be dragged or deleted.
 * While the editor runs, any carried item is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PlaceTilesUI : UI
{
	public static PlaceTilesUI create()
	{
		PlaceTilesUI p = new PlaceTilesUI();
		
		p.setup();
		
		return p;
	}
	
	public PlaceTilesButton current = null;
	
	public Item currentItem = null;
	public bool currentItemDragging = false;
	
	public UI root = null;
	
	public override void update()
	{
		if(GameEditor.editor == null)
			return;
		
		
		if(root != null)
		{
			// The model buttons were attached while root stood at y 1000, where every UI starts, so y 1000
			// shows them and y 0 pushes them off screen, rather than hiding them.
			if(GameEditor.editor.selected != GameEditor.editor.placeButton || GameEditor.editor.running)
			{
				root.y = 0.0f;
			}
			else
			{
				root.y = 1000.0f;
			}
		}
		
		if(GameEditor.editor.running)
		{
			current = null;
			if(currentItem != null)
			{
				currentItem.destroy();
				currentItem = null;
			}
			
			return;
			
		}
		
		// setup fills categories and categoryButtons in the same order, so index i pairs a
		// category name with its button.
		for(int i = 0; i < categoryButtons.Count; i++)
		{
			if(currentCategory == categories[i])
			{
				categoryButtons[i].setTexture("buttonselected");
			}
			else
			{
				categoryButtons[i].setTexture("button");
			}
			if(categoryButtons[i].mHit())
			{
				currentCategory = categories[i];
			}
			if(GameEditor.editor.selected == GameEditor.editor.placeButton)
			{
				categoryButtons[i].show();
			}
			else
			{
				categoryButtons[i].hide();
			}
		}
		
		
		
		base.update();
		
		foreach(PlaceTilesButton b in allModelButtons)
		{
			b.useApproximateMouseOver = true;
			// Pressing on a model button makes it current and destroys any item being carried.
			if(b.mOver() && Input.GetMouseButtonDown(0))
			{
				if(currentItem != null)
				{
					currentItem.destroy();
					currentItem = null;
				}
				current = b;
			}
		}
		
		if(current != null)
		{
			// current stays set after a placement, so the next update spawns a fresh copy, and the
			// same model can be placed again until a right click clears it.
			if(currentItem == null)
			{
				currentItem = Item.CreateItem(current.modelName);
				currentItemDragging = false;
				ItemPropertyLevel iprop = new ItemPropertyLevel();
				currentItem.addProperty(iprop);
			}
		}
		
		bool override1 = false;
		if(currentItem != null)
		{
			currentItem.transform.position = ScreenTools.mouseWorldYPosition(currentItem.transform.position.y);
			currentItem.transform.localScale = Vector3.one;
			currentItem.definition.scale = Vector3.one;
			currentItem.definition.ignoreCollisionWithPlayer = false;
			
			Vector3 center = Vector3.zero;
			float degrees  = 0.0f;
			
			Vector3 gameMousePosition = currentItem.transform.position;
			
			Vector3 gameMousePositionTransformed = gameMousePosition - center;
			gameMousePositionTransformed = Tools.rotateVectorY(gameMousePositionTransformed, -degrees);
			
			
			// Snaps x and z to multiples of 4 by removing the remainder. C# % keeps the sign of
			// the dividend, so 9.5 becomes 8 but -9.5 becomes -8.
			gameMousePositionTransformed = new Vector3(gameMousePositionTransformed.x - gameMousePositionTransformed.x%4,gameMousePositionTransformed.y,gameMousePositionTransformed.z - gameMousePositionTransformed.z%4);
			gameMousePositionTransformed = Tools.rotateVectorY(gameMousePositionTransformed, degrees);
			
			currentItem.transform.position = gameMousePositionTransformed + center;
			
			// A left click away from any UI drops the item by letting go of the reference;
			// override1 stops the pick-up step below from running in the same update.
			if(MouseTools.mouseClicking(0))
			{
				if(!UI.mouseOverAny())
				{
					override1 = true;
					currentItem = null;
				}
			}
			
			if(MouseTools.mouseClicking(1))
			{
				current = null;
				if(currentItem != null)
				{
					currentItem.destroy();
					currentItem = null;
				}
				
			
			}
			
			if(currentItem != null)
			{
				int mouseWheel = MouseTools.mouseWheelRotation();
			
				if(mouseWheel != 0)
				{
					Vector3 rotation = currentItem.transform.eulerAngles;
				
					// Each wheel step turns the item 45 degrees about y.
					rotation.y += mouseWheel*45.0f;
				
					currentItem.transform.eulerAngles = rotation;
				}
				
				// Q and E move the item one grid step of 4 units, down or up.
				if(Input.GetKeyDown(KeyCode.Q))
				{
					currentItem.transform.position += Vector3.down*4;
				}
				if(Input.GetKeyDown(KeyCode.E))
				{
					currentItem.transform.position += Vector3.up*4;
				}
			}
		}
		
		if(currentItem != null)
		{
			// A dragged item is let go as soon as the left button is no longer held.
			if(currentItemDragging)
				if(!Input.GetMouseButton(0))
			{
				currentItem = null;
			}
		}
		
		if(!override1)
		{
			// When nothing is carried, pressing on the item under the mouse picks that item up for
			// dragging instead of copying it.
			if(currentItem == null)
				if(Item.staticMouseOver != null)
			{
				if(Input.GetMouseButtonDown(0))
				{
					currentItem = Item.staticMouseOver;
					currentItemDragging = true;
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Delete))
		{
			if (Item.staticMouseOver != null)
			{
				Item.staticMouseOver.destroy();
			}
		}
	}
	
	public override void setup()
	{
		// root is created before base.setup and setupModels, because each category's button layout
		// is attached to it.
		GUIHelper helper = new GUIHelper();
		root = helper.empty();
		base.setup();
		
		setupModels("base");
		setupModels("items");
		setupModels("level");
		
		currentCategory = "base";
		foreach(string category in categories)
		{
			Button button = helper.button("button", category);
			button.useApproximateMouseOver = true;
			categoryButtons.Add(button);
		}
		
		Layout layout = helper.horiz(categoryButtons.ToArray(), 0.1f);
		
		helper.attachLayout(layout, 2.0f, UI.screenHeight-1, null);
		
		
	}
	
	public List<PlaceTilesButton> allModelButtons = new List<PlaceTilesButton>();

	public List<Button> categoryButtons = new List<Button>();
	
	public string currentCategory = null;
	
	public List<string> categories = new List<string>();
	
	public void setupModels(string category)
	{
		categories.Add(category);
		List<string> models = new List<string>();
		
		// The base category takes every definition with a Level property whose name lacks _back;
		// items takes a fixed pair, and level a single model. Each category gets its own block of
		// half-size buttons under root.
		if(category == "base")
		{
			foreach(ItemProperties definition in ItemProperties.defaults.Values)
			{
				if(!definition.name.Contains("_back"))
				if(definition.hasProperty("Level"))
				{
					models.Add(definition.name);
				}
			}
		}
		if(category == "items")
		{
			List<string> itemList = new List<string>();
			itemList.Add("stone_boulder");
			itemList.Add("workbench1");
			
			foreach(string item in itemList)
			{
				models.Add(item);
			}
		}
		if(category == "level")
		{
			models.Add("heightpiece");
		}
		GUIHelper helper = new GUIHelper();
		List<PlaceTilesButton> buttonArray = new List<PlaceTilesButton>();
		foreach(string model in models)
		{
			PlaceTilesButton ptb = PlaceTilesButton.create();
			ptb.category = category;
			ptb.width = 0.5f;
			ptb.height = 0.5f;
			ptb.setModel(model);
			allModelButtons.Add(ptb);
			
			buttonArray.Add ( ptb );
		}
		
		Layout layout = helper.rows(buttonArray.ToArray(), 0.1f,20);
		
		helper.attachLayout(layout, UI.screenWidth/2, UI.screenHeight-2, root);
	}
}

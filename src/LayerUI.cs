/*
 * Shows one selectable entry per editor layer, stacked in a column, and keeps the last clicked
 * entry as the only selected one. getCurrentLayer reports the index of that entry.
 */
using System.Collections.Generic;
using UnityEngine;
public class LayerUI : Updateable
{
	public GameEditor editor = null;
	
	public List<LayerUIDisplay> displays = new List<LayerUIDisplay>();
	
	public override void update ()
	{
		base.update();
		foreach(LayerUIDisplay display in displays)
		{
			display.update();
			if(display.b.mHit())
			{
				foreach(LayerUIDisplay d in displays)
				{
					d.selected = false;
				}
				display.selected = true;
			}
		}
	}
	
	public int getCurrentLayer()
	{
		// Returns the index of the first selected display, or -1 when none is selected, for
		// example when there are no layers.
		for(int i = 0; i < displays.Count; i++)
		{
			if(displays[i].selected)
			{
				return i;
			}
		}
		return -1;
	}
	
	public override void destory ()
	{
	}
	
	public override void create ()
	{
		base.create();
		List<Layout> layouts = new List<Layout>();
		for(int i = 0; i < GameEditor.editor.layers.Count; i++)
		{
			LayerUIDisplay ludisplay = new LayerUIDisplay();
			ludisplay.n = i;
			
			Layout layout = ludisplay.createLayout();
			
			if(i == 0)
			{
				ludisplay.selectLayer();
			}
			layouts.Add(layout);
			displays.Add(ludisplay);
		}
		
		GUIHelper helper = new GUIHelper();
		Layout allLayoutEh = helper.vert(layouts.ToArray(),0.1f);
		
		helper.attachLayout(allLayoutEh, 1.5f, UI.screenHeight - allLayoutEh.getHeight()/2 - 2.0f, null);
	}
}

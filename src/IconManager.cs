/*
 * Keeps one on-screen icon for each property of the player's item that asks to be shown. Each
 * update creates icons for newly shown properties and refreshes the progress and warning marks of
 * existing ones. It then lays them out right to left and drops those whose property stopped
 * showing or left the item. A property and its IconDisplay point at each other.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IconManager
{
	/// <summary>
	/// current is set by the constructor, so it names the most recently constructed manager; reset
	/// needs one to exist.
	/// </summary>
	public static IconManager current;
	
	public int ticks = 0;
	
	public List<IconDisplay> icons = new List<IconDisplay>();
	
	public IconManager()
	{
		current = this;
	}
	
	public static void reset()
	{
		foreach(IconDisplay ic in current.icons)
		{
			ic.destroy();
		}
		
		current.icons = new List<IconDisplay>();
	}
	
	public void update()
	{
		ticks ++;
		
	// In the main menu all icons are torn down on every tick and nothing else runs.
	if (MainMenu.inMainMenu)
	{
		if (icons.Count > 0)
		{
			foreach(IconDisplay id in icons)
			{
				id.destroy();
			}

			icons = new List<IconDisplay>();
		}
		
		return;
	}
		
		bool debug = false;
		string expected = string.Empty;
		
		foreach(ItemProperty i in Player.current.item.properties)
		{
			expected += ":::"+i.iconName() + "," + i.showIcon() + "," + i.iconSlot() + "," + i.iconProgress();
			if (i.showIcon())
			{
				// A new icon gets its progress and warning mark only on the next update, through
				// the else branch.
				if (i.display == null)
				{
					IconDisplay id = new IconDisplay();
					id.name = i.iconName();
					id.init();
					id.property = i;
					
					icons.Add(id);
					i.display = id;
				}
				else
				{
					i.display.setProgress(i.iconProgress());
					
					// Damage shows a warning once total player damage exceeds 50, while a
					// total-damage property always does.
					if ((i is ItemPropertyDamage) && Player.current.getDamage() > 50)
					{
						i.display._exclamation = true;
					}
					else if (i is ItemPropertyDamageTotal)
					{
						i.display._exclamation = true;
					}
					else if (i.displayExclamation())
					{
						i.display._exclamation = true;
					}
					else
					{
						i.display._exclamation = false;
					}
				}
			}
		}
		
		if (debug)
			Debug.Log(expected);
		
		float left = 0.6f;
		
		List<IconDisplay> norem = new List<IconDisplay>();
		
		expected = string.Empty;
		
		foreach(IconDisplay i in icons)
		{
			if (debug)
				expected += ":::" + i.property.iconName();
			
			// The first icon sits at x 15.4, and each visible icon moves the next one 1.6 left, so
			// the second sits at 13.8.
			i.x = 16.0f - left;
			
			if (MainMenu.inMainMenu || GameConfig.hideUI)
			{
				i.x = 10000;
			}
			
			if (!i.property.showIcon() || !Player.current.item.hasSpecificProperty(i.property))
			{
				// Removal is collected here and done after the loop, because removing from icons
				// while iterating it would throw.
				norem.Add(i);
			}
			
			if (i.visible)
			{
				left += 1.6f;
			}
			
			i.update();
			
			if (i.property != null)
			{
				if (i.property.iconName().Length > 15)
				{
					i.nameDisplay.textSize = 0.2f;
				}
				
				i.nameDisplay.setText(i.property.iconName());
				
				int piv = i.property.iconSlot();
				
				// The slot indexes a 10 by 10 atlas: slot 23 gives x 3, y 2, and UVs from (0.3,
				// 0.2) to (0.4, 0.3).
				int x = piv % 10;
				int y = (piv - (piv % 10)) / 10;
				
				i.displayObject.setUVs(0.1f * x,0.1f * y,0.1f * (x+1),0.1f * (y+1));
			}
		}
		
		if (debug)
			Debug.Log(expected);
		
		foreach(IconDisplay i in norem)
		{
			icons.Remove(i);
			i.destroy();
			// Clearing the link lets a later update create a fresh icon if the property shows
			// again.
			i.property.display = null;
		}
	}
}

/*
 * Keeps the global UI list with deferred changes. Additions, removals and bring-to-front requests
 * queue separately and are applied at the start of update in that order, so the update loop does
 * not modify the list it iterates. Destroyed UIs found during the loop are queued for removal on
 * the next update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIManager
{
	public static List<UI> allUI = new List<UI>();

	public static List<UI> toAdd = new List<UI>();

	public static List<UI> toRemove = new List<UI>();

	public static List<UI> toBringToFront = new List<UI>();

	public static void init()
	{
	}

	public static void update()
	{
		if (toRemove.Count > 0)
		{
			foreach (UI ui in toRemove)
			{
				allUI.Remove(ui);
			}
			toRemove = new List<UI>();
		}
		if (toAdd.Count > 0)
		{
			foreach (UI ui in toAdd)
			{
				allUI.Add(ui);
			}
			toAdd = new List<UI>();
		}
		if (toBringToFront.Count > 0)
		{
			foreach (UI ui in toBringToFront)
			{
				// Since toAdd is applied first, a UI queued for both adding and bringing to front
				// in the same frame is still moved; requests for UIs not in the list are ignored.
				if (allUI.Contains(ui))
				{
					allUI.Remove(ui);
					allUI.Add(ui);
				}
			}
			toBringToFront = new List<UI>();
		}
		foreach (UI ui in allUI)
		{
			if (!ui.destroyed)
			{
				ui.update();
			}
			else
			{
				toRemove.Add(ui);
			}
		}
	}
}

/*
 * Shows a hover tooltip: a backing plus one text line per ToolTipLine, with at most one tooltip
 * per target GameObject. Callers call createToolTip every frame. The first call builds the
 * tooltip, later calls with the same target only reset lastRefreshed, and update destroys it once
 * those calls stop. A different target or different text replaces lastToolTip.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToolTip : UI {
	
	public string allText = "";
	
	public List<UI> text;
	
	public static Dictionary<GameObject, ToolTip> allToolTips = new Dictionary<GameObject, ToolTip>();
	public GameObject target;
	
	public float mainAlpha = 0.3f;
	
	/// <summary>
	/// Returns null when recording video, when the target is neither a GameObject nor an Item, or
	/// when the target already has a tooltip. force starts ticks at 40, nearer the fade-in.
	/// </summary>
	public static ToolTip createToolTip(object target, List<ToolTipLine> lines, bool force = false) {
		if (GameConfig.shootingVideo) {
			return null;
		}
		
		lines = ToolTipLine.fixLines(lines);
		
		string allText = "";
		foreach (ToolTipLine ltt in lines) {
			allText += ltt.line;
		}
		
		GameObject go = null;
		if (target is GameObject) {
			go = target as GameObject;
		} else if (target is Item) {
			go = (target as Item).gameObject;
		}
		
		if (lastToolTip != null) {
			
			if (lastToolTip.target != go || lastToolTip.allText != allText) {
				lastToolTip.destroy();
				lastToolTip = null;
			}
			
		}
		
		if (go == null) {
			return null;
		}
		if (allToolTips.ContainsKey(go)) {
			allToolTips[go].lastRefreshed = 0;
			return null;
		}
		
		ToolTip tt = new ToolTip();
		
		if (force) {
			tt.ticks = 40;
		}
		
		tt.setup();
		tt.setTexture("tooltipbacking");
		tt.setUVs(0, 0, 1, 1);
		tt.width = 3f;
		tt.height = 2f;
		
		tt.setAlpha(0);
		
		tt.x = ScreenTools.mouseViewportPosition(CachedAccess.guiCamera).x * UI.screenWidth;
		tt.y = ScreenTools.mouseViewportPosition(CachedAccess.guiCamera).y * UI.screenHeight;
		tt.x += 1.5f;
		tt.y += 1f;
		
		tt.allText = allText;
		
		tt.text = new List<UI>();
		
		// The font is set only while the line texts are created, then cleared.
		defaultFont = "Handwriting";
		
		foreach (ToolTipLine ltt in lines) {
			UI t = UI.create();
			
			t.baseColor = ltt.color;
			t.alignOverride = ltt.alignOverride;
			t.maxLength = 100;
                    
			float size = ltt.size;
			
			t.setText(ltt.line, size*0.35f);
			t.setAlpha(0);
			
			t.height = 0.2f*size;
			t.dampen = 0;

			tt.text.Add(t);
		}
		
		defaultFont = "";
		
		GUIHelper h = new GUIHelper();
		

		LayoutVert lvert = h.vert(tt.text.ToArray());
		lvert.align = -1;
		h.attachLayout(lvert, tt.x, tt.y, tt);
		
		
		tt.target = go;

		// The backing is sized to the layout plus a 0.25 margin.
		tt.width = lvert._width + 0.25f;
		tt.height = lvert._height + 0.25f;
		
		// Keyed by target, so each target occupies a single entry.
		allToolTips[tt.target] = tt;
		
		lastToolTip = tt;
		
		return tt;
	}
	
	/// <summary>
	/// Example: width 3 and x 1 gives x - 1.5 &lt; 0, so x becomes 1.5.
	/// </summary>
	public void lockToScreen() {
		if (x-width/2f < 0) {
			x = width/2f;
		}
		if (y-height/2f < 0) {
			y = height/2f;
		}
		if (x+width/2f > screenWidth) {
			x = screenWidth-width/2f;
		}
		if (y+height/2f > screenHeight) {
			y = screenHeight-height/2f;
		}	
	}
	
	public static ToolTip lastToolTip;
	
	public int lastRefreshed = 0;
	
	public bool latchToTarget = false;
	
	
	public override void update() {
		if (target == null) {
			destroy();
			return;
		}
		
		
		float alpha = 0f;
		// Once mouse and camera have both been still for more than 10, ticks jumps to 50. From
		// there alpha grows 0.1 per tick and reaches 1 at 60; the backing's alpha is scaled by
		// mainAlpha.
		if (ticks < 50 && MouseTools.lastMoved > 10 && CameraLogic.current.lastMoved > 10) {
			ticks = 50;
		}
		
		if (ticks > 50) {
			alpha = (ticks - 50)/10f;
		}
		
		setAlpha(Mathf.Clamp01(alpha)*mainAlpha);
		
		foreach (UI ui in text) {
			ui.setAlpha(alpha);
		}

		x = ScreenTools.mouseViewportPosition(CachedAccess.guiCamera).x*UI.screenWidth;
		y = ScreenTools.mouseViewportPosition(CachedAccess.guiCamera).y*UI.screenHeight;
		if (latchToTarget) {
		x = ScreenTools.worldToViewportPosition(target.transform.position).x*UI.screenWidth;
		y = ScreenTools.worldToViewportPosition(target.transform.position).y*UI.screenHeight;
		}
		// Shifted by half its size so one corner sits at the anchor point.
		x += width/2;
		y += height/2;
		
		lockToScreen();

		base.update();

		foreach (UI ui in text) {
			ui.height = 1;
			ui.visible = visible;
		}
		
		lastRefreshed++;
		
		// Each createToolTip call for this target zeroes lastRefreshed, so three updates without
		// such a call destroy the tooltip.
		if (lastRefreshed > 2) {
			destroy();
		}
	}

	
	public override void destroy() {
		
		base.destroy();

		foreach (UI ui in text) {
			ui.destroy();
		}
		
		// Removing the entry lets the next createToolTip for this target build a new tooltip.
		allToolTips.Remove(target);
	}
	
}

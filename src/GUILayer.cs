/*
 * Keeps a stack of UI layers in which only the top layer is current: new UI goes to it, button
 * checks read it, and it fades in while every layer beneath fades out and hides. pop moves the top
 * layer into orphanedLayers, and _update keeps stepping it there until its fade passes zero and
 * its entities are destroyed. Each update hands a layer's fade value t to its transitions. _init
 * must create the base layer before any other call, because the top layer is read by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUILayer {
	/// <summary>
	/// Index 0 is the base layer from _init, and the last element is the top layer.
	/// </summary>
	public static List<GUILayer> allLayers = new List<GUILayer>();

	public static List<GUILayer> orphanedLayers = new List<GUILayer>();
	
	public static GUILayer getCurrentLayer() {
		return allLayers[allLayers.Count-1];
	}
	
	public List<UI> entities = new List<UI>();
	public List<GUILayerTransition> transitions = new List<GUILayerTransition>();

	/// <summary>
	/// Fade progress, clamped to 0 to 2.5 and stepped by 0.03 per update, so a full fade takes 84
	/// updates.
	/// </summary>
	public float t;
	
	public float fadeDirection = 1f;
	
	/// <summary>
	/// When set, the layer stops lowering t on its own while fading out. Rising on top is
	/// unaffected.
	/// </summary>
	public bool manualFade;

	public bool orphaned;
	
	public void addDefaultTransitions(bool offset = true) {
		transitions.Add(new GUILayerTransitionAlpha() {
			layer = this
		});
		transitions.Add(new GUILayerTransitionFloat() {
			layer = this,
			doTransitionOffset = offset
		});
	}
	
	public static void _init() {
		var first = new GUILayer();
		first.addDefaultTransitions(false);
		allLayers.Add(first);
	}
	
	public void addUI(UI ui) {
		entities.Add(ui);
	}
	
	public void removeUI(UI ui) {
		entities.Remove(ui);
	}
	
	/// <summary>
	/// Once there are layers above the base, new UI gets transitionAlpha 0 and alpha 1 before it
	/// joins the top layer.
	/// </summary>
	public static void addToCurrentLayer(UI ui) {
		if (allLayers.Count > 1) {
			ui.transitionAlpha = 0;
			ui.setAlpha(1f);
		}
		var current = allLayers[allLayers.Count-1];
		current.entities.Add(ui);
	}

	/// <summary>
	/// Only marks and queues the layer, and repeat calls do nothing. Removing it from allLayers is
	/// left to pop.
	/// </summary>
	public void destroy() {
		if (orphaned) {
			return;
		}
		orphanedLayers.Add(this);
		orphaned = true;
	}
		
	public void update() {
		List<UI> destroys = null;

		bool current = getCurrentLayer() == this;
		var cont = false;
		
		// An orphan is destroyed once t drops below zero. A buried layer instead hides its
		// entities and skips its transitions, and because t is clamped back to 0 it stays hidden
		// on every later update.
		if (orphaned || !current) {
			fadeDirection = -1;
			if (!manualFade) {
				t -= 0.03f;
			}
			
			if (orphaned) {
				if (t < 0) {
					orphanedLayers.Remove(this);
					foreach (var ent in entities) {
						ent.destroy();
					}
				}
			} else {
				if (t < 0) {
					cont = true;
					foreach (var ent in entities) {
						ent.hiddenFromLayer = true;
					}
				}
			}
		} else {
			foreach (var ent in entities) {
				ent.hiddenFromLayer = false;
			}
			fadeDirection = 1;
			t += 0.03f;
		}
		
		// Destroyed entities are collected first and removed afterwards, because removing them
		// during the loop would break the iteration.
		foreach (var ent in entities) {
			if (ent.destroyed) {
				if (destroys == null) {
					destroys = new List<UI>();
				}
				destroys.Add(ent);
			}
		}
		 
		if (destroys != null) {
			foreach (var destroy in destroys) {
				entities.Remove(destroy);
			}
		}
		
		t = Mathf.Clamp(t, 0f, 2.5f);

		if (!cont) {
			foreach (var trans in transitions) {
				trans.applyTransition(t);
			}
		}
	}
	
	public static void _update() {
		foreach (var perLayer in allLayers) {
			perLayer.update();
		}
		// Iterates over a copy because an orphan removes itself from orphanedLayers during its own
		// update.
		foreach (var perLayer in Tools.clone(orphanedLayers)) {
			perLayer.update();
		}
	}
	
	public static void push() {
		var newLayer = new GUILayer();
		newLayer.addDefaultTransitions(true);
		allLayers.Add(newLayer);
	}
	
	/// <summary>
	/// Only the first entity with that name decides the result.
	/// </summary>
	public bool _buttonHit(string name) {
		foreach (var ent in entities) {
			if (ent.name == name) {
				return ent.mHit();
			}
		}
		
		return false;
	}
	
	public static bool buttonHit(string name) {
		return allLayers[allLayers.Count-1]._buttonHit(name);
	}
	
	/// <summary>
	/// The base layer is never popped.
	/// </summary>
	public static void pop() {
		if (allLayers.Count <= 1) {
			return;
		}
		allLayers[allLayers.Count-1].destroy();
		allLayers.RemoveAt(allLayers.Count-1);
	}
}

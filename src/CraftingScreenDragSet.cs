/*
 * Builds and tracks on-screen drop markers for item combinations. Each update visits every live
 * item whose dragSetStart returns true and asks each of its properties for the combinations it
 * offers against every other live item. A combination either creates a CraftingScreenDragTarget
 * keyed by its target GameObject or refreshes the existing one. The targets then update
 * themselves, destroyed ones are dropped, and only the ones nearest the mouse keep mouseClose.
 * applyTargets and dragOK read that flag, so they rely on update having run first.
 */
using System.Collections.Generic;
using UnityEngine;

	public class CraftingScreenDragSet
	{
		/// <summary>
		/// Keyed by the combination's target GameObject, so combinations aimed at the same object
		/// share one marker and the first one found keeps its eci.
		/// </summary>
		public Dictionary<GameObject,CraftingScreenDragTarget> dragTargets = new Dictionary<GameObject, CraftingScreenDragTarget> ();
		
		public CraftingScreenDragSet ()
		{
		}
		
		public void update(){
			List<Item> items = Item.allItems;
			foreach (Item i in items) {
				if (i._shouldRemove){
					continue;
				}
				if (i == null){
					continue;
				}
				// Items flagged for removal, and items for which dragSetStart is false, offer no
				// combinations.
				if (!i.dragSetStart()){
					continue;
				}
				// Each property of a qualifying item is tested against every live item, the item
				// itself included; editorCombines returns null when the pair has no action.
				foreach (ItemProperty p in i.properties){
					foreach (Item otherItem in items){
						if (otherItem._shouldRemove){
							continue;
						}
						if (otherItem == null){
							continue;
						}
						List<EditorCombineInformation> ecis = p.editorCombines (otherItem);
						if (ecis != null){
							foreach (EditorCombineInformation eci in ecis){
								// A new target starts with outOfDate 0; an existing one is reset
								// to 0, which keeps it alive while some combination still names
								// its GameObject.
								if (!dragTargets.ContainsKey (eci.targetGameObject))
								{
									CraftingScreenDragTarget dragTarget = new CraftingScreenDragTarget();
									dragTarget.eci = eci;
									dragTargets[eci.targetGameObject] = dragTarget;
								}
								else
								{
									dragTargets[eci.targetGameObject].outOfDate = 0;
								}
							}
						}
					}
				}
			}
			
			// The values are copied into a list first because destroyed targets are removed from
			// the dictionary inside the loop.
			List<CraftingScreenDragTarget> targets = new List<CraftingScreenDragTarget> ();
			foreach (CraftingScreenDragTarget cs in dragTargets.Values){
				targets.Add (cs);
			}
			foreach (CraftingScreenDragTarget target in targets){
				target.update ();
				if (target._destroyed){
					dragTargets.Remove (target.eci.targetGameObject);
				}
			}
			// -1 means no distance seen yet. Example: distances 0.3, 0.1 and 0.5 give 0.1, so the
			// targets at 0.3 and 0.5 lose mouseClose; equal nearest distances all keep it.
			float shortestDistance = -1f;
			foreach (CraftingScreenDragTarget target in dragTargets.Values){
				if (shortestDistance < 0 || target.mouseCloseDistance < shortestDistance){
					shortestDistance = target.mouseCloseDistance;
				}
			}
			foreach (CraftingScreenDragTarget target in dragTargets.Values){
				if (target.mouseCloseDistance > shortestDistance){
					target.mouseClose = false;
				}
			}
		}
		
		/// <summary>
		/// Combines through the first target still flagged mouseClose and returns true; returns
		/// false when no marker is near the mouse.
		/// </summary>
		public bool applyTargets(){
			foreach (CraftingScreenDragTarget target in dragTargets.Values){
				if (target.mouseClose){
					target.eci.combine();
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Returns the combination of dragging's property with item i only while its marker is the
		/// one near the mouse; otherwise null.
		/// </summary>
		public EditorCombineInformation dragOK(Item dragging, Item i){
			foreach (CraftingScreenDragTarget target in dragTargets.Values){
				if (target.eci.itemProperty.item == dragging && target.eci.otherItem == i && target.mouseClose){
					return target.eci;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Destroys every marker's UI elements but leaves the entries in dragTargets.
		/// </summary>
		public void destroy(){
			foreach (CraftingScreenDragTarget target in dragTargets.Values){
				target.destroy ();
			}
		}
	}
	
	/// <summary>
	/// A single marker: a backing icon plus an action label drawn beside a combination's target
	/// object.
	/// </summary>
	public class CraftingScreenDragTarget{
		public EditorCombineInformation eci;
		public UI text;
		public UI backing;
		/// <summary>
		/// Counts updates since the set last saw this combination; the set resets it to 0.
		/// </summary>
		public int outOfDate;
		public bool _destroyed;
		public bool mouseClose;
		public float mouseCloseDistance;
		
		/// <summary>
		/// Setting _destroyed lets the set drop this entry in the same update pass.
		/// </summary>
		public void destroy(){
			_destroyed = true;
			text.destroy ();
			backing.destroy ();
		}
		
		public void update(){
			// Unity's bool conversion treats a destroyed GameObject as false, so the marker goes
			// away once its target is gone.
			if (!eci.targetGameObject){
				destroy ();
				return;
			}
			// The UI elements are created on the first update; a null text means they do not exist
			// yet.
			if (text == null){
				backing = UI.create();
				backing.setTexture("icons/dragtargetover");
				backing.width = .5f;
				backing.height = .5f;
				
				text = UI.create ();
				text.textSize = .3f;
				text.setText (eci.action,-1);
			}
			// Places the label 0.35 UI units right of and below the target's screen position; the
			// backing takes the same spot.
			text.x = UI.getXForObject (eci.targetGameObject) + .35f;
			text.y = UI.getYForObject (eci.targetGameObject) - .35f;
			backing.x = text.x;
			backing.y = text.y;
			// The texture shows mouseClose from the previous update, because the flag is
			// recomputed only after this.
			if (mouseClose){
				backing.setTexture ("icons/dragtargetover");
			}else{
				backing.setTexture ("icons/dragtarget");
			}
			// Uses a 0.2 threshold here; CraftingScreenDragSet.update then clears the flag on all
			// but the nearest targets.
			mouseClose = MouseTools.mouseCloseTo (backing.displayObject, .2f);
			mouseCloseDistance = MouseTools.mouseDistance (backing.displayObject);
			// Example: reset to 0 this frame gives 1; two more updates without a reset reach 3 and
			// destroy the marker.
			outOfDate ++;
			if (outOfDate > 2){
				destroy ();
			}
		}
	}

/*
 * A UI element that shows a 3D model or an item instead of a flat texture. setModel builds the
 * model from an item or a resource. Each time updateLocation runs, it collects the visible
 * children once, moves the model to the display object and scales it to fit the display's box.
 * update resets the item's dummyLastRefreshed and copies rotation, and destroy removes both the
 * item and the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIModelDisplay : UI{
	public GameObject model;
	public string modelName;
	public bool placeInWorld;
	public bool useItems;
	public bool setRotation;
	public bool setModelAlpha;
	public Item i;
	public int layer = GameConfig.layerSpecialUI;
	public Vector3 extraScale = Vector3.one;
	/// <summary>
	/// Renderable children cached by updateLocation; null until then, and reset by setModel.
	/// </summary>
	public List<GameObject> objs;
	public bool setScale = true;
	public Vector3 lastSetScale = Vector3.one;
	public UIModelDisplay(){}
	public static UIModelDisplay createModelDisplay(){
		UIModelDisplay modelDisplay = new UIModelDisplay();
		modelDisplay.setup();
		modelDisplay.setTexture("empty");
		UI.advanceCurrentOffset(20);
		return modelDisplay;
	}
	public void setModel(string name){
		// Clearing objs makes updateLocation rebuild the child list for the new model.
		objs = null;
		if (model != null){
			GameObject.Destroy(model);
			model = null;
		}
		// The item path returns here, leaving modelName unchanged and skipping the layer and
		// "hide" pass below.
		if (useItems){
			i = Item.CreateItem(name,0,0);
			if (i == null){
				Debug.Log("problem with: " + name);
				return;
			}
			i.dummy = true;
			if (i.name.Contains("树")){
				ItemConstructorTree.setup(i);
			}
			model = i.gameObject;
			return;
		}
		modelName = name;
		UnityEngine.Object nextModel = ResourcesTools.Load(name);
		if (nextModel == null){
			// A missing resource gets an invisible, non-colliding cube, so later code still has a
			// model to position and scale.
			model = GameObject.CreatePrimitive(PrimitiveType.Cube);
			model.renderer.enabled = false;
			model.collider.enabled = false;
		}else{
			model = GameObject.Instantiate(nextModel) as GameObject;
			model.transform.eulerAngles = Vector3.zero;
		}
		List<GameObject> children = GameObjectTools.getAllGameObjects(model);
		foreach (GameObject child in children){
			child.layer = layer;
			if (child.name.ToLower().Contains("hide")){
				child.renderer.enabled = false;
			}
		}
	}
	public void setScaleManually(Vector3 scale){
		Debug.Log("Setting scale: " + scale + "," + model.transform.localScale);
		model.transform.localScale = scale;
	}
	public override void setAlpha (float alpha){
		float old = lastAlpha;
		base.setAlpha (alpha);
		// Children are re-tinted only when lastAlpha actually changed, and only once objs exists.
		if (lastAlpha != old && objs != null){
			foreach (GameObject g in objs){
				GameObjectTools.setAlpha(g,baseAlpha);
			}
		}
	}
	public override float worldZ (){
		if (placeInWorld){
			return 10.0f;
		}
		return base.worldZ();
	}
	public override void setLayerVisibility(bool _visible){
		base.setLayerVisibility(_visible);
		if (objs == null){
			return;
		}
		foreach (GameObject g in objs){
			if (g != null && g.renderer != null){
				g.renderer.enabled = _visible && visible;
			}
		}
	}
	public override void updateLocation(bool force = false){
		if (model == null){
			return;
		}
		// Displays placed in the world switch to the inventory camera and the inventory-item
		// layer, for the display object and any cached children.
		if (placeInWorld){
			camera = CachedAccess.inventoryCamera;
			layer = GameConfig.layerInventoryItems;
			displayObject.layer = GameConfig.layerInventoryItems;
			if (objs != null){
				foreach (GameObject g in objs){
					g.layer = GameConfig.layerInventoryItems;
				}
			}
		}
		if (objs == null){
			objs = GameObjectTools.getAllGameObjects(model);
			List<GameObject> objs2 = new List<GameObject>();
			foreach (GameObject g in objs){
				// Children named with both "closed" and "hide" are destroyed and the cache is
				// reset. Children named "hide" or "collisionbox" stay but are not rendered. Only
				// the rest go into objs.
				if (g.name.Contains("closed") && g.name.Contains("hide")){
					GameObject.DestroyImmediate(g);
					CachedAccess.reset (model,true);
				}else if (g.name.Contains("hide") || g.name.Contains("collisionbox")){
					if (g.renderer != null){
						g.renderer.enabled = false;
					}
				}else{
					objs2.Add (g);
				}
			}
			objs = objs2;
		}
		// The layer is reapplied during the first five ticks.
		if (ticks < 5){
			foreach (GameObject g in objs){
				g.layer = layer;
			}
		}
		base.updateLocation(force);
		if (CachedAccess.getRigidbody(model) != null){
			GameObjectTools.setVelocity(model.rigidbody,Vector3.zero);
			GameObjectTools.setAngularVelocity(model.rigidbody,Vector3.zero);
			CachedAccess.getRigidbody(model).useGravity = false;
		}
		// The model follows the display object's position, and its renderers follow visible.
		model.transform.position = displayObject.transform.position;
		foreach (GameObject child in objs){
			Renderer r = CachedAccess.getRenderer(child);
			if (r != null){
				r.enabled = visible;
			}
		}
		Vector3 cameraPos = model.transform.position;
		if (placeInWorld){
		}
		if (setScale){
			Vector3 offset = displayObject.transform.localScale;
			Vector3 box = new Vector3(offset.x / 2.0f,offset.y / 2.0f,100);
			box = Vector3.one * offset.x / 2.0f;
			// The fit box is half the display's x and y scale, with a depth of 100.
			box = new Vector3(offset.x / 2.0f,offset.y / 2.0f,100);
			if (ticks < 3){
				CachedAccess.reset(model,true);
			}
			// A child named openhide, if present, gives the fitted size instead of the whole
			// model.
			Vector3 size = GameObjectTools.boxFitMeshSize(model,box);
			GameObject openhide = GameObjectTools.findChild(model,"openhide");
			if (openhide != null){
				CachedBounds.reset(openhide);
				size = GameObjectTools.boxFitMeshSizeOnChild(model,box,"openhide");
			}
			Vector3 targetScale = Tools.multiplyVectors(extraScale,size);
			// True when x is infinite, since adding 1 then changes nothing. In that case the scale
			// is not applied, and an error is logged every 50 ticks.
			if (targetScale.x == targetScale.x + 1){
				if (modelName != null && ticks % 50 == 0){
					Debug.Log ("Error with display of: " + modelName);
				}
				return;
			}
			// x and y are both set to the smaller of the two, so (0.4, 0.6) becomes (0.4, 0.4).
			if (targetScale.x < targetScale.y){
				targetScale.y = targetScale.x;
			}else{
				targetScale.x = targetScale.y;
			}
			model.transform.localScale = targetScale;
			lastSetScale = model.transform.localScale;
		}
	}
	public override void update (){
		if (i != null){
			i.dummyLastRefreshed = 0;
		}
		// Rotation follows the display only while a model is set.
		if (setRotation && model != null && model.transform.rotation != displayObject.transform.rotation){
			model.transform.rotation = displayObject.transform.rotation;
		}
		base.update ();
	}
	public override void destroy (){
		base.destroy ();
		if (i != null){
			i.destroy();
		}
		if (model != null){
			GameObject.DestroyImmediate(model);
		}
	}
}

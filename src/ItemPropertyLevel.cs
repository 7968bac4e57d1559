/*
 * Level property for editor items. When the item is added, it records the editor's current layer;
 * on each update it shows or hides all the item's renderers to match that layer's visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemPropertyLevel : ItemProperty{
	public int level;
	public int layer;
	public bool floor;
	public bool levelPiece;
	public ItemPropertyLevel(){}
	public override void update (){
		base.update ();
		if (GameEditor.editor != null){
			// layer indexes layerUI.displays, so it must be a valid display index.
			bool visible = GameEditor.editor.layerUI.displays[this.layer].levelLayer.visible;
			List<GameObject> children = GameObjectTools.getAllGameObjects(item.gameObject);
			foreach (GameObject child in children){
				if (child.renderer != null){
					child.renderer.enabled = visible;
				}
			}
		}
	}
	public override void added (){
		layer = GameEditor.editor.layerUI.getCurrentLayer();
	}
}

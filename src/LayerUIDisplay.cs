/*
 * One row of the editor's layer panel: a visibility toggle, a layer button and a Random tickbox.
 * createLayout must run before update. Each frame, update shows selection and visibility through
 * textures, flips visibility on a click and keeps the tickbox in step with the layer's random
 * flag.
 */
using System;
using UnityEngine;

public class LayerUIDisplay{
	public Layout l;
	public int n;
	public Button b;
	public Button visibleDisplay;
	public Tickbox random;
	public bool selected;
	public LayerUIDisplay(){
		
	}
	public LevelLayer levelLayer{
		get{
			// Looked up by n on every access, so the row follows the editor's current layer list.
			return GameEditor.editor.layers[n];
		}
	}
	public Layout createLayout(){
		GUIHelper helper = new GUIHelper();
		visibleDisplay = helper.button("layervisible",string.Empty);
		visibleDisplay.width = 0.4f;
		visibleDisplay.height = 0.4f;
		visibleDisplay.useApproximateMouseOver = true;
		b = helper.button("button","Layer");
		b.useApproximateMouseOver = true;
		b.height = 0.4f;
		random = helper.tickbox("Random");
		random.enabled = levelLayer.random;
		random.useApproximateMouseOver = true;
		return helper.horiz(new object[]{visibleDisplay,b,random},0.2f);
	}
	public void selectLayer(){
		selected = true;
	}
	public void update(){
		if (selected){
			b.setTexture("buttonselected");
		}else{
			b.setTexture("button");
		}
		if (levelLayer.visible){
			// Tile 1 of 2 marks visible, tile 0 hidden.
			visibleDisplay.setTile(1,0,2,1);
		}else{
			visibleDisplay.setTile(0,0,2,1);
		}
		if (visibleDisplay.mHit()){
			levelLayer.visible = !levelLayer.visible;
		}
		bool layout = false;
		bool layer = false;
		// The place tool shows the toggle and the button. The layer tool also shows the Random
		// tickbox. Any other tool hides all three.
		if (GameEditor.editor.selected == GameEditor.editor.placeButton){
			layout = true;
		}
		if (GameEditor.editor.selected == GameEditor.editor.layerButton){
			layer = true;
			layout = true;
		}
		levelLayer.random = random.bind(levelLayer.random);
		if (layout){
			visibleDisplay.show(true);
			b.show(true);
		}else{
			visibleDisplay.hide();
			b.hide();
		}
		random.show(layer);
	}
}

/*
 * A tile palette button that shows a model and is visible only while its category is the tiles
 * UI's current category.
 */
using UnityEngine;

public class PlaceTilesButton : UIModelDisplay{
	public string category;
	public PlaceTilesButton(){}
	public static PlaceTilesButton create(){
		PlaceTilesButton t = new PlaceTilesButton();
		t.setup();
		(t.displayObject).name = "Something";
		t.setRotation = true;
		t.setTexture("full");
		t.useApproximateMouseOver = true;
		return t;
	}
	public override void update (){
		base.update ();
		if (model != null){
			// The model's angles are forced to a fixed view each frame after base.update, and
			// dampen is zeroed every frame.
			model.transform.eulerAngles = new Vector3(320,30,0);
		}
		if (category == GameEditor.editor.tilesUI.currentCategory){
			show (true);
		}else{
			hide();
		}
		dampen = 0;
	}
}

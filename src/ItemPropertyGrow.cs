/*
 * Grows an item toward a growProgress of 1000 while the game is unpaused and the item is outside
 * the inventory. It rescales the item and hides it while progress is below 20.
 */
using UnityEngine;

public class ItemPropertyGrow : ItemProperty {

	public float growProgress = 1000;

	public override void update(){

		Color colorA = new Color32(38, 255, 92, 255);
		Color colorB = new Color32(90, 36, 3, 255);

		Color color = Color.Lerp(colorA, colorB, growProgress / 1000.0f);

		if (GameManager.isPaused() || item.inInventory()){ return; }

		// At time scale 1 this adds 0.1 per update, so growing from 0 to 1000 takes 10000 updates.
		// Scale then runs from 0.05 to 1.05.
		growProgress += 0.1f * Mathf.Pow(Time.timeScale, 2);
		if (growProgress > 1000f){ growProgress = 1000f; }

		if (randTicks % 50 == 0 || ticks < 20){
			item.definition.scale = Vector3.one * (growProgress/1000.0f + 0.05f);
		}

		if (item.renderer != null){ 
			if (growProgress < 20){
				item.renderer.enabled = false;
			}
			else {
				item.renderer.enabled = true;
			}
		}

		if (item.collider == null){
			item.gameObject.AddComponent("BoxCollider");
		}

	}

}

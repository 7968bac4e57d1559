/*
 * Gives an item a flickering light. On add or load it clones the scene's FireLight object, plus a
 * LightGlow object when showHalo is set, and each update moves these clones onto the item. The
 * clones are excluded from serialized fields and destroyed in removed. On the inventory layer the
 * light reaches all layers but with half the intensity and range; elsewhere it leaves out the
 * inventory layer.
 */
using UnityEngine;

public class ItemPropertyGlow : ItemProperty {

	public GameObject light;
	public GameObject glow;
	public GameObject heatHaze;

	public Color color = Color.white;
	public float intensity = 1.0f;
	public bool showHalo = true;

	public bool showHeatHaze = false;

	public override void addedOrUnserialized(){

		base.addedOrUnserialized();

		GameObject lightObject = GameObject.Find("FireLight");
		GameObject result = Object.Instantiate(lightObject) as GameObject;

		showHeatHaze = false;
		if (showHeatHaze){
			heatHaze = Object.Instantiate(GameObject.Find("HeatHaze")) as GameObject;
		}

		light = result;

		if (showHalo){
			glow = Object.Instantiate(GameObject.Find("LightGlow")) as GameObject;
			Material mat = glow.renderer.material;
		}

	}

	/// <summary>
	/// Overrides the base method, so calls made through the base type also get the extra
	/// exclusions.
	/// </summary>
	public override string[] exceptFields(){ return ArrayTools.concat( base.exceptFields(), new string[]{ "light", "glow", "heatHaze" } ); }

	public override void removed(){
		Object.Destroy(light);
		if (glow != null){
			Object.Destroy(glow);
		}
		if (heatHaze != null){
			Object.Destroy(heatHaze);
		}
	}

	public void updatePositioning(){
		if (light == null){ return; }

		if (heatHaze != null){
			heatHaze.transform.position = item.transform.position + Vector3.back*5.0f;
			heatHaze.transform.localScale = new Vector3(10.0f, 10.0f, 0.01f);
			heatHaze.layer = item.gameObject.layer;
		}

		// The light is offset four units along Vector3.back from the item.
		light.transform.position = item.transform.position + Vector3.back*4.0f;
		
		if (glow != null){
			glow.layer = item.gameObject.layer;
			glow.transform.position = item.transform.position;
		}
	}

	public override void update(){

		if (light == null){ return; }

		if (heatHaze != null){
			heatHaze.transform.position = item.transform.position + Vector3.back*5.0f;
			heatHaze.transform.localScale = new Vector3(10.0f, 10.0f, 0.01f);
			heatHaze.layer = item.gameObject.layer;
		}

		bool isInventory = item.gameObject.layer == GameConfig.layerInventoryItems;

		if (isInventory){
			light.light.cullingMask = -1;
		}
		else {
			light.light.cullingMask = ~GameConfig.cullingMask(GameConfig.layerInventoryItems);
		}

		light.transform.position = item.transform.position + Vector3.back*4.0f;
		// Intensity flickers between 15 and 16 on even ticks, halved to 7.5–8 in the inventory.
		if (ticks % 2 == 0){
			light.light.intensity = Random.Range(3.75f, 4.0f) * 4;

			if (isInventory){
				light.light.intensity /= 2.0f;
			}
		}

		// A dead item sets intensity to zero, which shrinks the glow below to nothing.
		if (item.dead()){ intensity = 0; }
		light.light.range = 8.0f;
		light.light.color = color;

		if (isInventory){
			light.light.range /= 2.0f;
		}
		
		if (glow != null){
			glow.layer = item.gameObject.layer;
			glow.transform.position = item.transform.position;
			Color glowColor = Color.Lerp(color, Color.white, 0.01f);
			glowColor.a = 0.5f;
			glow.renderer.sharedMaterial.SetColor("_TintColor", glowColor);
			// Glow size is range times intensity: range 8 with intensity 1 gives 8 by 8, or 4 by 4
			// in the inventory.
			Vector3 s = Vector3.one * light.light.range;
			s.z = 0.001f;
			glow.transform.localScale = s * intensity;
		}

	}

	public override float extraPlayerLight(){
		if (item.inInventory()){
			// Reports the light intensity to the player's lighting only while the item is carried.
			return light.light.intensity;
		}
		else return 0.0f;
	}

}

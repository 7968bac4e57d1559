/*
 * Finishes a generated level. It re-applies item properties, thins out items on layers marked
 * random, scatters models at node objects, then colours floor tiles and deforms blocks.
 * postProcess runs these steps in that order over Item.allItems and needs GameEditor.editor for
 * layer lookups. generateTexture separately blends two randomly chosen tile textures through a
 * blend mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelPostprocessor{
	public LevelPostprocessor(){
		
	}
	public static void postProcess(){
		Dictionary<string,List<GameObject>> nodes = new Dictionary<string, List<GameObject>>();
		List<string> types = new List<string>(){
			"rock",
			"草"
		};
		foreach (string type in types){
			nodes[type] = new List<GameObject>();
		}
		// Iterating a clone keeps the loop valid if Item.allItems changes during it.
		foreach (Item i in Tools.clone(Item.allItems)){
			if (!i.isPlayer()){
				ItemProperties.reApplyProperties(i);
			}
		}
		foreach (Item i in Tools.clone(Item.allItems)){
			if (i.hasProperty("Level")){
				ItemPropertyLevel p = i.getProperty("Level") as ItemPropertyLevel;
				LevelLayer layer = GameEditor.editor.layers[p.layer];
				// Range(0,100) returns 0 to 99, so each such item is destroyed with a 50% chance.
				if (UnityEngine.Random.Range(0,100) < 50 && layer.random){
					i.destroy();
				}
			}
		}
		foreach (Item i in Item.allItems){
			List<GameObject> all = GameObjectTools.getAllGameObjects(i.gameObject);
			foreach (GameObject go in all){
				// A GameObject counts as a node of a type when its name contains both "node" and
				// that type.
				if (go.name.Contains("node")){
					foreach (string type in types){
						if (go.name.Contains(type)){
							nodes[type].Add(go);
						}
					}
				}
			}
		}
		foreach (string type in types){
			nodes[type] = Tools.shuffle(nodes[type]);
		}
		// Each of the 50 rounds places one model from getGrassModel and one stone_boulder at a
		// random node of the matching type. Nodes can be picked more than once, and a type with no
		// nodes is skipped.
		for (int n = 0; n < 50; n++){
			if (nodes["草"].Count > 0){
				Item shrub = Item.CreateItem(getGrassModel(),0,0);
				if (shrub != null){
					shrub.transform.position = RandomTools.randomElement(nodes["草"]).transform.position;
				}
			}
			if (nodes["rock"].Count > 0){
				Item boulder = Item.CreateItem("stone_boulder",0,0);
				if (boulder != null){
					boulder.transform.position = RandomTools.randomElement(nodes["rock"]).transform.position;
				}
			}
		}
		colorTiles();
		deformBlocks();

	}
	
	public static string getGrassModel(){
		// Shuffles ItemPropertiesGeneratorLevel.newGrass and takes the first entry.
		return Tools.shuffle (ItemPropertiesGeneratorLevel.newGrass)[0];
	}
	public static void deformBlocks(){
		// Points are reset before the pass. Floor pieces are deformed, and every other level piece
		// is offset.
		BlockDeformation.resetPoints ();
		foreach (Item i in Item.allItems){
			ItemPropertyLevel level = i.getProperty("Level") as ItemPropertyLevel;
			if (level != null){
				if (level.floor){
					BlockDeformation.deformBlock (i.gameObject);
				}else{
					BlockDeformation.offsetBlock (i.gameObject);
				}
			}
		}
	}
	public static void colorTiles(){
		foreach (Item i in Item.allItems){
			ItemPropertyLevel level = i.getProperty("Level") as ItemPropertyLevel;
			if (level != null){
				if (level.floor){
					colorFloorTile(i);
				}
			}
		}
	}
	public static void colorFloorTile(Item i){
		GameObject go = i.gameObject;
		foreach (GameObject g in GameObjectTools.getAllGameObjects(go)){
			if (g.renderer != null){
				Material m = g.renderer.material;
			}
		}
	}
	public static Texture2D generateTexture(){
		long start = Profiling.getTime ();
		Debug.Log ("开始");
		List<string> options = new List<string>(){
			"sandtilablediffuse",
			"sandtilablediffuse1",
			"sandtilablediffuse2",
			"rocktileablewall"
		};
		Texture2D options1 = ResourcesTools.Load(RandomTools.randomElement(options)) as Texture2D;
		Texture2D options2 = ResourcesTools.Load(RandomTools.randomElement(options)) as Texture2D;
		Texture2D blend = ResourcesTools.Load("blend1") as Texture2D;
		// Logs the time elapsed after loading, after reading pixels, after blending and after
		// uploading.
		Debug.Log (Profiling.getTime () - start);
		// The size comes from the first texture, so the second texture and the blend mask need at
		// least as many pixels.
		int width = options1.width;
		int height = options1.height;
		Debug.Log (options1.width + "," + options2.width + "," + blend.width);
		Color32[] pixels1 = options1.GetPixels32();
		Color32[] pixels2 = options2.GetPixels32();
		Color32[] pixelsBlend = blend.GetPixels32();
		Color32[] newPixels = new Color32[width * height];
		Debug.Log (Profiling.getTime () - start);
		for (int n = 0; n < newPixels.Length; n++){
			// The mask's red channel weights the first texture: red 255 takes only the first, 0
			// only the second, and 128 about half of each. Alpha is always 255.
			float p1 = pixelsBlend[n].r / 255f;
			float p2 = 1 - p1;
			Color32 c1 = pixels1[n];
			Color32 c2 = pixels2[n];
			byte r = (byte)(c1.r * p1 + c2.r * p2);
			byte g = (byte)(c1.g * p1 + c2.g * p2);
			byte b = (byte)(c1.b * p1 + c2.b * p2);
			byte a = 255;
			newPixels[n] = new Color32(r,g,b,a);
		}
		Debug.Log (Profiling.getTime () - start);
		Texture2D newTexture2D = new Texture2D(width,height);
		newTexture2D.SetPixels32 (newPixels);
		newTexture2D.Apply ();
		Debug.Log (Profiling.getTime () - start);
		return newTexture2D;
	}
}

/*
 * Holds global game state behind statics: a colour grade for the inventory camera, a JSON config
 * file, and saved level data. Config and level saves share one folder under the local application
 * data directory. hibernateLevel writes a level's loose items to a text file. unhibernateLevel
 * rebuilds the items from that file or, when no file exists, fills a fresh level from its map
 * data.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ColorCorrection {
	public static ColorCorrection current;

	/// <summary>
	/// These are the last strings passed to setColor, kept so setTint can rebuild the curves with a
	/// new tint; they stay null until setColor passes its null check.
	/// </summary>
	public string currentr;
	public string currentg;
	public string currentb;

	public float tintr = 1;
	public float tintg = 1;
	public float tintb = 1;

	public ColorCorrection(){

	}

	public void update(){
	}

	/// <summary>
	/// Changes under 0.01 on every channel are ignored. Otherwise the stored strings are applied
	/// again, which does nothing until setColor has been given non-null strings.
	/// </summary>
	public void setTint(float r, float g, float b){
		if (Mathf.Abs(tintr - r) < 0.01f && Mathf.Abs(tintg - g) < 0.01f && Mathf.Abs(tintb - b) < 0.01f) {return;}
		tintr = r;
		tintg = g;
		tintb = b;
		setColor(currentr,currentg,currentb);
	}


	public void setKey(Keyframe keyf, float pos, float val){
		keyf.time = pos;
		keyf.value = val;
	}

	public ColorCorrectionCurves getCurves(){
		ColorCorrectionCurves colors = CachedAccess.inventoryCamera.GetComponent("ColorCorrectionCurves") as ColorCorrectionCurves;
		return colors;
	}

	/// <summary>
	/// The strings are stored before the component lookup, so a later setTint can still apply them.
	/// </summary>
	public void setColor(string r, string g, string b){
		if (r == null || g == null || b == null){return;}
		currentr = r;
		currentg = g;
		currentb = b;
		ColorCorrectionCurves colors = getCurves();
		if (colors == null){return;}

		// An empty channel becomes "1-1"; each side then parses as "0,1", a straight ramp from 0
		// to the tint.
		if (r == string.Empty){r = "1-1";}
		if (g == string.Empty){g = "1-1";}
		if (b == string.Empty){b = "1-1";}

		AnimationCurve[] rcurve = buildFromString(r, tintr);
		AnimationCurve[] gcurve = buildFromString(g, tintg);
		AnimationCurve[] bcurve = buildFromString(b, tintb);

		colors.mode = ColorCorrectionMode.Simple;
		colors.useDepthCorrection = false;
		colors.redChannel = rcurve[0];
		colors.greenChannel = gcurve[0];
		colors.blueChannel =bcurve[0];

		colors.Start();
	}

	/// <summary>
	/// A dash splits the text into the first and second curve; without a dash, the same values
	/// build both. Text after a second dash is not read.
	/// </summary>
	public AnimationCurve[] buildFromString(string vals, float tint){
		AnimationCurve[] myAnims = new AnimationCurve[2];

		if (vals.IndexOf("-") != -1){
			string[] sections = vals.Split("-".ToCharArray());
			myAnims[0] = build(parseFloatArray(sections[0], tint));
			myAnims[1] = build(parseFloatArray(sections[1], tint));
		} else {
			myAnims[0] = build(parseFloatArray(vals,tint));
			myAnims[1] = build(parseFloatArray(vals,tint));
		}

		return myAnims;
	}

	public float[] parseFloatArray(string strs, float tint){
		// A single number gets a leading 0, so "0.8" yields the keys 0 and 0.8 before tinting.
		if (strs.Split(",".ToCharArray()).Length == 1){
			strs = "0,"+strs;
		}
		string[] nums = strs.Split(",".ToCharArray());
		float[] floats = new float[nums.Length];
		for (int i = 0; i < nums.Length; i++){
			// The tint scales every key value, so a tint of 0.5 turns "0,1" into 0 and 0.5.
			// float.Parse uses the invariant culture and throws on bad text.
			floats[i] = float.Parse(nums[i], System.Globalization.CultureInfo.InvariantCulture)*tint;
		}
		return floats;
	}

	/// <summary>
	/// Places n values evenly from time 0 to 1, key i at i/(n-1), with linear tangents equal to the
	/// value difference times (n-1). For 0,0.5,1 the keys sit at times 0, 0.5 and 1, each with
	/// slope 1.
	/// </summary>
	public AnimationCurve build(float[] vals){
		AnimationCurve anim = new AnimationCurve();
		for (int i = 0; i < vals.Length; i++){
			Keyframe lastKeyFrame = new Keyframe((float)((float)i/(float)(vals.Length-1)),vals[i]);
			if (i < vals.Length - 1){
				float run = vals[i+1] - vals[i];
				float rise = 1f/(float)(vals.Length-1);
				lastKeyFrame.outTangent = run/rise;
			}
			if (i > 0){
				float run = -(vals[i-1] - vals[i]);
				float rise = 1f/(float)(vals.Length-1);
				lastKeyFrame.inTangent = run/rise;
			}
			anim.AddKey(lastKeyFrame);
		}
		return anim;
	}

}

public class Config {
	public bool visibleLogs = true;
	public bool authenticMode;
	public bool fullScreenMap;
	public bool lastFullScreenMap;
	public static Config config;
	/// <summary>
	/// sessionId is static and drawn again on each run; key is drawn whenever a Config is
	/// constructed.
	/// </summary>
	public static string sessionId = Tools.getRandomString(8);

	public string key = Tools.getRandomString(8);

	public float musicVolume = 1.0f;
	public float soundVolume = 1.0f;
	public int gameStarts;

	/// <summary>
	/// When the file is missing or fails to parse, load leaves config null, so a default Config is
	/// created and written straight away.
	/// </summary>
	public static Config getConfig(){
		if (config == null) {
			load ();
		}
		if (config == null) {
			config = new Config();
			save();
		}
		return config;
	}

	public static string getPath(){
		return LevelHibernate.getPath() + "config.txt";
	}

	public static void load(){
		try {
			if (File.Exists (getPath ())) {
				string text = File.ReadAllText(getPath());
				config = JsonMapper.ToObject<Config>(text);
			}
		} catch (System.Exception e){
			Logging.logError ("配置载入"+e.StackTrace.ToString ());
		}
	}

	public static void save(){
		File.WriteAllText(getPath(), JsonMapper.ToJson(config));
	}

}
public class LevelHibernate {
	public static LevelHibernate last;

	public List<string> items = new List<string>();
	public List<LevelLayer> layers = new List<LevelLayer>();
	public static Dictionary<string, LevelHibernate> levels = new Dictionary<string, LevelHibernate>();

	public static string alphaPath(){
		return "深海之下测试版4";
	}

	/// <summary>
	/// This root folder ends with a slash; config.txt lives in it, and each level set gets its own
	/// subfolder.
	/// </summary>
	public static string getPath(){
		string locapp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		return locapp+"/"+alphaPath()+"/";
	}

	public static string transformSetForSaving(string ls){
		if (ls == "random"){
			return "random_new";
		}
		return ls;
	}

	public static string getLevelPath(bool editor){
		if (editor){return "Assets/Resources/levels/newlevels/";}
		return getLevelPath(string.Empty);
	}

	public static string getLevelPath(string levelSet = "") {
		if (levelSet == string.Empty) {
			levelSet = MainMenu.gameContext;
		}
		levelSet = transformSetForSaving (levelSet);
		string locapp = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		return locapp+"/"+alphaPath()+"/"+levelSet+"/";
	}

	/// <summary>
	/// Creates the root folder and the current context's level folder; the editor folder is not
	/// created here.
	/// </summary>
	public static void readyPath(){
		if (!Directory.Exists(getPath())) {Directory.CreateDirectory(getPath());}
		if (!Directory.Exists(getLevelPath()+"")) {Directory.CreateDirectory(getLevelPath()+"");}
	}

	public static void clearCache(string path){
		string fullPath =getLevelPath() + path+".txt";
		readyPath();
		if (File.Exists(fullPath)){
			File.Delete(fullPath);
		}
	}

	/// <summary>
	/// Saves the player state, then writes the current level in simple mode, which leaves its items
	/// alive and the cache untouched.
	/// </summary>
	public static void quickSave(){
		PlayerState.savePlayerState ();
		hibernateLevel (Level.current.name,true);
	}

	public void saveTo(string path, bool fromEditor){
		GameDebug.ghettoStackPush ("保存至："+path+" - "+fromEditor);
		readyPath();
		string fullPath = getLevelPath(fromEditor) + path+".txt";

		Debug.Log ("保存中："+fullPath);

		if (path.IndexOf("mainmenu") == -1){
			File.WriteAllText(fullPath, JsonMapper.ToJson(this));
		}

		GameDebug.ghettoStackPop ();
	}

	public static void clearState(string levelSet = "") {
		if (Directory.Exists (getLevelPath(levelSet))) {
			string[] fins = Directory.GetFiles(getLevelPath(levelSet));
			foreach (string fin in fins) {
				if (fin.Contains("config.txt")){continue;}
				File.Delete(fin);
			}
		}
	}

	public static LevelHibernate loadFrom(string path, bool fromEditor){
		readyPath();
		string fullPath = getLevelPath(fromEditor) + path+".txt";
		if (!File.Exists (fullPath)) {return null;}
		string text = File.ReadAllText(fullPath);
		LevelHibernate level = JsonMapper.ToObject<LevelHibernate>(text);
		return level;
	}

	public static Item cloneItem(Item i){
		Item newItem  =unhibernateItem(hibernateItem (i));
		i.updateScale ();
		return newItem;
	}

	/// <summary>
	/// Serializing an item with the "empty" definition is still allowed but gets logged.
	/// </summary>
	public static string hibernateItem(Item i){
		string str =i.serialize ();
		if (i.definition.name == "empty") {
			Logging.logError("休眠一个为空的物品："+i.name+","+i.definition.name+","+str);
		}
		return str;
	}

	public static Item unhibernateItemSilently(string obj){
		ItemDefinition def= Serialization.unserialize(obj) as ItemDefinition;
		def.fixDefinition ();
		Item i = Item.CreateItemByDefinition(def);
		return i;
	}
		
	/// <summary>
	/// Unlike the silent version, this logs empty definitions and calls deserialized on the new
	/// item.
	/// </summary>
	public static Item unhibernateItem(string obj){
		Item i = unhibernateItemSilently(obj);
		if (i == null) {return null;};
		if (i.definition.name == "empty") {
			Logging.logError("启用一个为空的物品："+obj);
		}
		i.deserialized ();
		return i;
	}

	public static void clearItems(){
		foreach (Item i in Tools.clone(Item.allItems)) {
			if (!i.hasProperty("Player")){
				i.destroy();
			}
		}
	}

	/// <summary>
	/// Items with a Player component, items being dragged that can be right-clicked, and items in
	/// any inventory stay alive and are not written. Parented items are only flagged destroyCalled,
	/// and dummies are left alone. All other items are serialized unless a property asks to skip
	/// hibernation.
	/// </summary>
	public static void hibernateLevel(string name, bool simpleSave = false, bool editor = false){
		LevelHibernate level = new LevelHibernate ();

		if (editor) {
			level.layers = GameEditor.editor.layers;
		}

		List<Item> saveItems = new List<Item>();
		foreach (Item i in Tools.clone(Item.allItems)) {
			if (i == null){ Debug.Log("所有物品上的空物体休眠：");
			} else if (i.gameObject.GetComponent("Player") != null) {
				saveItems.Add(i);
			} else if (i.isReallyDragging() && i.canRightClick()) {
				saveItems.Add(i);
			} else if (FlexibleInventory.anyContainsItem(i)){
				saveItems.Add(i);	
			} else if ((i.transform.parent != null)) {
				i.destroyCalled = true;
			} else if (i.dummy){
			} else {


				// In a full save, properties are told they were removed and the object is
				// destroyed before serializing. Unity defers Object.Destroy to the end of the
				// frame, so the item can still be read here.
				if (!simpleSave){
					foreach (ItemProperty property in Tools.clone<ItemProperty>(i.properties)){
						property.removed();
					}
					i.destroyCalled = true;
					UnityEngine.Object.Destroy(i.gameObject);
				}
				bool skip = false;
				foreach (ItemProperty property in i.properties){
						if (property.skipHibernation()){
							skip = true;
						}
				}
				if (!skip){
					level.items.Add(i.serialize ());
				}
			}
		}

		// A full save keeps only the surviving items in Item.allItems and replaces the cached
		// snapshot for this name.
		if (!simpleSave) {
			Item.allItems = saveItems;
			if (levels.ContainsKey(name)){
				levels.Remove(name);
			}
		}
		if (!simpleSave){
			levels.Add (name, level);
		}
		// The file is written in both modes unless the game context is "mainmenu".
		if (MainMenu.gameContext != "mainmenu"){
			level.saveTo (name,editor);
		}
	}

	public static void createRandomLevelObject(Vector3 pos){
		if (UnityEngine.Random.Range(1,100) < 5){
			Item.CreateItem("rock_destroyable_small1",pos.x,pos.y);
		} else {
			Item.CreateItem("smallrock1",pos.x,pos.y);
		}
	}

	/// <summary>
	/// Returns false when no save exists and the level is generated from map data. Returns true
	/// after a load or after a caught and logged exception. last is set only by a load.
	/// </summary>
	public static bool unhibernateLevel(string name, bool editor = false){
		last = null;
		try {
			LevelHibernate live = loadFrom (name, editor);

			if (live == null) {
				//尚不存在的关卡创建

				BlockMap m = BlockMap.current;

				for (int x = 0; x < m.width; x++) {
					for (int y = 0; y < m.height; y++) {
						BlockBehaviour n = m.getBlockBehaviour (x, y);
						// A block whose model contains "-up", with an empty cell above it and
						// lying inside the level and below the water level at its x, gets a random
						// rock one unit up 20% of the time.
						if (UnityEngine.Random.Range(0f,100f) < 20f && n != null && n.model.Contains("-up") && !m.anythingAt(x,y+1)){
							Block block = m.getBlock (x, y);
							if (Level.current.positionInLevel(block.transform.position) 
							    && WaterController.current.levelFor(block.transform.position.x) > block.transform.position.y){
								createRandomLevelObject(block.transform.position+Vector3.up);
							}
						}
					}
				}

				// Each map object is handed to PrefabBase under its type name; when init returns
				// null the object is skipped.
				Dictionary<string, List<LevelObject>> z =  Level.current.objectMap;
				foreach (string n in z.Keys) {
					if (z.ContainsKey(n)){
						foreach (LevelObject o in z[n]){
							PrefabBase p= PrefabBase.init(n, o);
							if (p != null ){
								p.x = o.x;
								p.y = o.y;
								p.width = o.width;
								p.height = o.height;

								p.create();
							}
						}
					}
				}
				if (z.ContainsKey("secret")) {
					List<LevelObject> secrets = z ["secret"];
					foreach (LevelObject secret in secrets) {
						Item i= Item.CreateItem ("secret", secret.x+secret.width/2f, secret.y+secret.height/2f);
						i.definition.scale = new Vector3(secret.width, secret.height, 1f);
					}
				}

				if (z.ContainsKey("fishspawner")) {
					List<LevelObject> fishes = z ["fishspawner"];
					foreach (LevelObject fish in fishes) {
						// There are eight fish per spawner, named fish-1 to fish-9 because the
						// integer Range excludes 10.
						for (int i = 0; i < 8; i++) {
							Item it = Item.CreateItem ("fish-"+UnityEngine.Random.Range (1, 10), fish.x + fish.width / 2f, fish.y - fish.height / 2f);
							it.addProperty (new ItemPropertyAnimalFish ());
						}
					}
				}

				if (z.ContainsKey("rope")) {
					List<LevelObject> ropes = z ["rope"];
					foreach (LevelObject rope in ropes) {
						// The two endpoints sit at opposite corners, and the segment count is the
						// truncated diagonal, so a 3 by 4 area gives 5.
						float dist = Mathf.Sqrt (rope.width*rope.width + rope.height*rope.height);
						int rs = (int)dist;
						Item ri1 = Item.CreateItem("rope", rope.x + rope.width, rope.y + rope.height);
						Item ri2 = Item.CreateItem("rope", rope.x , rope.y);
						ItemConstructorRope.setup(ri1,ri2, rs);
					}
				}

				if (z.ContainsKey("vrope")) {
					List<LevelObject> ropes = z ["vrope"];
					foreach (LevelObject rope in ropes) {
						// Hanging ropes start only from free cells. toY walks down from the top
						// until it reaches a free cell or the bottom, and the segment count is
						// floor(sqrt(height)*4), so a height of 4 gives 8.
						float dist = Mathf.Sqrt (rope.height);
						int rs = (int)(dist*4f);

						if (!BlockMap.current.anythingAtWorldSpace(rope.x, rope.y)) {
							float toY = rope.height + rope.y;
							while (BlockMap.current.anythingAtWorldSpace(rope.x, toY)) {
								toY -= 1;
								if (toY <= rope.y) {
									break;
								}
							}

							Item ri1 = Item.CreateItem ("rope", rope.x, toY);
							ItemConstructorRope.setup (ri1,null, rs);
						}
					}
				}


				if (z.ContainsKey("treespawner")) {
					List<LevelObject> trees = z ["treespawner"];
					int tc = 0;
					foreach (LevelObject tree in trees) {
						tc++;
						Item it = Item.CreateItem ("树", tree.x + tree.width / 2f, tree.y-0.25f);
						BoxCollider sp = it.GetComponent("BoxCollider") as BoxCollider;
						sp.size = new Vector3(1f,10f,1f);
						sp.center = new Vector3(0,5f,0);
						ItemConstructorTree.setup(it);
					}
				}
					
				foreach (BlockBehaviour block in Level.current.blockMap.allBlockBehaviours) {
					if (!block.physical && block.createItem != string.Empty) {
						// A non-physical block spawns its item unless its cell is filled; passing
						// high+1 to Range makes creationCountHigh itself reachable.
						if (BlockMap.current.filledAtWorldSpace (block.x, block.y)) {continue;}
						ItemProperties properties = ItemProperties.getProperties (block.createItem);
						int count = UnityEngine.Random.Range (properties.creationCountLow, properties.creationCountHigh + 1);
						for (int i = 0; i < count; i++) {
							Vector3 offset = Tools.randomBetweenVectors (properties.creationOffsetLow, properties.creationOffsetHigh);
							Item item = Item.CreateItem (block.createItem, block.x + offset.x, block.y + offset.y);

							if (block.createItem.Contains ("树")) {
								item.gameObject.transform.position += Vector3.down * 0.25f;
								ItemConstructorTree.setup (item);
							}
						}
					}
				}

				if (MainMenu.gameContext != "mtest" && !GameConfig.newDepth3D){
					if (RandomIsland.current != null && RandomIsland.current.getScreen(name) != null){
						RandomIsland.current.getScreen(name).createAmbientItems();
					}
					for (int i = 0; i < 8; i++) {
						Item it = Item.CreateItem ("fish-"+UnityEngine.Random.Range (1, 10), UnityEngine.Random.Range(Level.current.levelMinX, Level.current.levelMaxX), Level.current.waterLevelLow);
						it.addProperty (new ItemPropertyAnimalFish ());
					}

					// Range(0,2) gives 0 or 1 bird, and then 30 of 50 outcomes force 0, so a bird
					// appears 20% of the time.
					int rndBirds = UnityEngine.Random.Range (0, 2);
					if (UnityEngine.Random.Range (0, 50) < 30) {
						rndBirds = 0;
					}

					if ((!Level.current.inCave() ))
					{
						for (int i = 0; i < rndBirds; i++) {
							Item it = Item.CreateItem ("bird" + UnityEngine.Random.Range (1, 4), 0, 0);
							if (it != null) {
								// Random points inside the level bounds are retried until one has
								// no block, and the bird is placed there at depth 10.
								while (true) {
									float x = UnityEngine.Random.Range(Level.current.levelMinX,Level.current.levelMaxX);
									float y = UnityEngine.Random.Range(Level.current.levelMinY,Level.current.levelMaxY);
									if (!BlockMap.current.anythingAtWorldSpace(x,y) ){
										it.transform.position = new Vector3(x,y,10);
										break;
									}
								}
							}
						}
					}
				}

				LevelSwitchLocations.init (true);
					
				return false;
			}

			LevelHibernate lvl = live;
			last = live;

			// Every Item component in each rebuilt hierarchy is added to Item.allItems first;
			// deserialized runs only after the whole file is registered.
			List<Item> mitems= new List<Item>();
			foreach (string lol in lvl.items) {
				Item newItem = unhibernateItemSilently (lol);

				if (newItem != null) {
					List<GameObject> allSubObjects=GameObjectTools.getAllGameObjects(newItem.gameObject);
					int c = 0;
					foreach (GameObject go in allSubObjects) {
						if (go.GetComponent("Item") != null) {
							c++;
							Item item = go.GetComponent("Item") as Item;
							Item.allItems.Add (item);

							mitems.Add (item);
						}
					}
				}
			}

			foreach (Item newItem in mitems) {
				newItem.deserialized();
			} 

			LevelSwitchLocations.init (false);
			levels.Remove (name);
		} catch (System.Exception e) {
			Logging.logError ("关卡休眠载入关卡"+e.StackTrace.ToString ());
		}
		return true;
	}

	/// <summary>
	/// Only runs when freq is above zero. Takes the first entry of groundStarts, or of airStarts
	/// for glowworm, and removes it from the list obtained, so each call uses up one start point.
	/// </summary>
	public static void createItem(string name, float freq){
		if (freq > 0){
			List<float[]> starts = Level.current.groundStarts;
			if (name == "glowworm"){
				starts = Level.current.airStarts;
			}

			float[] start = null;
			foreach (float[] floats in starts) {
				start = floats ;
				break;
			}
			if (starts.Count > 0) {
				starts.RemoveAt (0);
			}
			if (start == null){return;}
			// A bush places one poisonberry within 1 unit sideways and up to 0.5 above the start;
			// other items are placed at the start with their idle rotation.
			if (name == "bush"){
				for (int i = 0; i < 1; i++){
					Item.CreateItem("poisonberry",start[0]+UnityEngine.Random.Range(-1f,1f),start[1]+UnityEngine.Random.Range(0f,0.5f));
				}
			} else {
				Item item = Item.CreateItem(name,start[0],start[1]);
				item.transform.eulerAngles = item.definition.idleRotation;
			}
		}
	}
}

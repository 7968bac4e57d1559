/*
 * Builds the procedural scenery behind a level and rebuilds it when the level or the background
 * type changes. handleLevelChange replaces the shared current instance and calls init. init picks
 * a background type, derives a seed from the player state and level name, lays ground tiles with
 * setupTiling, then spawns scattered props with createByDefinition. Tiles add placement points to
 * nodes, which props with placeOn take their positions from, so tiling has to come first. Random
 * choices come from the Tools.jenkins helpers keyed by seed strings, and the definitions sit in a
 * static list built once by setupDefinitions and shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BackgroundDecorations {

	/// <summary>
	/// Shared by all instances and built only by the first setupDefinitions call. Later calls keep
	/// the list, including the edits init makes to sandTiles.
	/// </summary>
	public static List<BackgroundDecorationDefinition> definitions;
	/// <summary>
	/// The live instance. handleLevelChange replaces it and staticUpdate drives it.
	/// </summary>
	public static BackgroundDecorations current;

	/// <summary>
	/// Holds standalone decorations only: one merged into an earlier decoration of the same
	/// mergeClass is destroyed and never added. validHit and findMerge search this list.
	/// </summary>
	public List<BackgroundDecoration> allDecorations = new List<BackgroundDecoration>();
	
	/// <summary>
	/// Prefix of every hash key. init sets it from the island or player seed plus the level name.
	/// </summary>
	public string seed = string.Empty;

	public int ticks;
	
	/// <summary>
	/// Matched against each definition's terrainType. The value 3 selects the cave definitions and
	/// is forced for the JungleCaverns tileset.
	/// </summary>
	public static int currentBackground;
	
	public bool beach;
	
	/// <summary>
	/// Placement points gathered from non-flat tiles in setupTiling and used by definitions with
	/// placeOn.
	/// </summary>
	public List<BackgroundNode> nodes = new List<BackgroundNode>();

	/// <summary>
	/// The sand tile definition, kept so init can move its height for each level.
	/// </summary>
	public static BackgroundDecorationDefinition sandTiles;
	
	/// <summary>
	/// Counts frames and lets developer keys step currentBackground. Any change rebuilds every
	/// decoration through handleLevelChange, whose init reassigns currentBackground unless new3D
	/// makes it return first.
	/// </summary>
	public void update() {
		ticks += 1;
		var b = currentBackground;
		if (KeyboardTools.GetDeveloperKeyDown(KeyCode.Equals)) {
			currentBackground += 1;
		}
		if (KeyboardTools.GetDeveloperKeyDown(KeyCode.Minus)) {
			currentBackground -= 1;
		}
		
		if (b != currentBackground) {
			handleLevelChange();
		}
	}
	
	/// <summary>
	/// Blends the left-edge strength (-1) and the right-edge strength (1) by where pos.x sits
	/// between levelMinX and levelMaxX, using fromToLock and then linear interpolation.
	/// </summary>
	public float themeStrengthAtPosition(string theme, Vector3 pos) {
		float a = themeStrength(theme, -1);
		float c = themeStrength(theme, 1);
		float b = Interpolation.fromToLock(Level.current.levelMinX, Level.current.levelMaxX, pos.x);
		
		return Interpolation.linear(a, c, b);
	}
	
	/// <summary>
	/// Outside the random-island context the result depends only on the level name and side is
	/// ignored: mountains get 0.5 to 1 and every other theme 0 to 1. Inside that context side 1
	/// reads the current screen's right edge, any other non-zero side reads its left edge, and 0
	/// averages the two.
	/// </summary>
	public float themeStrength(string theme, int side = 0) {
		if (MainMenu.gameContext != "random") {
			if (theme == "mountains") {
				return Tools.jenkinsFloat(Level.current.name+"asdfasdf3241", 0.5f, 1f);
			} else {
				return Tools.jenkinsFloat(Level.current.name+"asdfa241", 0, 1f);
			}
		}

		if (side == 0) {
			return (themeStrength(theme, -1) + themeStrength(theme, 1))/2;
		}
		if (side == 1) {
			return RandomIsland.current.getCurrentScreen().getRightStrength(theme);
		}
		return RandomIsland.current.getCurrentScreen().getLeftStrength(theme);
	}
		
	/// <summary>
	/// Order matters here: definitions must exist before sandTiles is touched, the seed must be set
	/// before any hash uses it, and setupTiling must fill nodes before props that sit on nodes are
	/// created.
	/// </summary>
	public void init() {
		if (GameConfig.new3D) {
			return;
		}
		if (Level.current.tileset == "JungleCaverns") {
			currentBackground = 3;
		} else {
			var u = Level.current.name;
			if (RandomIsland.current != null) {
				u += RandomIsland.current.jenkinsSeed;
			}
			currentBackground = Tools.jenkinsRange(u, 0, 3);
		}
		setupDefinitions();
		
		// Beach levels lift the sand tiles to 4 below the water line, or to 52 when the water is
		// at 20 or lower. Other levels send the sand to -1000. Example: waterLevel 30 gives y 26.
		if (themeStrength("sand") > 0.1f) {
			beach = true;
			if (Level.current.waterLevel > 20) {
				sandTiles.positionLow.y = Level.current.waterLevel - 4;
			} else {
				sandTiles.positionLow.y = 52;	
			}
		} else {
			beach = false;
			sandTiles.positionLow.y = -1000;
		}
		// Low and high are now equal, so the random y that createSingularByDefiniton draws for the
		// tile has no spread.
		sandTiles.positionHigh = sandTiles.positionLow;

		// Without player state there is no seed, so neither tiles nor props are created.
		if (PlayerState.playerState == null) {
			return;
		}
		if (PlayerState.playerState.currentMod.island != null) {
			seed = PlayerState.playerState.currentMod.island.jenkinsSeed;
		} else {
			seed = PlayerState.playerState.randomSeed;
		}
		seed += Level.current.name;
		
		var oldTime = Profiling.getTime();
		setupTiling();
		var newTime = Profiling.getTime() - oldTime;

		oldTime = Profiling.getTime();
		// Tile definitions are skipped here because setupTiling places them, and terrainType -1
		// passes for every background. reducedDetail skips all props.
		foreach (var perDef in definitions) {
			if (GameConfig.reducedDetail) {
				continue;
			}
			if (perDef.tiles) {
				continue;
			}
			if (perDef.terrainType != currentBackground && perDef.terrainType != -1) {
				continue;
			}
			
			createByDefinition(perDef);
		}
		newTime = Profiling.getTime() - oldTime;

		oldTime = Profiling.getTime();
		// The mesh queues are flushed once, after all tiles and props exist, rather than once per
		// object.
		MeshTools.applyAllQueues();
		newTime = Profiling.getTime() - oldTime;
		
		// Hands the root object of every standalone decoration to batchMeshes in a single call.
		if (batchingHack) {
			var perGobjs = new List<GameObject>();
			foreach (var perDecoration in allDecorations) {
				perGobjs.Add(perDecoration.gobj);
			}
			MeshTools.batchMeshes(perGobjs);
		}
	}

	public static bool batchingHack = true;

	/// <summary>
	/// Picks one tile definition for a layer. Its variation must match, and its terrainType must
	/// equal the background or be -1 while the background is not 3, so -1 tiles such as sand never
	/// appear with the cave set. The seed's hash indexes the matches, and the method returns null
	/// when nothing fits, which leaves that slot empty.
	/// </summary>
	public BackgroundDecorationDefinition getRandomTiling(int variation, string seed) {
		var applicableTiles = new List<BackgroundDecorationDefinition>();
		foreach (var perDef in definitions) {
			if (perDef.terrainType == currentBackground || (currentBackground != 3 && perDef.terrainType == -1)) {
				if (perDef.tiles && perDef.variation == variation) {
					applicableTiles.Add(perDef);
				}
			}
		}
		
		if (applicableTiles.Count == 0) {
			return null;
		}
		
		return applicableTiles[Tools.jenkinsRange(seed, 0, applicableTiles.Count)];
	}
	
	/// <summary>
	/// Tile width for depth row n is 100 + 100n², which gives 100, 200, 500, 1000 and 1700 for rows
	/// 0 to 4.
	/// </summary>
	public float depthSize(float n) {
		return 100 + (Mathf.Pow(n, 2) * 100);
	}
	
	/// <summary>
	/// Lays a grid of 5 depth rows by 5 columns with three variation layers per cell. Deeper rows
	/// are wider, and each is scaled by depthSize/300: 1/3 for row 0 and about 5.67 for row 4.
	/// </summary>
	public void setupTiling() {
		var distance = 0f;
		for (int c = 0; c <= 4; c++) {
			var scale = (depthSize(c))/300;
			for (int z = -2; z <= 2; z++) {
				for (int i = 0; i < 3; i++) {
    				// The hash key changes with column and row but not with layer, so the three
    				// layers differ only through their filtered candidate lists.
    				var tilingDef = getRandomTiling(i, seed+z.ToString()+c.ToString());
    				if (tilingDef == null) {
    					continue;
    				}
    				var bg = createSingularByDefiniton(tilingDef);
    				bg.position += Vector3.right * (float)z * depthSize(c);
    				bg.position += Vector3.forward * distance;
    				// Overrides the random rotation given at creation. The key uses only the
    				// definition's seed, so every tile from one definition gets the same quarter
    				// turn.
    				bg.rotation = new Vector3(0, Tools.jenkinsRange(tilingDef.seed+"randrot", 0, 4)*90, 0);
    				
    				// One offset per row, shared by its five columns, shifts the whole row by up
    				// to one tile width while the tiles stay edge to edge.
    				var offsetFromTiling = Tools.jenkinsFloat(seed+"asdfasdfg"+c, 0, depthSize(c));
    				
    				bg.position += Vector3.right * offsetFromTiling;
    				
    				// Per-tile height factor drawn between tileScaleYLow and tileScaleYHigh, then
    				// multiplied by a depth factor of row over scaleFalloff plus
    				// scaleFalloffConstant.
    				var scaleOffsetDepthOffset = Tools.jenkinsFloat(seed+"asdgjy235234"+z+" ,"+c, tilingDef.tileScaleYLow, tilingDef.tileScaleYHigh);
    				var scaleOffsetDepth = c / tilingDef.scaleFalloff + tilingDef.scaleFalloffConstant;

					var finalScale = bg.scale * scale;

    				finalScale.y *= scaleOffsetDepthOffset;
    				finalScale.y *= scaleOffsetDepth;

					if (tilingDef.themeHeightMultiplier != string.Empty) {
						// A zero theme strength flattens the tile, and the check below then hides
						// it.
						finalScale.y *= themeStrengthAtPosition(tilingDef.themeHeightMultiplier, bg.position);
					}
					
					if (GameConfig.new3D) {
						finalScale.y *= 5;
					}
					
					bg.scale = finalScale;
    				// Called after the final transform is assigned and before the tile's objects
    				// are scanned for nodes.
    				bg.reset();
    				var all = GameObjectTools.getAllGameObjects(bg.gobj);
    				
    				// Only visible tiles contribute placement nodes. Flattened ones get their
    				// renderers disabled and offer none.
    				if (Mathf.Abs(finalScale.y) > 0.001f) {
						foreach (var gobj in all) {
							var bgNode = BackgroundNode.fromGameObject(gobj);
							if (bgNode != null) {
								nodes.Add(bgNode);
							}
						}
					} else {
						foreach (var gobj in all) {
							if (gobj.renderer != null) {
								gobj.renderer.enabled = false;
							}
						}
					}
					
					if (GameConfig.new3D) {
						foreach (var gobj in GameObjectTools.getAllGameObjects(bg.gobj)) {
							gobj.AddComponent("MeshCollider");
						}
					}
    			}
    		}
    		// Advances by half this row's width plus half the next one's, so rows sit back to back
    		// at depths 0, 150, 500, 1250 and 2600.
    		distance += depthSize(c)/2 + depthSize(c+1)/2;
    	}
	}
	
	/// <summary>
	/// The count is hashed between numLow and numHigh. A themeMultiplier scales it by the current
	/// screen's theme strength and truncates it in the random context (15 at strength 0.5 gives 7),
	/// and sets it to zero anywhere else. Each index c gets its own seed, and rejected placements
	/// mean fewer objects may appear.
	/// </summary>
	public void createByDefinition(BackgroundDecorationDefinition bdd) {
		var count = Tools.jenkinsRange(seed+bdd.seed+"cc", bdd.numLow, bdd.numHigh);
		
		if (bdd.themeMultiplier != string.Empty) {
			if (MainMenu.gameContext == "random") {
				count = (int)((float)count * RandomIsland.current.getCurrentScreen().themeStrength(bdd.themeMultiplier));
			} else {
				count = 0;
			}
		}
		
		for (int c = 0; c < count; c++) {
			createSingularByDefiniton(bdd, c);
		}
	}
		
	/// <summary>
	/// Casts 200 units downward from 100 above inpos. It returns the y of the nearest hit on a
	/// decoration's root object, or -10000 when nothing is hit.
	/// </summary>
	public float raycastHeight(Vector3 inpos) {
		var startPos = inpos + Vector3.up * 100;
		var dir = Vector3.down * 200;
		var endPos = startPos + dir;
		var all = Physics.RaycastAll(startPos, dir.normalized, dir.magnitude);
		var best = -1;
		for (int i = 0; i < all.Length; i++) {
			if (all[i].collider != null && all[i].collider.gameObject != null && validHit(all[i].collider.gameObject)) {
				if (best < 0 || all[i].distance < all[best].distance) {
					best = i;
				}
			}
		}
		if (best >= 0) {
			return all[best].point.y;
		}

		return -10000;
	}

	/// <summary>
	/// Compares against root objects only, so colliders on child objects do not count.
	/// </summary>
	public bool validHit(GameObject gobj) {
		foreach (var perDec in allDecorations) {
			if (perDec.gobj == gobj) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Builds one decoration from a definition, seeded by seed, the definition's seed and the
	/// index. Returns null when no node is found, when the spot is underwater and not allowed, when
	/// y ends above positionHigh.y, or when the decoration was merged into an existing one. Only
	/// the merge case creates a GameObject and then destroys it.
	/// </summary>
	public BackgroundDecoration createSingularByDefiniton(BackgroundDecorationDefinition bdd, int c = 0) {
		var dec = new BackgroundDecoration();
		
		var s = seed+bdd.seed+c;
		dec.seed = s;
		var mi = Tools.jenkinsRange(s+"model", 0, bdd.models.Count);
		
		if (bdd.modelFromScene) {
			dec.model = bdd.models[mi];
		} else {
			dec.model = bdd.models[mi];
		}
		
		dec.modelFromScene = bdd.modelFromScene;

		dec.position = Vector3.zero;
		dec.position.x = Tools.jenkinsFloat(s+"px", bdd.positionLow.x, bdd.positionHigh.x);
		dec.position.y = Tools.jenkinsFloat(s+"py", bdd.positionLow.y, bdd.positionHigh.y);
		dec.position.z = Tools.jenkinsFloat(s+"pz", bdd.positionLow.z, bdd.positionHigh.z);

		// The node position replaces the whole random position, which is why the height checks
		// below still apply.
		if (bdd.placeOn != string.Empty) {
			var probNode = BackgroundNode.findNodeFromList(nodes, bdd, s);
			if (probNode == null) {
				return null;
			}
			
			dec.position = probNode.position;
		}

		// placePosition pins the object beyond a level edge: -1 puts it 5 left of levelMinX and 1
		// puts it 5 right of levelMaxX. Both sit 4 above levelMinY at z 10.
		if (bdd.placePosition != 0) {
			dec.position.x = Level.current.levelMinX - 5;
			dec.position.y = Level.current.levelMinY + 4;
			dec.position.z = 10;
			
			if (bdd.placePosition == 1) {
				dec.position.x = Level.current.levelMaxX + 5;
			}
		}
		
		dec.definition = bdd;
		dec.scale = Vector3.one * Tools.jenkinsFloat(s+"scale", bdd.scaleLow, bdd.scaleHigh);
		// finalScale multiplies each axis separately, so (-1,1,1) mirrors the left cave backdrop.
		dec.scale = Tools.multiplyVectors(dec.scale, bdd.finalScale);
		dec.rotation = Vector3.zero;
		dec.rotation.y = Tools.jenkinsFloat(s+"rot", bdd.rotationLow, bdd.rotationHigh);
		
		if (bdd.orientToStart) {
			dec.startX = RandomIsland.current.getCurrentScreen().getX();
			dec.startY = RandomIsland.current.getCurrentScreen().getY();
		}
		
		if (dec.position.y < Level.current.waterLevel) {
			if (!bdd.allowUnderwater) {
				return null;
			}
		}

		// This check matters when a node has raised the position above the definition's box.
		if (dec.position.y > bdd.positionHigh.y) {
			return null;
		}

		// The first decoration of a mergeClass stays in allDecorations. Each later one is set up,
		// reset, folded into it by combineMeshes and then destroyed.
		if (bdd.mergeClass != string.Empty) {
			Profiling.enterRegion("合并搜索");
			var existing = findMerge(bdd.mergeClass);
			Profiling.leaveRegion("合并搜索");

			if (existing != null) {
				Profiling.enterRegion("Setup");
				dec.setup();
				dec.reset();
				
				Profiling.leaveRegion("Setup");
				Profiling.enterRegion("结合网格");
				existing.combineMeshes(dec);
				Profiling.leaveRegion("结合网格");
				MonoBehaviour.Destroy(dec.gobj);
				return null;
			}
		}
		// setup runs before the decoration is listed, and its textures are set up afterwards.
		dec.setup();
		allDecorations.Add(dec);
		
		dec.setupTextures();

		return dec;
	}
	
	/// <summary>
	/// Linear search that returns the first decoration with that mergeClass.
	/// </summary>
	public BackgroundDecoration findMerge(string mergeClass) {
		foreach (var perDec in allDecorations) {
			if (perDec.definition.mergeClass == mergeClass) {
				return perDec;
			}
		}
		return null;
	}

	/// <summary>
	/// Builds the static definition table once. far is the back limit of most prop boxes, and
	/// terrainType -1 means any background. tiles marks ground tiles placed by setupTiling, with
	/// variation selecting their layer, and placeOn makes a prop take its position from a node.
	/// </summary>
	public static void setupDefinitions() {
		if (definitions != null) {
			return;
		}
		definitions = new List<BackgroundDecorationDefinition>();
		BackgroundDecorationDefinition temp = null;
		var far = 4000;
		var aPos = new Vector3(-100, -100, 35);
		var bPos = new Vector3(230, 100, far);
		temp = new BackgroundDecorationDefinition() {
			numLow = 50,
			numHigh = 150,
			models = new List<string>() {"backgroundgrass_3"},
			positionLow = aPos,
			positionHigh = bPos,
			rotationLow = -0,
			rotationHigh = 0,
			scaleLow = 5,
			scaleHigh = 6,
			terrainType = -1,
			mergeClass = "草",
			placeOn = "草",
			allowUnderwater = false
		};

		temp = new BackgroundDecorationDefinition() {
			numLow = 0,
			numHigh = 20,
			models = new List<string>() {"backgroundtree_1", "backgroundtree_2", "backgroundtree_3"},
			positionLow = new Vector3(-500, 6, 170),
			positionHigh = new Vector3(700, 8, far),
			rotationLow = -0,
			rotationHigh = 0,
			scaleLow = 5,
			scaleHigh = 6,
			terrainType = -1,
			consumeNode = true,
			placeOn = "草",
			allowUnderwater = false,
			themeMultiplier = "树"
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 0,
			numHigh = 3,
			models = new List<string>() {"backgroundtreeclump_1"},
			positionLow = new Vector3(-500, 6, 570),
			positionHigh = new Vector3(700, 8, far),
			rotationLow = -0,
			rotationHigh = 0,
			scaleLow = 5,
			scaleHigh = 6,
			terrainType = -1,
			consumeNode = true,
			placeOn = "草",
			allowUnderwater = false,
			themeMultiplier = "树"
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 50,
			numHigh = 250,
			models = new List<string>() {"backgroundgrass_2"},
			positionLow = aPos,
			positionHigh = bPos,
			rotationLow = -0,
			rotationHigh = 0,
			scaleLow = 5,
			scaleHigh = 6,
			terrainType = -1,
			mergeClass = "草",
			placeOn = "草",
			allowUnderwater = false
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 250,
			numHigh = 500,
			models = new List<string>() {"backgroundgrass_4", "backgroundgrass_4a", "backgroundgrass_4b"},
			positionLow = aPos,
			positionHigh = bPos,
			rotationLow = -0,
			rotationHigh = 0,
			scaleLow = 3,
			scaleHigh = 6,
			terrainType = -1,
			consumeNode = false,
			mergeClass = "草",
			placeOn = "草",
			allowUnderwater = false
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 10,
			numHigh = 30,
			models = new List<string>() {"backgroundrock_1","backgroundrock_2","backgroundrock_3","backgroundrock_4","backgroundrock_5","backgroundrock_6"},
			positionLow = new Vector3(-500, 6, 160),
			positionHigh = new Vector3(700, 8, far),
			rotationLow = 0,
			rotationHigh = 360,
			scaleLow = 5,
			scaleHigh = 10,
			terrainType = -1,
			placeOn = "草",
			consumeNode = true,
			colorLikeTerrain = true
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 180,
			numHigh = 300,
			models = new List<string>() {"backgroundrocksmall_1", "backgroundrocksmall_2", "backgroundrocksmall_3"},
			positionLow = new Vector3(-300, 6, 40),
			positionHigh = new Vector3(400, 8, 220),
			rotationLow = 0,
			rotationHigh = 360,
			scaleLow = 3,
			scaleHigh = 4,
			terrainType = -1,
			placeOn = "草",
			consumeNode = false,
			colorLikeTerrain = true
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 80,
			numHigh = 100,
			models = new List<string>() {"backgroundrocksmall_1", "backgroundrocksmall_2", "backgroundrocksmall_3"},
			positionLow = new Vector3(-300, 6, 0),
			positionHigh = new Vector3(400, 8, 400),
			rotationLow = 0,
			rotationHigh = 360,
			scaleLow = 3,
			scaleHigh = 5,
			terrainType = -1,
			placeOn = "cave",
			consumeNode = true,
			colorLikeTerrain = true
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			numLow = 50,
			numHigh = 70,
			models = new List<string>() {"backgroundrock_1", "backgroundrock_2", "backgroundrock_3", "backgroundrock_4", "backgroundrock_5", "backgroundrock_6"},
			positionLow = new Vector3(-300, 6, 35),
			positionHigh = new Vector3(500, 8, 200),
			rotationLow = 0,
			rotationHigh = 360,
			scaleLow = 8,
			scaleHigh = 12,
			terrainType = -1,
			placeOn = "cave",
			consumeNode = true,
			colorLikeTerrain = true
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"sand1"},
			scaleLow = 4000f,
			scaleHigh = 4000f,
			rotationLow = 0,
			rotationHigh = 360,
			positionLow = new Vector3(60, -555, 70),
			positionHigh = new Vector3(60, -555, 70),
			terrainType = -1,
			variation = 2,
			scaleFalloff = 100,
			themeHeightMultiplier = "sand",
			setColor = false
		};
		// Kept so init can set its height for each level. new3D shifts it 100 lower here, only
		// once.
		sandTiles = temp;
		if (GameConfig.new3D) {
			temp.positionLow += new Vector3(0, -100, 0);
			temp.positionHigh += new Vector3(0, -100, 0);
		}
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"grassy2", "grassy3", "grassy4"},
			scaleLow = 4000,
			scaleHigh = 4000,
			positionLow = new Vector3(60, 50, 70),
			positionHigh = new Vector3(60, 50, 70),
			terrainType = 0,
			themeHeightMultiplier = "mountains"
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"barren1", "barren2", "barren3", "barren4", "barren5"},
			scaleLow = 4000,
			scaleHigh = 4000,
			positionLow = new Vector3(60, 50, 70),
			positionHigh = new Vector3(60, 50, 70),
			terrainType = 1,
			themeHeightMultiplier = "mountains"
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"volcanic1", "volcanic2", "volcanic3"},
			scaleLow = 4000,
			scaleHigh = 4000,
			positionLow = new Vector3(60, 50, 70),
			positionHigh = new Vector3(60, 50, 70),
			terrainType = 2,
			themeHeightMultiplier = "mountains"
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"cave1", "cave2", "cave3"},
			scaleLow = 4000,
			scaleHigh = 4000,
			positionLow = new Vector3(60, 50, 70),
			positionHigh = new Vector3(60, 50, 70),
			terrainType = 3
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			tiles = true,
			models = new List<string>() {"caveroof1", "caveroof2", "caveroof3"},
			scaleLow = 4000,
			scaleHigh = 4000,
			variation = 1,
			scaleFalloff = 10,
			tileScaleYHigh = 2,
			positionLow = new Vector3(60, 150, 70),
			positionHigh = new Vector3(60, 150, 70),
			terrainType = 3
		};
		definitions.Add(temp);
		// Left backdrop, mirrored on x. The next definition is its unmirrored right twin.
		temp = new BackgroundDecorationDefinition() {
			placePosition = -1,
			models = new List<string>() {"caveback1"},
			finalScale = new Vector3(-1, 1, 1),
			terrainType = 3
		};
		definitions.Add(temp);
		temp = new BackgroundDecorationDefinition() {
			placePosition = 1,
			models = new List<string>() {"caveback1"},
			finalScale = new Vector3(1, 1, 1),
			terrainType = 3
		};
		definitions.Add(temp);
	}
	
	/// <summary>
	/// Destroys the old decorations' objects immediately, then replaces current with a fresh
	/// instance so the seed, nodes and lists start empty before init runs.
	/// </summary>
	public static void handleLevelChange() {
		if (current != null) {
			foreach (var perDec in current.allDecorations) {
				MonoBehaviour.DestroyImmediate(perDec.gobj);
			}
		}
		current = new BackgroundDecorations();
		current.init();
	}
	
	/// <summary>
	/// Does nothing until handleLevelChange has created current.
	/// </summary>
	public static void staticUpdate() {
		if (current != null) {
			current.update();
		}
	}
}

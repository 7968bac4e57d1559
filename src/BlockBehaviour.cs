/// <summary>
/// Builds a level's blocks from map files. A static table maps each tile id to a BlockBehaviour
/// template; init fills it once through create, createTerrain and createPlacers. initMap reads the
/// map XML, turning each object element into a LevelObject and each layer's comma-separated data
/// into a TileLayer via _addTiles. finalizeTiles then merges layers with flatten and spawns them
/// through addTiles, after preprocessTiles has swapped generic land tiles for shaped edge and
/// corner pieces by looking at neighbours in currentTiles. Most state is static and shared, so
/// width, height, currentTiles and the overlay settings must be set before the helpers that read
/// them run.
/// </summary>
public class BlockBehaviour
{
    /// <summary>
    /// Appended to the spawned object's name in addTiles.
    /// </summary>
    public int id;
    /// <summary>
    /// Set by createPlacers: names containing "theme" go to theme, others to createItem. addTiles
    /// turns a non-empty theme into a LevelThemeStart with the "theme_" prefix removed.
    /// </summary>
    public string createItem = string.Empty;
    public string theme = string.Empty;
    /// <summary>
    /// When true, addTiles sets Player.startLocation to this cell; in init only the entry created
    /// at index 120 sets it.
    /// </summary>
    public bool playerStart;
    /// <summary>
    /// create sets this true; only physical entries reach the box1 or prefab spawning in addTiles,
    /// while placers and start markers clear it.
    /// </summary>
    public bool physical;
    /// <summary>
    /// The resource path is basePath + "/" + model. "box1" is never instantiated but merged into
    /// the extraVerts mesh, and a "***" in the path is resolved by Tools.findRandomResource.
    /// </summary>
    public string model;
    public string basePath = "boxes";
    /// <summary>
    /// Signed multipliers of 2.55 for the x and z axes when shouldScale is set; a negative value
    /// mirrors the piece, as createTerrain does with -1 for its paired variants.
    /// </summary>
    public float scaleX;
    public float scaleY;
    /// <summary>
    /// Copied from currentTileType at creation, so it holds whatever setTileType last set.
    /// </summary>
    public string tileType;
    /// <summary>
    /// These three are copied from currentOverlayX, currentOverlayY and currentOverlayPossibilities
    /// by create, so they reflect the last setOverlay call before that create.
    /// </summary>
    public float overlayLocationX;
    public float overlayLocationY;
    public string[] overlayPossibilities;
    public bool grabbable;
    public bool climbable;
    public bool climbableWall;
    /// <summary>
    /// addTiles checks meshCollides first; collides only adds a box or shaped collider when
    /// meshCollides is false and GameConfig.newNewLevels() is false.
    /// </summary>
    public bool collides;
    public bool meshCollides;
    /// <summary>
    /// False keeps the prefab's own scale times 2.55; true rebuilds the scale from scaleX and
    /// scaleY.
    /// </summary>
    public bool shouldScale;
    /// <summary>
    /// Cells with these flags add their world position to Level.current.groundStarts or airStarts;
    /// init sets them on the entries created at 123 and 124.
    /// </summary>
    public bool itemGroundStart;
    public bool itemAirStart;
    /// <summary>
    /// Added to the spawned object's position when BlockMap.current reports the cell on that edge;
    /// init gives the decoration sets left, right and half-unit upward pushes.
    /// </summary>
    public UnityEngine.Vector3 pushInTop = UnityEngine.Vector3.zero;
    public UnityEngine.Vector3 pushInBottom = UnityEngine.Vector3.zero;
    public UnityEngine.Vector3 pushInLeft = UnityEngine.Vector3.zero;
    public UnityEngine.Vector3 pushInRight = UnityEngine.Vector3.zero;
    /// <summary>
    /// World position of one cell, set only on the per-cell clone in addTiles, so templates in
    /// behaviour are left untouched.
    /// </summary>
    public float x;
    public float y;
    /// <summary>
    /// The array that top, left, right, bottom, topf and the other neighbour helpers index.
    /// preprocessTiles and addTiles set it, so the helpers read whichever layer was set last.
    /// </summary>
    public static string[] currentTiles;
    public static string currentMapName;
    /// <summary>
    /// Extra layer added as "final" after the file's layers. It is created at the first data layer
    /// with that layer's length and every cell "0", and preprocessTiles writes "141" into some of
    /// its cells.
    /// </summary>
    public static string[] finalTiles;
    /// <summary>
    /// World positions of box1 cells, one pair per cell, filled by addTiles and turned into one
    /// mesh at the end of initMap; reset for each map.
    /// </summary>
    public static System.Collections.Generic.List<float[]> extraVerts;
    /// <summary>
    /// Block map for the current load; addTiles marks box1 cells in it and stores each spawned
    /// Block by cell.
    /// </summary>
    public static BlockMap map;
    /// <summary>
    /// Set by the first init call so the template table is built only once.
    /// </summary>
    private static bool hasInited;

    /// <summary>
    /// Defaults for a bare template. create then overwrites physical, model, scale, tile type and
    /// overlay fields, so only collides, shouldScale and the empty string fields keep these values
    /// unless a caller changes them.
    /// </summary>
    public BlockBehaviour()
    {
        this.collides = true;
        this.overlayLocationX = 0f;
        this.overlayLocationY = 0f;
        this.overlayPossibilities = new string[0];
        this.shouldScale = true;
    }

    /// <summary>
    /// Template table indexed by the tile id as it appears in map data. create stores index n at n
    /// + 1, so create(121, "box1") answers tile "122". Slot 0 is never filled, so "0" cells look up
    /// null and spawn nothing.
    /// </summary>
    public static BlockBehaviour[] behaviour = new BlockBehaviour[5000];
    public static string clearanceTile = "145";
    public static float slidingBackProgress = 0f;
    /// <summary>
    /// World offsets added to every spawned block, start point and object; offz is used only as the
    /// depth of blocks and the player start.
    /// </summary>
    public static float offx = 2f;
    public static float offy = 53f;
    public static float offz = 10f;
    /// <summary>
    /// initMap resets these to 100, then sets them from the rounded square root of each data
    /// layer's length, so layers are taken as square.
    /// </summary>
    public static int width = 100;
    public static int height = 100;
    /// <summary>
    /// Number given to the next TileLayer in _addTiles; reset per map.
    /// </summary>
    public static int currentTileLayer = 0;
    /// <summary>
    /// Replaced with a new dictionary at each layer element, so each TileLayer keeps its own
    /// properties; property elements met anywhere else in the file are written into the current
    /// one.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> layerProperties = new System.Collections.Generic.Dictionary<string, string>();
    public static System.Collections.Generic.List<TileLayer> allTileLayers = new System.Collections.Generic.List<TileLayer>();
    /// <summary>
    /// Written by shouldCreateShapedCollider and read by createChildCollider, so the two must run
    /// back to back for the same cell.
    /// </summary>
    public static string createShapedColliderName = string.Empty;
    private static string currentTileType = string.Empty;
    /// <summary>
    /// Row counter for createPlacers. Each call fills create indexes placePosition * 8 to
    /// placePosition * 8 + 7 and then advances, so the first row starts at 248. It is never reset,
    /// so any extra createPlacers call shifts the ids of later rows.
    /// </summary>
    public static int placePosition = 31;
    /// <summary>
    /// Overlay settings copied into each new entry by create; changed only through setOverlay.
    /// </summary>
    public static float currentOverlayX = 0f;
    public static float currentOverlayY = 0f;
    public static string[] currentOverlayPossibilities = new string[0];

    /// <summary>
    /// Same four ids as genericTile; these are the ids preprocessTiles reshapes.
    /// </summary>
    public static bool isLandTile(string tile)
    {
        return tile == "116" || tile == "117" || tile == "118" || tile == "119";
    }

    /// <summary>
    /// Reads one object element at the reader's position. Pixel values are divided by 32 to give
    /// tile units, x is mirrored when the level is flipped, y is turned upright against height, and
    /// both get the world offsets and a half-unit shift before the LevelObject is added.
    /// </summary>
    public static void readObjects(System.Xml.XmlReader reader)
    {
        string objectName = reader.GetAttribute("name");
        string xText = reader.GetAttribute("x");
        string yText = reader.GetAttribute("y");
        string widthText = reader.GetAttribute("width");
        string heightText = reader.GetAttribute("height");
        // Parsed with the invariant culture so a decimal point reads the same on any machine
        // locale; a missing attribute gives a null string, which Convert.ToSingle turns into 0.
        float x = System.Convert.ToSingle(xText, System.Globalization.CultureInfo.InvariantCulture) / 32f;
        float y = System.Convert.ToSingle(yText, System.Globalization.CultureInfo.InvariantCulture) / 32f;
        float w = System.Convert.ToSingle(widthText, System.Globalization.CultureInfo.InvariantCulture) / 32f;
        float h = System.Convert.ToSingle(heightText, System.Globalization.CultureInfo.InvariantCulture) / 32f;
        // Example with width 100: x 64 px and width 32 px give x 2 and w 1, mirrored to 100 - 2 -
        // 1 = 97, so the object's right edge lands where its left edge was.
        if (Level.current.flipped())
        {
            x = (float)BlockBehaviour.width - x - w;
        }

        // Map y counts down from the top. With height 100, y 96 px and height 32 px give 100 - 3 =
        // 97, plus offy 53 is 150, minus h is 149, minus 0.5 is 148.5, the object's lower edge in
        // world units.
        y = (float)BlockBehaviour.height - y;
        x += BlockBehaviour.offx;
        y += BlockBehaviour.offy;
        y -= h;
        y -= 0.5f;
        x -= 0.5f;
        LevelObject levelObject = new LevelObject();
        levelObject.name = objectName;
        levelObject.x = x;
        levelObject.y = y;
        levelObject.width = w;
        levelObject.height = h;
        // Self-closing objects have no properties. Otherwise the reader steps past whitespace onto
        // the properties wrapper, then past it and more whitespace onto the first property.
        if (!reader.IsEmptyElement && !reader.EOF)
        {
            reader.Read();
            while (reader.NodeType == System.Xml.XmlNodeType.Whitespace && !reader.EOF)
            {
                reader.Read();
            }
            reader.Read();
            while (reader.NodeType == System.Xml.XmlNodeType.Whitespace && !reader.EOF)
            {
                reader.Read();
            }
            // Each pass reads one property, then calls Read twice, which expects a self-closing
            // property followed by exactly one whitespace node. The loop stops on the first node
            // not named property and leaves the reader there for initMap's loop.
            while (reader.Name == "property" && !reader.EOF)
            {
                string key = reader.GetAttribute("name");
                string value = reader.GetAttribute("value");
                levelObject.properties.Add(key, value);
                reader.Read();
                reader.Read();
            }
        }
        Level.current.addObject(levelObject);
    }

    /// <summary>
    /// Fills placer entries row by row from create index 248, eight names per call, then adds the
    /// big blocks. A name's place in these calls fixes its tile id, so inserting or reordering
    /// names changes the id of every later name.
    /// </summary>
    public static void createAllPlacers()
    {
        BlockBehaviour.createPlacers("stone_boulder", "axehead", "pickhead", "ropepile", "placedbinding", "touchbinding", "pick", "chainsaw");
        BlockBehaviour.createPlacers("锤子", "nails", "grapplinghook", "knife", "spear", "rifle", "pistol", "斧子");
        BlockBehaviour.createPlacers("combatknife", "bow", "sharpeningstone", "cup", "bottle", "boomerang", "bola", "bowl");
        BlockBehaviour.createPlacers("fishingline", "woodblock", "reinforcedwoodblock", "unworkedwoodblock", "stoneblock", "reinforcedstoneblock", "unworkedstoneblock", "thatchedblock");
        BlockBehaviour.createPlacers("birdfeathers", "hidepelt", "bone1", "smallbulletbox", "largebulletbox", "riflebulletbox", "arrow", "glowworm");
        BlockBehaviour.createPlacers("whiting", "boar", "worm", "trout", "bear", "snake", "fish-1", "bird1");
        BlockBehaviour.createPlacers("bird2", "eagle", "bat", "crab", "chicken", "rabbit", "rat", "piranha");
        BlockBehaviour.createPlacers("beehive", "fish", "jellyfish", "boxjellyfish", "coneshell", "bubbleweed", "greenweed", "mintbush");
        BlockBehaviour.createPlacers("mushroomcrop", "posionmushroomcrop", "herbbush", "aloeplant", "tree-big", "树", "sugarcanecrop", "wheatcrop");
        BlockBehaviour.createPlacers("smallrock1", "potatocrop", "watermelloncrop", "pumpkinpatch", "tomatobush", "seeds", "beanplant", "lotusplant");
        BlockBehaviour.createPlacers("wildrice", "berrybush", "posionberrybush", "coral1", "mintleaves", "coconut", "coconutmilk", "banana");
        BlockBehaviour.createPlacers("mushrooms", "posionmushroom", "herbs", "honey", "crustationmeat", "fishmeat", "redmeat", "whitemeat");
        BlockBehaviour.createPlacers("potato", "sweetpotato", "pumpkin", "beans", "tomato", "sugar", "wheat", "watermellon");
        BlockBehaviour.createPlacers("aloeleaf", "mintleaf", "onion", "yarrow", "berries", "posionberries", "beans", "weeds");
        BlockBehaviour.createPlacers("steelbox", "woodbox", "musilibar", "wattssoup", "powerthurst", "photoframe", "eyepatch", "goblinstatue");
        BlockBehaviour.createPlacers("pillow", "bed", "rollout", "springboard", "rubberball", "soccerball", "matches", "firstaid");
        BlockBehaviour.createPlacers("bandages", "chair", "table", "bookshelf", "torch", "woodenroofing", "any_stick", "stoneroofing");
        BlockBehaviour.createPlacers("door", "window", "fireplace", "鱼钩", "explosion_crate", "crate", "bucket", "树");
        BlockBehaviour.createPlacers("lightsource1", "lightsource2", "lightsource3", "lightsource4", "lightsource5", "lightsource6", "lightsource7", "lightsource8");
        BlockBehaviour.createPlacers("lightsource9", "lightsource10", "lightsource11", "lightsource12", "lightsource13", "lightsource14", "lightsource15", "lightsource16");
        BlockBehaviour.createPlacers("lightsource17", "lightsource18", "lightsource19", "lightsource20", "lightsource21", "lightsource22", "lightsource23", "lightsource24");
        BlockBehaviour.createPlacers("dropspawner", "grass1", "rock_destroyable_big1", "vent", "heathaze1", "heathaze2", "heathaze3", "flint");
        BlockBehaviour.createPlacers("stingray", "wolf", "shark", "bird1", "jellyfish", "bird2", "bird3", "eagle");
        BlockBehaviour.createPlacers("duck", "mosquito", "fly", "butterfly", "rock_destroyable_big1", "rock_destroyable_big1", "any_stick", "shell1");
        BlockBehaviour.createPlacers("driedleaves", "plank_4", "steel_crate", "steel_crate_back", "plank_4_back", "crate_back", "ammo", "waterfall_left");
        BlockBehaviour.createPlacers("waterfall_right", "cape", "bandages", "smallrock_sharp", "firecracker", "boar_carcass", "rock_destroyable_big1", "seed_yarrow");
        BlockBehaviour.createPlacers("smallrock1", "chicken_carcass", "crab_carcass", "anchor_point", "anchor_link", "thatching", "waterwheel", "windmill");
        BlockBehaviour.createPlacers("stoneblock", "quarry", "woodendoor", "fireplacemid", "fireplacemid1", "fireplace", "fireplacetop", "lightbulb");
        BlockBehaviour.createPlacers("powersocket", "stone_anchor", "bed", "window", "plank_1", "plank_2", "plank_3", "plank_4");
        BlockBehaviour.createPlacers("plank_5", "plank_6", "fatplank_1", "fatplank_2", "fatplank_3", "fatplank_4", "fatplank_5", "fatplank_6");
        BlockBehaviour.createPlacers("stick_1", "stick_2", "stick_3", "stick_4", "stick_5", "stick_6", "power_anchor", "lightbulb");
        // Empty strings still take an id, with an empty createItem, so each row keeps exactly
        // eight slots.
        BlockBehaviour.createPlacers("sail", "joint_obscure", "joint_obscure_big", "random_shrubbery", "random_tree", string.Empty, string.Empty, string.Empty);
        BlockBehaviour.createPlacers("theme_air", "theme_ground", "theme_vegetation", "theme_tree", "theme_animals_ground", "theme_air", "theme_animals_passive", "theme_animals_aggressive");
        BlockBehaviour.createPlacers("theme_tools", "theme_uncommon", "theme_secret", "theme_rope", "theme_shrubbery", "theme_animals_water", "theme_hang", string.Empty);
        BlockBehaviour.createPlacers("rocket", "trip_plate", "fuse", "smoke_bomb", "feather", "catapult_joint", string.Empty, string.Empty);
        BlockBehaviour.createPlacers("levelswitch", "levelswitchfront", "levelswitchblock", "levelswitchcave", "levelswitchcavefront", "levelswitchcaveblock", string.Empty, string.Empty);
        createBigBlocks();
    }

    /// <summary>
    /// Creates 50 entries at create indexes 768 to 817, which are tile ids 769 to 818, with models
    /// bigblock0 to bigblock49 and scale 5 in both directions.
    /// </summary>
    public static void createBigBlocks()
    {
        for (int i = 0; i < 50; i++)
        {
            create(768 + i, "bigblock" + i, 5f, 5f);
        }
    }

    /// <summary>
    /// True for any id that is neither one of the four generic land ids nor "0"; an empty string
    /// also counts as true.
    /// </summary>
    public static bool validGenericTileConnection(string tile)
    {
        if (BlockBehaviour.genericTile(tile))
        {
            return false;
        }
        if (tile == "0")
        {
            return false;
        }
        return true;
    }

    public static void debugOutput(string[] tiles)
    {
    }

    /// <summary>
    /// Shapes one layer's tiles. It only works on layers that contain id "121", which resolves to
    /// the player-start entry created at 120; other layers come back unchanged, including their "0"
    /// cells.
    /// </summary>
    public static string[] preprocessTiles(string[] tiles)
    {
        // Set first so the neighbour helpers read this layer, even when the method returns early.
        BlockBehaviour.currentTiles = tiles;
        bool hasTile121 = false;
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] == "121")
            {
                hasTile121 = true;
            }
        }
        if (!hasTile121)
        {
            return tiles;
        }
        // BlockPathfinding gets the same array, not a copy, so anything it writes into tiles is
        // seen by the shaping below.
        BlockPathfinding blockPathfinding = new BlockPathfinding();
        blockPathfinding.tiles = BlockBehaviour.currentTiles;
        blockPathfinding.width = BlockBehaviour.width;
        blockPathfinding.height = BlockBehaviour.height;
        blockPathfinding.pathfind();
        BlockBehaviour.debugOutput(tiles);
        // Shaped ids go into a clone so every neighbour test below still sees the original tiles;
        // writing in place would let one cell's new shape change the tests for the cells after it.
        string[] shapedTiles = (string[])tiles.Clone();
        for (int j = 0; j < tiles.Length; j++)
        {
            // Each matching test overwrites tile, so the last match wins. A cell with connecting
            // tiles on all four sides ends with the top-and-bottom result from the final test.
            string tile = tiles[j];
            if (BlockBehaviour.genericTile(tiles[j]))
            {
                // Connecting tiles above and to the left: if the right cell is anything but "0"
                // the shape is "26", else "10". t adds the terrain offset, so on tile "116" this
                // resolves to the entry created at 25, a stone angle-outer-down piece.
                if (BlockBehaviour.topf(j) && BlockBehaviour.leftf(j))
                {
                    if (BlockBehaviour.empty(BlockBehaviour.right(j)))
                    {
                        tile = BlockBehaviour.t("26", tile);
                    }
                    else
                    {
                        tile = BlockBehaviour.t("10", tile);
                    }
                }
                // The other corner tests follow the same pattern with a different pair and a
                // different side probed. empty() is true for any neighbour other than "0",
                // including the empty string returned past the array ends.
                if (BlockBehaviour.topf(j) && BlockBehaviour.rightf(j))
                {
                    if (BlockBehaviour.empty(BlockBehaviour.bottom(j)))
                    {
                        tile = BlockBehaviour.t("25", tile);
                    }
                    else
                    {
                        tile = BlockBehaviour.t("9", tile);
                    }
                }
                if (BlockBehaviour.bottomf(j) && BlockBehaviour.leftf(j))
                {
                    if (BlockBehaviour.empty(BlockBehaviour.right(j)))
                    {
                        tile = BlockBehaviour.t("18", tile);
                    }
                    else
                    {
                        tile = BlockBehaviour.t("2", tile);
                    }
                }
                if (BlockBehaviour.bottomf(j) && BlockBehaviour.rightf(j))
                {
                    if (BlockBehaviour.empty(BlockBehaviour.top(j)))
                    {
                        tile = BlockBehaviour.t("17", tile);
                    }
                    else
                    {
                        tile = BlockBehaviour.t("1", tile);
                    }
                }
                if (BlockBehaviour.leftf(j) && BlockBehaviour.rightf(j))
                {
                    // Connecting tiles on both sides: with a non-"0" cell above, one of three ids
                    // is chosen by Tools.jenkinsRange over the level's jenkinsSeed and the index
                    // repeated three times; a result other than 0, 1 or 2 leaves tile unchanged.
                    if (BlockBehaviour.empty(BlockBehaviour.top(j)))
                    {
                        int topVariant = Tools.jenkinsRange(Level.current.jenkinsSeed + j.ToString() + j.ToString() + j.ToString(), 0, 2);
                        if (topVariant == 0)
                        {
                            tile = BlockBehaviour.t("41", tile);
                        }
                        else if (topVariant == 1)
                        {
                            tile = BlockBehaviour.t("42", tile);
                        }
                        else if (topVariant == 2)
                        {
                            tile = BlockBehaviour.t("50", tile);
                        }
                    }
                    else
                    {
                        tile = BlockBehaviour.t("49", tile);
                    }
                }
                // Independently of shape, some generic cells mark the same index in finalTiles
                // with "141", which resolves to the entry created at 140, the decoration_rock set.
                // This writes into the shared final layer array, not into shapedTiles.
                if (Tools.jenkinsRange(BlockBehaviour.currentMapName + j.ToString(), 0, 2) == 1)
                {
                    BlockBehaviour.finalTiles[j] = "141";
                }
                // Last test, so it overrides the others whenever connecting tiles lie both above
                // and below: "33" and "34" resolve to the side pieces created at 32 and 33 plus
                // the terrain offset, which differ only in the sign of scaleX.
                if (BlockBehaviour.topf(j) && BlockBehaviour.bottomf(j))
                {
                    if (BlockBehaviour.empty(BlockBehaviour.left(j)))
                    {
                        tile = BlockBehaviour.t("33", tile);
                    }
                    else
                    {
                        tile = BlockBehaviour.t("34", tile);
                    }
                }
            }
            shapedTiles[j] = tile;
        }
        tiles = shapedTiles;
        // Holes are made before the renumbering below, so only cells that are "0" at this point
        // can become "103".
        BlockBehaviour.makeHoles(tiles);
        // Final renumbering: "-1" becomes "0", which has no entry and spawns nothing, while "0"
        // becomes "122", the box1 entry, so empty cells of this layer become filled boxes. Each
        // cell is checked once, so a cell turned from "-1" into "0" is not then turned into "122".
        for (int k = 0; k < tiles.Length; k++)
        {
            if (tiles[k] == "-1")
            {
                tiles[k] = "0";
            }
            else if (tiles[k] == "0")
            {
                tiles[k] = "122";
            }
        }
        return tiles;
    }

    /// <summary>
    /// Only in the random game context: each "0" cell whose hash of the level name, an underscore
    /// and its index comes out at 1 or below in the 0 to 1000 range becomes "103", the entry
    /// created at 102, which is decorations-7.
    /// </summary>
    public static void makeHoles(string[] tiles)
    {
        if (MainMenu.gameContext != "random")
        {
            return;
        }
        for (int i = 0; i < tiles.Length; i++)
        {
            if (tiles[i] == "0")
            {
                if (Tools.jenkinsRange(Level.current.name + "_" + i, 0, 1000) <= 1)
                {
                    tiles[i] = "103";
                }
            }
        }
    }

    /// <summary>
    /// Adds the generic tile's terrain offset to a shape number. The offsets 0, 2, 4 and 6 match
    /// those passed to createTerrain, so each generic id picks pieces from its own terrain set.
    /// Example: t("10", "118") gives 14, the entry created at 13, a dirt angle-inner piece. A tile
    /// that is not generic uses offset 0.
    /// </summary>
    public static string t(string ins, string tile)
    {
        int kindOffset = 0;
        if (tile == "116")
        {
            kindOffset = 0;
        }
        if (tile == "117")
        {
            kindOffset = 2;
        }
        if (tile == "118")
        {
            kindOffset = 4;
        }
        if (tile == "119")
        {
            kindOffset = 6;
        }
        return (int.Parse(ins) + kindOffset).ToString();
    }

    public static bool nothing(string tile)
    {
        return tile == "0";
    }

    /// <summary>
    /// True for any value other than "0", including the empty string that top, left, right and
    /// bottom return past the array ends.
    /// </summary>
    public static bool empty(string tile)
    {
        return tile != "0";
    }

    /// <summary>
    /// Whether the cell above holds a connecting tile; false on the top row.
    /// </summary>
    public static bool topf(int i)
    {
        return i - BlockBehaviour.width >= 0 && BlockBehaviour.genericTileForConnecting(BlockBehaviour.currentTiles[i - BlockBehaviour.width]);
    }

    /// <summary>
    /// leftf and rightf test only the array bounds, so at column 0 leftf reads the last cell of the
    /// previous row, and at the last column rightf reads the first cell of the next row.
    /// </summary>
    public static bool leftf(int i)
    {
        return i - 1 >= 0 && BlockBehaviour.genericTileForConnecting(BlockBehaviour.currentTiles[i - 1]);
    }

    public static bool rightf(int i)
    {
        return i + 1 < BlockBehaviour.currentTiles.Length && BlockBehaviour.genericTileForConnecting(BlockBehaviour.currentTiles[i + 1]);
    }

    public static bool bottomf(int i)
    {
        return i + BlockBehaviour.width < BlockBehaviour.currentTiles.Length && BlockBehaviour.genericTileForConnecting(BlockBehaviour.currentTiles[i + BlockBehaviour.width]);
    }

    public static bool genericTile(string t)
    {
        return t == "116" || t == "117" || t == "118" || t == "119";
    }

    public static bool genericTileForConnecting(string t)
    {
        // Connecting ids are the four generic land ids plus 128 to 135. The empty-string test runs
        // first so off-array values never reach int.Parse; any other non-numeric value would throw
        // FormatException there.
        return !(t == string.Empty) && (t == "116" || t == "117" || t == "118" || t == "119" || (int.Parse(t) >= 128 && int.Parse(t) < 136));
    }

    /// <summary>
    /// Reads index i + x + y * width; for example i 205, x -1, y 1 with width 100 reads 304.
    /// Returns "" outside the array, but like left and right it wraps across rows at the side
    /// edges.
    /// </summary>
    public static string offset(int i, int x, int y)
    {
        int tileIndex = i + x + y * BlockBehaviour.width;
        if (tileIndex < 0 || tileIndex >= BlockBehaviour.currentTiles.Length)
        {
            return string.Empty;
        }
        return BlockBehaviour.currentTiles[tileIndex];
    }

    /// <summary>
    /// top, left, right and bottom return the neighbour's id, or "" past the array ends, without
    /// checking row edges.
    /// </summary>
    public static string top(int i)
    {
        if (i - BlockBehaviour.width < 0)
        {
            return string.Empty;
        }
        return BlockBehaviour.currentTiles[i - BlockBehaviour.width];
    }

    public static string left(int i)
    {
        if (i - 1 < 0)
        {
            return string.Empty;
        }
        return BlockBehaviour.currentTiles[i - 1];
    }

    public static string right(int i)
    {
        if (i + 1 >= BlockBehaviour.currentTiles.Length)
        {
            return string.Empty;
        }
        return BlockBehaviour.currentTiles[i + 1];
    }

    public static string bottom(int i)
    {
        if (i + BlockBehaviour.width >= BlockBehaviour.currentTiles.Length)
        {
            return string.Empty;
        }
        return BlockBehaviour.currentTiles[i + BlockBehaviour.width];
    }

    /// <summary>
    /// Unlike left and right, these test the column: index 200 with width 100 is column 0, so
    /// hasLeft is false and hasRight is true.
    /// </summary>
    public static bool hasLeft(int i)
    {
        int column = i % BlockBehaviour.width;
        return column > 0;
    }

    public static bool hasRight(int i)
    {
        int column = i % BlockBehaviour.width;
        return column != BlockBehaviour.width - 1;
    }

    public static bool hasTop(int i)
    {
        return i - BlockBehaviour.width >= 0;
    }

    public static bool hasBottom(int i)
    {
        return i + BlockBehaviour.width < BlockBehaviour.currentTiles.Length;
    }

    /// <summary>
    /// Random islands are looked up on RandomIsland.current; other contexts test for the .tmx file
    /// at the same path initMap opens, so both paths must stay in step.
    /// </summary>
    public static bool levelExists(string mapName)
    {
        if (MainMenu.gameContext == "random")
        {
            return !(RandomIsland.current.getScreen(mapName) == null);
        }
        string existsPath = System.IO.Directory.GetCurrentDirectory() + "/Assets/Resources/levels/" + MainMenu.gameContext + "/" + mapName + ".tmx";
        return System.IO.File.Exists(existsPath);
    }

    /// <summary>
    /// Loads a whole map: resets the per-map statics, reads the file into a string, walks the XML
    /// once dispatching on element names, adds the final layer, flattens and spawns all layers, and
    /// last builds the merged box mesh. Any exception is caught and only its stack trace is logged,
    /// so a failed load leaves whatever was created up to that point.
    /// </summary>
    public static void initMap(string mapName)
    {
        try
        {
            // Restarts the z nudges in addTiles from zero for each map.
            BlockBehaviour.slidingBackProgress = 0f;
            Profiling.enterRegion("LoadMap");
            Profiling.enterRegion("Setup1");
            BlockBehaviour.currentTileLayer = 0;
            BlockBehaviour.allTileLayers = new System.Collections.Generic.List<TileLayer>();
            BlockBehaviour.currentMapName = mapName;
            BlockBehaviour.width = 100;
            BlockBehaviour.height = 100;
            BlockBehaviour.extraVerts = new System.Collections.Generic.List<float[]>();
            string path = System.IO.Directory.GetCurrentDirectory() + "/Assets/Resources/levels/" + MainMenu.gameContext + "/" + mapName + ".tmx";
            System.IO.StreamReader streamReader = System.IO.File.OpenText(path);
            string xmlString = string.Empty;
            xmlString = streamReader.ReadToEnd();
            streamReader.Close();
            Profiling.leaveRegion("Setup1");
            Profiling.enterRegion("Setup2");
            // One new BlockMap is shared through BlockBehaviour.map, BlockMap.current and
            // Level.current.blockMap. addTiles writes through the first and reads edges through
            // the second, so all three must refer to the same object.
            BlockBehaviour.map = new BlockMap();
            BlockMap.current = BlockBehaviour.map;
            Level.current.blockMap = BlockBehaviour.map;
            System.Xml.XmlTextReader xmlTextReader = new System.Xml.XmlTextReader(new System.IO.StringReader(xmlString));
            // With no resolver the reader does not fetch external resources, such as DTDs named in
            // the file.
            xmlTextReader.XmlResolver = null;
            // init only does work on its first call, so the template table carries over to later
            // maps.
            BlockBehaviour.init();
            // Cleared so the first data layer of this map sizes and fills a new final array.
            BlockBehaviour.finalTiles = null;
            string layerName = string.Empty;
            Profiling.leaveRegion("Setup2");
            Profiling.enterRegion("ReadFile");
            while (xmlTextReader.Read())
            {
                // Each element is tested against all names in turn; after readObjects the reader
                // has moved on, so the later tests see whatever node it stopped on.
                if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    if (xmlTextReader.Name == "object")
                    {
                        BlockBehaviour.readObjects(xmlTextReader);
                    }
                    if (xmlTextReader.Name == "layer")
                    {
                        layerName = xmlTextReader.GetAttribute("name");
                        BlockBehaviour.layerProperties = new System.Collections.Generic.Dictionary<string, string>();
                    }
                    if (xmlTextReader.Name == "property")
                    {
                        // Indexer assignment, so a repeated name keeps the last value. Property
                        // elements outside layers land in whatever dictionary is current.
                        BlockBehaviour.layerProperties[xmlTextReader.GetAttribute("name")] = xmlTextReader.GetAttribute("value");
                    }
                    // The next Read moves onto the data text; only comma-separated text is
                    // handled, and each entry is trimmed of the line breaks around it.
                    if (xmlTextReader.Name == "data")
                    {
                        xmlTextReader.Read();
                        string layerData = xmlTextReader.Value.ToString();
                        layerData = layerData.Trim();
                        string[] layerTiles = layerData.Split(new char[]
                        {
                        ','
                        });
                        for (int i = 0; i < layerTiles.Length; i++)
                        {
                            layerTiles[i] = layerTiles[i].Trim();
                        }
                        // Example: 10000 entries give width and height 100; 10100 entries also
                        // round to 100, leaving entries past the square.
                        BlockBehaviour.width = (int)UnityEngine.Mathf.Round(UnityEngine.Mathf.Sqrt((float)layerTiles.Length));
                        BlockBehaviour.height = BlockBehaviour.width;
                        // Only the first data layer creates finalTiles, all "0", so it has that
                        // layer's length.
                        if (BlockBehaviour.finalTiles == null)
                        {
                            BlockBehaviour.finalTiles = new string[layerTiles.Length];
                            for (int j = 0; j < BlockBehaviour.finalTiles.Length; j++)
                            {
                                BlockBehaviour.finalTiles[j] = "0";
                            }
                        }
                        // layerName comes from the last layer element seen.
                        BlockBehaviour._addTiles(layerName, layerTiles);
                    }
                }
            }
            xmlTextReader.Close();
            Profiling.leaveRegion("ReadFile");
            Profiling.enterRegion("Cleanup");
            // The final layer is added after all file layers, so it gets the highest layer number
            // and the dictionary layerProperties holds at this point.
            if (BlockBehaviour.finalTiles != null)
            {
                BlockBehaviour._addTiles("final", BlockBehaviour.finalTiles);
            }
            // Runs only after every layer is added, because flatten compares all pairs in
            // allTileLayers.
            BlockBehaviour.finalizeTiles();
            Profiling.leaveRegion("Cleanup");
            Profiling.enterRegion("Squares");
            // Built after finalizeTiles, since addTiles fills extraVerts with one entry per box1
            // cell; the squares are then added to one box1 instance given the blackblock material.
            UnityEngine.GameObject extraVertsObject = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("boxes/box1")) as UnityEngine.GameObject;
            extraVertsObject.name = "额外至高点";
            extraVertsObject.transform.position = UnityEngine.Vector3.zero;
            extraVertsObject.transform.localScale = UnityEngine.Vector3.one;
            extraVertsObject.transform.eulerAngles = UnityEngine.Vector3.zero;
            extraVertsObject.renderer.material = (UnityEngine.Resources.Load("blackblock") as UnityEngine.Material);
            GameObjectTools.addSquaresToMesh(extraVertsObject, BlockBehaviour.extraVerts);
            Level.current.extraVerts = extraVertsObject;
            Profiling.leaveRegion("Squares");
            Profiling.leaveRegion("LoadMap");
        }
        catch (System.Exception ex)
        {
            Logging.logError("Block Behaviour load " + ex.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Wraps one layer's tile array in a TileLayer, first mirroring it horizontally when a random
    /// island is flipped. The array is changed in place, so the caller's array is mirrored too.
    /// </summary>
    public static void _addTiles(string name, string[] tiles)
    {
        if (tiles == null)
        {
            return;
        }
        bool mirrored = false;
        bool flipEnabled = true;
        if (MainMenu.gameContext == "random" && flipEnabled && PlayerState.playerState != null && Level.current.flipped())
        {
            // Swaps column i with column width - 1 - i in every row; with width 100, index 205
            // (row 2, column 5) trades with 294. With an odd width the middle column stays put.
            for (int i = 0; i < BlockBehaviour.width / 2; i++)
            {
                for (int j = 0; j < BlockBehaviour.height; j++)
                {
                    int leftIndex = j * BlockBehaviour.width + i;
                    int rightIndex = j * BlockBehaviour.width + (BlockBehaviour.width - 1 - i);
                    if (leftIndex >= 0 && leftIndex < tiles.Length && rightIndex >= 0 && rightIndex < tiles.Length)
                    {
                        string leftTile = tiles[leftIndex];
                        tiles[leftIndex] = tiles[rightIndex];
                        tiles[rightIndex] = leftTile;
                        mirrored = true;
                    }
                }
            }
        }
        // Ids pass through BlockFlipMap.replace only if a swap happened; a one-column layer has
        // none.
        if (mirrored)
        {
            for (int k = 0; k < tiles.Length; k++)
            {
                tiles[k] = BlockFlipMap.replace(tiles[k]);
            }
        }
        TileLayer tileLayer = new TileLayer();
        // The dictionary is shared, not copied; initMap makes a new one at each layer element, so
        // layers do not share it.
        tileLayer.properties = BlockBehaviour.layerProperties;
        tileLayer.number = BlockBehaviour.currentTileLayer;
        tileLayer.name = name;
        tileLayer.tiles = tiles;
        tileLayer.width = BlockBehaviour.width;
        tileLayer.height = BlockBehaviour.height;
        tileLayer.setup();
        BlockBehaviour.allTileLayers.Add(tileLayer);
        BlockBehaviour.currentTileLayer++;
    }

    /// <summary>
    /// Runs preprocess on every layer, then looks for the first pair where one layer consumes
    /// another. It removes the consumed layer and returns at once, since removing from the list and
    /// then continuing the foreach would make the enumerator throw. The pair loop also pairs each
    /// layer with itself.
    /// </summary>
    public static bool flatten()
    {
        foreach (TileLayer layer in BlockBehaviour.allTileLayers)
        {
            layer.preprocess();
        }
        foreach (TileLayer higher in BlockBehaviour.allTileLayers)
        {
            foreach (TileLayer lower in BlockBehaviour.allTileLayers)
            {
                if (higher.consume(lower))
                {
                    BlockBehaviour.allTileLayers.Remove(lower);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Repeats flatten until a pass merges nothing, with each pass preprocessing all layers again,
    /// then spawns each remaining layer through addTiles and batches block and decoration meshes.
    /// </summary>
    public static void finalizeTiles()
    {
        Profiling.enterRegion("Flatten");
        while (BlockBehaviour.flatten())
        {
        }
        Profiling.leaveRegion("Flatten");
        Profiling.enterRegion("AddTiles");
        foreach (TileLayer layer in BlockBehaviour.allTileLayers)
        {
            BlockBehaviour.addTiles(layer.tiles);
        }
        Profiling.leaveRegion("AddTiles");
        MeshTools.batchMeshes(Level.current.blockMap.allBlocks);
        MeshTools.batchMeshes(Level.current.decorations);
    }

    /// <summary>
    /// Spawns one layer. After preprocessTiles, every id is looked up first so the blending test
    /// can see the right-hand neighbour's template. Cells whose id has no template spawn nothing.
    /// </summary>
    public static void addTiles(string[] tiles)
    {
        tiles = BlockBehaviour.preprocessTiles(tiles);
        BlockBehaviour.currentTiles = tiles;
        BlockBehaviour[] tileBehaviours = new BlockBehaviour[tiles.Length];
        for (int i = 0; i < tiles.Length; i++)
        {
            // int.Parse throws on a non-numeric entry, which ends the load in initMap's catch.
            int tileId = int.Parse(tiles[i]);
            tileBehaviours[i] = BlockBehaviour.getBlock(tileId);
        }
        for (int j = 0; j < tiles.Length; j++)
        {
            int tileId = int.Parse(tiles[j]);
            BlockBehaviour blockBehaviour = tileBehaviours[j];
            // blockX is the column; blockY flips the row so row 0 of the data is the top. Example:
            // width and height 100, j 205 gives blockX 5 and blockY 97. x and y keep the unflipped
            // row for shouldCreateShapedCollider, which indexes tiles directly.
            int blockX = j % BlockBehaviour.width;
            int blockY = BlockBehaviour.height - j / BlockBehaviour.width - 1;
            int x = j % BlockBehaviour.width;
            int y = j / BlockBehaviour.width;
            if (blockBehaviour != null)
            {
                // Cloned per cell so the position set below does not touch the shared template.
                // MemberwiseClone is shallow, so arrays such as overlayPossibilities stay shared
                // with it.
                blockBehaviour = blockBehaviour.clone();
                blockBehaviour.x = (float)blockX + BlockBehaviour.offx;
                blockBehaviour.y = (float)blockY + BlockBehaviour.offy;
                // Every non-null cell is listed here, including cells that a later continue or a
                // missing model skips.
                Level.current.blockMap.allBlockBehaviours.Add(blockBehaviour);
                if (blockBehaviour.theme != string.Empty)
                {
                    LevelThemeStart levelThemeStart = new LevelThemeStart();
                    levelThemeStart.theme = blockBehaviour.theme.Replace("theme_", string.Empty);
                    levelThemeStart.x = (float)blockX + BlockBehaviour.offx;
                    levelThemeStart.y = (float)blockY + BlockBehaviour.offy;
                    Level.current.themeStarts.Add(levelThemeStart);
                }
                if (blockBehaviour.playerStart)
                {
                    Player.startLocation = new UnityEngine.Vector3((float)blockX + BlockBehaviour.offx, (float)blockY + BlockBehaviour.offy, 0f + BlockBehaviour.offz);
                }
                if (blockBehaviour.itemGroundStart)
                {
                    Level.current.groundStarts.Add(new float[]
                    {
                    (float)blockX + BlockBehaviour.offx,
                    (float)blockY + BlockBehaviour.offy
                    });
                }
                if (blockBehaviour.itemAirStart)
                {
                    Level.current.airStarts.Add(new float[]
                    {
                    (float)blockX + BlockBehaviour.offx,
                    (float)blockY + BlockBehaviour.offy
                    });
                }
                if (blockBehaviour.physical)
                {
                    // box1 cells are not instantiated: the cell is marked filled in the block map
                    // if it is still empty, and its world position goes into extraVerts, which
                    // initMap builds into one mesh.
                    if (blockBehaviour.model == "box1")
                    {
                        if (blockX >= 200 || blockY >= 200 || blockX < 0 || blockY < 0)
                        {
                            UnityEngine.Debug.Log("超出范围" + blockX + "," + blockY);
                        }
                        if (BlockBehaviour.map.getBlock(blockX, blockY) == null)
                        {
                            BlockBehaviour.map.setBlockFilled(blockX, blockY);
                        }
                        BlockBehaviour.extraVerts.Add(new float[]
                        {
                        (float)blockX + BlockBehaviour.offx,
                        (float)blockY + BlockBehaviour.offy
                        });
                    }
                    else
                    {
                        UnityEngine.Object prefab = null;
                        string modelName = blockBehaviour.model;
                        UnityEngine.Vector3 blendScale = UnityEngine.Vector3.one;
                        // Blending only looks at the next index, which at the end of a row is the
                        // first cell of the next row. A blend swaps the model name, and direction
                        // -1 mirrors x; the mirror only takes effect in the shouldScale branch
                        // below.
                        if (j + 1 < tileBehaviours.Length && tileBehaviours[j + 1] != null)
                        {
                            BlockBlending blockBlending = BlockBlending.shouldBlend(blockBehaviour.model, tileBehaviours[j + 1].model);
                            if (blockBlending != null)
                            {
                                modelName = blockBlending.blendName;
                                if (blockBlending.direction == -1)
                                {
                                    blendScale.x = -1f;
                                }
                            }
                        }
                        string resourcePath = blockBehaviour.basePath + "/" + modelName;
                        // A "***" in the path is resolved by Tools.findRandomResource before
                        // loading, as used by the decoration sets made in init.
                        if (resourcePath.Contains("***"))
                        {
                            resourcePath = Tools.findRandomResource(resourcePath);
                        }
                        // With hackSpeedUp, decoration paths skip to the next cell after the cell
                        // was already added to allBlockBehaviours.
                        if (GameConfig.hackSpeedUp && resourcePath.Contains("decoration"))
                        {
                            continue;
                        }
                        try
                        {
                            // Resources.Load gives null for a missing path, and the empty catch
                            // also leaves prefab null if the call throws, so both cases take the
                            // branch below.
                            prefab = (UnityEngine.Resources.Load(resourcePath));
                        }
                        catch
                        {
                        }
                        if (prefab == null)
                        {
                            // A null prefab is skipped; only a non-empty model name is logged.
                            if (blockBehaviour.model != string.Empty)
                            {
                                UnityEngine.Debug.Log("模型未找到：" + blockBehaviour.model);
                            }
                        }
                        else
                        {
                            UnityEngine.GameObject blockObject;
                            // newBatchTest puts a plain cube with shadows off in place of the
                            // prefab; the prefab still has to load for this branch to run.
                            if (GameConfig.newBatchTest)
                            {
                                blockObject = UnityEngine.GameObject.CreatePrimitive(UnityEngine.PrimitiveType.Cube);
                                blockObject.renderer.castShadows = false;
                                blockObject.renderer.receiveShadows = false;
                            }
                            else
                            {
                                blockObject = (UnityEngine.Object.Instantiate(prefab) as UnityEngine.GameObject);
                            }
                            MaterialTools.uniquifyObjectMaterials(blockObject);
                            CachedAccess.reset(blockObject, true);
                            // Reduced detail destroys every part whose name contains "Object",
                            // then resets CachedAccess again. Object.Destroy takes effect at the
                            // end of the frame, so the parts still exist during the rest of this
                            // loop.
                            if (GameConfig.reducedDetail)
                            {
                                System.Collections.Generic.List<UnityEngine.GameObject> allGameObjects = GameObjectTools.getAllGameObjects(blockObject);
                                using (System.Collections.Generic.List<UnityEngine.GameObject>.Enumerator enumerator = allGameObjects.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        UnityEngine.GameObject part = enumerator.Current;
                                        if (part.name.Contains("Object"))
                                        {
                                            UnityEngine.Object.Destroy(part);
                                        }
                                    }
                                }
                                CachedAccess.reset(blockObject, true);
                            }
                            blockObject.isStatic = true;
                            // Texture choice for objects whose shared material name contains
                            // "block": "1" by default, Tools.jenkinsRange over the island seed
                            // with bounds 1 and 4 when a random island exists, "1" again for
                            // "islanda", and RandomIslandOverride.tileset last; each later step
                            // wins. The texture is set on sharedMaterial.
                            if (blockObject.renderer != null && blockObject.renderer.sharedMaterial != null && blockObject.renderer.sharedMaterial.name.Contains("block"))
                            {
                                string textureVariant = "1";
                                if (RandomIsland.current != null)
                                {
                                    textureVariant = Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + "_mats", 1, 4).ToString();
                                }
                                if (MainMenu.gameContext == "islanda")
                                {
                                    textureVariant = "1";
                                }
                                if (RandomIslandOverride.enabled && RandomIslandOverride.tileset != -1)
                                {
                                    textureVariant = RandomIslandOverride.tileset.ToString();
                                    UnityEngine.Debug.Log("随机覆写");
                                }
                                blockObject.renderer.sharedMaterial.mainTexture = (UnityEngine.Resources.Load("baseblocks" + textureVariant, typeof(UnityEngine.Texture2D)) as UnityEngine.Texture2D);
                            }
                            if (blockBehaviour.model == "decorations-25")
                            {
                                Level.current.godRays.Add(blockObject);
                            }
                            // Without shouldScale the prefab's own scale is multiplied by 2.55,
                            // and y by 5 more under new3D. With it, scaleX and scaleY go to x and
                            // z: scaleX 1 and scaleY -1 with blockSize 1 give (2.55, 2.55, -2.55),
                            // and a blend direction of -1 then flips x.
                            if (!blockBehaviour.shouldScale)
                            {
                                UnityEngine.Vector3 newScale = blockObject.transform.localScale * 2.55f;
                                if (GameConfig.new3D)
                                {
                                    newScale.y *= 5f;
                                }
                                blockObject.transform.localScale = newScale;
                            }
                            else
                            {
                                float heightScale = 2.55f;
                                if (GameConfig.new3D)
                                {
                                    heightScale *= 5f;
                                }
                                UnityEngine.Vector3 newScale = new UnityEngine.Vector3(2.55f * blockBehaviour.scaleX, heightScale, 2.55f * blockBehaviour.scaleY);
                                newScale *= GameConfig.blockSize;
                                newScale.Scale(blendScale);
                                blockObject.transform.localScale = newScale;
                            }
                            if (blockObject.transform.childCount > 0)
                            {
                                blockObject.transform.eulerAngles = UnityEngine.Vector3.zero;
                            }
                            Block block = blockObject.AddComponent("Block") as Block;
                            block.cachedName = blockObject.name;
                            block.createOverlays();
                            // Mesh-colliding pieces, and every piece when newNewLevels is on, get
                            // no collider here. Instead each part named randhide is destroyed when
                            // UnityEngine.Random gives under 50 of 0 to 99, a roll not taken from
                            // the level hash.
                            if (blockBehaviour.meshCollides || GameConfig.newNewLevels())
                            {
                                System.Collections.Generic.List<UnityEngine.GameObject> allGameObjects = GameObjectTools.getAllGameObjects(blockObject);
                                using (System.Collections.Generic.List<UnityEngine.GameObject>.Enumerator enumerator = allGameObjects.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        UnityEngine.GameObject part = enumerator.Current;
                                        bool hide = false;
                                        if (part.name.Contains("randhide") && UnityEngine.Random.Range(0, 100) < 50)
                                        {
                                            hide = true;
                                        }
                                        if (hide)
                                        {
                                            UnityEngine.Object.Destroy(part);
                                        }
                                    }
                                }
                                CachedAccess.reset(blockObject, true);
                            }
                            else if (blockBehaviour.collides)
                            {
                                // Adds a box collider of 0.4 units that is deep in z when
                                // unrotated, tall in y when rotated, or a cube under wideTerrain.
                                // When shouldCreateShapedCollider holds, an edge-collision child
                                // named after the neighbour ids is used instead.
                                if (!BlockBehaviour.shouldCreateShapedCollider(tiles, x, y))
                                {
                                    blockObject.AddComponent("BoxCollider");
                                    UnityEngine.BoxCollider boxCollider = blockObject.GetComponent("BoxCollider") as UnityEngine.BoxCollider;
                                    boxCollider.material = (UnityEngine.Resources.Load("PhysicsMaterials/Box") as UnityEngine.PhysicMaterial);
                                    boxCollider.center = new UnityEngine.Vector3(0f, 0f, 0f);
                                    if (GameConfig.wideTerrain)
                                    {
                                        boxCollider.size = new UnityEngine.Vector3(0.4f, 0.4f, 0.4f);
                                    }
                                    else if (blockObject.transform.eulerAngles == UnityEngine.Vector3.zero)
                                    {
                                        boxCollider.size = new UnityEngine.Vector3(0.4f, 0.4f, 2f);
                                    }
                                    else
                                    {
                                        boxCollider.size = new UnityEngine.Vector3(0.4f, 2f, 0.4f);
                                    }
                                }
                                else
                                {
                                    BlockBehaviour.createChildCollider(blockObject);
                                }
                            }
                            Block blockComponent = blockObject.GetComponent("Block") as Block;
                            if (UnityEngine.Mathf.Abs(blockX + BlockBehaviour.offx - 21f) < 0.2f && UnityEngine.Mathf.Abs(blockY + BlockBehaviour.offy - 100f) < 0.2f)
                            {
                                UnityEngine.Debug.Log("获得砖块" + blockBehaviour.model);
                            }
                            blockComponent.x = blockX;
                            blockComponent.y = blockY;
                            blockComponent.map = BlockBehaviour.map;
                            // Only the first block spawned for a cell is stored in map.blocks and
                            // map.behaviours, while every block still goes into allBlocks. The
                            // index is blockY * map.width + blockX, in upright row order, unlike
                            // the tiles index.
                            if (blockComponent.map.blocks[blockY * blockComponent.map.width + blockX] == null)
                            {
                                blockComponent.map.blocks[blockY * blockComponent.map.width + blockX] = blockComponent;
                                blockComponent.map.behaviours[blockY * blockComponent.map.width + blockX] = blockBehaviour;
                            }
                            blockComponent.map.allBlocks.Add(blockComponent.gameObject);
                            blockComponent.behaviour = blockBehaviour;
                            if (blockComponent.animation != null)
                            {
                                blockComponent.animation.Play();
                            }
                            blockComponent.num = tileId;
                            for (int k = 0; k < blockComponent.transform.childCount; k++)
                            {
                                if (blockComponent.transform.GetChild(k).animation != null)
                                {
                                    blockComponent.transform.GetChild(k).animation.Play();
                                }
                            }
                            // Position uses blockSize per cell plus the world offsets; the
                            // template's push-ins are added for each edge BlockMap.current
                            // reports, so a cell on two edges gets both.
                            blockObject.transform.position = new UnityEngine.Vector3((float)blockX * GameConfig.blockSize + BlockBehaviour.offx, (float)blockY * GameConfig.blockSize + BlockBehaviour.offy, 0f + BlockBehaviour.offz);
                            if (BlockMap.current.leftEdge(blockX, blockY))
                            {
                                blockComponent.onLeft = true;
                                blockObject.transform.position += blockBehaviour.pushInLeft * 1f;
                            }
                            if (BlockMap.current.rightEdge(blockX, blockY))
                            {
                                blockComponent.onRight = true;
                                blockObject.transform.position += blockBehaviour.pushInRight;
                            }
                            if (BlockMap.current.topEdge(blockX, blockY))
                            {
                                blockComponent.onTop = true;
                                blockObject.transform.position += blockBehaviour.pushInTop;
                            }
                            if (BlockMap.current.bottomEdge(blockX, blockY))
                            {
                                blockComponent.onBottom = true;
                                blockObject.transform.position += blockBehaviour.pushInBottom;
                            }
                            string name = blockObject.name;
                            // The name gets the id and the four edge flags appended, such as a
                            // name then 7,True,False,False,False; the checks below search this
                            // longer name.
                            blockObject.name = string.Concat(new object[]
                            {
                            name,
                            blockBehaviour.id,
                            ",",
                            blockComponent.onLeft,
                            ",",
                            blockComponent.onRight,
                            ",",
                            blockComponent.onTop,
                            ",",
                            blockComponent.onBottom
                            });
                            // Each such block is moved 0.001 further back than the previous one in
                            // this map. Vector3.back is negative z, so the first keeps its z, the
                            // second moves by -0.001 and the third by -0.002.
                            if (blockObject.name.Contains("decoration_rock") || blockObject.name.Contains("angle-inner"))
                            {
                                blockObject.transform.position += UnityEngine.Vector3.back * BlockBehaviour.slidingBackProgress;
                                BlockBehaviour.slidingBackProgress += 0.001f;
                            }
                            // A particle template is looked up by model name under Particles. Its
                            // copy keeps the template's local offset relative to the block and has
                            // emission switched on; skipped under reducedDetail.
                            if (GameObjectTools.Find("Particles/" + blockBehaviour.model) != null && !GameConfig.reducedDetail)
                            {
                                blockComponent.particles = (UnityEngine.Object.Instantiate(UnityEngine.GameObject.Find("Particles/" + blockBehaviour.model)) as UnityEngine.GameObject);
                                blockComponent.particles.transform.position = blockComponent.particles.transform.localPosition + blockComponent.transform.position;
                                UnityEngine.ParticleSystem particleSystem = blockComponent.particles.GetComponent("ParticleSystem") as UnityEngine.ParticleSystem;
                                particleSystem.enableEmission = true;
                            }
                            // newBatchTest resets the local scale of every part from
                            // getAllGameObjects to one after all other steps.
                            if (GameConfig.newBatchTest)
                            {
                                System.Collections.Generic.List<UnityEngine.GameObject> allGameObjects = GameObjectTools.getAllGameObjects(blockObject);
                                using (System.Collections.Generic.List<UnityEngine.GameObject>.Enumerator enumerator = allGameObjects.GetEnumerator())
                                {
                                    while (enumerator.MoveNext())
                                    {
                                        UnityEngine.GameObject part = enumerator.Current;
                                        part.transform.localScale = UnityEngine.Vector3.one;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when the cell above is empty and, on at least one side, the side cell is empty with a
    /// full cell below it. On true it also stores the four side ids in createShapedColliderName for
    /// createChildCollider.
    /// </summary>
    public static bool shouldCreateShapedCollider(string[] tiles, int x, int y)
    {
        // Checks the cells left and right of x at rows y and y + 1 and the cell at y - 1; indexes
        // ignore row edges.
        int leftIndex = y * BlockBehaviour.width + x - 1;
        int belowLeftIndex = (y + 1) * BlockBehaviour.width + x - 1;
        int rightIndex = y * BlockBehaviour.width + x + 1;
        int belowRightIndex = (y + 1) * BlockBehaviour.width + x + 1;
        int aboveIndex = (y - 1) * BlockBehaviour.width + x;
        // Off-array neighbours read as "-1", which is neither empty nor full, so they never open a
        // side. Example: above "0", left "0" and below-left "5" give true and a name starting
        // "0,5,".
        string leftTile = (leftIndex < tiles.Length && leftIndex >= 0) ? tiles[leftIndex] : "-1";
        string belowLeftTile = (belowLeftIndex < tiles.Length) ? tiles[belowLeftIndex] : "-1";
        string rightTile = (rightIndex < tiles.Length) ? tiles[rightIndex] : "-1";
        string belowRightTile = (belowRightIndex < tiles.Length) ? tiles[belowRightIndex] : "-1";
        string aboveTile = (aboveIndex < tiles.Length && aboveIndex >= 0) ? tiles[aboveIndex] : "-1";
        bool leftOpen = BlockBehaviour.emptyBlock(leftTile) && BlockBehaviour.fullBlock(belowLeftTile);
        bool rightOpen = BlockBehaviour.emptyBlock(rightTile) && BlockBehaviour.fullBlock(belowRightTile);
        bool aboveEmpty = BlockBehaviour.emptyBlock(aboveTile);
        if (aboveEmpty && (leftOpen || rightOpen))
        {
            BlockBehaviour.createShapedColliderName = string.Concat(new string[]
            {
            leftTile,
            ",",
            belowLeftTile,
            ",",
            rightTile,
            ",",
            belowRightTile
            });
        }
        return aboveEmpty && (leftOpen || rightOpen);
    }

    /// <summary>
    /// Empty means "0" or any id above 150, so placers and big blocks count as empty; int.Parse
    /// throws on a non-numeric id.
    /// </summary>
    public static bool emptyBlock(string block)
    {
        return block == "0" || int.Parse(block) > 150;
    }

    /// <summary>
    /// Anything other than "-1", "0" or "122"; the box1 id "122" counts as not full.
    /// </summary>
    public static bool fullBlock(string block)
    {
        return block != "-1" && block != "0" && block != "122";
    }

    /// <summary>
    /// Adds a hidden edge-collision child at the block's position with a MeshCollider; its name is
    /// the ids stored by the last shouldCreateShapedCollider call.
    /// </summary>
    public static void createChildCollider(UnityEngine.GameObject go)
    {
        UnityEngine.GameObject colliderObject = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("boxes/edge-collision")) as UnityEngine.GameObject);
        colliderObject.transform.parent = go.transform;
        colliderObject.transform.position = go.transform.position;
        colliderObject.transform.localScale = UnityEngine.Vector3.one;
        colliderObject.renderer.enabled = false;
        colliderObject.AddComponent("MeshCollider");
        colliderObject.name = BlockBehaviour.createShapedColliderName;
    }

    public static void setTileType(string type)
    {
        BlockBehaviour.currentTileType = type;
    }

    /// <summary>
    /// Registers one terrain's pieces at offset plus fixed slots: inner angles at 0, 1, 8, 9, outer
    /// angles at 16, 17, 24, 25, sides at 32, 33, up and down pieces at 40, 41, 48, 49, and
    /// climbable sides at 128 and 129. Paired pieces differ by the sign of scaleX or scaleY.
    /// Overlay and tile type are statics read by create, so each setOverlay must precede the create
    /// it applies to, and both are reset at the end.
    /// </summary>
    public static void createTerrain(int offset, string terr)
    {
        if (GameConfig.hackSpeedUp)
        {
            // hackSpeedUp gives every terrain the sand models; the offsets still differ.
            terr = "sand";
        }
        BlockBehaviour.setTileType(terr);
        BlockBehaviour.setOverlay(0f, 0f, new string[0]);
        BlockBehaviour.create(0 + offset, terr + "-angle-inner", -1f, -1f);
        BlockBehaviour.create(1 + offset, terr + "-angle-inner", 1f, -1f);
        BlockBehaviour.create(8 + offset, terr + "-angle-inner", -1f, 1f);
        BlockBehaviour.create(9 + offset, terr + "-angle-inner", 1f, 1f);
        BlockBehaviour blockBehaviour = BlockBehaviour.create(16 + offset, terr + "-angle-outer-up", 1f, 1f);
        blockBehaviour.grabbable = true;
        blockBehaviour.climbable = true;
        blockBehaviour = BlockBehaviour.create(17 + offset, terr + "-angle-outer-up", -1f, 1f);
        blockBehaviour.grabbable = true;
        blockBehaviour.climbable = true;
        blockBehaviour = BlockBehaviour.create(24 + offset, terr + "-angle-outer-down", -1f, -1f);
        blockBehaviour = BlockBehaviour.create(25 + offset, terr + "-angle-outer-down", 1f, -1f);
        string[] overlays = new string[]
        {
        terr + "-overlay1",
        terr + "-overlay2",
        terr + "-overlay3"
        };
        // Upward faces may also use the blob pieces; side and down faces use only the three
        // overlays.
        string[] upOverlays = new string[]
        {
        terr + "-overlay1",
        terr + "-overlay2",
        terr + "-overlay3",
        terr + "-blob-2",
        terr + "-blob-3",
        terr + "-blob-4"
        };
        BlockBehaviour.setOverlay(-1f, 0f, overlays);
        BlockBehaviour.create(32 + offset, terr + "-side", 1f, 1f);
        BlockBehaviour.setOverlay(1f, 0f, overlays);
        BlockBehaviour.create(33 + offset, terr + "-side", -1f, 1f);
        BlockBehaviour.setOverlay(0f, 1f, upOverlays);
        BlockBehaviour.create(40 + offset, terr + "-up", 1f, 1f);
        BlockBehaviour.setOverlay(0f, 1f, upOverlays);
        BlockBehaviour.create(41 + offset, terr + "-upvariant1", 1f, 1f);
        BlockBehaviour.setOverlay(0f, -1f, overlays);
        BlockBehaviour.create(48 + offset, terr + "-down", 1f, 1f);
        BlockBehaviour.setOverlay(0f, 1f, upOverlays);
        BlockBehaviour.create(49 + offset, terr + "-upvariant2", 1f, 1f);
        // The climbable side copies sit 96 above the plain sides and have no overlays; with
        // offsets 0 to 6 they fill create indexes 128 to 135.
        BlockBehaviour.setOverlay(-1f, 0f, new string[0]);
        blockBehaviour = BlockBehaviour.create(32 + offset + 96, terr + "-side", 1f, 1f);
        blockBehaviour.climbableWall = true;
        blockBehaviour.climbable = true;
        blockBehaviour.grabbable = true;
        BlockBehaviour.setOverlay(1f, 0f, new string[0]);
        blockBehaviour = BlockBehaviour.create(33 + offset + 96, terr + "-side", -1f, 1f);
        blockBehaviour.climbableWall = true;
        blockBehaviour.climbable = true;
        blockBehaviour.grabbable = true;
        BlockBehaviour.setOverlay(0f, 0f, new string[0]);
        BlockBehaviour.setTileType(string.Empty);
    }

    /// <summary>
    /// Builds the template table once; hasInited makes every later call return at once. The
    /// decoration sets are created before any setOverlay call, and createTerrain resets the overlay
    /// and tile-type statics before the later loops run.
    /// </summary>
    public static void init()
    {
        if (BlockBehaviour.hasInited)
        {
            return;
        }
        BlockBehaviour.hasInited = true;
        // Eight decoration sets at create indexes 136 to 143, tile ids 137 to 144, each loading a
        // random variant from decorations and pushed one unit out at the left and right edges and
        // half a unit at the top.
        for (int i = 0; i < 8; i++)
        {
            string[] decorationSets = new string[]
            {
            "decoration_heavycave",
            "decoration_lightcave",
            "decoration_heavyforest",
            "decoration_lightforest",
            "decoration_rock",
            "decoration_underwater",
            "decoration_heavysand",
            "decoration_lightsand"
            };
            BlockBehaviour decorationBehaviour = BlockBehaviour.create(136 + i, decorationSets[i] + "_***", 1f, 1f);
            decorationBehaviour.basePath = "decorations";
            decorationBehaviour.pushInLeft = UnityEngine.Vector3.left * 1f;
            decorationBehaviour.pushInRight = UnityEngine.Vector3.right * 1f;
            decorationBehaviour.pushInTop = (UnityEngine.Vector3.up * 0.5f * 1f);
        }
        // Player-start marker, created at 120 so tile "121" maps to it; it is not physical, so
        // nothing is spawned there.
        BlockBehaviour blockBehaviour = BlockBehaviour.create(120, string.Empty, 1f, 1f);
        blockBehaviour.playerStart = true;
        blockBehaviour.physical = false;
        BlockBehaviour.createTerrain(0, "stone");
        BlockBehaviour.createTerrain(2, "sand");
        BlockBehaviour.createTerrain(4, "dirt");
        BlockBehaviour.createTerrain(6, "草");
        // box1 at 121 answers tile "122", the id preprocessTiles gives to empty cells.
        BlockBehaviour.create(121, "box1", 1f, 1f);
        blockBehaviour = BlockBehaviour.create(123, string.Empty, 1f, 1f);
        blockBehaviour.itemGroundStart = true;
        blockBehaviour = BlockBehaviour.create(124, string.Empty, 1f, 1f);
        blockBehaviour.itemAirStart = true;
        // Rows j = 2 and 3 map to rowOffset = -2 and -1, so decorations-17 to 32 land at ids 80 to 95
        // and decorations-1 to 16 at ids 96 to 111. Example: j = 2, k = 0 gives id 96 - 16 = 80.
        for (int j = 0; j < 4; j++)
        {
            for (int k = 0; k < 8; k++)
            {
                int rowOffset = j;
                if (rowOffset >= 2)
                {
                    rowOffset -= 4;
                }
                blockBehaviour = BlockBehaviour.create(96 + rowOffset * 8 + k, "decorations-" + (j * 8 + k + 1), 1f, 1f);
                blockBehaviour.collides = false;
                blockBehaviour.shouldScale = false;
            }
        }
        // decorations-32 to 39 at create indexes 72 to 79; decorations-32 is also made by the
        // previous loop at index 95.
        for (int l = 0; l < 8; l++)
        {
            blockBehaviour = BlockBehaviour.create(72 + l, "decorations-" + (32 + l), 1f, 1f);
            blockBehaviour.collides = false;
            blockBehaviour.shouldScale = false;
        }
        // decorationscollide-1 to 16 at indexes 56 to 71 use mesh collision and no scaling, so
        // addTiles strips randhide parts from them instead of adding a box collider.
        for (int m = 0; m < 2; m++)
        {
            for (int n = 0; n < 8; n++)
            {
                blockBehaviour = BlockBehaviour.create(56 + m * 8 + n, "decorationscollide-" + (m * 8 + n + 1), 1f, 1f);
                blockBehaviour.shouldScale = false;
                blockBehaviour.collides = false;
                blockBehaviour.meshCollides = true;
            }
        }
        BlockBehaviour.createAllPlacers();
    }

    /// <summary>
    /// Creates eight non-physical entries for one row at placePosition * 8 + i, then advances the
    /// row; the first call fills create indexes 248 to 255, tile ids 249 to 256. Names containing
    /// "theme" become themes, others items, and a name with an item-name migration is logged as an
    /// error but still registered.
    /// </summary>
    public static void createPlacers(string s0, string s1, string s2, string s3, string s4, string s5, string s6, string s7)
    {
        string[] placerNames = new string[]
        {
        s0,
        s1,
        s2,
        s3,
        s4,
        s5,
        s6,
        s7
        };
        for (int i = 0; i < 8; i++)
        {
            if (ItemNameMigration.containsMigration(placerNames[i]))
            {
                Logging.logError("Block behaviour placement has migration! " + placerNames[i]);
            }
            BlockBehaviour blockBehaviour = BlockBehaviour.create(BlockBehaviour.placePosition * 8 + i, string.Empty, 1f, 1f);
            blockBehaviour.physical = false;
            if (placerNames[i].Contains("theme"))
            {
                blockBehaviour.theme = placerNames[i];
            }
            else
            {
                blockBehaviour.createItem = placerNames[i];
            }
        }
        BlockBehaviour.placePosition++;
    }

    /// <summary>
    /// Registers a physical box1 entry at num, which answers tile num + 1.
    /// </summary>
    public static void tempBlock(int num)
    {
        BlockBehaviour blockBehaviour = BlockBehaviour.create(num, string.Empty, 1f, 1f);
        blockBehaviour.physical = true;
        blockBehaviour.model = "box1";
    }

    /// <summary>
    /// Looks up by tile id; an id above the array length logs a warning and returns slot 0, which
    /// create never fills.
    /// </summary>
    public static BlockBehaviour getBlock(int num)
    {
        if (num > BlockBehaviour.behaviour.Length)
        {
            UnityEngine.Debug.Log("警告：Block behaviour out of range");
            return BlockBehaviour.behaviour[0];
        }
        return BlockBehaviour.behaviour[num];
    }

    /// <summary>
    /// Every create after this call copies these values until the next call.
    /// </summary>
    public static void setOverlay(float offX, float offY, string[] overlays)
    {
        BlockBehaviour.currentOverlayX = offX;
        BlockBehaviour.currentOverlayY = offY;
        BlockBehaviour.currentOverlayPossibilities = overlays;
    }

    /// <summary>
    /// Increments num before storing, which is why tile ids run one above create indexes. Under
    /// GameConfig.stoneUpTest every model other than box1 and empty becomes stone-up-test. A later
    /// create at the same index replaces the earlier entry.
    /// </summary>
    public static BlockBehaviour create(int num, string model, float sx, float sy)
    {
        num++;
        if (model != "box1" && model != string.Empty && GameConfig.stoneUpTest)
        {
            model = "stone-up-test";
        }
        BlockBehaviour blockBehaviour = new BlockBehaviour();
        BlockBehaviour.behaviour[num] = blockBehaviour;
        BlockBehaviour.behaviour[num].model = model;
        BlockBehaviour.behaviour[num].physical = true;
        BlockBehaviour.behaviour[num].scaleX = sx;
        BlockBehaviour.behaviour[num].scaleY = sy;
        BlockBehaviour.behaviour[num].tileType = BlockBehaviour.currentTileType;
        BlockBehaviour.behaviour[num].overlayLocationX = BlockBehaviour.currentOverlayX;
        BlockBehaviour.behaviour[num].overlayLocationY = BlockBehaviour.currentOverlayY;
        BlockBehaviour.behaviour[num].overlayPossibilities = BlockBehaviour.currentOverlayPossibilities;
        return blockBehaviour;
    }

    /// <summary>
    /// Shallow copy via MemberwiseClone: numbers, flags and vectors are copied, while strings and
    /// the overlay array are shared with the template.
    /// </summary>
    public BlockBehaviour clone()
    {
        return base.MemberwiseClone() as BlockBehaviour;
    }
}

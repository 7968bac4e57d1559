/*
 * Draws an island overview map as a UI element: a tile map built from a grid of filled and empty
 * cells, one stretched sprite per path between two points, a marker per point, and a player icon.
 * createIslandMap picks the map definition, runs setup, and only then reads the initial offset
 * from the player icon, which setup creates last. Each update recomputes path and point
 * transparency, handles keypad panning and zoom, and rebuilds the tiles when the base alpha
 * changes. It also moves the player icon along the path whose level matches the current level.
 * Each UI child created is kept in cleanUp so that destroy and zoom reach it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IslandMap : UI
{
    /// <summary>
    /// Grid size, cells, paths and points all come from this definition, which createIslandMap
    /// assigns before setup reads it.
    /// </summary>
    public IslandMapDefinition definition;
    public List<IslandMapPath> paths = new List<IslandMapPath>();
    public List<IslandMapIcon> icons = new List<IslandMapIcon>();
    public List<IslandMapPoint> points = new List<IslandMapPoint>();
    /// <summary>
    /// Set by createIslandMap only after setup has run, so a creation that returns null leaves the
    /// previous map here.
    /// </summary>
    public static IslandMap current;
    public UIModelDisplay tileMap;
    public UIModelDisplay shrowdMap;
    /// <summary>
    /// Terrain tile map that tileMap wraps for layout and update re-textures or refills.
    /// </summary>
    public TileMap tm;
    public TileMap sm;
    /// <summary>
    /// Multiplier from definition units to UI units; it changes only at the end of update, when it
    /// is multiplied by modifyScale.
    /// </summary>
    public float scale = 1;
    public Vector2 lastOffset = new Vector2(0,0);
    public Vector2 offset = new Vector2(0, 0);
    public IslandMapIcon playerIcon;
    /// <summary>
    /// Holds every UI child this map creates; destroy and the zoom step in update iterate over it.
    /// </summary>
    public List<UI> cleanUp = new List<UI>();
    /// <summary>
    /// Stays false until a keypad pan key is held, and while it is false update re-reads offset
    /// from the player icon every frame.
    /// </summary>
    public bool offsetSet;
    /// <summary>
    /// Matches the texture applied in setup, so update swaps the material only when the ghosted
    /// state changes the name.
    /// </summary>
    public string lastTexture = "map-tileset";
    /// <summary>
    /// Scratch result shared by getTileTexture and getTileRotation: each texture lookup may write
    /// it, and the rotation lookup for the same cell must follow before the next texture lookup.
    /// </summary>
    public int nextRotation;
    /// <summary>
    /// Starts at 0 while update sets baseAlpha to 1, so the first update always rebuilds the tiles.
    /// </summary>
    public float lastBaseAlpha;
    /// <summary>
    /// Pending zoom ratio, applied to children and scale in the next update and then reset to 1.
    /// </summary>
    public float modifyScale = 1;
    /// <summary>
    /// A value of -1000 on both axes means no override; update treats any x above -100 as a
    /// one-shot gaze target and then resets it to this sentinel.
    /// </summary>
    public Vector2 overridePlayerGaze = -Vector2.one*1000;

    /// <summary>
    /// Negates the player icon's offset from this map, so it needs playerIcon, which exists only
    /// after setup.
    /// </summary>
    public Vector2 getOffset()
    {
       
        return -new Vector2(playerIcon.parentOffsetX, playerIcon.parentOffsetY);
    }

    public static IslandMap createIslandMap()
    {
        IslandMap islandMap = new IslandMap();
        // Under mapHack a freshly set-up definition is used instead of the island's map, so no
        // RandomIsland is needed.
        if (GameConfig.mapHack)
        {
            islandMap.definition = new IslandMapDefinition();
            islandMap.definition.setup();
        }
        else
        {
            // Without a generated island there is nothing to draw, and the caller gets null.
            if (RandomIsland.current == null) return null;
            islandMap.definition = RandomIsland.current.map;
        }
        islandMap.setup();
        // Offset is read after setup because getOffset needs the player icon; the paths and points
        // placed inside setup therefore use the zero offset.
        islandMap.offset = islandMap.getOffset();
        current = islandMap;
        return islandMap;
    }

    public override void destroy()
    {
        base.destroy();
        // Children are destroyed after the base element, in the order they were added.
        foreach(UI p in cleanUp)
        {
            p.destroy();
        }
    }

    public bool filled(int x, int y)
    {
        // Cells outside the grid count as empty, so border tiles see water beyond the edge.
        if (x < 0 || y < 0) return false;
        if (x >= definition.width || y >= definition.height) return false;
        return definition.getTile(x,y).filled;
    }

    /// <summary>
    /// rotatex and rotatey turn the offset (x, y) by rotation quarter turns: 0 gives (x, y), 1
    /// gives (y, -x), 2 gives (-x, -y), and any other value gives (-y, x). For example, (0, 1) at
    /// rotation 1 becomes (1, 0).
    /// </summary>
    public int rotatex(int x, int y, int rotation)
    {
        if (rotation == 0) return x;
        if (rotation == 1) return y;
        if (rotation == 2) return -x;
        return -y;
    }

    public int rotatey(int x, int y, int rotation)
    {
        if (rotation == 0) return y;
        if (rotation == 1) return -x;
        if (rotation == 2) return -y;
        return (x);
    }

    /// <summary>
    /// Chooses a tileset index for cell (x, y) from which of its neighbours are filled. It tests
    /// the shapes below in order, trying all four rotations of one shape before the next, and the
    /// first match wins and writes nextRotation. Empty cells return 4, the index that
    /// createTilesForDefinition draws fully transparent.
    /// </summary>
    public int getTileTexture(int x, int y)
    {
        
        if (!filled(x, y)) return 4;
        //center tile
        string hhashash = "000"+UnityEngine.Random.Range(0,3);
        // In each loop, rd is the neighbour at rotated (0, 1), nrd and prd are at rotated (-1, 0)
        // and (1, 0), and nd is at rotated (0, -1), all relative to (x, y).
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;
            
            // A cell with up, left and right empty but down filled also returns 4, so it is drawn
            // transparent like water.
            if (!filled(nrdx, nrdy) && !filled(rdx, rdy) && !filled(prdx, prdy) && filled(ndx, ndy))
            {
                nextRotation = r - 1;
                return 4;
            }
        }
        //inward corner
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;

            int nrndx = rotatex(-1, -1, r) + x;
            int nrndy = rotatey(-1, -1, r) + y;
            int prndx = rotatex(1, -1, r) + x;
            int prndy = rotatey(1, -1, r) + y;

            // Up, left, right and the cell itself filled, with both diagonals on the rotated-down
            // side empty, gives tile 3 turned by r + 2.
            if (filled(nrdx, nrdy) && filled(rdx, rdy) && filled(prdx, prdy) && filled(x, y) && !filled(nrndx, nrndy) && !filled(prndx, prndy))
            {
                nextRotation = r + 2;
                return 3;
            }
        }
        //waterfall
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;
            
            // For any rotation where these three are empty, the fourth neighbour must be empty
            // too, or the first loop would already have returned. So only a cell with all four
            // orthogonal neighbours empty reaches a match, at r = 0 with nextRotation -1.
            if (!filled(nrdx, nrdy) && !filled(rdx, rdy) && !filled(prdx, prdy))
            {
                nextRotation = r - 1;
                return 2;
            }
        }
        //right
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;

            // Two adjacent sides empty, the rotated up and left, gives tile 0.
            if (!filled(nrdx, nrdy) && !filled(rdx, rdy))
            {
                nextRotation = r - 1;
                return 0;
            }
        }
        //outward corner
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;
            int nrndx = rotatex(-1, -1, r) + x;
            int nrndy = rotatey(-1, -1, r) + y;
            // Every orthogonal neighbour filled but the diagonal at rotated (-1, -1) empty gives
            // tile 1 turned by r + 2.
            if (filled(rdx, rdy) && filled(nrdx, nrdy) && !filled(nrndx, nrndy) && filled(prdx, prdy) && filled(ndx,ndy))
            {
                nextRotation = r + 2;
                return 1;
            }
        }
        //left
        for (int r = 0; r < 4; r++)
        {
            int rdx = rotatex(0, 1, r) + x;
            int rdy = rotatey(0, 1, r) + y;
            int nrdx = rotatex(-1, 0, r) + x;
            int nrdy = rotatey(-1, 0, r) + y;
            int prdx = rotatex(1, 0, r) + x;
            int prdy = rotatey(1, 0, r) + y;
            int ndx = rotatex(0, -1, r) + x;
            int ndy = rotatey(0, -1, r) + y;
            // A single empty side at rotated up gives tile 3, with nextRotation equal to r and not
            // offset as in the other shapes.
            if (!filled(rdx, rdy))
            {
                nextRotation = r;
                return 3;
            }
        }
        // A cell that matched no shape, such as one filled in all eight directions, returns 2
        // without writing nextRotation.
        return 2;
    }

    /// <summary>
    /// Ignores its arguments and returns the rotation written by the latest getTileTexture call, so
    /// it matches a cell only when called right after getTileTexture for that cell.
    /// </summary>
    public int getTileRotation(int x, int y)
    {
        return nextRotation;
    }

    public TileMapTile[] createTilesForDefinition()
    {
        // Tiles are stored row by row: cell (i, j) goes to index j * width + i, so (3, 2) on a
        // 10-wide map lands at index 23.
        TileMapTile[] tiles = new TileMapTile[(definition.width ) * (definition.height)];
        for (int i = 0; i < definition.width; i++)
        {
            for (int j = 0; j < definition.height; j++)
            {
                TileMapTile tile = new TileMapTile();
                int texture = getTileTexture(i, j);
                // Rotation is read right after the texture call that sets it, then negated before
                // it is passed to setTile.
                int rotation = -getTileRotation(i, j);
                // The first argument comes from Tools.jenkinsRange over the "i,j" string, so it
                // depends only on the cell coordinates.
                tile.setTile(Tools.jenkinsRange(i+","+j,0,5), texture, 8,8, rotation, 0.01f);
                // Texture 4 cells get alpha 0, and all others take the map's current baseAlpha,
                // which is why update rebuilds every tile when baseAlpha changes.
                if (texture == 4)
                {
                    tile.color = new Color(1, 1, 1, 0);
                }
                else
                {
                    tile.color = new Color(1, 1, 1, baseAlpha);
                }
                tiles[j * definition.width + i] = tile;
            }
        }
        return tiles;
    }



    public override void setup()
    {
        base.setup();
        

        // 16/2 and 10/2 are integer divisions that place the map at (8, 5); tileMap and playerIcon
        // use the same point.
        x = 16/2;
        y = 10/2;
        tm = TileMap.create();
        // Building the tiles here runs getTileTexture once for each cell of the definition.
        tm.setTiles(definition.width, definition.height, createTilesForDefinition());
        MaterialTools.setTexture(tm.displayObject, "map-tileset", string.Empty, false);
        tileMap = UIModelDisplay.createModelDisplay();
        tileMap.name = "TileMap";
        tileMap.x = 16 / 2;
        tileMap.y = 10 / 2;
        tileMap.model = tm.displayObject;
        tileMap.dampen = 0;
        tileMap.width = definition.width;
        tileMap.height = definition.height;
        tileMap.layer = GameConfig.layerMap;
        tileMap.updateLocation(true);
        cleanUp.Add(tileMap);
        tileMap.setParent(this);

        foreach (IslandMapPathDefinition mpd in definition.paths)
        {
            // Paths whose start or end index is outside the point list are skipped, so they get no
            // sprite and can never become the current path.
            if (mpd.startPoint.n >= definition.points.Count) continue;
            if (mpd.endPoint.n >= definition.points.Count) continue;
            IslandMapPath imp = new IslandMapPath();
            imp.definition = mpd;
                imp.setup();
                imp.setTexture("empty");
            imp.setTile(0,UnityEngine.Random.Range(0,10),1,10);
            imp.shouldFloat = false;
            imp.displayObject.layer = GameConfig.layerMap;
            IslandMapPointDefinition start = mpd.startPoint;
            IslandMapPointDefinition end = mpd.endPoint;
            // The sprite is centred on the midpoint of its two ends, which is scaled, shifted by
            // offset, moved back by half the tile map size and forward by the map position plus
            // one. Its width is the end-to-end length and its rotation the direction in degrees.
            // With ends (2, 2) and (6, 2) at scale 1, the midpoint is (4, 2), the width 4 and the
            // rotation 0.
            imp.x = (start.position + end.position).x / 2 * scale + offset.x - tileMap.width / 2 + x + 1;
            imp.y = (start.position + end.position).y / 2 * scale + offset.y - tileMap.height / 2 + y + 1;
            imp.width = ((end.position - start.position).magnitude * scale);
            imp.height = (0.5f * scale);
            imp.initialHeight = imp.height;
            // These are starting alphas only; update overwrites baseAlpha on every path each
            // frame.
            imp.baseAlpha = 0.1f;
            if (mpd.level == Level.current.name)
            {
                imp.baseAlpha = 1;
            }
            imp.setParent(this);
            imp.dampen = 0;
            imp.rotation = Mathf.Atan2((end.position - start.position).y, (end.position - start.position).x) * 180 / (float)Math.PI;
            paths.Add(imp);
            cleanUp.Add(imp);
        }

        foreach (IslandMapPointDefinition md in definition.points)
        {
            IslandMapPoint point = IslandMapPoint.createPoint();
            point.definition = md;
            // Points use the same placement as path centres but are not multiplied by scale.
            point.x = (md.position.x - tileMap.width / 2 + x + 1)+offset.x;
            point.y = (md.position.y - tileMap.height / 2 + y + 1)+offset.y;
            point.width = 0.2f;
            point.height = 0.2f;
            point.dampen = 0;
            point.textureName = "地图定位点";
            point.setParent(this);
            point.shouldFloat = false;
            this.points.Add(point);
            cleanUp.Add(point);
            int sn = 0;
            int en = 0;
            int mn = 0;
            // Counts how many paths start at, end at, or pass through this point as a midpoint,
            // comparing definitions by reference.
            foreach (IslandMapPathDefinition path in definition.paths)
            {
                if (path.startPoint == md) sn++;
                if (path.endPoint == md) en++;
                if (path.midPoints.Contains(md)) mn++;
            }
            // Three or more connections give red, for example the start of one path plus the end
            // of two. Failing that, more than one start or more than one end gives yellow, and a
            // point that starts or ends no path, such as a midpoint only, gives black. Each
            // coloured marker grows from 0.2 to 1, and other points stay small.
            if (sn+en+mn >= 3)
            {
                point.baseColor = Color.red;
                point.width = 1;
                point.height = 1;
            }
            else if (sn > 1 || en > 1)
            {
                point.baseColor = Color.yellow;
                point.width = 1;
                point.height = 1;
            }
            else if (sn + en==0)
            {
                point.baseColor = Color.black;
                point.width = 1;
                point.height = 1;
            }
        }
        // The icon starts hidden; update positions it and then shows it.
        playerIcon = IslandMapIcon.createIslandMapIcon();
        playerIcon.hide();
        cleanUp.Add(playerIcon);
        playerIcon.x = 16 / 2;
        playerIcon.y = 10 / 2;
        playerIcon.width = 2;
        playerIcon.height = 2;
        playerIcon.setParent(this);
        playerIcon.shouldFloat = false;


    }

    /// <summary>
    /// Maps a definition point into this map's local coordinates as scale * p, minus half the tile
    /// map size, plus scale on both axes. With scale 1 and a 20 by 10 tile map, (4, 3) becomes (-5,
    /// -1).
    /// </summary>
    public Vector2 definitionToRealPosition(Vector2 defPoint)
    {
        return scale * defPoint - new Vector2(tileMap.width, tileMap.height) / 2 + Vector2.one*scale;
    }


    /// <summary>
    /// Records only the ratio to the current scale, which the next update applies; with scale 2 and
    /// ns 3 the ratio is 1.5. Under mapHack the call does nothing.
    /// </summary>
    public void setScale(float ns)
    {
        if (GameConfig.mapHack) return;
        modifyScale = ns / scale;
    }

    public override void update()
    {
        // Nothing on the map changes while the main menu is showing.
        if (MainMenu.inMainMenu) return;

        shouldFloat = false;
        updateLocation(true);
        tileMap.updateLocation(true);
        //it is a problem that this can cause mysterious initialization ordering problems
        if (!offsetSet)
            offset = getOffset();
        // Ghosted display while the map interface is closed halves every path and point alpha.
        float ghostedAdjust = 1.0f;
        if (MapInterface.ghostedMapDisplay && !MapInterface.current.open)
            ghostedAdjust = 0.5f;
        // The current level's path is fully opaque, a flashing path switches between 1 and 0.5
        // every 10 ticks, and others are 0.8. All are then multiplied by the ghost factor, so a
        // flashing path in ghosted mode shows 0.5 or 0.25.
        foreach(IslandMapPath path in paths)
        {
            if (path.definition.level == Level.current.name)
            {
                path.baseAlpha = 1;
            }
            else
                if (path.flash > 0)
                    path.baseAlpha = path.ticks%20 > 10?1:0.5f;
                else
                    path.baseAlpha = 0.8f;
            path.baseAlpha *= ghostedAdjust;
        }
        foreach(IslandMapPoint point in points)
        {
            point.baseAlpha = ghostedAdjust * 0.8f;
            
        }
        // Keypad 8, 2, 4 and 6 pan by 0.2 per frame while held, and they set offsetSet, which
        // stops the per-frame reset from the player icon.
        if (Input.GetKey(KeyCode.Keypad8))
        {
            offset.y -= 0.2f;
            offsetSet = true;
        }
        if (Input.GetKey(KeyCode.Keypad2))
        {
            offset.y += 0.2f;
            offsetSet = true;
        }
        if (Input.GetKey(KeyCode.Keypad4))
        {
            offset.x += 0.2f;
            offsetSet = true;
        }
        if (Input.GetKey(KeyCode.Keypad6))
        {
            offset.x -= 0.2f;
            offsetSet = true;
        }
        string tileSetName = string.Empty;
        // Both branches set baseAlpha to 1; only the tileset name differs between ghosted and
        // normal display.
        if (MapInterface.ghostedMapDisplay && !MapInterface.current.open)
        {
            tileSetName = "map-tileset-ghosted";
            baseAlpha = 1.0f;
        }
        else
        {
            tileSetName = "map-tileset";
            baseAlpha = 1.0f;
        }
        if (tileSetName != lastTexture)
        {
            MaterialTools.setTexture(tm.displayObject, tileSetName, string.Empty, false);
            lastTexture = tileSetName;
        }
        // The rebuild reapplies the new baseAlpha to every tile and is skipped while the value is
        // unchanged.
        if (lastBaseAlpha != baseAlpha)
        {
            lastBaseAlpha =baseAlpha;
            tm.setTiles(definition.width, definition.height, createTilesForDefinition());
        }
        // Keypad 7 and 9 change the zoom by 1% for each frame held; because scale absorbs each
        // step, ten frames of keypad 9 give about 1.105 times the size.
        if (Input.GetKey(KeyCode.Keypad7))
        {
            modifyScale *= 0.99f;
        }
        if (Input.GetKey(KeyCode.Keypad9))
        {
            modifyScale *= 1.01f;
        }
        // Each UI child is resized and its offset from this map scaled by the same ratio, so the
        // layout zooms around the map's origin; updateLocation runs on each child before its
        // values are scaled.
        if (modifyScale != 1)
        {
            foreach (UI c in cleanUp)
            {
                c.updateLocation(true);
                c.width *= modifyScale;
                c.height *= modifyScale;
                c.parentOffsetX *= modifyScale;
                c.parentOffsetY *= modifyScale;
            }
        }
        // scale absorbs the ratio, and modifyScale returns to 1 so that the ratio is applied only
        // once.
        scale *= modifyScale;
        modifyScale = 1;
        lastOffset = offset;
        // The player's world x is turned into a point on the current level's path every frame.
        Vector2 iconPosition = this.positionForGameX(Player.current.transform.position.x);
        playerIcon.parentOffsetX = iconPosition.x;
        playerIcon.parentOffsetY = iconPosition.y;
        playerIcon.show(true);
        playerIcon.updateLocation(true);
        // While the player is swapping level, the icon keeps its facing and any gaze override
        // waits for a later frame.
        if (updatePlayerFacing())
            
            if (overridePlayerGaze.x > -100)
            {
                // A gaze target set by showMovement is used once and then cleared back to the
                // sentinel.
                playerIcon.face(overridePlayerGaze);
                overridePlayerGaze = -Vector2.one * 1000;
            }
            else
            {
                // Otherwise the icon faces the map point 10 world units ahead in the player's
                // direction, computed without clamping, so it can lie past the end of the path.
                playerIcon.face(this.positionForGameX(Player.current.transform.position.x + Player.current.direction * 10, false));
            }
    }

    public bool updatePlayerFacing()
    {
        if (Player.current.state == Player.stateSwappingLevel)
            return false;
        return true;
    }

    /// <summary>
    /// The fraction from Interpolation.fromTo over the level's min and max x blends the two real
    /// endpoints of the current path; the fraction is clamped to 0..1 unless clamp is false. The
    /// point is then pushed along the path's left-hand normal by the definition's offset curve
    /// times curveAmount and scale. For ends (0, 0) and (4, 0) at fraction 0.25, the blend is (1,
    /// 0) and the normal is (0, 1).
    /// </summary>
    public Vector2 positionForGameX(float gameX, bool clamp = true)
    {
        // mapHack and a missing current path both give the fixed point (1, 1).
        if (GameConfig.mapHack)
        {
            return new Vector2(1, 1);
        }
        IslandMapPath path = getCurrentPath();
        if (path == null)
        {
            Logging.logError("岛屿地图路径为空："+Level.current.name);
            return new Vector2(1, 1);
        }
        IslandMapPointDefinition start = path.definition.startPoint;
        IslandMapPointDefinition end = path.definition.endPoint;
        Vector2 realStart = definitionToRealPosition(start.position);
        Vector2 realEnd = definitionToRealPosition(end.position);
        float fromTo = Interpolation.fromTo(Level.current.levelMinX, Level.current.levelMaxX, gameX);
        if (clamp)
            fromTo = Mathf.Clamp01(fromTo);
        Vector2 avg = realStart * (1 - fromTo) + realEnd * (fromTo);
        Vector2 norm = realEnd - realStart;
        Vector2 normalv = new Vector2(-norm.y, norm.x).normalized;
        avg += normalv * path.definition.offset(fromTo) * IslandMapPathDefinition.curveAmount * scale;
        return avg;
    }

    /// <summary>
    /// Cache for getCurrentPath, stored with the name of the level it was found for.
    /// </summary>
    public IslandMapPath _currentIslandMapPath;
    public string _currentIslandMapPathName;

    public IslandMapPath getCurrentPath()
    {

        // The first path whose level matches is cached. When none matches, nothing is cached and
        // null is returned, so later calls scan again.
        if (_currentIslandMapPathName == Level.current.name)
        {
            return _currentIslandMapPath;
        }
        foreach(IslandMapPath path in paths)
        {
            if (path.definition.level == Level.current.name)
            {
                this._currentIslandMapPath = path;
                this._currentIslandMapPathName = Level.current.name;
                return path;
            }
        }
        return null;
    }

    /// <summary>
    /// Collects the paths that use impd as start, end or any midpoint, each at most once.
    /// </summary>
    public List<IslandMapPath> getPathsForPoint(IslandMapPointDefinition impd)
    {
        List<IslandMapPath> ret = new List<IslandMapPath>();
        foreach (IslandMapPath path in paths)
        {
            bool con = false;
            if (path.definition.startPoint == impd || path.definition.endPoint == impd)
            {
                con = true;
            }
            foreach(IslandMapPointDefinition mid in path.definition.midPoints)
            {
                if (mid == impd) con = true;
            }
            if (con&&!ret.Contains(path))ret.Add(path);
        }
        return ret;
    }

    public IslandMapPointDefinition getPoint(int n)
    {
        // No bounds check is made here, so n must be a valid index into the definition's points.
        return definition.points[n];
    }

    /// <summary>
    /// Any pd other than the start yields the start, including a point that is not on the path.
    /// </summary>
    public IslandMapPointDefinition otherPoint(IslandMapPath path, IslandMapPointDefinition pd)
    {
        if (path.definition.startPoint == pd) return path.definition.endPoint;
        return path.definition.startPoint;
    }

    /// <summary>
    /// Passes inert as true to showMovement, which returns true for every input.
    /// </summary>
    public bool hasMovement(IslandMapPathDefinition destPath)
    {
        return showMovement(destPath, true);
    }

    
    /// <summary>
    /// Sets flash on each path whose definition is destPath and stores a one-shot gaze target for
    /// the next update; a null destPath changes nothing.
    /// </summary>
    public bool showMovement(IslandMapPathDefinition destPath, bool inert = false)
    {
        if (destPath!=null)
        {
            foreach (IslandMapPath path in paths)
            {
                if (path.definition == destPath)
                {
                    path.flash = 3;
                    // Faces the end of the destination path that is not shared with the current
                    // path. When no path belongs to the level, getCurrentPath returns null and the
                    // end point is faced.
                    IslandMapPath currentPath = getCurrentPath();
                    if (currentPath == null || currentPath.definition.hasPoint(destPath.startPoint))
                    {
                        this.overridePlayerGaze = definitionToRealPosition(destPath.endPoint.position);
                    }
                    else
                    {
                        this.overridePlayerGaze = definitionToRealPosition(destPath.startPoint.position);
                    }
                }
            }
        }
        
        return true;
    }


    /// <summary>
    /// Lists each other path that shares any start, end or midpoint with mp, each once and never mp
    /// itself.
    /// </summary>
    public List<IslandMapPath> getPathsForPath(IslandMapPath mp)
    {
        List<IslandMapPath> ret = new List<IslandMapPath>();
        foreach(IslandMapPointDefinition point in allPoints(mp))
        {
            List<IslandMapPath> paths = getPathsForPoint(point);
            foreach(IslandMapPath path in paths)
            {
                if (!ret.Contains(path) && mp!=path)
                    ret.Add(path);
            }
        }
        return ret;
    }

    /// <summary>
    /// Lists start, end, then midpoints in order, so a point that appears twice in the definition
    /// appears twice here.
    /// </summary>
    public List<IslandMapPointDefinition> allPoints(IslandMapPath imp)
    {
        List<IslandMapPointDefinition> ret = new List<IslandMapPointDefinition>();
        ret.Add(imp.definition.startPoint);
        ret.Add(imp.definition.endPoint);
        foreach(IslandMapPointDefinition midd in imp.definition.midPoints)
        {
            ret.Add(midd);
        }
        return ret;
    }

    /// <summary>
    /// Angle in degrees from one end of the current path to the far end of imp: px -1 picks the
    /// current path's start and any other value its end. 57.2957795 is 180/π, so a point (0, 0)
    /// with far end (0, 2) gives 90. This requires getCurrentPath to return a path.
    /// </summary>
    public float angleForPath(IslandMapPath imp, int px)
    {
        IslandMapPath currentPath = getCurrentPath();
        IslandMapPointDefinition pd;
        if (px == -1) pd = currentPath.definition.startPoint; else pd = currentPath.definition.endPoint;
        IslandMapPointDefinition other = this.otherPoint(imp, pd);
        float angle = Mathf.Atan2(other.position.y-pd.position.y,other.position.x-pd.position.x);
        angle *= 57.2957795f;
        return angle;
    }

}

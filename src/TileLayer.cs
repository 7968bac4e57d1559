/*
 * Holds one tile-map layer as a row-major array of tile ID strings, index x + y * width, where "0"
 * means empty. In random play the main "Tile Layer" absorbs "Random" layers. The incoming layer
 * splits into runs of non-empty columns, wipes runs that fail placement or property tests, and
 * randomly wipes, rotates or flips the rest using a hash of the island seed and screen name. It is
 * then merged tile by tile under priority rules. tileOrigin records each tile's source layer, so
 * setup must run on the main layer first. preprocess clears cave-link and neon tiles by neighbour.
 */
using UnityEngine;

using System.Collections.Generic;

public class TileLayer
{
    public string name;

    public string[] tiles; // collection of tiles

    public TileLayer[] tileOrigin; // where each tile came from

    public int number;

    public int width;

    public int height;

    public Dictionary<string, string> properties = new Dictionary<string, string>();

    public List<TileLayerChunkInfo> allChunks = new List<TileLayerChunkInfo>();

    public void setup()
    {
        // Every tile starts out owned by this layer; must_only_touch later reads these owners
        // through the parent.
        tileOrigin = new TileLayer[tiles.Length];

        for (int i = 0; i < tileOrigin.Length; i++)
        {
            tileOrigin[i] = this;
        }
    }

    public bool consume(TileLayer otl)
    {
        // Returns whether a merge happened. That needs this to be a main layer, the other to be a
        // Random layer, and a player state to exist.
        if (name.Contains("Tile Layer") && otl.name.Contains("Random") && PlayerState.playerState != null)
        {
            randomConsume(otl);
            return true;
        }

        return false;
    }

    public void preprocess()
    {
        // guard against cave walls
        if (MainMenu.gameContext != "random")
        {
            return;
        }

        if (name.Contains("Tile Layer"))
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                // Cave links face the neighbour on their side: with width 20, column 10 looks left
                // and column 11 looks right. A link is cleared when that neighbour is missing or
                // is not a cave.
                if (tiles[i] == "112") // cave link
                {
                    int x = i % width;
                    int offx = 0;

                    RandomScreen current = RandomIsland.current.getCurrentScreen();

                    if (x > width / 2)
                    {
                        offx = 1;
                    }
                    else
                    {
                        offx = -1;
                    }

                    if (RandomIsland.current.getScreen(current.getX() + offx, current.getY()) == null)
                    {
                        tiles[i] = "0";
                        continue;
                    }

                    if (!current.cave(RandomIsland.current.getScreen(current.getX() + offx, current.getY()).overrideName))
                    {
                        tiles[i] = "0";
                    }
                }

                // Neon tiles use the opposite rule and are cleared when the neighbour is missing
                // or is a cave. Every tile must parse as an integer here.
                if (int.Parse(tiles[i]) >= 401 && int.Parse(tiles[i]) <= 424) // neon tiles
                {
                    int x = i % width;
                    int offx = 0;

                    RandomScreen current = RandomIsland.current.getCurrentScreen();

                    if (x > width / 2)
                    {
                        offx = 1;
                    }
                    else
                    {
                        offx = -1;
                    }

                    if (RandomIsland.current.getScreen(current.getX() + offx, current.getY()) == null)
                    {
                        tiles[i] = "0";
                    }
                    else if (current.cave(RandomIsland.current.getScreen(current.getX() + offx, current.getY()).overrideName))
                    {
                        tiles[i] = "0";
                    }

                }
            }
        }
    }

    public bool validForProperties()
    {
        foreach (string prop in properties.Keys)
        {
            if (!validProperty(prop, properties[prop]))
            {
                return false;
            }
        }

        return true;
    }

    public bool validProperty(string name, string val)
    {
        if (name == "theme_required")
        {
            // A strength of exactly 0.5 fails both theme_required and theme_rejected.
            return RandomIsland.current.getCurrentScreen().themeStrength(val) > 0.5f;
        }
        
        if (name == "theme_rejected")
        {
            return RandomIsland.current.getCurrentScreen().themeStrength(val) < 0.5f;
        }

        if (name == "must_only_touch")
        {
            for (int i = 0; i < tiles.Length; i++)
            {
                // Each cell where both this layer and the parent have a tile must be owned, in the
                // parent, by the layer named val. This relies on strip having set
                // currentlyTestingParent and on the parent's tileOrigin.
                if (tiles[i] != "0" && currentlyTestingParent.tiles[i] != "0" && currentlyTestingParent.tileOrigin[i].name != val)
                {
                    Debug.Log("由于触碰而取消");
                    Debug.Log("::" + tiles[i] + "::");
                    Debug.Log("::" + currentlyTestingParent.tileOrigin[i].name + "::");
                    Debug.Log(val);
                    Debug.Log(currentlyTestingParent.tileOrigin[i].name);
                    return false;
                }
            }
            return true;
        }

        // Unknown properties are logged and do not block placement.
        Debug.Log("未知属性：" + name);
        return true;
    }

    public TileLayer currentlyTestingParent;

    public bool canOverrideTile(string tile, string newTile)
    {
        // torch always loses
        if (newTile == "145")
        {
            return false;
        }

        // blank always loses
        if (tile == "121")
        {
            return false;
        }

        // decorations always wins
        if (newTile == "120")
        {
            return true;
        }

        // land block always wins
        if (BlockBehaviour.isLandTile(tile))
        {
            return false;
        }

        return true;
    }

    public void randomConsume(TileLayer otl)
    {

        // Stripping first lets the incoming layer wipe or reshape its own chunks before anything
        // is copied. Both layers must have the same tile count.
        otl.strip(this);

        for (int i = 0; i < tiles.Length; i++)
        {
            if (otl.tiles[i] != "0" && canOverrideTile(tiles[i], otl.tiles[i]))
            {
                // Each copied tile records its source layer for later must_only_touch checks.
                tiles[i] = otl.tiles[i];
                tileOrigin[i] = otl;
            }
        }
    }

    public void strip(TileLayer parent)
    {
        currentlyTestingParent = parent;

        TileLayerChunkInfo current = null;

        // rowEmpty tests a column, so chunks are runs of consecutive non-empty columns: non-empty
        // columns 3 to 5 give startx 3 and endx 5.
        for (int i = 0; i < width; i++)
        {
            if (rowEmpty(i))
            {
                if (current != null)
                {
                    current.endx = i - 1;
                    current = null;
                }
            }
            else
            {
                if (current == null)
                {
                    current = new TileLayerChunkInfo();
                    current.startx = i;
                    allChunks.Add(current);
                }
            }
        }

        float roughness = 0.0f;

        // A screen lookup that returns null leaves roughness at 0.
        if (getRandomScreen() == null)
        {
            roughness = 0.0f;
        }
        else
        {
            roughness = getRandomScreen().themeStrength("roughness");
        }

        float respectRoughness = 1.0f;

        // Only layers named "Rough" scale their keep threshold by roughness; others keep it at 50.
        if (name.Contains("Rough"))
        {
            respectRoughness = roughness;
        }

        bool validProps = validForProperties();

        foreach (TileLayerChunkInfo ci in allChunks)
        {
            // A chunk is wiped when a clearance tile sits over parent land, when it touches no
            // parent tile at all, or when any layer property fails. A failed property wipes every
            // chunk.
            if (chunkClearanceOverlaps(ci, parent.tiles))
            {
                wipe(ci);
            }

            if (!chunkOverlaps(ci, parent.tiles))
            {
                wipe(ci);
            }

            if (!validProps)
            {
                wipe(ci);
            }
        }

        int p = 0;
        foreach (TileLayerChunkInfo ci in allChunks)
        {
            p++;

            // jenkRandom gives a value between 0 and 100, so with roughness 0.2 on a Rough layer
            // the threshold drops to 10 and most chunks are wiped. A surviving chunk gets at most
            // one of rotate or flip. p numbers the chunks from 1, so each chunk has its own seed.
            if (jenkRandom(p.ToString() + "adfh") > 50 * respectRoughness)
            {
                wipe(ci);
                continue;
            }

            if (jenkRandom(p.ToString() + "adhsdh") > 25)
            {
                rotate(ci);
                continue;
            }

            if (jenkRandom(p.ToString() + "hsdfhsdfh") > 50)
            {
                flip(ci);
                continue;
            }
        }
    }

    public RandomScreen getRandomScreen()
    {
        return RandomIsland.current.getScreen(Level.current.name);
    }

    public float jenkRandom(string seed)
    {
        // The result depends only on the island seed, the current screen name and seed, so a given
        // screen reshapes its chunks the same way each time.
        return Tools.jenkinsRange(RandomIsland.current.jenkinsSeed + "," + RandomIsland.current.getCurrentScreen().name + "," + seed, 0, 100);
    }

    public void flip(TileLayerChunkInfo ci)
    {
        // Swaps tiles "116" and "117" in every row of the chunk's columns and leaves all other
        // tiles alone.
        for (int i = ci.startx; i <= ci.endx; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int ind = i + j * width;
                if (tiles[ind] == "116")
                {
                    tiles[ind] = "117";
                }
                else if (tiles[ind] == "117")
                {
                    tiles[ind] = "116";
                }
            }
        }
    }

    public void rotate(TileLayerChunkInfo ci)
    {
        string dest = string.Empty;
        // With roughness 0.3, a hash of 20 gives 0.2 < 0.3 and every 116, 117 or 118 tile becomes
        // "117"; a hash of 40 makes them "116".
        if (jenkRandom("Fasdf" + ci.startx + "," + ci.endx) / 100.0f < RandomIsland.current.getCurrentScreen().themeStrength("roughness"))
        {
            dest = "117";
        }
        else
        {
            dest = "116";
        }

        for (int i = ci.startx; i <= ci.endx; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int ind = i + j * width;


                if (tiles[ind] == "116" || tiles[ind] == "117" || tiles[ind] == "118")
                {
                    tiles[ind] = dest;
                }

            }
        }
    }

    public void wipe(TileLayerChunkInfo ci)
    {
        for (int i = ci.startx; i <= ci.endx; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int ind = i + j * width;

                // Only the tile IDs are cleared; tileOrigin keeps its entries.
                tiles[ind] = "0";

            }
        }
    }

    public bool chunkClearanceOverlaps(TileLayerChunkInfo ci, string[] other)
    {
        for (int i = ci.startx; i <= ci.endx; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int ind = i + j * width;

                // Returns true as soon as one clearance tile of this layer lies on a land tile of
                // other.
                if (tiles[ind] == BlockBehaviour.clearanceTile && BlockBehaviour.isLandTile(other[ind]))
                {
                    return true;
                }

            }
        }

        return false;
    }

    public bool chunkOverlaps(TileLayerChunkInfo ci, string[] other)
    {
        for (int i = ci.startx; i <= ci.endx; i++)
        {
            for (int j = 0; j < height; j++)
            {
                int ind = i + j * width;

                // Any cell with a tile in both layers counts as overlap.
                if (tiles[ind] != "0" && other[ind] != "0")
                {
                    return true;
                }

            }
        }

        return false;
    }

    public bool rowEmpty(int x)
    {
        // Checks one column across all height rows; any tile other than "0" makes it non-empty.
        for (int i = 0; i < height; i++)
        {
            int ind = x + i * width;
            if (ind >= tiles.Length)
            {
                Debug.Log("太长：" + tiles.Length + "," + width + "," + height + "," + x + "," + i);
            }
            if (tiles[ind] != "0")
            {
                return false;
            }
        }

        return true;
    }
}

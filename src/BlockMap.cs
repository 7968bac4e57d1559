/*
 * Holds a fixed 200 by 200 grid of placed blocks, their behaviours and forced-solid flags in three
 * parallel arrays indexed row-major as y * width + x. Lookups come in grid and world-space forms,
 * and the world-space ones subtract the static offsets and round to a cell first. anythingAt is
 * the shared occupancy test that the edge checks and Block's overlay placement build on, and it
 * treats anything outside the array as occupied.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockMap
{
    public static BlockMap current;

    public Block[] blocks;

    public BlockBehaviour[] behaviours;

    public bool[] filled; // for forcing blocks to be solid

    public int width;

    public int height;

    public List<GameObject> allBlocks = new List<GameObject>();

    public List<BlockBehaviour> allBlockBehaviours = new List<BlockBehaviour>();

    public static float offx = BlockBehaviour.offx;

    public static float offy = BlockBehaviour.offy;

    public static float offz = BlockBehaviour.offz;


    public BlockMap()
    {
        // Array sizes must equal width * height (200 * 200); changing one without the other breaks
        // every index calculation.
        blocks = new Block[40000];
        filled = new bool[40000];
        behaviours = new BlockBehaviour[40000];

        width = 200;
        height = 200;
    }

    public Block getBlock(int x, int y)
    {
        int val = y * width + x;
        // Only the flat index is bounds-checked, so an x outside 0..199 lands in a neighbouring
        // row: x = -1, y = 5 reads index 999, the last cell of row 4.
        if (val < 0 || val >= blocks.Length)
        {
            return null;
        }
        return blocks[val];
    }

    public Block getBlockWorldSpace(float x, float y)
    {
        // Adding 0.5 before the int cast rounds to the nearest cell for non-negative values: 3.6
        // becomes 4.1 and then 4.
        return getBlock((int)(x - offx + 0.5f), (int)(y - offy + 0.5f));
    }

    public BlockBehaviour getBlockBehaviour(int x, int y)
    {
        int val = y * width + x;
        if (val < 0 || val >= blocks.Length)
        {
            return null;
        }
        return behaviours[val];
    }

    public void setBlockFilled(int x, int y)
    {
        int val = y * width + x;
        if (val < 0 || val >= blocks.Length)
        {
            return;
        }
        filled[y * width + x] = true;
    }

    public bool getBlockFilled(int x, int y)
    {
        int val = y * width + x;

        if (val < 0 || val >= filled.Length)
        {
            // Off-grid cells report filled, unlike getBlock, which returns null there.
            return true;
        }

        return filled[y * width + x];
    }

    public bool anythingAt(int x, int y)
    {
        int val = y * width + x;
        if (val < 0 || val >= filled.Length)
        {
            return true;
        }

        return (filled[val] || blocks[val] != null);
    }

    public bool filledAtWorldSpace(float x, float y)
    {
        return getBlockFilled((int)(x - offx + 0.5f), (int)(y - offy + 0.5f));
    }

    public bool anythingAtWorldSpace(float x, float y)
    {
        return anythingAt((int)(x - offx + 0.5f), (int)(y - offy + 0.5f));
    }

    public bool leftEdge(int x, int y)
    {
        // True when the cell to the left is occupied and the one to the right is empty. The other
        // three edge tests mirror this on their own axis.
        return anythingAt(x - 1, y) && !anythingAt(x + 1, y);
    }

    public bool rightEdge(int x, int y)
    {
        return anythingAt(x + 1, y) && !anythingAt(x - 1, y);
    }

    public bool topEdge(int x, int y)
    {
        return anythingAt(x, y + 1) && !anythingAt(x, y - 1);
    }

    public bool bottomEdge(int x, int y)
    {
        return anythingAt(x, y - 1) && !anythingAt(x, y + 1);
    }
}

/*
 * Holds a static list of blend rules, each pairing a set of "from" model names with a set of "to"
 * model names under one blend name. shouldBlend seeds the list through init on first use, then
 * returns the first rule whose from-set holds the current model and whose to-set holds the next
 * model, or null when none matches. Because the sandstone rule is added with direction 1, its
 * mirror is added too, so sand next to stone and stone next to sand both match.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockBlending
{
    public static List<BlockBlending> blending = new List<BlockBlending>();

    public string[] fromBlocks;

    public string[] toBlocks;

    public string blendName;

    public int direction;

    public static bool _initialized = false;

    public BlockBlending()
    {
    }

    public static void init()
    {
        if (_initialized)
        {
            return;
        }

        _initialized = true;
        addRule(new string[]
        {
            "sand-up",
            "sand-upvariant1",
            "sand-upvariant2"
        }, new string[]
        {
            "stone-up",
            "stone-upvariant1",
            "stone-upvariant2"
        }, "blend-sandstone", 1);
    }

    /// <summary>
    /// Only direction 1 triggers a mirrored rule, and the mirror is added with -1, so the recursion
    /// adds exactly one extra entry.
    /// </summary>
    public static void addRule(string[] _fromBlocks, string[] _toBlocks, string _blendName, int _direction)
    {
        BlockBlending b = new BlockBlending();
        b.fromBlocks = _fromBlocks;
        b.toBlocks = _toBlocks;
        b.blendName = _blendName;
        blending.Add(b);
        if (_direction == 1)
        {
            addRule(_toBlocks, _fromBlocks, _blendName, -1);
        }
    }

    public static BlockBlending shouldBlend(string currentModel, string nextModel)
    {
        init();
        foreach (BlockBlending t in blending)
        {
            if (Tools.arrayContains(t.fromBlocks, currentModel))
            {
                if (Tools.arrayContains(t.toBlocks, nextModel))
                {
                    return t;
                }
            }
        }

        return null;
    }
}

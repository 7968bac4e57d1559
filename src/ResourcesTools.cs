/*
 * Resolves a resource name by trying it as given and then under each folder in a fixed list of
 * Resources folders, returning the first asset that loads. The folder list is built lazily on
 * first use and reused afterwards, and the audio preloader also reads it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResourcesTools{

    public static bool enumeratePossibilities = false;

    //load objects via Resources.Load()

    //use this for ALL audiosounds
    //this allows use to replace any asset which will allow
    //Talisman mods to be more complicated.

    //this by no means should be a complete list.
    public static List<string> paths = null;
    public static void setupReplacementPaths() {
        // The list is built once; later calls keep the same list.
        if (paths != null) {
            return;
        }
        List<string> p = new List<string>();
        p.Add("/");
        p.Add("audio/");
        p.Add("audio/ambience/");
        p.Add("audio/animals/");
        p.Add("audio/crafting/");
        p.Add("audio/environment/");
        p.Add("audio/impacts/");
        p.Add("audio/misc/");
        p.Add("audio/music/");
        p.Add("audio/music/beach/");
        p.Add("audio/music/caverns/");
        p.Add("audio/music/jungle/");
        p.Add("audio/music/ambiencetracks/");
        p.Add("audio/player/");
        p.Add("audio/tools/");
        p.Add("audio/ui/");
        p.Add("audio/vegetation/");
        p.Add("audio/weapons/");
        p.Add("bgobjects/");
        p.Add("bgobjects/tiles/");// bg tileset tiles
        p.Add("bgobjects/textures/");// bg tiles
        p.Add("gui/");
        p.Add("icons/");
        p.Add("interface/");
        p.Add("map/");
        p.Add("map/icons/");
        p.Add("Materials/");
        p.Add("objects/");
        p.Add("objects/animals/");
        p.Add("objects/basetextures/");
        p.Add("objects/bones/");
        p.Add("objects/clothes/");
        p.Add("objects/construction/");
        p.Add("objects/containers/");
        p.Add("objects/environment/");
        p.Add("objects/food/");
        p.Add("objects/metal/");
        p.Add("objects/mining/");
        p.Add("objects/misc/");
        p.Add("objects/native/");
        p.Add("objects/old/");
        p.Add("objects/plants/");
        p.Add("objects/player/");
        p.Add("objects/recipes/");
        p.Add("objects/stone/");
        p.Add("objects/tools/");
        p.Add("objects/underwater/");
        p.Add("objects/weapons/");
        p.Add("objects/wood/");
        p.Add("objects/world/");
        p.Add("particles/");
        p.Add("testisland/");
        p.Add("tiles/");
        paths = p;
    }

    /// <summary>
    /// Candidate order is what Load relies on to prefer an asset at the exact path given.
    /// </summary>
    public static List<string> getPossibilities(string path) {
        setupReplacementPaths();

        List<string> retval = new List<string>();
        retval.Add(path);

        string[] p = path.Split(new char[] { "/"[0] });
        // Only the last segment is carried over, so "x/y/click" yields "x/y/click" first, then
        // "/click", "audio/click" and so on for all 53 folders.
        path = p[p.Length - 1];

        foreach (string s in paths) {
            retval.Add(s + path);
        }

        return retval;
    }

    public static Object Load(string path) {
        if (path == string.Empty) {
            return null;
        }
        List<string> possibilities = getPossibilities(path);
        foreach (string x in possibilities) {
            // A load that throws is ignored, and the next candidate is tried.
            try {
                Object o = Resources.Load(x);

                // Order settles ties: the path as given wins, then the folders in list order.
                if (o != null) {
                    return o;
                }
            } catch {
            }
        }
        // On failure, the candidates are logged only when enumeratePossibilities is set; otherwise
        // null comes back silently.
        if (enumeratePossibilities) {
            Debug.Log("Could not load object: " + path);
            foreach (string x in possibilities) {
                Debug.Log("Tried: " + x);
            }
        }
        return null;
    }
}

using System.Collections.Generic;

/// <summary>
/// A piece of music: layers that play together in time, and arrangements that say which layers
/// are heard. A theme's layers load as name + "layer" + number; an ambient's layers by their own name.
/// </summary>
public class MusicDefinition {

    public string name;

    public bool ambient;

    public List<MusicDefinitionArrangement> arrangements = new List<MusicDefinitionArrangement>();

    public List<MusicDefinitionLayer> layers = new List<MusicDefinitionLayer>();

    public static MusicDefinition beach;
    public static MusicDefinition caverns;
    public static MusicDefinition jungle;

    public static MusicDefinition[] beachAmbients;
    public static MusicDefinition[] cavernAmbients;
    public static MusicDefinition[] jungleAmbients;

    // Arrangements 0-3 are normal, 4-6 more intense (with layer 3), 7-9 injured (with layer 4).
    static int[][] themeArrangements = new int[][] {
        new int[] { 0 }, new int[] { 0, 1 }, new int[] { 0, 2 }, new int[] { 0, 1, 2 },
        new int[] { 0, 1, 3 }, new int[] { 0, 2, 3 }, new int[] { 0, 1, 2, 3 },
        new int[] { 0, 4 }, new int[] { 0, 1, 4 }, new int[] { 0, 2, 4 }
    };

    /// <summary>
    /// A layer sounds as loud as the arrangements that hold it, so a layer shared by two arrangements
    /// stays up while one fades into the other.
    /// </summary>
    public float getVolumeForLayer(int layer) {
        float volume = 0;
        foreach (MusicDefinitionArrangement a in arrangements) {
            if (System.Array.IndexOf(a.layers, layer) >= 0) {
                volume += a.volume;
            }
        }
        return volume > 1f ? 1f : volume;
    }

    static MusicDefinition theme(string name) {
        MusicDefinition d = new MusicDefinition();
        d.name = name;
        for (int i = 0; i < 5; i++) {
            d.layers.Add(new MusicDefinitionLayer());
        }
        foreach (int[] l in themeArrangements) {
            d.arrangements.Add(new MusicDefinitionArrangement() { layers = l });
        }
        return d;
    }

    static MusicDefinition[] ambients(params string[] names) {
        MusicDefinition[] ret = new MusicDefinition[names.Length];
        for (int i = 0; i < names.Length; i++) {
            ret[i] = new MusicDefinition() { name = names[i], ambient = true };
            ret[i].layers.Add(new MusicDefinitionLayer() { name = names[i] });
            ret[i].arrangements.Add(new MusicDefinitionArrangement() { layers = new int[] { 0 } });
        }
        return ret;
    }

    public static void init() {
        beach = theme("beach");
        caverns = theme("caverns");
        jungle = theme("jungle");
        beachAmbients = ambients("ambience_beach_1", "ambience_beach_2");
        cavernAmbients = ambients("ambience_caverns_1", "ambience_caverns_2");
        jungleAmbients = ambients("ambience_jungle_1", "ambience_jungle_2");
    }
}

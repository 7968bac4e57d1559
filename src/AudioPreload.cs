/*
 * Streams audio files from disk into a static table keyed by file path, and hands back a decoded
 * clip by its bare name once its download has finished.
 */
using System.Collections.Generic;
using UnityEngine;
public class AudioPreload {

    public static Dictionary<string, AudioPreload> preloads = new Dictionary<string, AudioPreload>();

    public WWW www;

    public AudioClip ac;

    public static bool initialized = false;

    public static bool usingAudioPreload = false; //vorbis is taking too much time to decode for now.

    public static void init() {
        // While this flag is false, init returns at once and preloads nothing.
        if (!usingAudioPreload) {
            return;
        }
        if (initialized) {
            return;
        }
        preloads = new Dictionary<string, AudioPreload>();

        foreach (string f in ResourcesTools.paths) {
            if (f.Contains("audio")) {
                string[] ff = System.IO.Directory.GetFiles("Assets/Resources/" + f);

                foreach (string file in ff) {
                    // Any file whose path contains meta anywhere is skipped, not only .meta files.
                    if (file.Contains("meta")) {
                        continue;
                    }
                    preload(file);
                }
            }
        }
    }

    public static AudioClip getAudioClip(string clip) {
        Debug.Log("设法拿到片段：" + clip);
        string final = string.Empty;
        // A key matches when one of its slash-separated parts equals the name plus .ogg, so clip
        // "click" matches "Assets/Resources/audio/ui/click.ogg"; the last match wins, and no match
        // leaves final empty, which returns null.
        foreach (string path in preloads.Keys) {
            string[] dd = path.Split("/"[0]);
            foreach (string part in dd) {
                if (part == clip + ".ogg") {
                    final = path;
                }
            }
        }

        if (!preloads.ContainsKey(final)) {
            return null;
        }

        AudioPreload ap = preloads[final];
        // Returns null until the request completes, then decodes the clip once and caches it in ac
        // for later calls.
        if (ap.www.progress >= 1.0f) {
            if (ap.ac == null) {
                ap.ac = ap.www.GetAudioClip(true);
            }
            return ap.ac;
        }
        return null;
    }

    public static void preload(string f) {
        AudioPreload ap = new AudioPreload();
        string path = "file://" + System.IO.Directory.GetCurrentDirectory() + "/" + f;
        path = path.Replace("\\", "/");
        ap.www = new WWW(path);
        preloads[f] = ap;
    }
}

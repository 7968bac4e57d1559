/*
 * Holds the game's global settings and its sound system. GameConfig keeps static flags and detail
 * values. Its setupDetails adjusts them for the build and quality level, strips scene objects and
 * effects, and creates the reverb zone that Audio.update retunes each frame. Gameplay code calls
 * Audio.playSound and its variants, which pass through AudioChannelLimits before
 * AudioChannel.create; create resolves the clip through getClip and registers the channel in the
 * shared static channels list. Audio.update must run once per tick: it computes gameVolume and
 * musicVolume, which each channel's getVolume reads, then calls AudioChannel.update to advance and
 * prune the channels.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Xml.Serialization;
public class Audio
{
    /// <summary>
    /// Created lazily by setMusic and kept for the rest of the run; update sets its volume each
    /// tick and calls Play whenever it is not playing.
    /// </summary>
    public static GameObject musicObject;
    public static AudioSource musicSource;
    public static string oldAmbients;
    /// <summary>
    /// Recomputed by update every tick from the master volumes and either the intro fade or the
    /// camera fade; channels read it through getVolume.
    /// </summary>
    public static float gameVolume = 0;
    public static float musicVolume = 0;
    public static float musicMasterVolume = 1;
    public static float gameMasterVolume = 1;
    /// <summary>
    /// Intro fade counter: zero means no fade, and any positive value makes update advance it one
    /// step per call until the music volume passes 1.
    /// </summary>
    public static int introVolumeFade = 0;
    public static void setMusic(string music)
    {
        if (GameConfig.musicBuild)
            return;
        // The name is taken relative to audio/music/ under Resources.
        AudioClip clip = (AudioClip)Resources.Load("audio/music/" + music);
        if (musicObject == null)
        {
            // The music object is a clone of the scene object named Empty, so that object must
            // exist when music is first set.
            musicObject = (GameObject)GameObject.Instantiate(GameObject.Find("Empty"));
            musicSource = (AudioSource)musicObject.AddComponent("AudioSource");
            musicSource.loop = true;
            musicSource.Play();
        }
        musicSource.clip = clip;
    }

    /// <summary>
    /// Returns null, creating no channel, when the sound's limit is already reached, so callers
    /// must allow for a null result.
    /// </summary>
    public static AudioChannel playSound(string sound, MonoBehaviour source)
    {
        if (AudioChannelLimits.tooMany(sound))
            return null;
        return AudioChannel.create(sound, source.gameObject);
    }
    public static AudioChannel playSound(string sound, GameObject source = null)
    {
        if (source == null)
        {
            // With no source the sound is attached to the current player, so Player.current must
            // exist.
            source = Player.current.gameObject;
        }
        if (AudioChannelLimits.tooMany(sound))
            return null;
        return AudioChannel.create(sound, source);
    }
    /// <summary>
    /// Last latch value per key; keys are chosen by the caller and are independent of the sound
    /// name.
    /// </summary>
    public static Dictionary<string, bool> soundLatch = new Dictionary<string, bool>();
    /// <summary>
    /// Plays only on a false-to-true change. For example, calls with latch false, true, true,
    /// false, true play the sound twice. A key seen for the first time counts as false, so a first
    /// call with true plays.
    /// </summary>
    public static void playSoundOnLatch(string sound, string key, GameObject source, bool latch)
    {
        if (!soundLatch.ContainsKey(key))
            soundLatch[key] = false;
        if (soundLatch[key] != latch)
        {
            soundLatch[key] = latch;
            if (latch)
            {
                Audio.playSound(sound, source);
            }
        }
    }
    public static AudioChannel setSoundPlaying(string sound, MonoBehaviour source, bool playing, float vol = 1f)
    {
        return setSoundPlaying(sound, source.gameObject, playing, vol);
    }
    /// <summary>
    /// Meant to be called every tick while the sound should continue. A call with playing false
    /// does nothing and returns null, and the channel then fades out on its own.
    /// </summary>
    public static AudioChannel setSoundPlaying(string sound, GameObject source, bool playing, float vol = 1f)
    {
        // Returns channel if created.
        AudioChannel channel = null;
        if (playing)
        {
            channel = AudioChannel.getChannel(sound, source);
            if (channel != null)
            {
                // Resetting the fade counter on each call keeps the channel alive. Once calls
                // stop, fadeOutTicks climbs and the channel is removed about 25 ticks after the
                // last call.
                channel.fadeOutTicks = 0;
                // Eases the volume 5% of the way toward vol on each call. For example, going from
                // 1 toward 0.2 gives 0.95 + 0.01 = 0.96, so changes are smoothed over many ticks.
                channel.setVolume(channel.userVolume * 0.95f + vol * 0.05f);
                channel.setLooping(true);
            }
            else
            {
                channel = AudioChannel.create(sound, source);
                // A new channel starts in fade-out mode with a 25-tick window; that window ends
                // the channel once calls stop, and getVolume also scales by the fade.
                channel.fadingOut = true;
                channel.fadeOutTime = 25;
                channel.fadeOutTicks = 0;
                channel.setVolume(vol);
                channel.setLooping(true);
            }
        }
        return channel;
    }
    public static void update()
    {
        if (introVolumeFade > 0)
        {
            introVolumeFade++;
            // Worked trace with both master volumes at 1: at counter 620 gameVolume reaches 1 and
            // is clamped. Music stays negative until counter 3000 and reaches 1 at 3500, and the
            // next step ends the fade.
            gameVolume = (introVolumeFade - 120) / 500f * gameMasterVolume;
            musicVolume = (introVolumeFade - 3000) / 500f * musicMasterVolume;
            if (gameVolume > 1)
                gameVolume = 1;
            if (musicVolume > 1)
            {
                introVolumeFade = 0;
                musicVolume = 1;
            }
        }
        else
        {
            // Outside the intro, both volumes follow the camera's fade volume, and both stay 0
            // during the first five frames (frame counts 0 to 4).
            gameVolume = CameraControl.current.cameraFadeVolume * gameMasterVolume;
            if (Time.frameCount < 5)
                gameVolume = 0;
            musicVolume = CameraControl.current.cameraFadeVolume * musicMasterVolume;
            if (Time.frameCount < 5)
                musicVolume = 0;
        }

        if (musicSource != null)
        {
            if (!musicSource.isPlaying)
            {
                musicSource.Play();
            }
            musicSource.volume = musicVolume;
        }

        // The preset is reset each tick and then checked in order, so a later match wins:
        // underwater beats beach, and beach beats cave. reverbZone is created by
        // GameConfig.setupDetails, which must have run first.
        GameConfig.reverbZone.reverbPreset = AudioReverbPreset.Off;
        if (Level.current.inCave())
            GameConfig.reverbZone.reverbPreset = AudioReverbPreset.Cave;
        if (Level.current.onBeach())
            GameConfig.reverbZone.reverbPreset = AudioReverbPreset.Plain;
        if (Player.current.underWater())
            GameConfig.reverbZone.reverbPreset = AudioReverbPreset.Underwater;

        // The zone is switched off when no condition matched.
        GameConfig.reverbZone.enabled = GameConfig.reverbZone.reverbPreset != AudioReverbPreset.Off;

        // Channels are updated after gameVolume and musicVolume are set, so their getVolume uses
        // this tick's values.
        AudioChannel.update();
    }
    /// <summary>
    /// Joins the names with no separator and stores the result in oldAmbients when it differs;
    /// nothing else is done with it here.
    /// </summary>
    public static void setAmbients(string[] ambients)
    {
        string newAmbient = string.Empty;
        for (int i = 0; i < ambients.Length; i++)
        {
            newAmbient += ambients[i];
        }

        if (newAmbient != oldAmbients)
        {
            oldAmbients = newAmbient;
        }
    }
}
/// <summary>
/// Static settings read throughout the game. Static initializers run in declaration order, so dev,
/// new3D and perspectiveCamera are set while musicBuild still holds its default false and isEditor
/// returns true. setupDetails brings these flags in line with musicBuild.
/// </summary>
public class GameConfig
{
    public static string version = "8.00";
 	public static string versionName = "测试版8";
    
    /// <summary>
    /// Layer indices: cameraForLayer maps them to cameras, and cullingMask turns one into a mask
    /// bit.
    /// </summary>
    public static int layerNormal = 5;
    public static int layerUI = 20;
    public static int layerSpecialUI = 26; 
    public static int layerInventoryItems = 27; 
    public static int layerNormalWater = 28; 
    public static int layerMap = 29;
    public static int layerOnlyTerrain = 30; 

    /// <summary>
    /// Recomputed in setupDetails from the quality level; this initial value only holds until then.
    /// </summary>
    public static bool reducedDetail = true;
    
    /// <summary>
    /// Detail values for effects, lowered by setupDetails for low quality or for a reduced-detail
    /// editor.
    /// </summary>
    public static float detailRockDecorationFrequency = 30f;
    public static float detailStormObjectFrequency = 25f;
    public static float detailRainObjectFrequency = 10f;
    public static float detailWaterfallWater = 40f;
    public static float detailWaterBoneWindow = 1000f;
    public static float detailWaterWindow = 1000f;
    public static bool detailBloom = true;
    public static bool detailColorCorrection = true;
    
    public static bool shootingVideo = false;
    
    public static bool pauseTimeWeather = false;
    
    public static bool hideUI = false;
    
    public static int maxRaindrops = 250;
    public static float oceanCloseWaterFudge = 1f;
     
    public static bool allowUglyHack = true;
    
    public static bool manipulateCamera = false;
    public static Vector3 cameraExtraPosition = Vector3.left * 4;
    
    public static bool dev = isEditor();
    public static int ticks = 0;
    public static bool showDevOnMenu = true;
    public static bool reducedEditorDetail = false;
    public static bool debugWritingEnabled = true;
    public static bool wideCamera = false;
    public static bool hackSpeedUp = false;
    
    public static bool stoneUpTest = false;
    public static bool newBatchTest = false;
    public static bool staticBatchTest = true;
    
    public static bool renderAnalysis = false;
    
    public static bool mapHack = false;
    
    public static bool showStone = false;
    
    public static bool legacyBuild = false;
    
    public static bool streamlinedCraftingSystem = true;
    
    public static bool wideTerrain = false;
    
    public static bool alphaSeven = true;
    
    public static bool multiplayerTest = false;
    
    public static bool warnOnEmptyDisplayName = false;
    public static bool warnOnRandom = false;
    public static bool warnOnAudioMissing = true;
    
    public static bool separatedRendering = true;
    
    public static bool extraUpdateLocation = true;
    
    public static float blockSize = 1;
    public static float playerMass = 0.5f;
    
    public static bool mouseRotate = true;
    public static bool keyboardRotate = true;
    public static bool allowSkipRender = false;
    
    public static bool canCombine = false;
    
    public static bool rightToExitClimb = true;
    
    public static bool doNewEffects = true;
    
    public static float inventoryItemScale = .66f;
    
    public static bool new3D = isEditor() && true;
    public static bool perspectiveCamera = new3D;
    /// <summary>
    /// When true, isEditor returns false, setMusic does nothing, and setupDetails turns off the
    /// editor and 3D flags.
    /// </summary>
    public static bool musicBuild = true;
    public static bool depthRunning = true;
    public static bool newDepth3D = true;
    public static bool showEditor = true;
    public static bool isEditor()
    {
        if (musicBuild)
            return false;
        return true;
    }
    public static bool guiLayer(int layer)
    {
        // Only the special UI and map layers count as GUI layers; layerUI does not.
        return layer == layerSpecialUI || layer == layerMap;
    }
    /// <summary>
    /// Inventory items go to the inventory camera, GUI layers to the GUI camera, and everything
    /// else to the main camera.
    /// </summary>
    public static Camera cameraForLayer(int layer)
    {
        if (layer == layerInventoryItems)
            return CachedAccess.inventoryCamera;
        if (guiLayer(layer))
            return CachedAccess.guiCamera;
        return CachedAccess.mainCamera;
    }
    /// <summary>
    /// True only when new3D is set and the main menu's game context is the islandb string.
    /// </summary>
    public static bool newNewLevels()
    {
        if (!new3D)
            return false;
        return MainMenu.gameContext == "islandb";
    }
    public static bool newLevels()
    {
        return true;
    }
    /// <summary>
    /// With allowUglyHack false, this logs and pauses the editor through Debug.Break; with it true,
    /// it does nothing.
    /// </summary>
    public static void uglyHackAlert()
    {
        if (!allowUglyHack)
        {
            Debug.Log("丑陋的马车");
            Debug.Break();
        }
    }
    /// <summary>
    /// Must run once after the scene loads and before Audio.update, since it creates reverbZone.
    /// GameObject.Find returns null for missing names, so several steps below throw if the named
    /// scene objects are absent.
    /// </summary>
    public static void setupDetails()
    {

        if (musicBuild)
        {
            newDepth3D = false;
            showEditor = false;
            depthRunning = false;
            new3D = false;
            perspectiveCamera = false;
            dev = false;
        }
        
        // Both follow isEditor, so a music build does not run in the background and has developer
        // keys turned off.
        Application.runInBackground = isEditor();
        KeyboardTools.developerKeysEnabled = GameConfig.isEditor();

        GameObjectTools.destroyAll("clouds2");
        GameObjectTools.destroyAll("surf2");
        GameObjectTools.destroyAll("surf3");

        // Keeps only the camera that matches the projection mode and sets the field of view of the
        // first camera in Camera.allCameras: 45 degrees for perspective, 15 otherwise.
        if (perspectiveCamera)
        {
            GameObjectTools.destroyAll("主视角");
            Camera.allCameras[0].fov = 45f;
        }
        else
        {
            GameObjectTools.destroyAll("Main Camera _Perspective");
            Camera.allCameras[0].fov = 15f;
        }
        CachedAccess.resetCameras();

        if (shootingVideo)
        {
            // Video shooting logs the warning 20 times and lightens the player mass from 0.5 to
            // 0.2.
            for (int i = 0; i < 20; i++)
                Debug.Log("警告：拍摄视频更新");
            playerMass = 0.2f;
        }

        // Quality levels 0 and 1 count as reduced detail; any higher level turns it off,
        // overriding the initial true.
        reducedDetail = false;
        if (QualitySettings.GetQualityLevel() <= 1)
            reducedDetail = true;

        if (reducedDetail)
        {
            detailBloom = false;
            detailColorCorrection = false;

            detailStormObjectFrequency = 10f;
            detailRainObjectFrequency = 5f;
        }

        if (!GameConfig.isEditor())
        {
            showDevOnMenu = false;
        }

        // Applies only when isEditor is true and reducedEditorDetail is set. The two water window
        // values set here are overwritten to 100 just below.
        if (GameConfig.isEditor() && reducedEditorDetail)
        {
            detailRockDecorationFrequency = 2f;
            
            detailStormObjectFrequency = 35f;
            detailRainObjectFrequency = 32f;
            detailWaterfallWater = 40f;
            detailWaterBoneWindow = 40f;
            
            detailWaterWindow = 40f;
        }

        if (GameConfig.newNewLevels())
        {
            wideTerrain = true;
        }

        // Set after both detail branches, so these two values end as 100 in every case.
        detailWaterWindow = 100f;
        detailWaterBoneWindow = 100f;
        
        // Low-quality path: fewer raindrops, the fire and sparkle particle components removed, the
        // fog hidden, and the sss material removed from each of the three close ocean meshes.
        if (reducedDetail)
        {
            maxRaindrops = 100;
            detailWaterfallWater = 40f;

            // destroy fire particles
            UnityEngine.Object.Destroy(GameObject.Find("decorations-17").GetComponent("ParticleSystem"));
            UnityEngine.Object.Destroy(GameObject.Find("OceanClose-watersparkle-particles").particleEmitter);

            GameObject.Find("fogObject").renderer.enabled = false;
            for (int i = 1; i <= 3; i++)
            {
                if (reducedDetail)
                {
                    GameObject seaWaterGameObject = GameObject.Find("OceanClose-water" + i + "/oceanclosewater");
                    GameObjectTools.deleteMaterial(seaWaterGameObject, "sss");
                }
            }
        }




        // Runs at every quality level: each of the three close ocean meshes gets a scrollingUVs
        // component that scrolls along x at 0.01.
        for (int i = 1; i <= 3; i++)
        {
            
            GameObject seaWaterGameObject = GameObject.Find("OceanClose-water" + i + "/oceanclosewater");
            scrollingUVs s = seaWaterGameObject.AddComponent("scrollingUVs") as scrollingUVs;
            s.uvAnimationRate = new Vector2(0.01f, 0);


            

            if (reducedDetail)
            {

                // Renderer.materials returns per-renderer copies, so the filtered list is assigned
                // back. Materials whose shader name contains Heat or Specular are dropped, and the
                // rest are switched to Transparent/Diffuse.
                List<Material> newMaterials = new List<Material>();

                foreach (Material m in seaWaterGameObject.renderer.materials)
                {
                    string matName = m.shader.name;
                    if (!matName.Contains("Heat") && !matName.Contains("Specular"))
                    {
                        m.shader = Shader.Find("Transparent/Diffuse");
                        newMaterials.Add(m);
                    }
                }
                seaWaterGameObject.renderer.materials = newMaterials.ToArray();
            }
        }

        // Bloom and color correction are removed from the inventory camera when reduced detail has
        // turned them off.
        if (!detailBloom)
            UnityEngine.Object.Destroy(CachedAccess.inventoryCamera.GetComponent("BloomAndLensFlares"));
        if (!detailColorCorrection)
            UnityEngine.Object.Destroy(CachedAccess.inventoryCamera.GetComponent("ColorCorrectionCurves"));

        // Reduced detail also removes the cloud sphere and the fog object, and switches the main,
        // GUI, inventory and map cameras to vertex-lit rendering.
        if (GameConfig.reducedDetail)
        {
            UnityEngine.Object.Destroy(GameObjectTools.Find("cloudsphere"));
            UnityEngine.Object.Destroy(GameObjectTools.Find("fogObject"));
            
            
            RenderingPath path = RenderingPath.VertexLit;
            CachedAccess.mainCamera.renderingPath = path;
            CachedAccess.guiCamera.renderingPath = path;
            CachedAccess.inventoryCamera.renderingPath = path;
            CachedAccess.mapCamera.renderingPath = path;

        }

        if (legacyBuild)
        {
            // A legacy build removes every object of the three backpack names.
            destroy("backpack_heavy");
            destroy("backpack_light");
            destroy("backpack_medium");
        }
        
        // Min and max distances of 10000 put the listener inside the zone anywhere in the level,
        // so the preset applies everywhere. Audio.update replaces the Cave preset set here on its
        // first call.
        GameObject reverbGameObject = new GameObject();
        reverbGameObject.name = "混响区域";
        
        reverbZone = reverbGameObject.AddComponent("AudioReverbZone") as AudioReverbZone;
        reverbZone.minDistance = 10000;
        reverbZone.maxDistance = 10000;
        reverbZone.reverbPreset = AudioReverbPreset.Cave;
    }
    /// <summary>
    /// Destroys every active object with this name, one Find at a time. DestroyImmediate is needed
    /// because Object.Destroy waits until the end of the frame, so Find would keep returning the
    /// same object and the loop would not end.
    /// </summary>
    public static void destroy(string name)
    {
        while (true)
        {
            GameObject obj = GameObject.Find(name);
            if (obj != null)
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
            else
                return;
        }
    }
    /// <summary>
    /// -1 means not yet computed; 1 and 0 cache true and false.
    /// </summary>
    public static int cachedSixteenByNine = -1;
    public static bool sixteenByNine()
    {
        if (cachedSixteenByNine >= 0)
            return cachedSixteenByNine == 1;
        // Uses a tolerance of 0.01 around 1.777: 1920x1080 gives 1.7778 and passes, while 16:10
        // gives 1.6 and fails. The check is computed only once and then cached.
        bool result = Mathf.Abs(Camera.allCameras[0].aspect - 1.777f) < 0.01f;
        cachedSixteenByNine = result ? 1 : 0;
        return result;
    }
    public static int cullingMask(int prod)
    {
        // Subtraction binds tighter than the shift, so this is 2 << (prod - 1), which equals 1 <<
        // prod. For example, prod 5 gives 2 << 4 = 32.
        return 2 << prod - 1;
    }
    /// <summary>
    /// Created by setupDetails and null until then.
    /// </summary>
    public static AudioReverbZone reverbZone;
    
}

/// <summary>
/// One playing sound: a cloned Empty object with an AudioSource that follows gameObjectSource.
/// Every live channel sits in the static channels list, which update advances and prunes.
/// </summary>
public class AudioChannel
{
    /// <summary>
    /// Set by _update when the channel should end; update then drops it from the list and destroys
    /// its object.
    /// </summary>
    public bool _shouldRemove;
    public string name;
    public GameObject gameObjectSource;
    public AudioSource source;
    public GameObject go;
    public AudioClip clip;
    public bool ignoreGameVolume;
    public float masterVolume = 1f;
    /// <summary>
    /// Volume set by the caller, kept in 0 to 1 by setVolume; masterVolume is a separate
    /// multiplier.
    /// </summary>
    public float userVolume = 1f;
    public bool fadingOut;
    public int fadeOutTime;
    public int fadeOutTicks;
    public bool music;
    public int ticks;
    bool hasBeenPlaying;
    bool looping;
    public int notBeenPlayingTicks;
    /// <summary>
    /// Last volume written to the source; this starting value makes the first _update normally
    /// write the volume.
    /// </summary>
    float oldVolumeSet = -.1f;
    public static List<AudioChannel> channels = new List<AudioChannel>();
    /// <summary>
    /// Clip arrays per pattern name, filled once by getClip and never refreshed.
    /// </summary>
    public static Dictionary<string, AudioClip[]> cachedClips = new Dictionary<string, AudioClip[]>();
    /// <summary>
    /// Names already reported missing, so each missing name is logged at most once.
    /// </summary>
    public static Dictionary<string, bool> warningsPlayed = new Dictionary<string, bool>();
    /// <summary>
    /// A name without * is loaded directly. A name with * is a numbered set, and the number of
    /// stars sets the zero padding: leaves_rustle_** pads to two digits and tries leaves_rustle_00,
    /// leaves_rustle_01 and so on. The clips found are cached under the original name, and one is
    /// picked at random on each call.
    /// </summary>
    public static AudioClip getClip(string name)
    {
        string original = name;
        if (!name.Contains("*"))
        {
            return (AudioClip)ResourcesTools.Load(name);
        }
        if (!cachedClips.ContainsKey(original))
        {
            int nameLength = 0;
            if (name.Contains("***")) nameLength = 3;
            else if (name.Contains("**")) nameLength = 2;
            else nameLength = 1;
            // Collapses the stars into one placeholder; the padding width was recorded above.
            while (name.Contains("**"))
                name = name.Replace("**", "*");
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; i < 999; i++)
            {
                string number = i.ToString();
                while (number.Length < nameLength)
                {
                    number = "0" + number;
                }

                number = name.Replace("*", number);
                
                // If they're not preloaded, this will just fail anyway.
                string oggNamePreload = "Assets/Resources/audio/" + number + ".ogg";
                // Index 0 is always attempted, but from index 1 on the scan stops at the first
                // number with no preload entry. A set without preload entries therefore has at
                // most the clip at index 0.
                if (!AudioPreload.preloads.ContainsKey(oggNamePreload))
                {
                    if (i > 0)
                    {
                        break;
                    }
                }

                AudioClip clip;
                if (AudioPreload.usingAudioPreload)
                {
                    // Preload.
                    clip = (AudioClip)AudioPreload.getAudioClip(number);
                }
                else
                {
                    clip = (AudioClip)ResourcesTools.Load(number);
                }

                if (clip != null)
                {
                    clips.Add(clip);
                }
                else
                {
                    // The same rule applies to a missing clip: a gap at index 0 is skipped, so
                    // numbering may start at 0 or 1, but any later gap ends the set.
                    if (i > 0)
                        break;
                }
            }
            cachedClips[original] = clips.ToArray();
        }
        AudioClip[] clipA = cachedClips[original];
        // An empty set yields null, which create treats as a missing clip.
        if (clipA.Length == 0) return null;
        return clipA[UnityEngine.Random.Range(0, clipA.Length)];
    }
    /// <summary>
    /// The channel is added to channels even when the clip is missing. It then has no source, so
    /// the next update marks it for removal, and callers still receive a non-null channel.
    /// </summary>
    public static AudioChannel create(string name, GameObject source)
    {
        AudioChannel channel = new AudioChannel();
        AudioClip clip = getClip(name);
        if (clip != null)
        {
            channel.gameObjectSource = source;
            channel.go = (GameObject)GameObject.Instantiate(GameObject.Find("Empty"));
            channel.go.name = "声音" + name + " " + clip.name;
            channel.source = (AudioSource)channel.go.AddComponent("AudioSource");
            channel.source.clip = clip;
            // The object starts at the source's position, and _update keeps moving it while the
            // source lives. Doppler is off, so a moving source does not shift pitch.
            channel.go.transform.position = source.transform.position;
            channel.name = name;
            channel.source.dopplerLevel = 0;
            if (source.transform.position.y < Level.current.waterLevel)
            {
                
            }

        }
        else
        {
            if (!warningsPlayed.ContainsKey(name))
            {
                if (GameConfig.warnOnAudioMissing)
                    Debug.Log("空音频片段：" + name);
            }
            warningsPlayed[name] = true;
        }
        channels.Add(channel);
        return channel;
    }

    /// <summary>
    /// Removal happens after the loop because changing a List while a foreach walks it throws.
    /// Marked channels are removed and destroyed in one pass.
    /// </summary>
    public static void update()
    {
        List<AudioChannel> remove = null;
        foreach (AudioChannel channel in channels)
        {
            channel._update();
            if (channel._shouldRemove)
            {
                if (remove == null)
                    remove = new List<AudioChannel>();
                remove.Add(channel);
            }
        }
        if (remove != null)
            foreach (AudioChannel channel in remove)
            {
                channels.Remove(channel);
                channel.destroy();
            }
    }
    /// <summary>
    /// Stays true until _update marks the channel for removal.
    /// </summary>
    public bool playing()
    {
        return !_shouldRemove;
    }
    /// <summary>
    /// Per-tick step. It marks the channel for removal when it has no source, when a looping
    /// channel's source object is gone, after more than 10 stopped ticks of a non-looping sound, or
    /// when a fade-out passes fadeOutTime.
    /// </summary>
    public void _update()
    {
        ticks++;
        if (source == null)
        {
            _shouldRemove = true;
            return;
        }
        if (gameObjectSource != null)
        {
            go.transform.position = gameObjectSource.transform.position;
        }
        else
        {
            if (looping)
            {
                _shouldRemove = true;
            }
        }
        // The volume is sent to the source only when it changes.
        if (getVolume() != oldVolumeSet)
        {
            source.volume = getVolume();
            oldVolumeSet = getVolume();
        }
        hasBeenPlaying = true;
        // Play is retried during the first two ticks (ticks 1 and 2).
        if (ticks < 3)
            if (!source.isPlaying)
                source.Play();
        bool stopped = false;
        // hasBeenPlaying is set just above, so a stop is any tick where a non-looping source is
        // not playing. The stop must last 11 ticks in a row before removal.
        if (!source.isPlaying && !source.loop && hasBeenPlaying)
        {
            stopped = true;
        }
        if (stopped)
        {
            notBeenPlayingTicks++;
            if (notBeenPlayingTicks > 10)
            {
                _shouldRemove = true;
            }
        }
        else
        {
            notBeenPlayingTicks = 0;
        }
        // With fadeOutTime 25, removal comes on the 26th tick after fadeOutTicks was last reset to
        // 0.
        if (fadingOut)
        {
            fadeOutTicks++;
            if (fadeOutTicks > fadeOutTime)
                _shouldRemove = true;
        }
    }
    /// <summary>
    /// Linear search for the first channel with this exact source and name; setSoundPlaying uses it
    /// to reuse its looping channel.
    /// </summary>
    public static AudioChannel getChannel(string sound, GameObject source)
    {
        foreach (AudioChannel channel in channels)
        {
            if (channel.gameObjectSource == source && channel.name == sound)
            {
                return channel;
            }
        }
        return null;
    }
    public void destroy()
    {
        UnityEngine.Object.Destroy(go);
    }
    /// <summary>
    /// Multiplies the fade factor by the game or music volume, with music halved. Example:
    /// fadeOutTime 25, fadeOutTicks 5, gameVolume 1, and user and master volume 1 give 0.8; as
    /// music with musicVolume 1 it would be 0.4. ignoreGameVolume uses the master setting instead,
    /// skipping the intro and camera fades.
    /// </summary>
    public float getVolume()
    {
        float result = 1;
        if (fadingOut)
        {
            result = 1 - ((float)fadeOutTicks) / ((float)fadeOutTime);
        }
        if (!music)
        {
            if (ignoreGameVolume)
                result *= Audio.gameMasterVolume;
            else
                result *= Audio.gameVolume;
        }
        else
        {
            if (ignoreGameVolume)
                result *= Audio.musicMasterVolume * .5f;
            else
                result *= Audio.musicVolume * .5f;
        }
        return masterVolume * userVolume * result;
    }
    public void setVolume(float vol)
    {
        // Clamps the value to 0 to 1: 1.4 becomes 1 and -0.2 becomes 0.
        if (vol > 1f) vol = 1f;
        if (vol < 0f) vol = 0f;
        userVolume = vol;
    }
    public void setLooping(bool loop)
    {
        // Stored even when there is no source, since _update uses looping to end channels whose
        // source object is gone.
        looping = loop;
        if (source != null)
        {
            source.loop = loop;
        }
    }
}
/// <summary>
/// Per-sound caps on how many channels with the same name may exist at once.
/// </summary>
public class AudioChannelLimits
{
    public static Dictionary<string, int> limits;
    /// <summary>
    /// Lazy setup, run by tooMany; later calls keep the existing table.
    /// </summary>
    public static void init()
    {
        if (limits != null)
            return;
        limits = new Dictionary<string, int>();
        addLimit("leaves_rustle_**", 2);
    }
    public static void addLimit(string sound, int limit)
    {
        limits[sound] = limit;
    }
    /// <summary>
    /// Limits apply to the exact string passed, so a limit on a pattern name counts channels
    /// created with that same pattern. Example: with a limit of 2 and two such channels in the
    /// list, this returns true and the third request is skipped. Channels marked for removal but
    /// not yet pruned still count.
    /// </summary>
    public static bool tooMany(string sound)
    {
        init();
        if (!limits.ContainsKey(sound)) return false;
        int count = 0;
        foreach (AudioChannel channel in AudioChannel.channels)
        {
            if (channel.name == sound)
            {
                count++;
            }
        }

        return count >= limits[sound];
    }
}

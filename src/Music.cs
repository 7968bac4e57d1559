/*
 * Runs one shared music track built from synchronized layer channels, picking the track by area
 * and crossfading between arrangements as the game situation changes. staticUpdate creates the
 * track after frame 50. Each later call advances it, counts down a random gap once it stops before
 * starting another, and picks an arrangement group from recent damage and level time. play starts
 * every layer together, and update sets each layer's volume and fades the selected arrangement in
 * and the others out.
 */
using System.Collections.Generic;
using UnityEngine;
public class Music {

    public MusicDefinition definition;


    public List<Audio> layers;

    public List<AudioChannel> channels;

    public int ticks = 0;

    public int currentArragement = 0;

    public static Music music;

    public static int nextCue = 0;


    public int currentGroup = 0;
        

    public static MusicDefinition getDefinition() {
        MusicDefinition primary;
        MusicDefinition[] amb;

        if (Level.current.onBeach()) {
            primary = MusicDefinition.beach;
            amb = MusicDefinition.beachAmbients;
        } else if (Level.current.inCave()) {
            primary = MusicDefinition.caverns;
            amb = MusicDefinition.cavernAmbients;
        } else {
            primary = MusicDefinition.jungle;
            amb = MusicDefinition.jungleAmbients;
        }
        // Thirty percent of picks use the area's main track; the rest use a random ambient one.
        if (Random.Range(0, 100) < 30) {
            return primary;
        }

        return amb[Random.Range(0, amb.Length)];
    }

    public static void playMusic() {
        music.definition = getDefinition();
        // Setting -1 makes the next call treat group 0 as a change, so a fresh arrangement is
        // rolled.
        music.currentGroup = -1;
        music.setArrangementGroup(0);
        music.play();
        // Silence of 100 to 1499 update calls follows the end of this track before the next one
        // starts.
        nextCue = Random.Range(100, 1500);
    }

    public void setArrangementGroup(int arrangementGroup) {
        // A new arrangement is rolled only when the group changes, so it holds steady while the
        // group stays the same; the integer ranges exclude their upper bound, giving 0–3, 4–6 and
        // 7–9.
        if (currentGroup != arrangementGroup) {
            currentGroup = arrangementGroup;
            if (currentGroup == 0) {
                //normal
                currentArragement = Random.Range(0, 4);
            } else if (currentGroup == 1) {
                //more intense
                currentArragement = Random.Range(4, 7);
            } else if (currentGroup == 2) {
                //injured
                currentArragement = Random.Range(7, 10);
            }
        }
    }

    public static void staticUpdate() {
        if (music == null) {
            if (Time.frameCount >= 50) {
                MusicDefinition.init();
                music = new Music();
                playMusic();
            }
        }
        if (music != null) {
            music.update();
            if (!music.playing()) {
                nextCue--;
                if (nextCue <= 0) {
                    playMusic();
                }
            }
            // Damage of 20 or more within the last 1500 frames takes priority over long level
            // time.
            if (Time.frameCount - Item.lastDamage < 1500 && Item.lastDamageAmount >= 20) {
                music.setArrangementGroup(2);
            } else if (Level.current.intTicks > 3000) {
                music.setArrangementGroup(1);
            } else {
                music.setArrangementGroup(0);
            }

        }
    }

    public bool playing() {
        return channels[0].playing();
    }

    public void play() {
        int i = 1;
        channels = new List<AudioChannel>();
        foreach (MusicDefinitionArrangement a in definition.arrangements) {
            // Every arrangement restarts silent, so the new track fades in from zero.
            a.volume = 0;
        }
        foreach (MusicDefinitionLayer m in definition.layers) {
            string cname = definition.name + "layer" + i.ToString();
            if (definition.ambient) {
                cname = m.name;
                Debug.Log(cname);
            }
            AudioChannel ss = Audio.playSound(cname, Player.current.gameObject);
            ss.music = true;
            i++;
            channels.Add(ss);
        }
        foreach (AudioChannel a in channels) {
            a.source.time = 0.0f; //resynchronize all sounds.
        }
    }

    public void update() {
        ticks++;
        if (Input.GetKeyDown(KeyCode.RightBracket)) {
            currentArragement++;
        }
        if (Input.GetKeyDown(KeyCode.LeftBracket)) {
            currentArragement--;
        }

        // This also keeps rolled indices in range; for example, a roll of 8 with five arrangements
        // becomes 4.
        currentArragement = Mathf.Clamp(currentArragement, 0, definition.arrangements.Count - 1);

        for (int i = 0; i < channels.Count;i++) {
            channels[i].setVolume(definition.getVolumeForLayer(i));         
        }

        foreach (MusicDefinitionArrangement a in definition.arrangements) {
            if (a == definition.arrangements[currentArragement]) {
                // Each call moves a volume by 1/350, so a full fade between 0 and 1 takes 350
                // calls.
                a.volume += (1 / 3.5f / 100);
            } else {
                a.volume -= (1 / 3.5f / 100);
            }
            a.volume = Mathf.Clamp(a.volume, 0f, 1f);
        }
    }
}

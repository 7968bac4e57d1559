/*
 * Holds the active mod's island and drives the opening of a random-island game. overrideLevel
 * creates the island on first use, a RandomIsland when MainMenu.gameContext is "random", and maps
 * level names to the chosen screen layouts. For the "random" mod, update counts ticks and, once at
 * tick 20, starts island properties and logs story lines before running updateText. createText
 * builds an intro text layer with an OK button. updateText keeps the game paused while that button
 * exists, then fades the layer out and destroys it.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class Mod
{
    public string name;

    public string id;

    public Island island;

    public virtual string[] exceptFields()
    {
        return new string[] { "introText", "textKillButton", "textLayer" };
    }

    public string overrideLevel(string inputLevel)
    {
        // The island is created once and kept, so a later change of gameContext does not replace
        // it.
        if (island == null)
        {
            if (MainMenu.gameContext == "random")
            {
                island = new RandomIsland();
                island.init();
            }
            else
            {
                island = new Island();
                island.init();
            }
        }

        if (MainMenu.gameContext == "random")
        {
            // In random play each level name is replaced by its screen's chosen layout, with
            // "base" for names that have no screen; other contexts pass names through unchanged.
            if (randomIsland.hasScreen(inputLevel))
            {
                return randomIsland.getScreen(inputLevel).overrideName;
            }
            else
            {
                return "base";
            }
        }
        else
        {
            return inputLevel;
        }
    }
    
    public static Mod current;

    public bool killingText;

    public GUILayer textLayer;

    public List<UI> introText = new List<UI>();

    public RandomIsland randomIsland
    {
        get
        {
            if (island is RandomIsland)
            {
                return island as RandomIsland;
            }
            return null;
        }
    }

    public void weatherChanged(LevelWeather lw)
    {
        // A null weather logs a fixed message; a weather with an empty progress text logs nothing.
        if (lw == null)
        {
            JournalTabLog.log("天气澄澈", false);
        }
        else if (lw.progressText() != string.Empty)
        {
            JournalTabLog.log(lw.progressText(), false);
        }
    }

    public int ticks;

    public bool textKilled;

    public UI textKillButton;

    public virtual void update()
    {
        current = this;
        if (id == "random")
        {
            ticks++;
            // ticks only grows, so this block runs a single time, on the twentieth update.
            if (ticks == 20 && randomIsland != null)
            {
                // The property loop and getLines run only when the island is a RandomIsland.
                if (island != null)
                {
                    foreach (IslandProperty prop in randomIsland.properties)
                    {
                        prop.gameStarted();
                    }
                }

                List<string> lines = randomIsland.getLines();
                lines.Reverse();

                foreach (string s in lines)
                {
                    JournalTabLog.storyGiven = true;
                    JournalTabLog.log(s, false);
                }
            }

            updateText();
        }
    }

    public void createText()
    {
        GUIHelper gh = new GUIHelper();

        gh.makeNewLayer();

        gh.layerOverride.t = 0.03f;

        gh.layerOverride.manualFade = true;

        textLayer = gh.layerOverride;

        List<Layout> outLayout = new List<Layout>();

        string[] lines = new string[]
        {
            "一些岛屿非常舒适，一些则难以忍受 - 祝你好运！",
        };

        foreach (string line in lines)
        {
            // The handwriting font is set only around this one text call and reset right after, so
            // later UI keeps the default font.
            UI.defaultFont = "Handwriting";
            UI t = gh.text(line, 1.0f, 500);
            t.inFrontOfFade();
            UI.defaultFont = string.Empty;

            outLayout.Add(gh.pad(t, 1.0f, 0.25f));
        }

        Layout all = gh.vert(outLayout.ToArray(), 0.05f);

        introText = all.flatten();

        gh.attachLayout(all, gh.screenWidth / 2.0f, gh.screenHeight / 2.0f);

        textKillButton = gh.button(string.Empty, "OK");
        textKillButton.inFrontOfFade();
        // The button joins introText so the fade-out in updateText destroys it along with the
        // text.
        introText.Add(textKillButton);

        gh.attachLayout(gh.horiz(new object[] { textKillButton }), UI.screenWidth - 2, 2);
    }

    public void updateText()
    {
        // Pauses the game for as long as the OK button exists; clearing the button during fade-out
        // releases the pause.
        GameManager.pausedOverride = textKillButton != null;

        if (textKillButton != null && textKillButton.mHit())
        {
            // start game
            List<string> lines = randomIsland.getLines();
            lines.Reverse();

            foreach (string s in lines)
            {
                JournalTabLog.storyGiven = true;
                JournalTabLog.log(s, false);
            }
            killingText = true;
        }

        if (textLayer != null && !killingText)
        {
            // t has no cap here, so a layer shown for 100 calls reaches about 3.03, and the
            // fade-out then takes about 101 calls to drop to zero.
            textLayer.t += 0.03f;
            CameraControl.current.setFade("menufade", 1.0f);
        }

        if (killingText && textLayer != null)
        {
            textLayer.t -= 0.03f;
            textKillButton = null;
            textLayer.fadeDirection = -1;
            if (textLayer.t <= 0.0f)
            {
                foreach (UI u in introText)
                {
                    u.destroy();
                }

                // Nulling the layer stops both fade branches from running again.
                textLayer = null;
            }
        }
    }
}

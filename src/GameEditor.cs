/*
 * Runs an in-game level editor as a single static instance that is advanced once per frame through
 * staticUpdate. initGameEditor builds a row of mode buttons, a column of buttons for the known
 * levels, spheres for the island map, and the tile and layer panels, then clears the scene and
 * loads currentLevel. Each update turns button clicks into the selected mode. Entering Test mode
 * snapshots the items as hibernated strings and leaving it rebuilds them, so play during a test
 * does not change the edited level. Saving works only while Save is selected and no test is
 * running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEditor
{
    /// <summary>
    /// The single editor instance, created by initGameEditor. staticUpdate does nothing while it is
    /// null, and PlayerMovement.updateDepth3D reads the island map through it.
    /// </summary>
    public static GameEditor editor;
    public PlaceTilesUI tilesUI;
    public LayerUI layerUI;
    /// <summary>
    /// True while Test mode is active. Only update changes it, because the switch from false to
    /// true takes the item snapshot and the switch back restores it.
    /// </summary>
    public bool running;

    public UI saveButton;
    public UI loadButton;
    public UI placeButton;
    public UI testButton;
    public UI layerButton;
    public UI selected;

    /// <summary>
    /// Differs from saveButton, which only selects Save mode. This button is shown only in that
    /// mode and is the one that writes the level.
    /// </summary>
    public UI actualSaveButton;

    public List<UI> buttons = new List<UI>();
    public List<UI> loadButtons = new List<UI>();
    public List<LevelLayer> layers = new List<LevelLayer>();

    public IslandMapDefinition imd;

    /// <summary>
    /// Hibernated strings for every item except the player's held item. The list is filled when a
    /// test starts and replayed when it ends.
    /// </summary>
    public List<string> serializedItems = new List<string>();

    /// <summary>
    /// Minimum number of layers. The layer list is padded up to this count both at setup and after
    /// each load.
    /// </summary>
    public static int layersCount = 10;
    /// <summary>
    /// Static, so it keeps its value if the editor is created again. save does nothing while it is
    /// empty, and load then only clears items.
    /// </summary>
    public static string currentLevel = String.Empty;

    /// <summary>
    /// Leaves out the item the current player holds, so a test run neither copies it nor destroys
    /// it.
    /// </summary>
    public bool shouldSerialize (Item i) {
        if (i == Player.current.item) {
            return false;
        }

        return true;
    }

    public void serializeItems () {
        // Replaces the list instead of appending to it, so repeated test runs do not pile up old
        // snapshots.
        this.serializedItems = new List<string>();
        foreach (Item item in Item.allItems) {
            if (!this.shouldSerialize(item)) {
                continue;
            }

            String s = LevelHibernate.hibernateItem(item);
            this.serializedItems.Add(s);
        }
    }

    public void deserializeItems () {
        // Loops over a clone, so the loop is not disturbed if destroying an item changes allItems.
        foreach (Item item in Item.allItems.clone()) {
            if (!this.shouldSerialize(item)) {
                continue;
            }

            item.destroy();
        }

        foreach (String s in serializedItems) {
            Item.allItems.Add(LevelHibernate.unhibernateItem(s));
        }
    }

    public void update () {



        // Level buttons are visible only while Load is selected. A click on one uses its label as
        // currentLevel and loads that level straight away.
        foreach (UI button in loadButtons) {
            if (selected == loadButton) {
                button.show(true);
            } else {
                button.hide();
            }
            if (button.mHit()) {
                Button realButton = button as Button;
                currentLevel = realButton.textDisplay.text;
     
                this.load();
            }
        }

        // Clears the weather and sets all three water levels to -1000 on every editor frame.
        Level.current.setWeather (null, -1);
        Level.current.waterLevel = -1000f;
        Level.current.waterLevelLow = -1000f;
        Level.current.waterLevelHigh = -1000f;

        // On entering Test, the player is moved 20 units up. The items are snapshotted before
        // LevelPostprocessor runs, so the snapshot holds their state from before postprocessing.
        if (selected == testButton) {
            if (!running) {
                Player.current.transform.position = Vector3.up * 20;
                this.serializeItems();

                LevelPostprocessor.postProcess();
            }

            running = true;
        } else {
            // Leaving Test destroys the current items and rebuilds them from the snapshot.
            if (running) {
                this.deserializeItems();
            }

            running = false;
        }

        // The last mode button clicked becomes selected. If several report a hit in the same
        // frame, the later one in the list wins.
        foreach (UI button in buttons) {
            button.useApproximateMouseOver = true;

            if (button.mHit()) {
                selected = button;
            }

            if (selected == button) {
                button.setTexture("buttonselected");
            } else {
                button.setTexture("button");
            }
        }

        if (selected == saveButton) {
            actualSaveButton.show(true);
        } else {
            actualSaveButton.hide();
        }

        // Ignored during Test, so the items as they are during a test run are never saved.
        if (!running && actualSaveButton.mHit()) {
            Debug.Log("正在保存" + Time.frameCount);
            this.save();
        }

        layerUI.update();
    }

    public void save () {
        if (currentLevel != String.Empty) {
            LevelHibernate.hibernateLevel(currentLevel, true, true);
        }
    }

    /// <summary>
    /// Spares every item that has the Player property. shouldSerialize is narrower and spares only
    /// the held item.
    /// </summary>
    public void clearItems () {
        foreach (Item i in Item.allItems.clone()) {
            if (i.hasProperty("Player")) {
                continue;
            }
            i.destroy();
        }
    }

    /// <summary>
    /// Items are cleared even when no level is named, which leaves an empty scene.
    /// </summary>
    public void load () {
        this.clearItems();
        if (currentLevel != String.Empty) {
            LevelHibernate.unhibernateLevel(currentLevel, true);
            if (LevelHibernate.last != null) {
                // The list is taken by reference, so the padding below also extends
                // LevelHibernate.last.layers. For example, a level with 4 layers gets 6 new empty
                // LevelLayer entries.
                layers = LevelHibernate.last.layers;
            }

            while (layers.Count < GameEditor.layersCount) {
                layers.Add(new LevelLayer());
            }
        }
    }

    public void setupUI () {
        
        // Pads the list before any level is loaded, so layerUI has at least layersCount layers to
        // show.
        while (layers.Count < GameEditor.layersCount) {
            layers.Add(new LevelLayer());
        }

        this.loadButton = this.createButton("Load");
        this.saveButton = this.createButton("Save");
        this.testButton = this.createButton("Test");
        this.placeButton = this.createButton("Place");
        this.layerButton = this.createButton("Layer");

        // Load starts out selected, so the level buttons are visible on the first frame.
        this.selected = this.loadButton;

        this.buttons = new List<UI>{
            this.loadButton,
            this.saveButton,
            this.testButton,
            this.placeButton,
            this.layerButton
        };

        GUIHelper guiHelper = new GUIHelper();
        Layout l = guiHelper.horiz(this.buttons.ToArray(), 0);
        guiHelper.attachLayout(l, 2.5f, UI.screenHeight - 0.25f);

        this.loadButtons = new List<UI>();

        foreach (String name in GameEditorLevels.listLevels()) {
            UI button = this.createButton(name);
            this.loadButtons.Add(button);
        }

        Layout l2 = guiHelper.vert(this.loadButtons.ToArray(), 0.1f);
        guiHelper.attachLayout(l2, 1f, UI.screenHeight - 1f - l2.getHeight() / 2);

        this.actualSaveButton = this.createButton("保存关卡");
        this.actualSaveButton.x = this.actualSaveButton.width / 2;
        this.actualSaveButton.y = UI.screenHeight - this.actualSaveButton.height / 2 - 1;
    }

    public UI createButton (string name) {
        var g = new GUIHelper();
        Button b = g.button("button", name);
        b.useApproximateMouseOver = true;
        return b;
    }

    /// <summary>
    /// The order matters. The UI and the island map are built first, layerUI is linked back to this
    /// editor, and only then are non-player items cleared and currentLevel loaded.
    /// </summary>
    public static void initGameEditor () {
        editor = new GameEditor();
        editor.setupUI();

        editor.setupIslandMap();
        editor.tilesUI = PlaceTilesUI.create();
        editor.layerUI = new LayerUI();
        editor.layerUI.create();
        editor.layerUI.editor = editor;

        editor.clearItems();

        editor.load();
    }

    public Vector3 mapToWorldPoint (Vector3 mp) {
        // Map points are 2D, so map y becomes world z. The point is shifted by -20 on x and z and
        // then scaled by 80. For example, map (20, 20) becomes the world origin and (21, 20)
        // becomes (80, 0, 0).
        Vector3 pos = new Vector3(mp.x, 0, mp.y);
        pos += Vector3.left * 20f;
        pos += Vector3.back * 20f;
        return pos * 80f;
    }

    public void setupIslandMap ()
    {
        imd = new IslandMapDefinition();
        imd.setup();
        // Create gameobject for each point.
        foreach (IslandMapPointDefinition point in imd.points)
        {
            // Each map point gets a sphere of scale 10 at its world position. The spheres are not
            // stored in any field.
            GameObject newSphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            Vector3 sphereWorld = mapToWorldPoint(point.position);
            newSphere.transform.localScale = Vector3.one * 10f;
            newSphere.transform.position = sphereWorld;
        }
    }

    /// <summary>
    /// Per-frame entry point. It does nothing until initGameEditor has run.
    /// </summary>
    public static void staticUpdate () {
        if (editor != null) {
            editor.update();
        }
    }
}

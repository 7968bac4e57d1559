/*
 * Runs the player character for a Unity scene. Start sets up global systems, physics layer rules,
 * the player's Item and survival properties, and the animator, then loads the main menu level.
 * FixedUpdate, Update and LateUpdate then do each frame's work: buoyancy, developer keys,
 * lighting, death checks, level-switch detection, movement, item use and spine aiming. An integer
 * state machine sequences item use, throwing, death and level transitions; state holds the mode,
 * stateTicks counts Update calls, and changeState sets one and zeroes the other. A level switch
 * runs from updateLevelSwitching, which records where the player left, through the fades in
 * updateInLevelSwap, into finishSwitch or the random-island path, which call SwitchToLevel and
 * place the player at the matching edge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Player : MonoBehaviour
{
    public DeadPrompt deadPrompt = new DeadPrompt();

    /// <summary>
    /// Bodies currently touching the player, keyed by their instance ID as a string.
    /// OnCollisionEnter adds an entry, OnCollisionExit removes it, and SwitchToLevel replaces the
    /// whole dictionary because the old level's objects are gone.
    /// </summary>
    Dictionary<string, Collision> collisions = new Dictionary<string, Collision>();

    /// <summary>
    /// Replaced in resetProperties. updateCampfireInformation fills it with the current level and
    /// position when it is missing or was recorded under another game context.
    /// </summary>
    public CampfireInformation campfireInformation = new CampfireInformation();

    /// <summary>
    /// Scaled by 4 into the player light's intensity each Update, so the default 1.0 gives an
    /// intensity of 4.
    /// </summary>
    public float lightLevel = 1.0f;

    public CraftingScreenDragSet csds = new CraftingScreenDragSet();

    /// <summary>
    /// Endpoints between which updateInLevelSwap moves the player during both level-swap states,
    /// but only while doTransition is set.
    /// </summary>
    public Vector3 transitionStart = Vector3.zero;
    public Vector3 transitionEnd = Vector3.zero;

    /// <summary>
    /// Incremented once per Update.
    /// </summary>
    public int lastShot = 1000;
    /// <summary>
    /// Counts Update calls since the last SwitchToLevel. Once everSwitchedLevels is set, a switch
    /// is refused while this is below 10. The first switch passes whatever the value, because
    /// everSwitchedLevels starts false.
    /// </summary>
    public int lastSwitchedLevels = 100;

    /// <summary>
    /// Used only by the render-analysis G key. initialState records each light's enabled flag the
    /// first time it is toggled, so turning lights back on restores the lights that were on before
    /// instead of enabling every light.
    /// </summary>
    public bool lightsEnabled = true;
    public Dictionary<GameObject, bool> initialState = new Dictionary<GameObject, bool>();

    /// <summary>
    /// Set in Start and read across the game as the active player.
    /// </summary>
    public static Player current;

    /// <summary>
    /// Position the player is moved to when a level loads without a cache clear, and when
    /// outOfBounds reports true.
    /// </summary>
    public static Vector3 startLocation;

    /// <summary>
    /// state holds one of the state constants below. stateTicks is incremented once per Update and
    /// zeroed by changeState, so every timing rule in this class is counted in Update calls.
    /// </summary>
    public int state;
    public int stateTicks;

    /// <summary>
    /// Gameplay states run from 0 to 8, and the two level-transition states sit at 100 and 101,
    /// apart from them.
    /// </summary>
    public static int stateNormal = 0;
    public static int stateHanging = 1;
    public static int stateClimbing = 2;
    public static int stateCrawling = 3;
    public static int stateUsingItem = 4;
    public static int stateThrowingItem = 5;
    public static int stateSwimming = 6;
    public static int stateDead = 7;
    public static int stateTreadWater = 8;

    /// <summary>
    /// stateSwappingLevel covers the fade-out before a switch, and stateFadeLevelIn covers the
    /// fade-in after it. While in stateFadeLevelIn, changeState ignores every request that is not
    /// forced.
    /// </summary>
    public static int stateSwappingLevel = 100;
    public static int stateFadeLevelIn = 101;

    /// <summary>
    /// Static, so the target survives the level teardown. targetLevelSide is the edge of the new
    /// level to arrive at ("L", "R", "T" or "B"); updateLevelSwitching sets it and finishSwitch
    /// matches switches against it.
    /// </summary>
    public static string targetLevel;
    public static string targetLevelSide;

    public Vector3 lastTarget = Vector3.zero;

    /// <summary>
    /// Captured when a use starts. Its definition's useLength and useTrigger time the use in
    /// updateItemUsage, even if the selected item changes during the use.
    /// </summary>
    public Item usingItem;
    public GameObject playerMesh;
    public GameObject swingObject;

    /// <summary>
    /// Length of the level fade in Update calls. At the 60 fps target set in Start, 15 ticks is a
    /// quarter of a second.
    /// </summary>
    public static int fadeLength = 15;

    /// <summary>
    /// A snapshot taken when the player leaves a level. fromPosition is the label from
    /// getLevelSwitchPosition, and fromLevelSwitchLevel is the switch's "level" property or empty.
    /// fromBelowWater and fromBelowWaterHeight let finishSwitch keep the same height relative to
    /// the water.
    /// </summary>
    public string fromLevel;
    public string fromLevelSwitchLevel;
    public string fromPosition;
    public bool fromBelowWater;
    public float fromBelowWaterHeight;

    public Item item;
    public GameObject textObject;
    public Animator animator;
    public PlayerAnimation playerAnimation;
    public PlayerMovement playerMovement;
    public ItemPropertyBreathing breathing;
    public ItemPropertyHunger hunger;
    public ItemPropertyThirst thirst;
    public ItemPropertyTemperature temperature;
    public ItemPropertyWetness wetness;
    public ItemPropertyHanging propertyHanging;
    /// <summary>
    /// Consecutive Update calls with more than a quarter of the collider below the water line; set
    /// back to 0 as soon as that stops.
    /// </summary>
    public int underwaterTime;
    public GameObject playerLight;
    public PlayerLevelSwitching pls;
    public GameObjectHelper helper;
    public ExtensibleInterface handInterface;
    public MapInterface mapInterface;
    public JournalInterface journalInterface;
    public ExtensibleInterface inventoryInterface;
    public QuickSlotInterface quickInterface;

    /// <summary>
    /// Static, so the intro music plays at most once per run even if showIntro is called again.
    /// </summary>
    public static bool playedIntroMusic;
    public bool fastForwarding;

    /// <summary>
    /// fpsDisplay is created on demand, only with renderAnalysis enabled and outside the main menu.
    /// renderMode cycles 0, 1, 2 as an index into the rendering paths used in Update.
    /// </summary>
    private UI fpsDisplay;
    private int renderMode;
    /// <summary>
    /// frameCount counts Update calls since lastReset. Once more than a second has passed, fps
    /// takes that count and the window restarts.
    /// </summary>
    public int fps;
    public int frameCount;
    public float lastReset;

    /// <summary>
    /// currentAnim is written into textObject's TextMesh on every Update.
    /// </summary>
    public string currentAnim;
    public int currentAnimLength;
    public bool canDisplayImpact;
    /// <summary>
    /// Written in LateUpdate from the mouse position, and only while the player faces the mouse,
    /// stands still and is in the normal state.
    /// </summary>
    public Vector3 aimingVector;
    public float aimingAngle;

    /// <summary>
    /// A read-only pass-through to playerMovement.direction; code in this class sets that to 1 for
    /// right and -1 for left.
    /// </summary>
    public int direction
    {
        get
        {
            return playerMovement.direction;
        }
    }

    // Use this for initialization
    void Start()
    {

        // Skipped when the scene has no skybox, because there would be nothing to copy.
        if (RenderSettings.skybox != null)
        {
            RenderSettings.skybox = new Material(RenderSettings.skybox); //Since we're changing the position of the sun - we want a different skybox for each game so we'll copy these
        }

        // helper wraps this GameObject for shared helper code.
        helper = new GameObjectHelper();
        helper.go = this.gameObject;

        CachedAccess.resetCameras();

        // The bitwise complement of the mask from cullingMask leaves the player light lighting
        // every layer except the inventory-items layer.
        playerLight = GameObject.Find("PlayerLight");
        playerLight.light.cullingMask = ~GameConfig.cullingMask(GameConfig.layerInventoryItems);

        // Many timings here count frames (stateTicks, fadeLength, the 10-tick switch debounce), so
        // their real duration depends on this frame rate.
        Application.targetFrameRate = 60;
        GameManager.init();
        GameConfig.setupDetails();

        MaterialTypes.init();

        new IconManager();

        ColorCorrection.current = new ColorCorrection();

        playerAnimation = new PlayerAnimation();
        playerAnimation.player = this;

        GameObjectTools.currentCamera = Camera.allCameras[0];

        // A clone of the scene's TextBase object, parented to the player with its renderer hidden.
        // Update still writes currentAnim into it every frame.
        textObject = Instantiate(GameObject.Find("TextBase")) as GameObject;
        textObject.transform.parent = transform;
        textObject.renderer.enabled = false;

        int music = UnityEngine.Random.Range(1, 3);
        music = 1;
        Audio.setMusic("音乐" + music);

        // Assigned before the first SwitchToLevel and before the rest of setup, so anything that
        // reads the static from then on sees this instance.
        current = this;

        MainMenu.gameContext = "mainmenu";

        // fromBox is true, so a missing main menu level logs no error. SwitchToLevel then sets
        // MainMenu.assetsNotFound and builds a bare Level and WaterController, and Update returns
        // early after that.
        SwitchToLevel("mainmenu", true);

        // playerMesh is the "man" child, which the animator drives. swingObject is a separate cube
        // with a Rigidbody.
        playerMesh = transform.FindChild("man").gameObject;
        swingObject = GameObject.CreatePrimitive(PrimitiveType.Cube);
        swingObject.AddComponent("Rigidbody");

        // The player lives on layer 8, and its collisions with layer 9 are explicitly switched on.
        gameObject.layer = 8;

        Physics.IgnoreLayerCollision(8, 9, false);
        // UI ignores the default layer. Water ignores itself, the terrain-only layer ignores
        // itself, and normal objects ignore terrain-only.
        Physics.IgnoreLayerCollision(GameConfig.layerUI, 0, true);

        Physics.IgnoreLayerCollision(GameConfig.layerNormalWater, GameConfig.layerNormalWater);
        Physics.IgnoreLayerCollision(GameConfig.layerOnlyTerrain, GameConfig.layerOnlyTerrain);
        Physics.IgnoreLayerCollision(GameConfig.layerNormal, GameConfig.layerOnlyTerrain);

        // The normal, water and player layers all stop colliding with the inventory-item, UI and
        // terrain-only layers.
        int[] layers = { GameConfig.layerNormal, GameConfig.layerNormalWater, 8 };
        foreach (int layer in layers)
        {
            Physics.IgnoreLayerCollision(GameConfig.layerInventoryItems, layer, true);
            Physics.IgnoreLayerCollision(GameConfig.layerUI, layer, true);
            Physics.IgnoreLayerCollision(GameConfig.layerOnlyTerrain, layer, true);
        }

        // Together with the self-ignore above, this leaves the terrain-only layer colliding with
        // layer 0 alone. For example, with layerOnlyTerrain at 12, the pairs (12,1) through
        // (12,31) except (12,12) are ignored here, and (12,12) was ignored earlier.
        for (int i = 0; i < 32; i++)
        {
            if (i != GameConfig.layerOnlyTerrain && i != 0)
            {
                Physics.IgnoreLayerCollision(GameConfig.layerOnlyTerrain, i, true);
            }
        }

        // resetProperties adds the Item component if it is missing, so it must run before the
        // GetComponent lookup just below.
        resetProperties();

        item = gameObject.GetComponent("Item") as Item;

        playerMovement = new PlayerMovement();
        playerMovement.player = this;

        // Impact, strike and swing clips get a zero cross-fade so they start at once, and hang
        // clips get 0.1. The composites pair each start clip with its cycle clip, and the directed
        // cross-fade covers hang_out into jump_start.
        animator = new Animator();
        animator.go = playerMesh;
        animator.setCrossFade("impact", 0f);
        animator.setCrossFade("impact_small", 0f);
        animator.setCrossFade("impact_medium", 0f);
        animator.setCrossFade("impact_large", 0f);
        animator.setCrossFade("hang", 0.1f);
        animator.setCrossFade("hang_out", 0.1f);
        animator.setCrossFade("hang_onehand", 0.1f);
        animator.setCrossFade("hang_onehand_out", 0.1f);
        animator.setCrossFade("strike_axe", 0f);
        animator.setCrossFade("swing", 0f);
        animator.setComposite("jump_start", "jump_cycle", 20f);
        animator.setComposite("point_in", "point_cycle", 20f);
        animator.setDirectedCrossFade("hang_out", "jump_start", 0.01f);

        pls = new PlayerLevelSwitching();
        pls.player = this;

        // The collider gets its own material from Tools.clonePhysicsMaterial, and
        // updateStandingOnItem rewrites that material's friction on every physics step.
        rigidbody.mass = GameConfig.playerMass;
        collider.material = Tools.clonePhysicsMaterial(collider.material);

        BinarySerializationTest.init();
    }

    /// <summary>
    /// Tears down whichever of the five interfaces exist and rebuilds them all from the current
    /// inventory type. The type string is reused with "backpack" swapped out; for example,
    /// "backpack_medium" yields "inventory_medium" and "quickslot_medium". Positions 1 to 4 place
    /// the inventory, crafting, map and quick-slot panels.
    /// </summary>
    public void resetHandInterface()
    {
        if (journalInterface != null) journalInterface.destroy();
        if (handInterface != null) handInterface.destroy();
        if (mapInterface != null) mapInterface.destroy();
        if (inventoryInterface != null) inventoryInterface.destroy();
        if (quickInterface != null) quickInterface.destroy();
        handInterface = CraftingInterface.createCraftingInterface(Recipe.contextHands, "crafting-hands");
        mapInterface = MapInterface.createMapInterface();
        journalInterface = JournalInterface.createJournalInterface();
        quickInterface = QuickSlotInterface.createQuickSlotInterface(PlayerState.playerState.currentInventoryType.Replace("backpack", "quickslot"));
        inventoryInterface = ExtensibleInterface.createExtensibleInterface(PlayerState.playerState.currentInventoryType.Replace("backpack", "inventory"));

        // Sizes the inventory before the quick slot is attached below it, so the openHeight read
        // for the attach offset is already the new one.
        updateInventorySize();

        if (handInterface != null)
        {
            handInterface.setPosition(2);
        }

        if (mapInterface != null)
        {
            mapInterface.setPosition(3);
        }

        if (inventoryInterface != null)
        {
            inventoryInterface.setPosition(1);
        }

        if (quickInterface != null)
        {
            quickInterface.setPosition(4);
            // The quick slot follows the inventory at an offset of half the inventory's open
            // height, below it. updateInventorySize later re-derives this offset whenever the size
            // changes.
            quickInterface.attached = inventoryInterface;
            quickInterface.attachedX = 0;
            quickInterface.attachedY = -inventoryInterface.openHeight / 2;
        }
    }

    /// <summary>
    /// Maps the inventory type name to a size class: 0 by default, 1 when the name contains
    /// "medium", 2 when it contains "heavy". Heavy is checked last, so a name containing both words
    /// gets 2.
    /// </summary>
    public void updateInventorySize()
    {
        int type = 0;

        if (PlayerState.playerState.currentInventoryType.Contains("medium"))
        {
            type = 1;
        }
        
        if (PlayerState.playerState.currentInventoryType.Contains("heavy"))
        {
            type = 2;
        }

        Vector2 inventorySize = QuickSlotInterface.getInventorySize(type);
        inventoryInterface.openWidth = inventorySize.x;
        inventoryInterface.openHeight = inventorySize.y;

        // An attached quick slot keeps whichever side it is on. If its y is above the inventory's,
        // the offset is +openHeight/2, otherwise -openHeight/2; an open height of 4 gives +2 or
        // -2.
        if (quickInterface.attached != null)
        {
            if (quickInterface.y > inventoryInterface.y)
            {
                quickInterface.attachedX = 0;
                quickInterface.attachedY = inventoryInterface.openHeight / 2;
            } else
            {
                quickInterface.attachedX = 0;
                quickInterface.attachedY = -inventoryInterface.openHeight / 2;
            }
        }
    }

    /// <summary>
    /// Re-points the existing inventory and quick-slot windows at the models for the current
    /// inventory type and rebuilds the quick slot, without recreating the windows the way
    /// resetHandInterface does.
    /// </summary>
    public void resetInventoryModel()
    {
        inventoryInterface.setModel(PlayerState.playerState.currentInventoryType.Replace("backpack", "inventory"));
        quickInterface.setModel(PlayerState.playerState.currentInventoryType.Replace("backpack", "quickslot"));
        quickInterface.updateSize();
        quickInterface.buildInventory();

        updateInventorySize();
    }

    /// <summary>
    /// Each field is nulled after destroy, so updateSwapItems and resetHandInterface treat the
    /// window as absent instead of using a destroyed one.
    /// </summary>
    public void destroyHandInterface()
    {
        if (handInterface != null)
        {
            handInterface.destroy();
            handInterface = null;
        }

        if (mapInterface != null)
        {
            mapInterface.destroy();
            mapInterface = null;
        }

        if (journalInterface != null)
        {
            journalInterface.destroy();
            journalInterface = null;
        }

        if (inventoryInterface != null)
        {
            inventoryInterface.destroy();
            inventoryInterface = null;
        }

        if (quickInterface != null)
        {
            quickInterface.destroy();
            quickInterface = null;
        }
    }

    public void OnApplicationQuit()
    {
        // Saving is skipped when quitting from the main menu, since no game is in progress then.
        if (!MainMenu.inMainMenu)
        {
            LevelHibernate.quickSave();
        }
    }

    /// <summary>
    /// Rebuilds the player's Item from scratch: campfire data is renewed, state goes back to
    /// normal, the Item component is found or added, and every property is stripped and replaced.
    /// The property fields on this class are re-bound to the new instances, so a reference kept
    /// from an earlier call becomes stale.
    /// </summary>
    public void resetProperties()
    {
        campfireInformation = new CampfireInformation();

        state = stateNormal;
        Item item;
        if (gameObject.GetComponent("Item") != null)
        {
            item = gameObject.GetComponent("Item") as Item;
        }
        else
        {
            item = gameObject.AddComponent("Item") as Item;
        }

        // Iterates over a copy because removeProperty changes item.properties during the loop.
        foreach (ItemProperty ip in Tools.clone(item.properties))
        {
            item.removeProperty(ip);
        }

        ItemPropertyPlayer ipp = new ItemPropertyPlayer();
        ipp.environment.animalSize = AnimalBehaviourEnvironment.sizePlayer;

        item.definition.name = "player";
        item.definition.material = "flesh";
        item.definition.craftingScreenDepth = 11;
        item.addProperty(ipp);
        item.addProperty(new ItemPropertyDamageTotal());
        item._rigidbody = rigidbody;
        item.definition.windModifier = 0;

        breathing = new ItemPropertyBreathing();
        item.addProperty(breathing);

        wetness = new ItemPropertyWetness();
        item.addProperty(wetness);

        // Temperature is looked up by name after the other properties are added, not created here.
        // hunger and thirst are the instances owned by the new player property.
        temperature = item.getProperty("Temperature") as ItemPropertyTemperature;
        hunger = ipp.hunger;
        thirst = ipp.thirst;

        // Both capacities are set to 20000; showIntro then starts thirst at 80% of this, which is
        // 16000.
        hunger.capacity = 20000;
        thirst.capacity = 20000;
    }

    public void init()
    {

    }

    void OnCollisionExit(Collision collision)
    {
        collisions.Remove(collision.gameObject.GetInstanceID().ToString());
    }

    /// <summary>
    /// Only the first Collision for a given object is kept. A repeat enter without an exit in
    /// between is ignored, and the key's existence is checked to avoid the duplicate-key exception
    /// from Add.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!collisions.ContainsKey(collision.gameObject.GetInstanceID().ToString()))
        {
            collisions.Add(collision.gameObject.GetInstanceID().ToString(), collision);
        }
    }

    public int lastHit;

    /// <summary>
    /// stateTicks always restarts at 0 on an accepted change. During stateFadeLevelIn only a forced
    /// change passes; for example, changeState(stateDead) is ignored until updateInLevelSwap forces
    /// stateNormal.
    /// </summary>
    public void changeState(int newState, bool force = false)
    {
        if (state == stateFadeLevelIn && !force)
        {
            return;
        }

        state = newState;
        stateTicks = 0;
    }

    /// <summary>
    /// Damage properties are only flagged with _shouldRemove, not removed here. Movement is rebuilt
    /// and any hang reference dropped, and the change to stateNormal itself may be ignored during a
    /// fade-in.
    /// </summary>
    public void reset()
    {
        foreach (ItemProperty property in Tools.clone(item.properties))
        {
            if (property is ItemPropertyDamage)
            {
                property._shouldRemove = true;
            }
        }

        changeState(stateNormal);
        playerMovement = new PlayerMovement();
        playerMovement.player = this;
        propertyHanging = null;
    }

    void FixedUpdate()
    {
        // Standing-on-item handling runs first, so friction and platform velocity are set before
        // the game manager and the camera update for this physics step.
        updateStandingOnItem();

        GameManager.fixedUpdate();

        updateCamera();

        if (gameObject.rigidbody == null)
        {
            return;
        }

        // Buoyancy cancels the submerged fraction of gravity. Fully under (amount 1), the upward
        // force equals the weight and the body floats neutrally; half under, half the weight is
        // offset.
        if (underWater())
        {
            gameObject.rigidbody.AddForce(-Physics.gravity * rigidbody.mass * underWaterAmount());
        }
    }

    /// <summary>
    /// Positive above the water line and negative below, measured from the transform's pivot at the
    /// water level for its x.
    /// </summary>
    public float relativeToWaterLevel()
    {
        float level = WaterController.current.levelFor(transform.position.x);

        return transform.position.y - level;
    }

    /// <summary>
    /// The fraction of the collider's vertical bounds below the water line, from 0 to 1. For
    /// example, bounds from y 0 to 2 with water at 0.5 give (0.5 - 0) / 2 = 0.25.
    /// </summary>
    public float underWaterAmount()
    {
        Bounds b = rigidbody.collider.bounds;
        float waterLevel = WaterController.current.levelFor(transform.position.x);

        if (b.max.y < waterLevel)
        {
            return 1;
        }

        if (b.min.y > waterLevel)
        {
            return 0;
        }

        return (waterLevel - b.min.y) / (b.max.y - b.min.y);
    }

    /// <summary>
    /// Tests only the pivot point, so it can disagree with underWaterAmount, which uses the
    /// collider's bounds.
    /// </summary>
    public bool underWater()
    {
        float waterLevel = WaterController.current.levelFor(transform.position.x);
        return transform.position.y < waterLevel;
    }

    /// <summary>
    /// True only during an item use whose selected item carries the Throwable property.
    /// </summary>
    public bool overrideThrowing()
    {
        if (state == Player.stateUsingItem)
        {
            if (getCurrentItem() != null && getCurrentItem().hasProperty("Throwable"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Repeat-use items start while the left button is held; other items need a fresh click from
    /// MouseTools.mouseClicking. With nothing selected, the result is false.
    /// </summary>
    public bool mouseDownForStartUse()
    {
        if (getCurrentItem() == null)
        {
            return false;
        }

        if (getCurrentItem().definition.repeatUse)
        {
            return Input.GetMouseButton(0);
        }

        return MouseTools.mouseClicking(0);
    }

    /// <summary>
    /// Starts a use only from the normal state, with the pointer off every UI and inventory, and
    /// only for items whose useLength is positive. A throw calls throwItem on tick 5 and returns to
    /// normal after tick 10. A use fires useItem on exactly tick useTrigger, ends after useLength,
    /// and walking cancels it.
    /// </summary>
    private void updateItemUsage()
    {
        if (mouseDownForStartUse())
        {
            if (state == Player.stateNormal && !UI.mouseOverAny() && !FlexibleInventory.mouseOverGlobal())
            {
                if (getCurrentItem() != null && getCurrentItem().definition.useLength > 0)
                {
                    usingItem = getCurrentItem();
                    changeState(Player.stateUsingItem);
                    foreach (ItemProperty property in usingItem.properties)
                    {
                            property.startUse();
                    }
                }
            }
        }

        if (state == Player.stateThrowingItem)
        {
            if (stateTicks == 5)
            {
                throwItem();
            }

            if (stateTicks > 10)
            {
                changeState(Player.stateNormal);
            }
        }
        else if (state == Player.stateUsingItem)
        {
            if (playerMovement.walking)
            {
                changeState(Player.stateNormal);
            }

            // For example, with useLength 30 and useTrigger 12, the effect happens on tick 12 and
            // the use ends once stateTicks reaches 31. A held repeat-use item then restarts, but
            // only when the animation is near its end (above 0.99) or near its start (below 0.2).
            if (stateTicks > usingItem.definition.useLength)
            {
                if (usingItem.definition.repeatUse && Input.GetMouseButton(0) && Item.currentDragging == null)
                {
                        //unnecessary, but this continues to apply in the case of menus.
                        if (Item.currentDragging == null)
                        {
                                if (animator.currentProgress > 0.99f || animator.currentProgress < 0.2f)
                                {
                                    // Forced, so the restart happens whatever the current state;
                                    // the forced change also zeroes stateTicks.
                                    changeState(Player.stateUsingItem, true);
                                    foreach (ItemProperty property in usingItem.properties)
                                    {
                                        property.startUse();
                                    }
                                    stateTicks = 0;
                                }
                        }
                } else
                {
                    changeState(Player.stateNormal);
                }
            } else
            {
                if (stateTicks == usingItem.definition.useTrigger)
                {
                    useItem();
                }
            }
        }
    }

    /// <summary>
    /// The mouse is projected at a depth of 62 and the target's z is set to 10, so the throw lands
    /// on the z = 10 play plane. The item starts 1 unit above the player and is taken out of the
    /// inventory before it is thrown.
    /// </summary>
    private void throwItem()
    {
        Item i = getCurrentItem();
        if (i == null)
        {
            return;
        }

        Vector3 targetPosition = Camera.allCameras[0].ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10 + 52));
        targetPosition.z = 10;

        i.transform.position = transform.position + Vector3.up * 1f;

        FlexibleInventory.removeItem(i);

        i.throwAt(targetPosition);
    }

    /// <summary>
    /// Throwables take their own path: they start 2 units above the player, are marked as thrown
    /// and have their collisions re-ignored. Other items offer the use to each property in order,
    /// and the first handleUse that returns true stops the search.
    /// </summary>
    private void useItem()
    {
        Item i = getCurrentItem();

        if (i == null)
        {
            return;
        }

        if (i.hasProperty("Throwable"))
        {
            Vector3 targetPosition = Camera.allCameras[0].ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10 + 52));
            targetPosition.z = 10;

            i.transform.position = transform.position + Vector3.up * 2f;

            FlexibleInventory.removeItem(i);

            i.throwAt(targetPosition);

            ItemPropertyThrowable ipt = i.getProperty("Throwable") as ItemPropertyThrowable;
            ipt.throwing = true;
            i.reIgnoreCollisions = true;

            return;
        }

        foreach (ItemProperty property in i.properties)
        {
            if (property.handleUse())
            {
                return;
            }
        }
    }

    /// <summary>
    /// The current inventory selection, which may be null; every caller here checks for that.
    /// </summary>
    public Item getCurrentItem()
    {
        return FlexibleInventory.selectedItem();
    }

    /// <summary>
    /// Plays the secret sound the first time the player's position falls inside any "secret"
    /// object. secretPlayed holds it back afterwards until SwitchToLevel clears the flag for the
    /// next level.
    /// </summary>
    public void updateSecret()
    {
        if (Level.current.objectMap.ContainsKey("secret"))
        {
            foreach (LevelObject obj in Level.current.objectMap["secret"])
            {
                if (obj.pointIn(Player.current.transform.position.x, Player.current.transform.position.y))
                {
                    if (!secretPlayed)
                    {
                        secretPlayed = true;
                        Audio.playSound("secret_**", current.gameObject);
                    }
                }
            }
        }
    }

    public static int reloadHits = 0;

    public bool shouldClearCache;

    public bool secretPlayed;

    /// <summary>
    /// The developer R key reloads the current level: it destroys every item in the level (over a
    /// copy of the list, since destroy changes it) and clears both the cache flag and the hibernate
    /// data. With shift held, it also reseeds the random generator.
    /// </summary>
    void updateLevelSwitching()
    {
        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.R))
        {
            reloadHits += 1;

            if (KeyboardTools.GetDeveloperKey(KeyCode.LeftShift) && (PlayerState.playerState != null))
            {
                PlayerState.playerState.resetRandomSeed();
            }

            foreach (Item i in Tools.clone(Item.allItems))
            {
                if (i.inLevel())
                {
                    i.destroy();
                }
            }

            shouldClearCache = true;
            LevelHibernate.clearCache(Level.current.name);
            GameDebug.ghettoStackPush("KeyR");
            SwitchToLevel(Level.current.name);
            GameDebug.ghettoStackPop();
        }

        // Switch detection stops while a swap is already fading, and random islands and new-depth
        // 3D mode do not use the level-switch objects at all.
        if (state == stateSwappingLevel)
        {
            return;
        }

        if (MainMenu.gameContext == "random")
        {
            pls.updateRandomLevelSwitching();
            return;
        }

        if (GameConfig.newDepth3D)
        {
            return;
        }

        // Every switch object is checked with no break, so if two trigger in the same frame, the
        // later one in the list sets the target. Crossing a switch on the right half sends the
        // player to the neighbour at x+1, arriving on its L edge; the left half gives x-1 and R. A
        // "level" property overrides the neighbour lookup.
        if (Level.current.objectMap.ContainsKey("levelswitch"))
        {
            foreach (LevelObject lobj in Level.current.objectMap["levelswitch"])
            {
                lobj.displayDebugRect();
                if (lobj.horizontallyAligned())
                {
                    if (lobj.collidingHorizontally(transform))
                    {
                        changeState(stateSwappingLevel);
                        fromLevel = Level.current.name;
                        fromPosition = getLevelSwitchPosition(lobj);
                        fromBelowWater = current.underWater();

                        // A switch with "realposition" always carries the water-relative height
                        // across, even when the player is above the water.
                        if (lobj.properties.ContainsKey("realposition"))
                        {
                            fromBelowWater = true;
                        }

                        fromBelowWaterHeight = current.relativeToWaterLevel();

                        if (transform.position.x > Level.current.levelMiddleX)
                        {
                            targetLevelSide = "L";

                            if (lobj.properties.ContainsKey("level"))
                            {
                                targetLevel = lobj.properties["level"];
                            }
                            else
                            {
                                targetLevel = GameInterface.modifyLevel(Level.current.name, 1, 0);
                            }
                            
                        }
                        else
                        {
                            targetLevelSide = "R";

                            if (lobj.properties.ContainsKey("level"))
                            {
                                targetLevel = lobj.properties["level"];
                            }
                            else
                            {
                                targetLevel = GameInterface.modifyLevel(Level.current.name, -1, 0);
                            }
                        }

                        fromLevelSwitchLevel = string.Empty;

                        if (lobj.properties.ContainsKey("level"))
                        {
                            fromLevelSwitchLevel = lobj.properties["level"];
                            
                        }
                    }
                } else
                {
                    if (lobj.collidingVertically(transform))
                    {
                        changeState(stateSwappingLevel);
                        fromLevel = Level.current.name;
                        fromPosition = getLevelSwitchPosition(lobj);
                        // Leaving below the vertical middle targets the neighbour at y-1, arriving
                        // on its T edge; above the middle gives y+1 and B.
                        if (transform.position.y < Level.current.levelMiddleY)
                        {
                            targetLevelSide = "T";

                            if (lobj.properties.ContainsKey("level"))
                            {
                                targetLevel = lobj.properties["level"];
                            }
                            else
                            {
                                targetLevel = GameInterface.modifyLevel(Level.current.name, 0, -1);
                            }
                        }
                        else
                        {
                            targetLevelSide = "B";

                            if (lobj.properties.ContainsKey("level"))
                            {
                                targetLevel = lobj.properties["level"];
                            }
                            else
                            {
                                targetLevel = GameInterface.modifyLevel(Level.current.name, 0, 1);
                            }
                        }
                        fromLevelSwitchLevel = string.Empty;
                        if (lobj.properties.ContainsKey("level"))
                        {
                            fromLevelSwitchLevel = lobj.properties["level"];

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Labels a switch among its siblings: another switch with the same orientation, on the same
    /// map side and with the same "level" value. Horizontal ones compare y and vertical ones x. For
    /// two left-edge switches at y 10 and 30, the one at 10 gets "top" and the one at 30 "bottom".
    /// A switch with no such sibling gets an empty string, and the first sibling found decides.
    /// </summary>
    public string getLevelSwitchPosition(LevelObject lobj)
    {
        foreach (LevelObject check in Level.current.objectMap["levelswitch"])
        {
            if (check.horizontallyAligned() == lobj.horizontallyAligned())
            {
                if (check != lobj)
                {
                    if (check.getMapSide() == lobj.getMapSide())
                    {
                        if (lobj.horizontallyAligned())
                        {
                            string mine = lobj.properties.ContainsKey("level") ? lobj.properties["level"] : string.Empty;
                            string theirs = check.properties.ContainsKey("level") ? check.properties["level"] : string.Empty;

                            if (mine == theirs)
                            {
                                if (lobj.y < check.y)
                                {
                                    return "top";
                                }
                                else
                                {
                                    return "bottom";
                                }
                            }
                        }
                            else
                            {
                            string mine = lobj.properties.ContainsKey("level") ? lobj.properties["level"] : string.Empty;
                            string theirs = check.properties.ContainsKey("level") ? check.properties["level"] : string.Empty;

                            if (mine == theirs)
                            {

                                if (lobj.x < check.x)
                                {
                                    return "left";
                                }
                                else
                                {
                                    return "right";
                                }
                            }

                        }
                    }
                }
            }
        }

        return string.Empty;
    }

    private void clearCache()
    {
        shouldClearCache = true;
    }

    /// <summary>
    /// Builds a level name from grid coordinates padded to three digits; in the "random" context,
    /// (49, 5) becomes "random-049-005".
    /// </summary>
    public void SwitchToLevel(int x, int y)
    {
        string xs = x.ToString().PadLeft(3, "0".ToCharArray()[0]);
        string ys = y.ToString().PadLeft(3, "0".ToCharArray()[0]);
        
        GameDebug.ghettoStackPush("PlayerSwitchToLevel");
        SwitchToLevel(MainMenu.gameContext + "-" + xs + "-" + ys);
        GameDebug.ghettoStackPop();
    }

    public bool everSwitchedLevels = false;

    /// <summary>
    /// Loads a level by name. The existence check uses the requested name, and the current mod's
    /// override decides which map is built. The old level is hibernated, or all hibernated levels
    /// are dropped when shouldClearCache is set. Then the old level is destroyed and the new one is
    /// set up and restored from hibernation.
    /// </summary>
    public void SwitchToLevel(string level, bool fromBox = false)
    {
        if (lastSwitchedLevels < 10 && everSwitchedLevels)
        {
            Debug.Log("仔细检查切换等级");
            return;
        }
        everSwitchedLevels = true;
        lastSwitchedLevels = 0;

        string unmodLevel = level;
        if (PlayerState.playerState != null)
        {
            unmodLevel = PlayerState.playerState.currentMod.overrideLevel(level);
        }

        Debug.Log("切换到关卡：" + level + "(" + unmodLevel + ")");

        if (!BlockBehaviour.levelExists(level))
        {
            if (!fromBox)
            {
                Logging.logError("尝试切换的关卡不存在：" + unmodLevel + "," + level);
            }

            if (level == "mainmenu")
            {
                MainMenu.assetsNotFound = true;
                WaterController.current = new WaterController();
                WaterController.current.init();
                Level.current = new Level();
            }

            return;
        }

        secretPlayed = false;

        GameInterface.current.level = level;

        if (Level.current != null)
        {
            if (shouldClearCache)
            {
                LevelHibernate.levels = new Dictionary<string, LevelHibernate>();
            }
            else
            {
                LevelHibernate.hibernateLevel(Level.current.name);
            }
        }

        if (Level.current != null)
        {
            Level.destroyCurrent();
        }

        Level.current = new Level();
        Level.current.name = level;

        // The seed is the level name concatenated with the player's random seed, so the same level
        // differs between runs with different seeds but repeats within one run.
        if (PlayerState.playerState != null)
        {
            Level.current.jenkinsSeed = Level.current.name + PlayerState.playerState.randomSeed;
        }
        else
        {
            Level.current.jenkinsSeed = Level.current.name;
        }

        BlockBehaviour.initMap(unmodLevel);

        // A cache-clearing reload keeps the player where it was; any other switch moves it to
        // startLocation at a scale of 2.1, and finishSwitch then repositions it at the edge.
        if (!shouldClearCache)
        {
            transform.position = startLocation;
            transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
        }

        collisions = new Dictionary<string, Collision>();

        Level.current.setup();

        LevelHibernate.unhibernateLevel(Level.current.name);

        // The flag is consumed by this single switch.
        shouldClearCache = false;
    }

    /// <summary>
    /// Sums the severity of every damage property. dead() uses a threshold above 100 and damaged()
    /// one above 30, so a total of exactly 100 is still alive.
    /// </summary>
    public float getDamage()
    {
        float damage = 0;
        foreach (ItemProperty property in item.properties)
        {
            if (property is ItemPropertyDamage)
            {
                ItemPropertyDamage ipd = (ItemPropertyDamage)property;
                damage += ipd.severity;
            }
        }

        return damage;
    }

    public void loadState()
    {
        PlayerState.applyPlayerState();
    }

    /// <summary>
    /// Opens the housing level in the current context and lays out twelve items in a row at y 79,
    /// from x 30 to x 52 in steps of 2.
    /// </summary>
    public void showHousing()
    {
        MainMenu.inMainMenu = false;

        GameDebug.ghettoStackPush("ShowHOusing");
        SwitchToLevel(MainMenu.gameContext + "-050-005");
        GameDebug.ghettoStackPop();
        
        List<string> itemNames = new List<string>();
        itemNames.Add("forge1");
        itemNames.Add("forge2");
        itemNames.Add("stone_boulder");
        itemNames.Add("stone_boulder");
        itemNames.Add("stone_boulder");
        itemNames.Add("stone_boulder");
        itemNames.Add("stone_boulder");
        itemNames.Add("constructionbench2");
        itemNames.Add("tinbox");
        itemNames.Add("fireplace");
        itemNames.Add("workbench1");
        itemNames.Add("workbench2");

        createItems(itemNames, 79);
    }

    /// <summary>
    /// Starts a random island at its start cell and start time. The intro fade begins fully faded,
    /// and each island property then runs its own intro step.
    /// </summary>
    public void showRandomIntro()
    {
        LevelWeatherController.doSwitch();
        MainMenu.inMainMenu = false;
        Level.ticks = RandomIsland.current.startTime;
        GameDebug.ghettoStackPush("Random");
        SwitchToLevel(RandomIsland.current.startX, RandomIsland.current.startY);
        GameDebug.ghettoStackPop();

        CameraControlFadeModifier ccfm = CameraControl.current.getModifier("introfade") as CameraControlFadeModifier;
        ccfm.fade = 1;

        foreach (IslandProperty ip in RandomIsland.current.properties)
        {
            ip.intro();
        }
    }

    /// <summary>
    /// Two planks are placed 4 units apart under the player, each turned 180 degrees, and joined by
    /// an anchor link midway between them at x+2. The link is attached to both with a motorised
    /// joint and left non-kinematic, so the assembly is simulated as one raft.
    /// </summary>
    public void createRaft()
    {
        float x = transform.position.x - 0.46f;
        float y = transform.position.y - 1.344f;

        Item plank1 = Item.CreateItem("plank_4", x + 4, y);
        plank1.transform.eulerAngles = new Vector3(0, 0, 180);

        Item plank2 = Item.CreateItem("plank_4", x, y);
        plank2.transform.eulerAngles = new Vector3(0, 0, 180);

        Item anchorPoint = Item.CreateItem("anchor_link", (x + 2), y);
        anchorPoint.gameObject.transform.eulerAngles = Vector3.zero;
        ConstructionJointDefinition cjd = new ConstructionJointDefinition();
        cjd.stopFloat = false;
        cjd.motor = true;
        anchorPoint.getConstructionJoint().setAttachedTo(plank1, true, cjd);
        anchorPoint.getConstructionJoint().setAttachedTo(plank2, true, cjd);

        anchorPoint.definition.kinematic = false;
    }

    /// <summary>
    /// Items are spaced 2 units apart starting at x 30; the third item (i = 2) lands at x 34. Tree
    /// items also get the tree constructor setup.
    /// </summary>
    public void createItems(List<string> cri, float y = 59)
    {
        for (int i = 0; i < cri.Count; i++)
        {
            Item item = Item.CreateItem(cri[i], 30f + 2 * i, y);
            if (cri[i] == "树")
            {
                ItemConstructorTree.setup(item);
            }
        }
    }

    /// <summary>
    /// Loads the dev level at a fixed spot and spawns weapons and forges, a rope set up with the
    /// value 20, and a ladder turned 90 degrees and fixed in place as an attached kinematic
    /// construction.
    /// </summary>
    public void showDev()
    {
        MainMenu.inMainMenu = false;

        GameDebug.ghettoStackPush("SwitchDev");
        SwitchToLevel("dev-050-005");
        GameDebug.ghettoStackPop();
        transform.position = new Vector3(75.4665f, 63.44729f, 10);

        List<string> itemNames = new List<string>();
        itemNames.Add("forge1");
        itemNames.Add("forge2");
        itemNames.Add("blackpowder");
        itemNames.Add("blackpowder");
        itemNames.Add("blackpowdershot");
        itemNames.Add("blackpowdershot");
        itemNames.Add("blunderbuss");
        itemNames.Add("blunderpistol");
        itemNames.Add("ammo");
        itemNames.Add("rifle");
        itemNames.Add("sword");

        createItems(itemNames);

        Item staticRope = Item.CreateItem("rope", 70, 78);
        ItemConstructorRope.setup(staticRope, null, 20);

        Item ladder = Item.CreateItem("ladder_6", 77, 64);
        ladder.transform.eulerAngles = new Vector3(0, 0, 90);

        ItemPropertyConstruction propertyCons = ladder.getProperty("Construction") as ItemPropertyConstruction;
        propertyCons.attached = true;
        ladder.definition.kinematic = true;
    }

    public void showEditor()
    {
        MainMenu.inMainMenu = false;
        GameEditor.initGameEditor();
    }

    /// <summary>
    /// The player is placed first and the raft second, because createRaft builds around the current
    /// position. The intro also sets stormy weather with the next weather switch at 10000, the time
    /// of day to 0.3, a full fade with a bloom flash, and thirst at 80% of capacity.
    /// </summary>
    public void showIntro()
    {
        MainMenu.inMainMenu = false;
        GameDebug.ghettoStackPush("ShowIntro");
        SwitchToLevel("islanda-049-005");
        GameDebug.ghettoStackPop();

        transform.position = new Vector3(75.4665f, 63.44729f, 10);
        if (GameConfig.new3D)
        {
            transform.position += Vector3.up * 10f;
        }
        createRaft();

        Level.current.setWeather(new LevelWeatherStormy(), -1);
        LevelWeatherController.nextSwitch = 10000;

        Level.ticks = 0.3f;

        CameraControlFadeModifier ccfm = CameraControl.current.getModifier("introfade") as CameraControlFadeModifier;
        ccfm.fade = 1;

        thirst.thirst = thirst.capacity * 0.8f;

        ccfm.flashBloom = 3f;

        // The intro track ignores game volume, so it is heard while the game volume is dropped to
        // 0; introVolumeFade is set to 1 at the same moment.
        if (!GameConfig.shootingVideo && !playedIntroMusic)
        {
            playedIntroMusic = true;
            var introChannel = Audio.playSound("intro", AudioListenerUpdator.current.gameObject);
            introChannel.source.minDistance = 10;
            introChannel.ignoreGameVolume = true;

            Audio.gameVolume = 0;
            Audio.introVolumeFade = 1;
        }
    }

    public bool dead()
    {
        return getDamage() > 100;
    }

    /// <summary>
    /// Quits on F4 or Q pressed together with Command, left Alt or a Windows key.
    /// </summary>
    public bool altF4()
    {
        return option() && (Input.GetKeyDown(KeyCode.F4) || Input.GetKeyDown(KeyCode.Q));
    }

    public bool option()
    {
        return Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftWindows) || Input.GetKey(KeyCode.RightWindows);
    }

    public int ticks = 0;

    /// <summary>
    /// True only when a level-transition state is active and doTransition was set; Update clears
    /// doTransition in every other state.
    /// </summary>
    public bool inTransition()
    {
        return (state == stateFadeLevelIn || state == stateSwappingLevel) && doTransition;
    }

    public bool doTransition;

    int haltXMovement;

    /// <summary>
    /// The per-frame driver. Its order matters: the state-tick increment comes before
    /// updateInLevelSwap, level switching comes before controls, and controls come before
    /// animations. With missing assets, everything after the trigger toggle is skipped.
    /// </summary>
    void Update()
    {
        if (GameConfig.musicBuild)
        {
            Music.staticUpdate();
        }

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.Space))
        {
            if (Item.currentDragging != null)
            {
                Item.currentDragging.destroy();
                MeshTools.explode(Item.currentDragging.gameObject);
            }
        }

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.J))
        {
            if (Item.currentDragging != null)
            {
                MeshTools.dent(Item.currentDragging.gameObject);
            }
        }

        // Every 50 ticks, the weight target drifts down by 0.00001, weight moves toward it, and
        // the target is then kept within 0 to 1.
        if (PlayerState.playerState != null && ticks % 50 == 0)
        {
            PlayerState.playerState.weightTarget -= 0.00001f;
            PlayerState.playerState.weight = Interpolation.tendTowards(PlayerState.playerState.weight, PlayerState.playerState.weightTarget, 0.001f);
            PlayerState.playerState.weightTarget = Mathf.Clamp(PlayerState.playerState.weightTarget, 0f, 1f);
        }

        lastShot++;
        
        // Each frame, only the GUI camera of the three auxiliary cameras is left on.
        CachedAccess.inventoryCamera.enabled = false;
        CachedAccess.guiCamera.enabled = true;
        CachedAccess.mapCamera.enabled = false;

        updateSwapItems();

        // Every 20 ticks, checks that the cached hunger field is still the item's Hunger property
        // and logs both ids if resetProperties and the item have drifted apart.
        if (ticks % 20 == 0)
        {
            if (hunger != item.getProperty("Hunger"))
            {
                Debug.Log("饥饿出错！");
                Debug.Log(hunger.id + "," + item.getProperty("Hunger").id);
            }
        }

        updateCampfireInformation();

        frameCount++;

        // Item.lastDragging is 0 while something is dragged and otherwise counts the frames since
        // dragging stopped.
        if (Item.currentDragging != null)
        {
            Item.lastDragging = 0;
        }
        else
        {
            Item.lastDragging++;
        }

        if (Time.time - lastReset > 1)
        {
            fps = frameCount;
            frameCount = 0;
            lastReset = Time.time;
        }

        // With renderAnalysis on, F cycles the rendering path (0 VertexLit, 1 Forward, 2
        // DeferredLighting) on all four cameras, and G toggles scene lights. The overlay shows the
        // mode, the light flag and the rate from this frame's delta time.
        if (GameConfig.renderAnalysis)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                renderMode++;
                renderMode = renderMode % 3;
            }

            if (Input.GetKeyDown(KeyCode.G))
            {
                lightsEnabled = !lightsEnabled;
                foreach (GameObject go in GameObjectTools.allGameObjectsInScene())
                {
                    if (go.light != null)
                    {
                        if (!initialState.ContainsKey(go))
                        {
                            initialState[go] = go.light.enabled;
                        }

                        go.light.enabled = initialState[go] && lightsEnabled;
                    }
                }
            }

            RenderingPath[] paths = new RenderingPath[] { RenderingPath.VertexLit, RenderingPath.Forward, RenderingPath.DeferredLighting };
            var path = paths[renderMode];
            CachedAccess.mainCamera.renderingPath = path;
            CachedAccess.guiCamera.renderingPath = path;
            CachedAccess.inventoryCamera.renderingPath = path;
            CachedAccess.mapCamera.renderingPath = path;

            if (fpsDisplay == null && !MainMenu.inMainMenu)
            {
                fpsDisplay = UI.create();
            }else if (fpsDisplay != null)
            {
                fpsDisplay.setText(renderMode + " " + lightsEnabled + " " + ((int)(1f / Time.deltaTime)).ToString(), 0.5f);
                fpsDisplay.x = 0.2f;
                fpsDisplay.y = UI.screenHeight - 0.2f;
                fpsDisplay.handleX = -1;
            }
        }

        // While hanging, the collider becomes a trigger, so it no longer collides physically.
        collider.isTrigger = propertyHanging != null;

        if (MainMenu.assetsNotFound)
        {
            return;
        }

        if (Level.current.inCave())
        {
            playerLight.light.enabled = true;
        }
        else
        {
            playerLight.light.enabled = false;
        }

        // Developer key B applies 10 damage.
        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.B))
        {
            item.damage(new ItemPropertyDamage(), 10, new Vector3());
        }

        if (state != Player.stateFadeLevelIn && state != Player.stateSwappingLevel)
        {
            doTransition = false;
        }

        csds.update();

        lastSwitchedLevels++;

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.N))
        {
            string debugText = GameDebug.getGameDebugText();
            debugText = debugText.Replace("~n", "|");
            string[] lines = debugText.Split("|".ToCharArray());
            foreach (string l in lines)
            {
                Debug.Log(l);
            }
        }

        if (altF4())
        {
            Application.Quit();
        }

        if (PlayerState.playerState != null && PlayerState.playerState.currentMod != null)
        {
            PlayerState.playerState.currentMod.update();
        }

        updateOutOfBounds();

        ItemLayerHelper.staticUpdate();

        // Reasserts the player animal size on the property fetched by that name every frame.
        ItemPropertyAnimal ipa = item.getProperty("动物") as ItemPropertyAnimal;
        ipa.environment.animalSize = AnimalBehaviourEnvironment.sizePlayer;

        // The light sits 5 units toward the camera side (back) and 2 units above the player, with
        // an intensity of lightLevel times 4, or 0 when the random island override disables it.
        playerLight.transform.position = transform.position;
        playerLight.transform.position = playerLight.transform.position + Vector3.back * 5.0f + Vector3.up * 2.0f;
        playerLight.light.intensity = lightLevel * 4f;
        if (RandomIslandOverride.enabled && RandomIslandOverride.disablePlayerLight)
        {
            playerLight.light.intensity = 0;
        }
        float d = 0;
        playerLight.light.intensity += d;

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.P))
        {
            Debug.Break();
        }

        if (underWaterAmount() > 0.25f)
        {
            underwaterTime++;
        } else
        {
            underwaterTime = 0;
        }

        IconManager.current.update();
        ColorCorrection.current.update();

        // Developer F12 heals: all damage properties are flagged for removal, and a dead player
        // goes back to normal.
        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.F12))
        {
            if (state == stateDead)
            {
                changeState(stateNormal);
            }
            foreach (ItemProperty property in Tools.clone(item.properties))
            {
                if (property is ItemPropertyDamage)
                {
                    property._shouldRemove = true;
                }
            }
        }

        // The death sound plays only on the frame the player first becomes dead. After that,
        // changeState runs again each frame and zeroes stateTicks just before the increment below,
        // so stateTicks stays at 1 while dead.
        if (dead())
        {
            if (state != stateDead)
            {
                Audio.playSound("player_die_**", gameObject);
            }
            changeState(stateDead);

            if (item.getProperty("Hanging") != null)
            {
                (item.getProperty("Hanging") as ItemPropertyHanging).release();
            }
        }

        TextMesh t = textObject.GetComponent("TextMesh") as TextMesh;
        t.text = currentAnim;
        stateTicks++;

        Audio.update();
        Particles.update();

        Particles.setParticlesAttached("BubbleParticles", gameObject, transform.position.y < Level.current.waterLevel);

        updateInLevelSwap();

        // The level runs at timeScale squared; a scale of 2 gives 4. When shooting video, any
        // scale below 2 freezes the level update at 0.
        float tsm = (Mathf.Pow(Time.timeScale, 2f));
        if (GameConfig.shootingVideo && Time.timeScale < 2f)
        {
            tsm = 0f;
        }
        Level.current.update(tsm);

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.O))
        {
            Level.current.setWeather(new LevelWeatherRain(), -1);
        }

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.Y))
        {
            Level.current.setWeather(null, -1);
        }

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.I))
        {
            Level.current.setWeather(new LevelWeatherStormy(), -1);
        }

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.U))
        {
            Level.current.setWeather(new LevelWeatherHail(), -1);
        }

        // Switch detection runs before controls, so a switch triggered this frame sets
        // stateSwappingLevel before movement and item use see the state.
        updateLevelSwitching();
        updateSecret();

        updateControls();
        updateAnimations();

        GameObject runParticles = transform.Find("RunParticles").gameObject;
        GameObject underwaterRunParticles = transform.Find("RunUnderwaterParticles").gameObject;
        ParticleEmitter runEmitter = transform.Find("RunParticles").GetComponent("ParticleEmitter") as ParticleEmitter;
        ParticleEmitter underwaterRunEmitter = transform.Find("RunUnderwaterParticles").GetComponent("ParticleEmitter") as ParticleEmitter;

        GameObjectTools.setParticleColor(runParticles, LevelLighting.fogColor);
        GameObjectTools.setParticleColor(underwaterRunParticles, LevelLighting.fogColor);

        // Both emitters follow walking on ground, and then the one for the wrong side of the water
        // line is turned off, so at most one emits.
        runEmitter.emit = playerMovement.walking && playerMovement.standingOnGround();
        underwaterRunEmitter.emit = playerMovement.walking && playerMovement.standingOnGround();

        if (transform.position.y > Level.current.waterLevel)
        {
            underwaterRunEmitter.emit = false;
        } else
        {
            runEmitter.emit = false;
        }

        deadPrompt.update();
    }

    string[] swapKeys = new string[] { "Inventory", "Journal", "Toolbelt", "Map" };
    public int lastSwappedInventory;

    /// <summary>
    /// Scans the four axes, and the last non-zero one in list order wins. lastSwappedInventory
    /// counts the frames a key is held, so a window toggles only on the first frame of a press and
    /// holding the key does not flicker it. Releasing every key sets it back to 0.
    /// </summary>
    public void updateSwapItems()
    {
        string key = string.Empty;

        foreach (string q in swapKeys)
        {
            if (Input.GetAxis(q) != 0)
            {
                key = q;
            }
        }

        if (key != string.Empty)
        {
            if (lastSwappedInventory == 0)
            {
                if (key == "Inventory" && inventoryInterface != null)
                {
                    inventoryInterface.swapOpenState();
                }

                if (key == "Journal" && journalInterface != null)
                {
                    journalInterface.swapOpenState();
                }

                if (key == "Toolbelt" && handInterface != null)
                {
                    handInterface.swapOpenState();
                }

                if (key == "Map" && mapInterface != null)
                {
                    mapInterface.swapOpenState();
                }
            }

            lastSwappedInventory++;
        }
        else
        {
            lastSwappedInventory = 0;
        }
    }

    /// <summary>
    /// Outside the main menu, records the current level and position as the campfire location the
    /// first time, and again whenever the game context changes; otherwise the stored values are
    /// kept.
    /// </summary>
    public void updateCampfireInformation()
    {
        if (!MainMenu.inMainMenu)
        {
            if (!campfireInformation.exists || campfireInformation.context != MainMenu.gameContext)
            {
                Player.current.campfireInformation.context = MainMenu.gameContext;
                Player.current.campfireInformation.exists = true;
                Player.current.campfireInformation.level = Level.current.name;
                Player.current.campfireInformation.x = Player.current.transform.position.x;
                Player.current.campfireInformation.y = Player.current.transform.position.y;
                Player.current.campfireInformation.gotPlayerLocation = true;
                Player.current.campfireInformation.playerLocationX = Player.current.transform.position.x;
                Player.current.campfireInformation.playerLocationY = Player.current.transform.position.y;
            }
        }
    }

    /// <summary>
    /// Loads the target level and places the player at the matching switch. A match has a "level"
    /// property equal to the level just left (or, for a default neighbour switch, no property on
    /// either side), the targeted edge, and the same position label. If several match, the last one
    /// wins. If none match, the position from before the switch is kept.
    /// </summary>
    public void finishSwitch()
    {
        Vector3 transitionPosition = transform.position;
        GameDebug.ghettoStackPush("FinishSwitch");
        SwitchToLevel(targetLevel);
        GameDebug.ghettoStackPop();

        LevelObject like = null;

        foreach (LevelObject lobj in Level.current.objectMap["levelswitch"])
        {
            //	filter on whatever our original level was
            //  filter on same check pos
            //	filter on our side of the screen, vs the level they switched from
            string check = string.Empty;
            if (lobj.properties.ContainsKey("level"))
            {
                check = lobj.properties["level"];
            }


            if (check == fromLevel || (fromLevelSwitchLevel == string.Empty && check == string.Empty))
            {
                if (targetLevelSide == lobj.levelSide())
                {
                    if (getLevelSwitchPosition(lobj) == fromPosition)
                    {
                        like = lobj;

                        // Starts at the switch's x and vertical middle, then moves the coordinate
                        // across the edge to 1 unit inside the level; for "L" with levelMinX 0, x
                        // becomes 1.
                        transitionPosition.x = lobj.x;
                        transitionPosition.y = lobj.y + lobj.height / 2;

                        if (targetLevelSide == "L")
                        {
                            transitionPosition.x = Level.current.levelMinX + 1;
                        }
                        else
                        {
                            if (targetLevelSide == "R")
                            {
                                transitionPosition.x = Level.current.levelMaxX - 1;
                            }
                            else
                            {
                                if (targetLevelSide == "T")
                                {
                                    transitionPosition.y = Level.current.levelMaxY - 1;
                                }
                                else
                                {
                                    if (targetLevelSide == "B")
                                    {
                                        transitionPosition.y = Level.current.levelMinY + 1;
                                    }
                                    else
                                    {
                                        Debug.Log("关卡选择出错");
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        GameObjectTools.setVelocity(transform.rigidbody, Vector3.zero);
        transform.position = transitionPosition;

        // For side entries, the player is dropped onto ground, given back the height it had
        // relative to the water if it left from below, and then kept 1 unit inside the switch's
        // vertical span. For a switch at y 10 with height 8, y is clamped to between 11 and 17.
        if (targetLevelSide == "L" || targetLevelSide == "R")
        {
            pushDownOntoGround();

            if (fromBelowWater)
            {
                transform.position += Vector3.up * (fromBelowWaterHeight - relativeToWaterLevel());
            }

            Vector3 position = transform.position;

            if (like != null)
            {
                if (position.y > like.y + like.height - 1)
                {
                    position.y = like.y + like.height - 1;
                }

                if (position.y < like.y + 1)
                {
                    position.y = like.y + 1;
                }

                transform.position = position;
            }
        }
    }

    /// <summary>
    /// During the fade-out, the fade rises by stateTicks/15, and while doTransition is set, the
    /// player is moved along the transition line over 30 ticks. Once stateTicks passes 20, the
    /// state becomes stateFadeLevelIn, the switch completes, the camera snaps and the player state
    /// is saved.
    /// </summary>
    public void updateInLevelSwap()
    {

        if (state == stateSwappingLevel)
        {
            CameraControl.current.setFade("swaplevel", (float)stateTicks / (float)fadeLength);

            if (doTransition)
            {
                Player.current.transform.position = Interpolation.linear(transitionStart, transitionEnd, stateTicks / 30f);
                Player.current.rigidbody.velocity = Vector3.zero;

                if (transitionStart.z > transitionEnd.z)
                {
                    playerMovement.mapRotation = 0;
                }
                else
                {
                    playerMovement.mapRotation = 180;
                }
            }


            if (stateTicks > fadeLength + 5)
            {
                changeState(stateFadeLevelIn);

                if (MainMenu.gameContext == "random")
                {
                    pls.finishRandomSwitch();
                }
                else
                {
                    finishSwitch();
                }
                resetCamera();
                PlayerState.savePlayerState();
            }
        }
        else
        {
            if (state == stateFadeLevelIn)
            {
                // The fade holds at 1 or more for the first 4 ticks and then falls; tick 4 gives 1
                // and tick 19 gives 0. Below the water, the motion starts from the midpoint of the
                // transition line. After 30 ticks, a forced change returns to normal, since
                // changeState refuses an unforced one in this state.
                float fade = 1f - (float)(stateTicks - 4) / (float)fadeLength;

                int transitionLength = 30;

                Vector3 adjStart = transitionStart;

                if (Player.current.transform.position.y < Level.current.waterLevel)
                {
                    adjStart = (transitionStart + transitionEnd) / 2;
                }

                CameraControl.current.setFade("swaplevel", fade);

                if (doTransition)
                {
                    var t = (float)stateTicks / (float)transitionLength;

                    Player.current.transform.position = Interpolation.linear(adjStart, transitionEnd, t);
                    Player.current.rigidbody.velocity = Vector3.zero;
                    // A flat transition (equal z) sets the facing from the x direction of travel;
                    // a change in depth sets mapRotation to 0 or 180 instead.
                    if (transitionStart.z == transitionEnd.z)
                    {
                        if (transitionStart.x > transitionEnd.x)
                        {
                            playerMovement.direction = -1;
                        }
                        else
                        {
                            playerMovement.direction = 1;
                        }
                    }
                    else
                    {
                        if (transitionStart.z > transitionEnd.z)
                        {
                            playerMovement.mapRotation = 0;
                        }
                        else
                        {
                            playerMovement.mapRotation = 180;
                        }
                    }
                }

                if (stateTicks > transitionLength)
                {
                    changeState(stateNormal, true);
                }
            }
            else
            {
                // Outside the main menu and any transition, the fade is held at 0 every frame.
                if (!MainMenu.inMainMenu)
                {
                    CameraControl.current.setFade("swaplevel", 0);
                }
            }
        }
    }

    public void updateControls()
    {
        // Movement updates before item usage, so walking that starts this frame cancels an item
        // use in the same frame.
        playerMovement.update();

        updateItemUsage();
    }

    /// <summary>
    /// Snaps the first camera to 1.2 units left of and 2 units below the player, keeping its depth,
    /// then lets the camera logic run from there.
    /// </summary>
    public void resetCamera()
    {
        Camera camera = Camera.allCameras[0];

        Vector3 cameraPosition = new Vector3(transform.position.x - 1.2f, transform.position.y - 2f, camera.transform.position.z);

        camera.transform.position = cameraPosition;

        updateCamera();
    }

    public void updateStandingOnItem()
    {
        //override ending speeds

        bool jumping = playerMovement.runProgress > 1 || playerMovement.jumping;

        // Friction is 0 while jumping or while runProgress is above 1, and 1 otherwise; it is
        // written to all four friction fields of the player's collider material on every physics
        // step.
        float friction = 1;

        if (jumping)
        {
            friction = 0;
        }

        collider.sharedMaterial.dynamicFriction = friction;
        collider.sharedMaterial.dynamicFriction2 = friction;
        collider.sharedMaterial.staticFriction = friction;
        collider.sharedMaterial.staticFriction2 = friction;

        if (jumping)
        {
            return;
        }

        // When on the ground, the player takes the horizontal velocity of the rigidbody at the
        // root of what it stands on, so it is carried along with moving objects; the vertical
        // velocity is kept.
        GameObject standingOnGameObject = GameObjectTools.getAbsoluteParent(playerMovement.standingOnGameObject);
        if (standingOnGameObject != null && standingOnGameObject.rigidbody != null)
        {
                Vector3 targetVelocity = rigidbody.velocity;
                targetVelocity.x = standingOnGameObject.rigidbody.velocity.x;
                GameObjectTools.setVelocity(this.rigidbody, targetVelocity);
            }
    }

    public void updateCamera()
    {
        CameraLogic.current.update();
    }

    /// <summary>
    /// Casts three rays 200 units down from just above the capsule's bottom, at x offsets of -0.3,
    /// 0 and 0.3. Any hit on another object that lies above 4 units below the water line returns
    /// false. With water at 50, a hit at 45 passes and a hit at 47 fails. No hits at all count as
    /// over water.
    /// </summary>
    public bool overWater()
    {
        for (int i = -1; i <= 1; i++)
        {
            CapsuleCollider c = gameObject.collider as CapsuleCollider;
            Vector3 initialRayPosition = (transform.position + Vector3.right * i * 0.3f + Vector3.down * -0.05f + Vector3.down * (c.height / 2));
            float distance = 200;

            RaycastHit[] hits = Physics.RaycastAll(initialRayPosition, Vector3.down, distance);
            for (int j = 0; j < hits.Length; j++)
            {
                if (hits[j].collider.gameObject != current.gameObject)
                    if (hits[j].point.y + 4 > WaterController.current.levelFor(hits[j].point.x))
                {
                    return false;
                }
            }
        }

        return true;
    }

    public bool damaged()
    {
        return getDamage() > 30;
    }

    /// <summary>
    /// Crawling and swimming move the capsule toward a height of 0.4 with its center at -0.25;
    /// other states move it back toward 1 and 0. Both change gradually through tendTowards at a
    /// rate of 0.05 per call.
    /// </summary>
    public void updateCollider()
    {

        CapsuleCollider cc = gameObject.collider as CapsuleCollider;
        Vector3 center = cc.center;

        if (state == Player.stateCrawling || state == Player.stateSwimming)
        {
            cc.height = Interpolation.tendTowards(cc.height, 0.4f, 0.05f);
            center.y = Interpolation.tendTowards(center.y, -0.25f, 0.05f);
        }
        else
        {
            cc.height = Interpolation.tendTowards(cc.height, 1f, 0.05f);
            center.y = Interpolation.tendTowards(center.y, 0.0f, 0.05f);
        }

        cc.center = center;
    }

    public Vector3 pushDownToGroundPosition;

    /// <summary>
    /// Casts straight down from just below the pivot and takes the first valid entry in the hit
    /// array. It places the pivot half the height plus the radius plus 0.5 above the hit point; a
    /// height of 1 and a radius of 0.3 give 1.3. Without a valid hit, the position is unchanged.
    /// </summary>
    public void pushDownOntoGround()
    {
        float currentY = transform.position.y;
        Ray cast = new Ray(transform.position + Vector3.down * 0.05f, Vector3.down);
        RaycastHit[] hits = Physics.RaycastAll(cast);

        CapsuleCollider cc = (CapsuleCollider)collider;

        foreach (RaycastHit h in hits)
        {
            if (validPushDownToGroundHit(h))
            {
                transform.position = h.point + Vector3.up * (cc.height / 2 + cc.radius) + Vector3.up * 0.5f;
                pushDownToGroundPosition = transform.position;
                pushUpToSeaHeight(currentY);
                return;
        }
        }
    }

    /// <summary>
    /// Raises the player to the water level at its x if it is below it, but never above maxY. With
    /// a starting y of 12, water at 15 and a landing at y 8, the player ends at y 12.
    /// </summary>
    public void pushUpToSeaHeight(float maxY)
    {
        float level = WaterController.current.levelFor(transform.position.x);
        float useLevel = Mathf.Min(maxY, level);

        if (transform.position.y < useLevel)
        {
            Vector3 v = transform.position;
            v.y = useLevel;
            transform.position = v;
        }
    }

    //Returns false if we shouldn't choose this collision as a way to push us down onto the ground
    public bool validPushDownToGroundHit(RaycastHit hit)
    {
        if(hit.collider.gameObject.GetComponent("Block") != null)
        {
            Block block = hit.collider.gameObject.GetComponent("Block") as Block;
            if(block.destroyed)
            {
                return false;
            }
        }

        if(hit.collider.gameObject.GetComponent("Item") != null)
        {
            Item item = hit.collider.gameObject.GetComponent("Item") as Item;
            if(item.definition.ignoreCollisionWithPlayer)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only one hang at a time. The hang is attached and the state changed only if setInitialPos
    /// succeeds; otherwise the field is cleared so a later call can try again.
    /// </summary>
    public void startHang(GameObject obj)
    {
        if (propertyHanging != null)
        {
            return;
        }

        if (propertyHanging == null)
        {
            propertyHanging = new ItemPropertyHanging();
            propertyHanging.obj = obj;
            propertyHanging.hangingItem = obj.GetComponent("Item") as Item;
            if (propertyHanging.setInitialPos())
            {
                item.addProperty(propertyHanging);
                changeState(Player.stateHanging);
            }
            else
            {
                propertyHanging = null;
            }
        }
    }

    /// <summary>
    /// Casts three rays 0.8 units to the side (side positive for right, negative for left) at
    /// heights -1, 0 and +1. The same object may appear once per ray that hits it.
    /// </summary>
    public List<GameObject> objectsToSide(float side)
    {
        List<GameObject> gameObjects = new List<GameObject>();
        for (int i = -1; i <= 1; i++)
        {
            Vector3 initialRayPosition = (transform.position + Vector3.up * i);
            float distance = 0.8f;

            RaycastHit[] hits = Physics.RaycastAll(initialRayPosition, Vector3.right * side, distance);
            for (int j = 0; j < hits.Length; j++)
            {
                if (playerMovement.validForStandingOnGround(hits[j].collider.gameObject))
                {
                    gameObjects.Add(hits[j].collider.gameObject);
                }
            }
        }

        return gameObjects;
    }

    public bool validForInFront(GameObject go)
    {
        if (go.GetComponent("Item") != null && go.layer == GameConfig.layerNormal)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Casts a 3 by 3 grid of rays 2.5 units toward -z, centred 1 unit above the pivot, and counts
    /// the grid points with at least one qualifying hit; the break keeps each point to one count,
    /// so the result is between 0 and 9.
    /// </summary>
    public int pointsInFrontCount()
    {
        int result = 0;
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                Vector3 initialRayPosition = (transform.position + Vector3.up + Vector3.up * j + Vector3.right * i);
                float distance = 2.5f;

                RaycastHit[] hits = Physics.RaycastAll(initialRayPosition, Vector3.back, distance);
                foreach (RaycastHit hit in hits)
                {
                    if (playerMovement.validForStandingOnGround(hit.collider.gameObject) || validForInFront(hit.collider.gameObject))
                    {
                        result++;
                        break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the same 3 by 3 grid as pointsInFrontCount but only the standing-ground test, with no
    /// break, so one object can be listed many times.
    /// </summary>
    public List<GameObject> objectsInFront()
    {
        List<GameObject> gameObjects = new List<GameObject>();
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                Vector3 initialRayPosition = (transform.position + Vector3.up + Vector3.up * j + Vector3.right * i);
                float distance = 2.5f;

                RaycastHit[] hits = Physics.RaycastAll(initialRayPosition, Vector3.back, distance);
                foreach (RaycastHit hit in hits)
                {
                    if (playerMovement.validForStandingOnGround(hit.collider.gameObject))
                    {
                        gameObjects.Add(hit.collider.gameObject);
                    }
                }
            }
        }

        return gameObjects;
    }

    public void updateAnimations()
    {
        playerAnimation.update();
    }

    public Vector3 getScreenPosition()
    {
        Camera c = Camera.allCameras[0];
        return c.WorldToScreenPoint(transform.position);
    }

    public Quaternion oldRotation = new Quaternion();

    //Late update, this fixes aiming glitches
    public void LateUpdate()
    {
        // Belly and chest bones are hidden and scaled by body weight. At weight 0, the belly x
        // scale is 3.4 times 0.25, which is 0.85; at weight 1 it is 3.4 times 1.5, which is 5.1.
        // The chest goes from 1.35 times 0.35 up to 1.35 times 1.35.
        AudioListenerUpdator.current.shift(false);

        GameManager.update();

        Item.staticallyDetermineMouseOver();


        Level.current.waterController.update();
        GameObject bellyBone = GameObject.Find("bellybone");
        GameObject chestBone = GameObject.Find("chestbone");

        bellyBone.renderer.enabled = false;
        chestBone.renderer.enabled = false;

        Vector3 firstBone = new Vector3(3.4f, 2.66f, 2.66f);
        Vector3 secondBone = Vector3.one * 1.35f;

        float min1 = 0.25f;
        float scale1 = 1.25f;
        float min2 = 0.35F;
        float scale2 = 1F;

        float weight = 0;

        if (PlayerState.playerState != null)
        {
            weight = PlayerState.playerState.weight;
        }

        firstBone *= min1 + weight * scale1;
        secondBone *= min2 + weight * scale2;

        bellyBone.transform.localScale = firstBone;
        chestBone.transform.localScale = secondBone;



        // In the normal state with no movement key held, the player turns to face the side of the
        // screen the mouse is on.
        if (playerMovement.faceMouse && state == Player.stateNormal)
        {
            if (playerMovement.movementKeyDirection() == 0)
            {
                playerMovement.direction = Input.mousePosition.x > getScreenPosition().x ? 1 : -1;
            }
        }
        if (!playerMovement.faceMouse)
        {
            return;
        }

        Camera camera = Camera.allCameras[0];
        Vector3 mouseScreenPosition = Input.mousePosition;

        // Projects the mouse at a depth of 10 minus the camera's z, takes the offset from a point
        // 1.8 units above the pivot, and mirrors it when facing left.
        mouseScreenPosition.z = -camera.transform.position.z + 10;

        Vector3 w = camera.ScreenToWorldPoint(mouseScreenPosition);

        w -= this.transform.position;
        w -= Vector3.up * 1.8f; //the center of the input circle

        if (direction == -1)
        {
            w.x = -w.x;
        }

        // Straight ahead gives 0 degrees, straight up -90 and straight down 90; the clamp keeps
        // the value to ±45, so positive values aim downward.
        float angle = Mathf.Atan2(Mathf.Abs(w.x), w.y) * 180 / Mathf.PI - 90;

        angle = Mathf.Clamp(angle, -45, 45);

        // Walking or any state other than normal returns here. That leaves the aim values
        // unchanged and also skips the spine bend and the inventory and interface late updates
        // below.
        if (playerMovement.walking || state != stateNormal)
        {
            return;
        }

        float realAngle = angle;

        // The aim is offset by 7 degrees; at angle 0, the aiming vector tilts 7 degrees up from
        // horizontal and aimingAngle is 187. Facing left, negating and then flipping y mirrors
        // only the x component.
        realAngle -= 7;

        aimingVector = Quaternion.Euler(0, 0, -realAngle) * Vector3.right;
        aimingAngle = -realAngle + 180;

        if (direction < 0)
        {
            aimingVector = -aimingVector;
            aimingVector.y = -aimingVector.y;
        }

        GameObject spine1 = GameObject.Find("C:Jnt_Spine1");
        GameObject spine2 = GameObject.Find("C:Jnt_Spine2");
        GameObject spine3 = GameObject.Find("C:Jnt_Spine3");

        // The bend is split evenly over three spine joints around their local x axes. Because this
        // runs in LateUpdate, it is added on top of the pose the animation set this frame.
        spine1.transform.Rotate(new Vector3(angle / 3, 0, 0));
        spine2.transform.Rotate(new Vector3(angle / 3, 0, 0));
        spine3.transform.Rotate(new Vector3(angle / 3, 0, 0));

        oldRotation = spine1.transform.rotation;

        foreach (FlexibleInventory fi in FlexibleInventory.allInventories())
        {
            fi.lateUpdate();
        }

        foreach (UI ui in UIManager.allUI)
        {
            if (ui is ExtensibleInterface)
            {
                ExtensibleInterface ei = ui as ExtensibleInterface;
                ei.lateUpdate();
            }
        }
    }

    /// <summary>
    /// True only when none of the cold, wetness, thirst or hunger indicators is showing.
    /// </summary>
    public bool content()
    {
        return !(temperature.coldDisplay() > 0 || wetness.showIcon() || thirst.showIcon() || hunger.showIcon());
    }

    /// <summary>
    /// Under new3D the bounds check is skipped; otherwise an out-of-bounds player is moved back to
    /// startLocation.
    /// </summary>
    public void updateOutOfBounds()
    {
        if (GameConfig.new3D)
        {
            return;
        }

        if (outOfBounds())
        {
            transform.position = startLocation;
        }
    }

    /// <summary>
    /// Out of bounds means more than 20 units past any level edge (with levelMinX 0, an x below
    /// -20), or inside a filled block at the item's position. Without a block map, the result is
    /// always false.
    /// </summary>
    public bool outOfBounds()
    {
        if (BlockMap.current == null)
        {
            return false;
        }

        if (transform.position.x < Level.current.levelMinX - 20)
        {
            return true;
        }

        if (transform.position.y < Level.current.levelMinY - 20)
        {
            return true;
        }

        if (transform.position.x > Level.current.levelMaxX + 20)
        {
            return true;
        }

        if (transform.position.y > Level.current.levelMaxY + 20)
        {
            return true;
        }

        if (BlockMap.current.filledAtWorldSpace(item.transform.position.x, item.transform.position.y))
        {
            return true;
        }

        return false;
    }
}

/*
 * Implements the per-object item component: each game object that behaves as an item carries one,
 * and most of its behaviour comes from a list of ItemProperty objects that the item updates and
 * consults every frame. Update runs a fixed pipeline: dragging and layer helpers, property updates
 * and removals, layer, collider, scale and rigidbody state, deferred destruction and double-click
 * handling. FixedUpdate handles the hover glow, hover floating and water buoyancy. Static members
 * hold shared state: the allItems registry that collision, joint and id lookups scan, the single
 * item under the mouse, and a running damage total. Static factory methods load a model, add
 * colliders, a rigidbody and an Item, then apply defaults or a saved definition.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class Item : MonoBehaviour
{
    public static int lastDragging = 0; //物品拖拽的上一帧

    /// <summary>
    /// Read by updateGlowHover, where hover floating can only start while this is null.
    /// </summary>
    public static Item currentDragging;

    /// <summary>
    /// Also serves as the frame stamp for the under-water cache and for the construction-zone
    /// window, so it must advance once per Update.
    /// </summary>
    public int ticks; //这个物品被创造之后的tick计数

    /// <summary>
    /// Random starting offset for the periodic checks gated on randTicks modulo N (integrity check,
    /// parent-cache verification, player-collision refresh, off-map reset, drag recalculation), so
    /// those checks land on different frames for different items.
    /// </summary>
    public int randTicks = UnityEngine.Random.Range(0, 10000000);

    /// <summary>
    /// Written by updateRigidbody each frame from the cached rigidbody's velocity.
    /// </summary>
    public Vector3 lastVelocity = new Vector3();

    public int childrenRemoved;
    public bool mouseOverThisFrame; //因为有许多对MouseOver函数的调用，这个物品是否在这一帧发生了接触

    /// <summary>
    /// Counts consecutive frames with the mouse over the item and drops to zero on any frame
    /// without it; updateText needs it above 1 before it shows a tooltip.
    /// </summary>
    public int mouseOverTicks;

    /// <summary>
    /// Set by updateOnScreen from the horizontal viewport position only; while false,
    /// updateMouseOver skips the MouseOver test.
    /// </summary>
    public bool onScreen;

    /// <summary>
    /// Height recorded while the item rests on the ground with the cursor away. Hover lifting only
    /// runs while this is above -9999, so both this starting value and the value written during
    /// dragging keep the lift off until a ground height has been recorded.
    /// </summary>
    public float floatY = -99999f;

    public bool setColor = true; //物品设置颜色属性

    /// <summary>
    /// Holds the item's saved data. refreshContainers points its properties field at this item's
    /// live list, and readyDefinitionForSerialization copies the transform into it before serialize
    /// writes it out.
    /// </summary>
    public ItemDefinition definition = new ItemDefinition();

    /// <summary>
    /// Filled by addChild. getChildren, destroy and the layer code walk the transform hierarchy
    /// instead of reading this list.
    /// </summary>
    public List<Item> children = new List<Item>();

    public SnapHelper snapHelper;

    /// <summary>
    /// Cached rigidbody, null when the item has none. Update compares it with the component's
    /// rigidbody on every hundredth randTick and logs a mismatch, and setupRigidbody destroys it
    /// once the item has a parent.
    /// </summary>
    public Rigidbody _rigidbody;

    /// <summary>
    /// The authoritative property list. propertyArray and propertyMap are derived copies that
    /// refreshContainers rebuilds, so anything changing this list has to go through removeProperty
    /// or _addPropertySilently to keep them in step.
    /// </summary>
    public List<ItemProperty> properties = new List<ItemProperty>();

    /// <summary>
    /// Array form of properties, used by the per-frame loops in updateProperties, shouldFloat,
    /// kinematic, depth and shouldIgnore.
    /// </summary>
    public ItemProperty[] propertyArray = new ItemProperty[0];

    /// <summary>
    /// Each property is stored under its full type name and again with "ItemProperty" removed, so
    /// hasProperty("Joint") and hasProperty("ItemPropertyJoint") both match. When several
    /// properties share a type, the last one in the list is the one stored here.
    /// </summary>
    public Dictionary<string, ItemProperty> propertyMap = new Dictionary<string, ItemProperty>();

    /// <summary>
    /// Current contacts, keyed by the other GameObject's instance ID as a string. OnCollisionEnter
    /// keeps the first Collision seen per object and OnCollisionExit removes it, so the entries
    /// follow objects that are still touching.
    /// </summary>
    public Dictionary<string, Collision> collisions = new Dictionary<string, Collision>();

    /// <summary>
    /// Layer used when the item is free, that is not parented, not in an inventory and not dragged.
    /// A property that returns a non-zero collisionLayer overwrites it.
    /// </summary>
    public int mainLayer = GameConfig.layerNormal;

    /// <summary>
    /// Records the last target passed to setLayerToTarget, whether or not the layer actually
    /// changed.
    /// </summary>
    public int lastLayerSet = -1;

    /// <summary>
    /// Dummy items stay out of allItems, skip property updates and layer changes, report collisions
    /// as disabled, have their colliders turned into triggers, and are removed by updateDummy a few
    /// frames after no inventory entry refers to them.
    /// </summary>
    public bool dummy = false;

    public ItemHelper helper;
    /// <summary>
    /// Created in Start rather than in the constructor, so it stays null until Start has run.
    /// </summary>
    public ItemLayerHelper layerHelper;
    public ItemDraggingHelper draggingHelper;

    public ItemMultiplayerHelper multiplayerHelper;

    public bool markForDebug;

    public bool glowDisplaying;

    /// <summary>
    /// Gives hover floating hysteresis: it starts when the cursor comes within 2.5 units and, once
    /// latched, continues until the cursor moves beyond 3 units.
    /// </summary>
    public bool distLatching = false;
    public bool floating = false;

    /// <summary>
    /// When set, Update calls destroy in its fifth section. updateDummy and updateGlowHover set it
    /// on the item or on a property, and updateProperties removes properties whose flag is set.
    /// </summary>
    public bool _shouldRemove = false;

    /// <summary>
    /// Non-null exactly when the item sits in an inventory; inInventory tests only this field.
    /// </summary>
    public FlexibleInventory flexibleInventory;

    /// <summary>
    /// Makes updateLayer read mainLayer from the properties only once.
    /// </summary>
    public bool mainLayerSet = false;

    public bool markCenter = false;

    /// <summary>
    /// One-shot flag: Update prints the item's name and property type names, then clears it.
    /// </summary>
    public bool debugPrintProperties;

    public Vector3 pushDownToGroundPosition;

    /// <summary>
    /// Builds the helpers that Update and updateText use, each with a back-reference to this item.
    /// The layer and snap helpers are built in Start instead.
    /// </summary>
    public Item()
    {
        helper = new ItemHelper();
        helper.item = this;
        draggingHelper = new ItemDraggingHelper();
        draggingHelper.item = this;
        multiplayerHelper = new ItemMultiplayerHelper();
        multiplayerHelper.item = this;
    }

    /// <summary>
    /// Registry scanned by getItemById, hasJoint, getJoints and primaryIgnoreCollisions. Start adds
    /// every item that is not a dummy, and destroy removes it.
    /// </summary>
    public static List<Item> allItems = new List<Item>();
    /// <summary>
    /// Recomputed by staticallyDetermineMouseOver. MouseOver compares each item against it, so at
    /// most one item reports mouse-over per pass.
    /// </summary>
    public static Item staticMouseOver = null;

    /// <summary>
    /// The item actually hit by the cursor, before it is promoted to its root item.
    /// </summary>
    public static Item staticMouseOverChild = null;

    /// <summary>
    /// Running damage total for animals and the player. damage adds to it when the hit comes within
    /// 1000 frames of the previous one and otherwise restarts it. lastDamage is that previous hit's
    /// frame number, and its starting value of -1000 makes the first hit restart the total.
    /// </summary>
    public static int lastDamageAmount = 0;
    public static int lastDamage = -1000;

    /// <summary>
    /// Registers the item in allItems once, skipping dummies, and builds the snap and layer
    /// helpers.
    /// </summary>
    void Start()
    {
        if (!dummy && !allItems.Contains(this))
        {
            allItems.Add(this);
        }

        snapHelper = new SnapHelper();
        snapHelper.obj = this.gameObject;
        layerHelper = new ItemLayerHelper();
        layerHelper.item = this;
    }

    /// <summary>
    /// Creates a Joint property on the first request and returns the existing one after that.
    /// </summary>
    public ItemPropertyJoint getJointProperty()
    {
        if (!hasProperty("Joint"))
        {
            addProperty(new ItemPropertyJoint());
        }
        return getProperty("Joint") as ItemPropertyJoint;
    }

    void OnCollisionExit(Collision collision)
    {
        collisions.Remove(collision.gameObject.GetInstanceID().ToString());
    }

    /// <summary>
    /// Records the contact, then tells the properties about it up to three times: a general
    /// collision, an item hit when the other object has an Item, and a player hit when it has a
    /// Player. Each loop runs over Tools.clone(properties) rather than over the live list that the
    /// handlers can change.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        string key = collision.gameObject.GetInstanceID().ToString();
        if (!collisions.ContainsKey(key))
        {
            collisions.Add(key, collision);
        }
        foreach (ItemProperty p in Tools.clone(properties))
        {
            p.handleCollision(collision);
        }
        if (collision.gameObject.GetComponent("Item") != null)
        {
            foreach (ItemProperty p in Tools.clone(properties))
            {
                p.handleHit(collision.gameObject.GetComponent("Item") as Item);
            }
        }
        if (collision.gameObject.GetComponent("Player") != null)
        {
            foreach (ItemProperty p in Tools.clone(properties))
            {
                p.handlePlayerHit(collision.gameObject.GetComponent("Player") as Player);
            }
        }
    }

    /// <summary>
    /// The item is dead when it is the player's item and the player is dead, or when it has an
    /// ItemPropertyAnimal whose dead flag is set. Everything else counts as alive.
    /// </summary>
    public bool dead()
    {
        if (Player.current.item == this)
        {
            return Player.current.dead();
        }

        if (getProperty("动物") != null)
        {
            ItemPropertyAnimal animal = getProperty("动物") as ItemPropertyAnimal;
            if (animal.dead)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Casts a ray straight down from 0.05 below the item and snaps to the first hit accepted by
    /// validPushDownToGroundHit, then lifts the item back toward the water surface, but never above
    /// where it started. RaycastAll returns its hits in no particular order, so the chosen hit is
    /// the first accepted one in array order, not necessarily the nearest. If no hit is accepted,
    /// the item does not move.
    /// </summary>
    public void pushDownOntoGround()
    {
        float maximumY = transform.position.y;
        RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position + Vector3.down * 0.05f, Vector3.down));
        foreach (RaycastHit hit in hits)
        {
            if (validPushDownToGroundHit(hit))
            {
                transform.position = (hit.point);
                pushDownToGroundPosition = transform.position;
                pushUpToSeaHeight(maximumY);
                return;
            }
        }
    }

    /// <summary>
    /// Raises the item to the lower of maxY and the water level at its x, and never lowers it.
    /// Example: water at 3, maxY 5 and y 1 give y 3; with maxY 2 the result is y 2; with y 4
    /// nothing changes.
    /// </summary>
    public void pushUpToSeaHeight(float maxY)
    {
        float seaHeight = WaterController.current.levelFor(transform.position.x);
        float targetHeight = Mathf.Min(maxY, seaHeight);
        if (transform.position.y < targetHeight)
        {
            Vector3 pos = transform.position;
            pos.y = targetHeight;
            transform.position = pos;
        }
    }

    /// <summary>
    /// Rejects only hits on Blocks that are destroyed. Every other collider is accepted, including
    /// objects that are not Blocks.
    /// </summary>
    public bool validPushDownToGroundHit(RaycastHit hit)
    {
        if (hit.collider.gameObject.GetComponent("Block") != null)
        {
            Block b = hit.collider.gameObject.GetComponent("Block") as Block;
            if (b.destroyed)
            {
                return false;
            }
        }
        return true;
    }

    public float distanceToPoint(Vector3 point)
    {
        return Vector3.Distance(gameObject.transform.position, point);
    }

    /// <summary>
    /// Multiplies both positions by scaling with Tools.multiplyVectors before measuring. The `this
    /// == null` test uses Unity's null comparison, which is also true for a destroyed object, and
    /// the 10000 result stands for a far distance when there is no item or player.
    /// </summary>
    public float distanceToPlayer(Vector3 scaling)
    {
        if (this == null || Player.current == null)
        {
            return 10000f;
        }
        Vector3 itemPosition = gameObject.transform.position;
        Vector3 playerPosition = Player.current.transform.position;
        itemPosition = Tools.multiplyVectors(itemPosition, scaling);
        playerPosition = Tools.multiplyVectors(playerPosition, scaling);
        return Vector3.Distance(itemPosition, playerPosition);
    }

    public float distanceToPlayer()
    {
        if (this == null || Player.current == null)
        {
            return 10000f;
        }
        return Vector3.Distance(gameObject.transform.position, Player.current.transform.position);
    }

    public float distanceTo(Item i)
    {
        return Vector3.Distance(transform.position, i.transform.position);
    }

    public string[] fields()
    {
        return new string[] { "name" };
    }

    /// <summary>
    /// Marks an intended teardown. destroy and application quit set it, and OnDestroy logs a
    /// message for any item destroyed without it.
    /// </summary>
    public bool destroyCalled;

    public void OnApplicationQuit()
    {
        destroyCalled = true;
    }

    /// <summary>
    /// Logs when the object is destroyed without going through destroy or quit, then removes its
    /// shadow collider in either case.
    /// </summary>
    public void OnDestroy()
    {
        if (!destroyCalled)
        {
            Debug.Log("不叫作摧毁！：" + definition.name);
        }
        ShadowCollider.destroyShadowCollider(this.gameObject);
    }

    public bool isPlayer()
    {
        return Player.current.item == this;
    }

    /// <summary>
    /// False for items with a Player property and for anything held in an inventory.
    /// </summary>
    public bool inLevel()
    {
        if (hasProperty("Player"))
        {
            return false;
        }
        if (inInventory())
        {
            return false;
        }
        return true;
    }

    public bool underCover()
    {
        return false;
    }

    /// <summary>
    /// True when any recorded contact is with a Block. Stale entries whose Collision or collider is
    /// gone are skipped.
    /// </summary>
    public bool anyCollidersGround() //近地面
    {
        foreach (Collision coll in collisions.Values)
        {
            if (coll == null)
            {
                continue;
            }
            if (coll.collider == null)
            {
                continue;
            }
            Debug.Log("coll");
            if (coll.gameObject.GetComponent("Block") != null)
            {
                Debug.Log("Block beav");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Casts three short rays downward, at x offsets of -0.199, 0 and +0.199 from the item's
    /// position. Each starts 0.45 below it (+0.05 and then -0.5 along up) and reaches 0.8 further,
    /// so the band tested runs from 0.45 to 1.25 below the item. The first hit that
    /// validForStandingOnGround accepts returns true.
    /// </summary>
    public bool standingOnGround()
    {
        for (int lr = -1; lr <= 1; lr++)
        {
            Vector3 pos = transform.position + Vector3.right * lr * 0.199f + Vector3.down * -0.05f + Vector3.down * 0.5f;
            float dist = 0.8f;
            RaycastHit[] hits = Physics.RaycastAll(pos, Vector3.down, dist);
            for (int i = 0; i < hits.Length; i++)
            {
                if (validForStandingOnGround(hits[i].collider.gameObject))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the hit object's ancestors before the object itself, so a hit on a child of a Block
    /// or of a solid item counts. Because of that order, a hit on this item's own object is still
    /// accepted when one of its ancestors qualifies. Blocks always count; items count unless
    /// ignorePlayerCollision is true for them, for example while they are in an inventory.
    /// </summary>
    public bool validForStandingOnGround(GameObject gobj)
    {
        if (gobj.transform.parent != null)
        {
            if (validForStandingOnGround(gobj.transform.parent.gameObject))
            {
                return true;
            }
        }

        if (this.gameObject == gobj)
        {
            return false;
        }

        if (gobj.GetComponent("Block") != null)
        {
            return true;
        }

        Item item = gobj.GetComponent("Item") as Item;
        if (item != null && !item.ignorePlayerCollision())
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Shows the tooltip while the mouse has stayed over the item for at least two frames, or while
    /// the item is being used through a drag. Items with a Player property are skipped, and so is
    /// every frame where the player's lastSwing is below 20.
    /// </summary>
    void updateText()
    {
        if (hasProperty("Player"))
            return;
        bool mouseOver = mouseOverTicks > 1;
        bool childMouseOver = false;
        bool ultiMouseOver = false;
        bool glowing = definition.glow != 0 && glowDisplaying;
        bool dragging = draggingHelper.usingItem && draggingHelper.isReallyDragging();

        if (Player.current.playerMovement.lastSwing < 20)
            return;

        if (childMouseOver || mouseOver || ultiMouseOver || dragging)
        {
            bool dragAction = false;
            if (draggingHelper.usingItem && isReallyDragging())
            {
                dragAction = true;
            }
            ToolTip.createToolTip(this, getToolTip(), dragAction);
        }
    }

    public bool usingItem()
    {
        return draggingHelper.isReallyDragging() && draggingHelper.usingItem;
    }

    /// <summary>
    /// Starts from the display name and lets each property rewrite it in list order, so a later
    /// property sees the changes made by earlier ones.
    /// </summary>
    public string nameText()
    {
        string name = definition.displayName;
        foreach (ItemProperty p in properties)
        {
            name = p.modifyName(name);
        }
        return name;
    }

    /// <summary>
    /// Builds the lines in this order: a header with the modified name, an optional description,
    /// then either each property's tooltip line or a single "Dead" line, then a padding line
    /// followed by one use line for each non-blank line of useText.
    /// </summary>
    public List<ToolTipLine> getToolTip()
    {
        List<ToolTipLine> lines = new List<ToolTipLine>();

        string name = nameText();
        ToolTipLine header = ToolTipLine.header(name);
        lines.Add(header);

        if (definition.displayDescription != string.Empty)
        {
            ToolTipLine body = ToolTipLine.body(definition.displayDescription);
            lines.Add(body);
        }

        if (!dead())
        {
            foreach (ItemProperty p in properties)
            {
                ToolTipLine attribLine = p.tooltipLine();
                if (attribLine != null)
                {
                    lines.Add(attribLine);
                }
            }
        }
        else
        {
            lines.Add(ToolTipLine.body("Dead"));
        }

        string use = useText();
        if (use != string.Empty)
        {
            ToolTipLine usePad = ToolTipLine.usePadding();
            lines.Add(usePad);
            // "\n"[0] is the newline character, so this is Split on a single char.
            string[] arr = use.Split("\n"[0]);
            foreach (string s in arr)
            {
                if (s.Trim().Length > 0)
                {
                    ToolTipLine line = ToolTipLine.use(s);
                    lines.Add(line);
                }
            }
        }

        return lines;
    }

    /// <summary>
    /// The caller sees the name, description and use text joined with newlines. As a side effect an
    /// empty description is stored back into the definition as a single space, so getToolTip later
    /// treats it as non-empty and adds a body line for it.
    /// </summary>
    public string getName()
    {
        string name = definition.displayName;
        foreach (ItemProperty p in properties)
        {
            name = p.modifyName(name);
        }

        if (definition.displayDescription == string.Empty)
        {
            definition.displayDescription = " ";
        }

        name = name + "\n" + definition.displayDescription + "\n" + useText();

        return name;
    }

    /// <summary>
    /// Collects each property's use text once and joins the distinct texts with newlines, dropping
    /// the trailing newline. Example: "Eat", "Drop", "Eat" produce the two lines Eat and Drop.
    /// Dictionary key order is not guaranteed, so the line order is not tied to property order. An
    /// empty text is kept as a blank line, which getToolTip discards.
    /// </summary>
    public string useText()
    {
        Dictionary<string, bool> useSet = new Dictionary<string, bool>();
        foreach (ItemProperty p in properties)
        {
            string stext = p.useText();
            if (!useSet.ContainsKey(stext))
            {
                useSet[stext] = true;
            }
        }
        string retval = string.Empty;
        foreach (string s in useSet.Keys)
        {
            retval += s + "\n";
        }
        if (retval.Length > 0)
        {
            retval = retval.Substring(0, retval.Length - 1);
        }
        return retval;
    }

    /// <summary>
    /// Collects the Item component of each object that GameObjectTools.getAllGameObjects returns
    /// for this object, skipping objects without one.
    /// </summary>
    public List<Item> getChildren()
    {
        List<GameObject> children = GameObjectTools.getAllGameObjects(gameObject);
        List<Item> retval = new List<Item>();
        foreach (GameObject gobj in children)
        {
            Item child = gobj.GetComponent("Item") as Item;
            if (child != null)
            {
                retval.Add(child);
            }
        }
        return retval;
    }

    /// <summary>
    /// A root item that updateLayer has marked as being placed into an inventory is drawn at
    /// definition.scale times GameConfig.inventoryItemScale. Dummies and parented items always use
    /// definition.scale.
    /// </summary>
    public Vector3 getScale()
    {
        if (!dummy)
        {
            if (transform.parent == null)
            {
                if (placingInInventory)
                {
                    return definition.scale * GameConfig.inventoryItemScale;
                }
            }
        }
        return definition.scale;
    }

    /// <summary>
    /// Properties queued by delayedAddProperty are added first, through addProperty, so the
    /// stacking rules apply to them here. Each property's update runs between a
    /// GameDebug.ghettoStackPush and Pop carrying its updateName. Properties that set _shouldRemove
    /// are collected and removed only after the loop, so the array is not rebuilt while it is being
    /// walked. On every 500th randTick the duplicate check runs.
    /// </summary>
    void updateProperties()
    {
        if (dummy)
            return;
        if (propertiesToAdd != null)
        {
            foreach (ItemProperty p in propertiesToAdd)
            {
                addProperty(p);
            }
            propertiesToAdd = null;
        }
        List<ItemProperty> removeProps = null;
        for (int i = 0; i < propertyArray.Length; i++)
        {
            // A property with an empty updateName is logged once; it is then given a fixed
            // placeholder, so the log does not repeat.
            if (propertyArray[i].updateName == string.Empty)
            {
                Debug.Log("空属性名：" + definition.name + "属性" + propertyArray[i].getTypeName());
                propertyArray[i].updateName = "更新属性：（未知）";
            }
            GameDebug.ghettoStackPush(propertyArray[i].updateName);
            propertyArray[i].update();
            propertyArray[i].ticks++;
            propertyArray[i].randTicks++;
            if (propertyArray[i]._shouldRemove)
            {
                if (removeProps == null)
                {
                    removeProps = new List<ItemProperty>();
                }
                removeProps.Add(propertyArray[i]);
            }
            GameDebug.ghettoStackPop();
        }
        if (removeProps != null)
        {
            foreach (ItemProperty p in removeProps)
            {
                removeProperty(p);
            }
        }
        if (randTicks % 500 == 0)
        {
            checkPropertyIntegrity();
        }
    }

    /// <summary>
    /// Compares every pair of properties by class name and logs each same-type pair whose property
    /// does not allow stacking. It only reports and removes nothing; a duplicated type is logged
    /// twice, once from each side of the pair.
    /// </summary>
    public void checkPropertyIntegrity()
    {
        foreach (ItemProperty p in properties)
        {
            foreach (ItemProperty otherProperty in properties)
            {
                if (p == otherProperty)
                    continue;
                if (p.GetType().Name == otherProperty.GetType().Name)
                {
                    if (!p.allowPropertyStacking())
                        Debug.Log("属性完整错误：" + p.getTypeName() + "开启" + definition.name);
                }
            }
        }
    }

    void LateUpdate()
    {
        for (int i = 0; i < propertyArray.Length; i++)
        {
            properties[i].lateUpdate();
        }
    }

    /// <summary>
    /// Returns the existing BackingGlow property, or adds one. Because of this, the callers that
    /// use it only to set alpha 0 still attach a glow property when the item has none.
    /// </summary>
    public ItemPropertyBackingGlow glowBacking()
    {
        if (hasProperty("BackingGlow"))
        {
            return getProperty("BackingGlow") as ItemPropertyBackingGlow;
        }
        else
        {
            ItemPropertyBackingGlow glow = new ItemPropertyBackingGlow();
            addProperty(glow);
            return glow;
        }
    }

    /// <summary>
    /// True when this item's root, which may come from the cache, is the player's current item.
    /// </summary>
    public bool selectedAndInInventory()
    {
        return getUltimateParent(true) == Player.current.getCurrentItem();
    }



    /// <summary>
    /// Runs from FixedUpdate. Items with glow 0 are skipped, and dummies flag any glow property for
    /// removal. For positive glow outside video mode, the glow is hidden for items with no
    /// rigidbody, kinematic items, items in an inventory and parented items; otherwise its alpha
    /// fades linearly with the cursor distance, from 0.5 at the cursor to 0 at 5 units. Example: 2
    /// units gives (1 - 0.4) * 0.5 = 0.3. The same pass lifts the item while the cursor is near.
    /// </summary>
    public void updateGlowHover()
    {

        if (definition.glow == 0)
        {
            return;
        }


        if (dummy)
        {
            if (hasProperty("BackingGlow"))
            {
                ItemProperty p = getProperty("BackingGlow");
                p._shouldRemove = true;
            }
            return;
        }

        floating = false;
        if (definition.glow > 0 && !GameConfig.shootingVideo)
        {
            if (_rigidbody == null)
            {
                glowBacking().setAlpha(0f);
                return;
            }
            if (_rigidbody.isKinematic)
            {
                glowBacking().setAlpha(0f);
                return;
            }
            if (inInventory())
            {
                glowBacking().setAlpha(0f);
                return;
            }
            // Distance on the item's plane from the item to the mouse, as computed by
            // ScreenTools.planeMouseDistance.
            float dist = ScreenTools.planeMouseDistance(transform.position, null);
            if (this.transform.parent != null)
            {
                glowBacking().setAlpha(0f);
                return;
            }
            if (dist > 5f)
            {
                glowBacking().setAlpha(0f);
            }
            else
            {
                glowBacking().setAlpha((1f - dist / 5f) * 0.5f);
            }
            if (inInventory() || isReallyDragging())
            {
                glowBacking().setAlpha(0f);
            }
            // While dragging, floatY is parked below the -9999 threshold, which keeps the lift off
            // until the item rests on the ground with the cursor away and records a new height.
            if (this.isReallyDragging())
            {
                floatY = -9999999f;
            }
            // Floating latches on when nothing is being dragged, the cursor is within 2.5 units
            // and the item stands on the ground. Once latched, it only needs the cursor within 3
            // units.
            if ((currentDragging == null && dist < 2.5f && !distLatching && standingOnGround()) || (dist < 3f && distLatching))
            {
                distLatching = true;
                floating = true;
                // Each fixed step moves the item up 0.1 and zeroes its velocity, capped at 1.5
                // above the recorded ground height. Example: floatY 2 stops the item at 3.5, which
                // takes 15 steps from resting height.
                if (floatY > -9999f && !isReallyDragging())
                {
                    transform.position += Vector3.up * 0.1f;
                    GameObjectTools.setVelocity(_rigidbody, Vector3.zero);
                    if (transform.position.y > floatY + 1.5f)
                    {
                        Vector3 p = transform.position;
                        p.y = floatY + 1.5f;
                        transform.position = p;
                    }
                }
            }
            else
            {
                floating = false;
                distLatching = false;
                // The ground height is recorded only while not latched, so the cap is measured
                // from where the item last rested.
                if (standingOnGround() && !isReallyDragging())
                {
                    floatY = transform.position.y;
                }
            }


            if (inInventory())
            {
                glowBacking().setAlpha(0);
            }
        }
        else
        {
            // For negative glow or video mode, an existing glow is hidden, but no new one is
            // created.
            if (hasProperty("BackingGlow"))
            {
                glowBacking().setAlpha(0);
            }
        }
        // An item that is selected as the player's current item never shows its glow.
        if (hasProperty("BackingGlow"))
        {
            if (selectedAndInInventory())
            {
                glowBacking().setAlpha(0);
            }
        }
    }


    /// <summary>
    /// The hover glow runs for every item. Floating and the drag reset run only for items without a
    /// Player property that have a cached rigidbody. The drag is zeroed after updateFloating, so a
    /// dragged item ends the step with no drag whatever updateFloating set.
    /// </summary>
    void FixedUpdate()
    {
        updateGlowHover();
        if (hasProperty("Player"))
        {
            return;
        }
        if (_rigidbody == null)
        {
            return;
        }
        updateFloating();
        if (isReallyDragging())
        {
            rigidbody.drag = 0;
        }
    }

    /// <summary>
    /// drag is true on frames where randTicks is even; only then are the angular drag and the water
    /// drag recomputed. On odd frames the previous values stay in place.
    /// </summary>
    public void updateFloating()
    {
        bool drag = randTicks % 2 == 0;
        if (drag)
        {
            rigidbody.angularDrag = 5f;
        }
        if (shouldFloat())
        {
            // Buoyancy opposes gravity, scaled by the submerged amount, the mass and 1/density.
            // Example: amount 0.5, mass 2, density 1 and gravity (0, -9.81, 0) give (0, 9.81, 0).
            // Amounts below 0.01 are raised to 1, and glow worms always get 1.
            float amount = underWaterAmount();
            bool glow = hasProperty("AnimalGlowWorm");
            if (glow)
            {
                amount = 1f;
            }
            if (amount < 0.01f)
            {
                amount = 1f;
            }
            Vector3 force = amount * -Physics.gravity * rigidbody.mass / definition.density;
            // The force is applied only to items defined to float in water, or to glow worms; the
            // last argument is false for glow worms.
            if (definition.shouldFloatInWater || glow)
            {
                GameObjectTools.applyForceAroundChildren(gameObject, force, !glow);
            }
            // In water, a moving item gets a drag of 10 + speed + definition.drag, for example
            // 12.5 at speed 2 with drag 0.5; an item at rest gets definition.drag + 0.05.
            if (drag)
            {
                rigidbody.drag = definition.drag + 0.05f;
                float vel = rigidbody.velocity.magnitude;
                if (vel > 0)
                {
                    rigidbody.drag = 10f + vel + definition.drag;
                }
            }
            // Level drift pushes along +x with a force of waterDrift * driftMultiplier * amount *
            // 10.
            if (Level.current.waterDrift != 0f)
            {
                rigidbody.AddForce(Level.current.waterDrift * definition.driftMultiplier * amount * Vector3.right * 10f);
            }
        }
        else
        {
            // Out of water, the drag goes back to the definition's value on every step.
            rigidbody.drag = definition.drag;
        }
    }

    public bool positionUnderwater(Vector3 pos)
    {
        float levelHeight = WaterController.current.levelFor(pos.x);
        return (pos.y < levelHeight);
    }

    /// <summary>
    /// Depth of pos below the water surface, clamped to the range 0 to 1. Example: with water at 5,
    /// y 4.6 gives 0.4, y 3 gives 1 and y 6 gives 0.
    /// </summary>
    public float positionUnderwaterAmount(Vector3 pos)
    {
        float levelHeight = WaterController.current.levelFor(pos.x);
        float dist = levelHeight - pos.y;
        if (dist < -1f)
        {
            dist = -1f;
        }
        if (dist < 0f)
        {
            dist = 0f;
        }
        if (dist > 1f)
        {
            dist = 1f;
        }
        return dist;
    }

    public bool underWater()
    {
        return underWaterAmount() > 0.01f;
    }

    public int cachedUnderWaterTicks = -1; //在水下缓存场记
    public float cachedUnderWaterAmount; //在水的下缓存量

    /// <summary>
    /// Cached per tick: the first call in a tick computes and stores the value, and later calls in
    /// the same tick return it. Without a rigidbody the amount is 0. More than 2 units below the
    /// water level gives 1 and more than 2 above gives 0, both without reading bounds. Otherwise it
    /// is the fraction of the cached bounds below the surface; for example, bounds from y 1 to 3
    /// with water at 2.5 give (2.5 - 1) / 2 = 0.75.
    /// </summary>
    public float underWaterAmount()
    {
        if (cachedUnderWaterTicks == ticks)
        {
            return cachedUnderWaterAmount;
        }
        if (_rigidbody == null)
        {
            cachedUnderWaterTicks = ticks;
            cachedUnderWaterAmount = 0f;
            return 0f;
        }
        float levelHeight = WaterController.current.levelFor(transform.position.x);
        float transy = transform.position.y;
        if (transy < levelHeight - 2f)
        {
            cachedUnderWaterTicks = ticks;
            cachedUnderWaterAmount = 1f;
            return 1f;
        }
        if (transy > levelHeight + 2f)
        {
            cachedUnderWaterTicks = ticks;
            cachedUnderWaterAmount = 0f;
            return 0f;
        }
        Bounds b = CachedBounds.getBounds(gameObject);
        // The cached bounds are reset when the z rotation has moved more than 10 degrees since the
        // last reset. This is checked only on every twentieth randTick.
        if (Tools.angleDistance(lastCachedRotation, transform.eulerAngles.z) > 10f
        && randTicks % 20 == 0)
        {
            CachedAccess.reset(gameObject, true);
            lastCachedRotation = transform.eulerAngles.z;
        }
        float amount = 0f;
        if (b.max.y < levelHeight)
        {
            amount = 1;
        }
        else if (b.min.y > levelHeight)
        {
            amount = 0;
        }
        else
        {
            amount = (levelHeight - b.min.y) / (b.max.y - b.min.y);
        }
        // Video mode adds 0.8, which can take the amount above 1.
        if (GameConfig.shootingVideo)
        {
            amount += 0.8f;
        }
        cachedUnderWaterTicks = ticks;
        cachedUnderWaterAmount = amount;
        return amount;
    }

    public float lastCachedRotation;

    /// <summary>
    /// Any property can force floating. Otherwise the item floats while its position is below the
    /// water level at its x.
    /// </summary>
    public bool shouldFloat()
    {
        Vector3 pos = transform.position;
        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (propertyArray[i].shouldFloat())
            {
                return true;
            }
        }
        return pos.y < WaterController.current.levelFor(pos.x);
    }

    public float lastYVelocity;

    public bool justDeserialized;

    /// <summary>
    /// Tears down this item and every Item below it. It marks the teardown as intended, resets the
    /// cached data of its root, destroys the descendant Items recursively, removes its shadow
    /// collider, leaves allItems, calls removed on each property, and finally destroys the
    /// GameObject. Unity's Destroy takes effect at the end of the frame, so the object can still be
    /// accessed for the rest of the frame.
    /// </summary>
    public void destroy()
    {
        destroyCalled = true;
        CachedAccess.reset(getUltimateParent(false).gameObject, true);
        List<GameObject> children = GameObjectTools.getAllGameObjects(gameObject);
        foreach (GameObject gobj in children)
        {
            if (gobj.GetComponent("Item") != null)
            {
                // This check keeps the item from recursing into itself.
                if (gobj != gameObject)
                    (gobj.GetComponent("Item") as Item).destroy();
            }
        }
        ShadowCollider.destroyShadowCollider(this.gameObject);
        if (allItems.Contains(this))
        {
            allItems.Remove(this);
        }
        foreach (ItemProperty p in properties)
        {
            p.removed();
        }
        if (this != null)
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Checked in order: trees get the shake cursor, items dragged with physics the push cursor,
    /// and everything else the hand cursor.
    /// </summary>
    public string mouseOverCursor()
    {
        if (hasProperty("树"))
        {
            return "cursor-shake";
        }
        if (dragUsingPhysics())
        {
            return "cursor-push";
        }
        return "cursor-hand";
    }

    public bool isReallyDragging()
    {
        return draggingHelper.isReallyDragging();
    }

    /// <summary>
    /// After loading, calls deserialized and then addedOrUnserialized on each property, in that
    /// order, over Tools.clone(properties).
    /// </summary>
    public void deserialized()
    {
        foreach (ItemProperty p in Tools.clone(properties))
        {
            p.deserialized();
            p.addedOrUnserialized();
        }
    }

    /// <summary>
    /// Items held by a joint cannot be right-clicked. A living animal can be only if it is
    /// draggable while alive or is the player's own item. Dead animals and all other items can be.
    /// </summary>
    public bool canRightClick()
    {
        if (hasJoint())
        {
            return false;
        }
        if (getProperty("动物") != null && !dead())
        {
            ItemPropertyAnimal animal = getProperty("动物") as ItemPropertyAnimal;
            if (animal.draggableWhenAlive)
            {
                return true;
            }
            return Player.current.item == this;
        }
        return true;
    }

    /// <summary>
    /// Visited set for indirectlyCollidesWithPlayer, shared by reference with every item a query
    /// reaches.
    /// </summary>
    public Dictionary<Item, bool> indirectPlayerMap = new Dictionary<Item, bool>();

    /// <summary>
    /// True if the player stands on this object, or on something reachable from it through up to
    /// `levels` recorded collisions. indirectPlayerMap stops revisiting items. It is cleared only
    /// on the top-level call (initial = true), and recursive calls share the top-level call's map.
    /// </summary>
    public bool indirectlyCollidesWithPlayer(int levels = 2, bool initial = true)
    {
        if (initial)
        {
            indirectPlayerMap.Clear();
        }
        // This check comes before the visited test, so an item reached a second time still reports
        // true when the player stands on it.
        if (Player.current.playerMovement.standingOnGameObject != null)
        {
            if (Player.current.playerMovement.standingOnGameObject == gameObject)
            {
                return true;
            }
        }
        if (indirectPlayerMap.ContainsKey(this))
        {
            return false;
        }
        indirectPlayerMap[this] = true;
        // levels counts the hops left. The default of 2 checks this item, the items touching it
        // and the items touching those.
        if (levels > 0)
        {
            foreach (Collision coll in collisions.Values)
            {
                if (coll == null)
                {
                    continue;
                }
                if (coll.collider == null)
                {
                    continue;
                }
                GameObject obj = coll.gameObject;
                if (obj.GetComponent("Item") != null)
                {
                    Item item = obj.GetComponent("Item") as Item;
                    // Recursion hands this query's map to the other item, with initial false, so
                    // that map is not cleared here.
                    item.indirectPlayerMap = indirectPlayerMap;
                    if (item.indirectlyCollidesWithPlayer(levels - 1, false))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Items without a Health property report 100 and log a message on every hundredth randTick.
    /// </summary>
    public float getHealth()
    {
        if (hasProperty("Health"))
        {
            return (getProperty("Health") as ItemPropertyHealth).currentHealth;
        }
        if (randTicks % 100 == 0)
        {
            Debug.Log("在生命值低下时获得生命值：" + definition.name);
        }
        return 100f;
    }

    /// <summary>
    /// Same fallback as getHealth: 100 and an occasional log when there is no Health property.
    /// </summary>
    public float getMaxHealth()
    {
        if (hasProperty("Health"))
        {
            return (getProperty("Health") as ItemPropertyHealth).maxHealth;
        }
        if (randTicks % 100 == 0)
        {
            Debug.Log("在生命值低下时获得生命值：" + definition.name);
        }
        return 100f;
    }

    /// <summary>
    /// Root item cached by getUltimateParent. Once it is set, calls that allow caching return it
    /// without climbing the hierarchy.
    /// </summary>
    public Item cachedUltimateParent;
    /// <summary>
    /// Text dump of the root's hierarchy, captured on every tenth randTick and empty otherwise. It
    /// appears in the mismatch log.
    /// </summary>
    public string cachedUltimateParentHeiracy;

    /// <summary>
    /// Reset and set by updateLayer each frame. getScale uses it to shrink a root item while it is
    /// over an inventory.
    /// </summary>
    public bool placingInInventory;

    /// <summary>
    /// Climbs through parent Items and caches the top one. The climb stops at the first parent
    /// transform without an Item, so an item under a plain GameObject is its own root. When a
    /// cached value exists and caching is allowed, it is returned; every thousandth randTick the
    /// root is recomputed and a mismatch is logged.
    /// </summary>
    public Item getUltimateParent(bool canCache = true)
    {
        if (canCache && cachedUltimateParent != null)
        {
            if (randTicks % 1000 == 0 && cachedUltimateParent != getUltimateParent(false))
            {
                Logging.logError("最终父母分离" + definition.name + " \n\n\n " + cachedUltimateParentHeiracy + " \n\n\n\n\n " + getUltimateParent(false).getHeirachy());
            }
            return cachedUltimateParent;
        }
        Item current = this;
        while (current.getParentItem() != null)
        {
            current = current.getParentItem();
        }
        if (randTicks % 10 == 0)
        {
            cachedUltimateParentHeiracy = current.getHeirachy();
        }
        else
        {
            cachedUltimateParentHeiracy = string.Empty;
        }
        cachedUltimateParent = current;
        return current;
    }

    public string getHeirachy()
    {
        return GameObjectTools.serializeTree(GameObjectTools.getAllGameObjects(gameObject));
    }

    /// <summary>
    /// Looks only at the direct parent transform and returns its Item, which is null when the
    /// parent has no Item.
    /// </summary>
    public Item getParentItem()
    {
        if (transform.parent == null)
        {
            return null;
        }

        return transform.parent.gameObject.GetComponent("Item") as Item;
    }

    /// <summary>
    /// True when the definition says so, or while the item is in an inventory.
    /// </summary>
    public bool ignorePlayerCollision()
    {
        if (definition.ignoreCollisionWithPlayer)
        {
            return true;
        }
        if (inInventory())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True for single-slot inventories and for the player's first inventory. An item outside any
    /// inventory is never usable this way.
    /// </summary>
    public bool inUsableInventory()
    {
        if (flexibleInventory == null)
        {
            return false;
        }
        return flexibleInventory.maxItems == 1 || flexibleInventory == Player.current.inventoryInterface.inventories[0].fi;
    }

    public bool inInventory()
    {
        return flexibleInventory != null;
    }

    /// <summary>
    /// Linear scan of allItems that returns the first item whose definition id matches, or null.
    /// </summary>
    public static Item getItemById(string id)
    {
        foreach (Item i in allItems)
        {
            if (i.definition.id == id)
                return i;
        }
        return null;
    }

    /// <summary>
    /// Tries the inventories in the order of FlexibleInventory.allInventoriesReversed, stops at the
    /// first that accepts the item, and records a milestone.
    /// </summary>
    public bool tryToPlaceInInventory()
    {
        foreach (FlexibleInventory fi in FlexibleInventory.allInventoriesReversed())
        {
            if (fi.tryToPlace(this))
            {
                PlayerState.miscMilestone("inventoryplace");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True within the first 5 counts of the player's lastSwitchedLevels.
    /// </summary>
    public bool justSwitchedLevels()
    {
        return Player.current.lastSwitchedLevels < 5;
    }

    /// <summary>
    /// A parented item loses its rigidbody. A root item without a cached body adopts an existing
    /// Rigidbody component, logging a cache error, or else gets a new one with drag 0.5 and the
    /// definition's constraints.
    /// </summary>
    public void setupRigidbody()
    {
        if (transform.parent != null)
        {
            // Destroy is deferred to the end of the frame. After that, Unity's null comparison
            // treats _rigidbody as null.
            if (_rigidbody != null)
            {
                Destroy(_rigidbody);
            }
        }
        else
        {
            if (_rigidbody == null)
            {
                if (rigidbody != null)
                {
                    _rigidbody = rigidbody;
                    Debug.Log("刚体缓存错误！");
                }
                else
                {
                    _rigidbody = gameObject.AddComponent("Rigidbody") as Rigidbody;
                    _rigidbody.drag = 0.5f;
                    setupRigidbodyConstraints(gameObject, definition.constrainPosition, definition.constrainRotation);
                }
            }
        }
    }

    /// <summary>
    /// An item is off the map when it is more than 15 units past the level's x bounds or more than
    /// 5 past its y bounds. It also counts as off the map when blocks are filled at both diagonal
    /// offsets (-1, -1) and (+1, +1). Example: with levelMinX 0, x = -16 is off the map, while x =
    /// -14 is judged only by the block test.
    /// </summary>
    public bool offMap()
    {
        Level level = Level.current;
        if (transform.position.x < level.levelMinX - 15f)
        {
            return true;
        }
        if (transform.position.x > level.levelMaxX + 15f)
        {
            return true;
        }
        if (transform.position.y < level.levelMinY - 5f)
        {
            return true;
        }
        if (transform.position.y > level.levelMaxY + 5f)
        {
            return true;
        }

        return _offMap(Vector3.one * -1f) && _offMap(Vector3.one * 1f);
    }

    /// <summary>
    /// Without a block map this returns false, so the diagonal test never marks the item as off the
    /// map.
    /// </summary>
    public bool _offMap(Vector3 offset)
    {
        if (Level.current.blockMap == null)
        {
            return false;
        }
        return Level.current.blockMap.filledAtWorldSpace(transform.position.x + offset.x, transform.position.y + offset.y);
    }

    /// <summary>
    /// True while any open ExtensibleInterface approximately contains the mouse.
    /// </summary>
    public bool mouseOverCrafting()
    {
        foreach (UI u in UIManager.allUI)
        {
            if (u is ExtensibleInterface)
            {
                ExtensibleInterface ei = u as ExtensibleInterface;
                if (ei.open && ei.approximateMouseOver(1f))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Children whose names contain collisionbox or collisionmesh get box or mesh colliders. When
    /// any such child exists, the root's own collider is destroyed.
    /// </summary>
    public void setupCollisionBox()
    {
        bool hasCollisionChildren = false;
        foreach (GameObject gobj in GameObjectTools.getAllGameObjects(gameObject))
        {
            if (gobj.name.Contains("collisionbox"))
            {
                gobj.AddComponent("BoxCollider");
                hasCollisionChildren = true;
            }
            if (gobj.name.Contains("collisionmesh"))
            {
                gobj.AddComponent("MeshCollider");
                hasCollisionChildren = true;
            }
        }
        if (hasCollisionChildren)
        {
            if (gameObject.collider != null)
            {
                Destroy(gameObject.collider);
            }
        }
    }

    /// <summary>
    /// Chooses the layer each frame from the root item. Parented items copy the root's current
    /// layer. A root in an inventory uses the inventory layer and is marked as placing. A dragged
    /// root uses the inventory layer when it is being used, or when it is over a crafting interface
    /// or speculative placement returns 2 (also marked as placing), and the drag helper's layer
    /// otherwise. All other roots use mainLayer.
    /// </summary>
    public void updateLayer()
    {
        if (dummy)
        {
            return;
        }
        placingInInventory = false;
        // Runs once. The last property with a non-zero collisionLayer wins.
        if (!mainLayerSet)
        {
            mainLayerSet = true;
            foreach (ItemProperty p in properties)
            {
                if (p.collisionLayer() != 0)
                {
                    mainLayer = p.collisionLayer();
                }
            }
        }
        int layer = 0;
        Item parent = getUltimateParent();
        if (parent != null)
        {
            if (parent != this)
            {
                layer = parent.gameObject.layer;
            }
            else if (parent.inInventory())
            {
                layer = GameConfig.layerInventoryItems;
                placingInInventory = true;
            }
            else if (parent.isReallyDragging())
            {
                if (draggingHelper.usingItem)
                {
                    layer = GameConfig.layerInventoryItems;
                }
                else if (mouseOverCrafting() || FlexibleInventory.speculativelyPlaceGlobal(parent) == 2)
                {
                    layer = GameConfig.layerInventoryItems;
                    placingInInventory = true;
                }
                else
                {
                    layer = draggingHelper.draggingLayer;
                }
            }
            else
            {
                layer = mainLayer;
            }
        }
        else
        {
            Logging.logError("最终父母分离" + definition.name);
        }
        setLayerToTarget(layer);

    }

    /// <summary>
    /// Only the root object's layer is compared. When it already matches the target, the children
    /// are left unchanged even if their layers differ.
    /// </summary>
    public void setLayerToTarget(int target)
    {
        lastLayerSet = target;
        if (gameObject.layer != target)
        {
            List<GameObject> objects = GameObjectTools.getAllGameObjects(gameObject);
            foreach (GameObject gobj in objects)
            {
                if (gobj != null)
                {
                    gobj.layer = target;
                }
            }
        }
    }

    /// <summary>
    /// Scans every entry of every inventory, so the cost grows with the total number of stored
    /// items.
    /// </summary>
    public bool isInventoryDummy()
    {
        foreach (FlexibleInventory inv in FlexibleInventory.allInventories())
        {
            foreach (FlexibleInventoryItem item in inv.allItems)
            {
                if (item.dummyItem == this)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public int dummyLastRefreshed;

    /// <summary>
    /// The counter only grows in this method. Once a dummy is more than 5 frames old, it is removed
    /// on the first frame that no inventory entry refers to it.
    /// </summary>
    public void updateDummy()
    {
        if (dummy)
        {
            dummyLastRefreshed++;
            if (!isInventoryDummy() && dummyLastRefreshed > 5)
            {
                _shouldRemove = true;
            }
        }
    }

    /// <summary>
    /// Frames since the last click. A click within 20 frames of the previous one counts as a double
    /// click, and while the player is using an item the counter is pushed to 1000 to prevent that.
    /// </summary>
    public int lastClicking;

    /// <summary>
    /// Passes false, so items with ignoreMouse never count as clicked.
    /// </summary>
    public bool clicking()
    {
        return MouseTools.mouseClicking(0) && MouseOver(false);
    }

    public int lastCollisionsEnabled = -1;

    public bool _collisionEnabled = true;

    /// <summary>
    /// Sets each collider's enabled flag to collisionEnabled, and makes colliders triggers while
    /// the item is in an inventory; trigger colliders exert no contact forces. Trees change only
    /// their own collider, while other items change every collider in their hierarchy. Values are
    /// written only when they differ.
    /// </summary>
    public void updateColliders()
    {
        bool coll = collisionEnabled();
        bool inventory = inInventory();
        // Records the collision state seen on the first call. Whenever collisionEnabled differs
        // from that recorded state, primaryIgnoreCollisions is requested for
        // updateIgnoreCollisions.
        if (lastCollisionsEnabled == -1)
        {
            lastCollisionsEnabled = coll ? 1 : 0;
        }
        if (hasProperty("树"))
        {
            if (collider != null)
            {
                if (collider.enabled != coll)
                {
                    collider.enabled = coll;
                }
                if (collider.isTrigger != inventory)
                {
                    collider.isTrigger = inventory;
                }
            }
        }
        else
        {
            List<Collider> colliders = GameObjectTools.getAllGameObjectColliders(gameObject);
            foreach (Collider cd in colliders)
            {
                if (cd != null)
                {
                    if (cd.enabled != coll)
                    {
                        cd.enabled = coll;
                    }
                    if (cd.isTrigger != inventory)
                    {
                        cd.isTrigger = inventory;
                    }
                }
            }
        }
        if ((collisionEnabled() ? 1 : 0) != lastCollisionsEnabled)
        {
            reIgnoreCollisions = true;
        }
    }

    /// <summary>
    /// Runs the per-frame pipeline in a fixed order, split into sections by
    /// GameDebug.ghettoStackPush and Pop. Properties update before updateLayer, updateColliders and
    /// updateRigidbody read them. setupRigidbody runs before updateRigidbody applies the kinematic
    /// state. ticks advances only after most of the work, and destroy for _shouldRemove runs before
    /// the click handling.
    /// </summary>
    void Update()
    {
        if (MainMenu.assetsNotFound)
        {
            return;
        }
        if (GameConfig.multiplayerTest)
        {
            multiplayerHelper.update();
        }
        if (debugPrintProperties)
        {
            debugPrintProperties = false;

            Debug.Log(definition.name);
            foreach (ItemProperty p in properties)
            {
                Debug.Log(p.getTypeName());
            }
        }
        if (markCenter)
        {
            UnityEngine.Debug.DrawLine(transform.position, transform.position + Vector3.up);
        }
        GameDebug.ghettoStackPush("物品更新：" + definition.name);
        GameDebug.ghettoStackPush("First");
        // Developer shortcut: the Delete key destroys the item under the mouse.
        if (mouseOverThisFrame && KeyboardTools.GetDeveloperKeyDown(KeyCode.Delete))
        {
            destroy();
        }
        // Outside newDepth3D mode, free items have their z snapped to depth() every frame.
        // Background items, fish and players keep their own z.
        if (!GameConfig.newDepth3D && !inInventory())
        {
            bool ignoreGen = !definition.createInBackground;
            if (transform.position.z != depth() && ignoreGen && !hasProperty("AnimalFish") && !hasProperty("Player"))
            {
                Vector3 pos = transform.position;
                pos.z = depth();
                transform.position = pos;
            }
        }
        draggingHelper.update();
        layerHelper.update();
        updateDummy();
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPush("Second");
        if (randTicks % 100 == 0 && _rigidbody != rigidbody)
        {
            Debug.Log("刚体错误" + gameObject.name);
        }
        updateProperties();
        if (_rigidbody != null)
        {
            Level.current.addWindForce(_rigidbody, definition.windModifier, 1f);
        }
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPush("Third");
        updateLayer();
        updateOnScreen();
        if (definition.createRigidbody)
        {
            setupRigidbody();
        }
        updateText();
        updateMouseOver();

        updateRigidbody();
        updateOffMap();
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPush("Fourth");
        // Advancing ticks here invalidates the per-tick under-water cache for the next frame.
        ticks++;
        randTicks++;
        if (definition.ambientSound != string.Empty)
        {
            Audio.setSoundPlaying(definition.ambientSound, gameObject, true, 1f);
        }
        updateScale();
        updateColliders();
        updateIgnoreCollisions();
        // Items not affected by gravity have their velocity zeroed every frame.
        if (stayStill())
        {
            GameObjectTools.setVelocity(_rigidbody, Vector3.zero);
        }
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPush("Fifth");
        if (_rigidbody != null)
        {
            _rigidbody.useGravity = affectedByGravity();
        }
        if (_shouldRemove)
        {
            destroy();
        }
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPush("Sixth");
        // Each click resets lastClicking, so a third quick click counts as another double click
        // measured from the second.
        lastClicking++;
        if (clicking())
        {
            if (lastClicking < 20)
            {
                handleDoubleClick();
            }
            lastClicking = 0;
        }
        if (Player.current.state == Player.stateUsingItem)
        {
            lastClicking = 1000;
        }
        updateExplosionTesting();
        GameDebug.ghettoStackPop();
        GameDebug.ghettoStackPop();
    }

    /// <summary>
    /// While CameraControl.current.isFadingExtreme(0.95) holds, any non-kinematic body moving
    /// faster than 10 units per second is stopped, both linearly and angularly.
    /// </summary>
    public void updateExplosionTesting()
    {
        if (CameraControl.current.isFadingExtreme(0.95f))
        {
            if (_rigidbody != null && !_rigidbody.isKinematic)
            {
                if (_rigidbody.velocity.magnitude > 10f)
                {
                    GameObjectTools.setVelocity(_rigidbody, Vector3.zero);
                    GameObjectTools.setAngularVelocity(_rigidbody, Vector3.zero);
                }
            }
        }
    }

    /// <summary>
    /// Play-field depth is z strictly between 7 and 13; depth() places default items at 10.
    /// </summary>
    public bool inPlayFieldDepth()
    {
        return transform.position.z > 7 && transform.position.z < 13;
    }

    /// <summary>
    /// Sends stray root items back to Player.startLocation and stops them. Only free items at
    /// play-field depth that are not in an inventory or being dragged are checked, and only when
    /// randTicks modulo 50 is 5. A property can veto through stopMapReset, or through
    /// mapResetOnSwap once the level has run more than 400 ticks. New3D mode never resets.
    /// </summary>
    public void updateOffMap()
    {
        if (MainMenu.inMainMenu)
        {
            return;
        }

        if (transform.parent != null)
        {
            return;
        }

        if (!inPlayFieldDepth())
        {
            return;
        }

        if (inInventory())
        {
            return;
        }

        if (isReallyDragging())
        {
            return;
        }

        if (randTicks % 50 == 5)
        {
            foreach (ItemProperty p in properties)
            {
                if (p.stopMapReset())
                {
                    return;
                }
                if (p.mapResetOnSwap() && Level.current.intTicks > 400)
                {
                    return;
                }
            }
            if (offMap() && !GameConfig.new3D)
            {
                transform.position = Player.startLocation;
                if (_rigidbody != null)
                {
                    GameObjectTools.setVelocity(_rigidbody, Vector3.zero);
                    GameObjectTools.setAngularVelocity(_rigidbody, Vector3.zero);
                }
            }
        }
    }

    private Vector3 _scale = Vector3.zero;

    /// <summary>
    /// Writes localScale only when it differs from getScale, which is where the inventory shrink
    /// takes effect. Items with a Player property are left alone.
    /// </summary>
    public void updateScale()
    {
        if (this == null)
        {
            return;
        }
        if (gameObject == null)
        {
            return;
        }
        if (!hasProperty("Player"))
        {
            if (getScale() != this.gameObject.transform.localScale)
            {
                _scale = getScale();
                this.gameObject.transform.localScale = _scale;
            }
        }
    }

    /// <summary>
    /// Ignores double clicks while dragging is not allowed, while the player is using an item, on
    /// items that ignore the mouse, on the player's item and on items already in an inventory. It
    /// places the item only if at least one property asks for double-click pickup.
    /// </summary>
    public void handleDoubleClick()
    {
        if (!draggingHelper.canDrag())
        {
            return;
        }
        if (Player.current.state == Player.stateUsingItem)
        {
            return;
        }
        if (definition.ignoreMouse)
        {
            return;
        }
        if (Player.current.item == this)
        {
            return;
        }
        bool pickUpOnDoubleClick = false;
        foreach (ItemProperty p in properties)
        {
            if (p.doubleClickToPickUp())
            {
                pickUpOnDoubleClick = true;
            }
        }
        if (inInventory())
        {
            return;
        }
        if (pickUpOnDoubleClick)
        {
            doubleClickPlaceInInventory();
        }
    }

    public void doubleClickPlaceInInventory()
    {
        if (Player.current.quickInterface != null)
        {
            Player.current.quickInterface.tryToPlaceItem(this);
        }
    }

    /// <summary>
    /// Off-screen items never count as under the mouse, and mouseOverTicks resets to zero.
    /// </summary>
    public void updateMouseOver()
    {
        if (onScreen)
        {
            mouseOverThisFrame = MouseOver();
        }
        else
        {
            mouseOverThisFrame = false;
        }
        if (mouseOverThisFrame)
        {
            mouseOverTicks++;
        }
        else
        {
            mouseOverTicks = 0;
        }
    }

    /// <summary>
    /// Checks the horizontal axis only: the item counts as on screen while its viewport x is
    /// between -0.2 and 1.2, a 20% margin on each side. Vertical position is ignored.
    /// </summary>
    public void updateOnScreen()
    {
        Camera c = CachedAccess.mainCamera;
        Vector3 vp = c.WorldToViewportPoint(transform.position);
        onScreen = true;

        if (vp.x < -0.2f)
        {
            onScreen = false;
        }
        if (vp.x > 1.2f)
        {
            onScreen = false;
        }
    }

    public bool dragSetStart()
    {
        if (isReallyDragging() && draggingHelper.usingItem)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies kinematic() every frame, then plays the impact sound when a fall ends. That needs a
    /// previous y velocity below -0.5, a current one above it, an impact sound in the definition
    /// and the item on the ground. The volume is the fall speed divided by 50, so -10 gives 0.2.
    /// </summary>
    public void updateRigidbody()
    {
        if (_rigidbody != null)
        {
            _rigidbody.isKinematic = kinematic();
        }
        if (_rigidbody != null)
        {
            float yv = _rigidbody.velocity.y;
            if (lastYVelocity < -0.5 && yv > lastYVelocity && definition.impactSound != string.Empty && standingOnGround())
            { //Impact down
                AudioChannel channel = Audio.playSound(definition.impactSound, this);
                channel.setVolume(Mathf.Abs(lastYVelocity) / 50f);
            }
            lastYVelocity = yv;
            lastVelocity = _rigidbody.velocity;
        }
    }

    public bool reCollideWithPlayer = false;

    /// <summary>
    /// Refreshes collision ignoring against the player on every fiftieth randTick, during the first
    /// five ticks, or when requested. It turns ignoring on or back off, so an item leaving an
    /// inventory collides with the player again. Nothing is done when this item's collider is the
    /// player's own.
    /// </summary>
    public void secondaryUpdateIgnoreCollisions()
    {
        if (randTicks % 50 == 0 || ticks < 5 || reCollideWithPlayer)
        {
            if (Player.current.collider != collider)
            {
                reCollideWithPlayer = false;
                if (ignorePlayerCollision())
                {
                    GameObjectTools.ignoreCollisionRecursively(gameObject, Player.current.gameObject, true);
                }
                else
                {
                    GameObjectTools.ignoreCollisionRecursively(gameObject, Player.current.gameObject, false);
                }
            }
        }
    }

    public bool reIgnoreCollisions = false;

    /// <summary>
    /// The full ignore pass runs once at tick 2 and afterwards only when reIgnoreCollisions has
    /// been set.
    /// </summary>
    public void updateIgnoreCollisions()
    {
        secondaryUpdateIgnoreCollisions();
        if (ticks == 2 || reIgnoreCollisions)
        {
            reIgnoreCollisions = false;
            primaryIgnoreCollisions();
        }
    }

    public bool anyPropertiesIgnoreCollision()
    {
        foreach (ItemProperty p in properties)
        {
            if (p.canIgnoreCollision())
                return true;
        }
        return false;
    }

    public bool anyPropertiesIgnoreEverything()
    {
        foreach (ItemProperty p in properties)
        {
            if (p.ignoreAllCollisions())
                return true;
        }
        return false;
    }

    /// <summary>
    /// Refreshes mainLayer from the properties, then does one of three things. During the first 10
    /// level ticks it does nothing for items that are not dummies unless a property can ignore
    /// collisions. Dummies, and items with a property that ignores everything, have all their
    /// colliders made triggers. Any other item ignores collisions with every registered item that
    /// shouldIgnore pairs it with. This pass only adds ignores and never re-enables them.
    /// </summary>
    public void primaryIgnoreCollisions()
    {
        foreach (ItemProperty p in properties)
        {
            if (p.collisionLayer() != 0)
            {
                mainLayer = p.collisionLayer();
            }
        }
        if (!dummy && Level.current.intTicks < 10 && !anyPropertiesIgnoreCollision())
        {
            return;
        }
        if (anyPropertiesIgnoreEverything() || dummy)
        {
            List<Collider> colliders = GameObjectTools.getAllGameObjectColliders(gameObject);
            foreach (Collider cd in colliders)
            {
                if (cd != null)
                {
                    cd.isTrigger = true;
                }
            }
            return;
        }
        foreach (Item i in allItems)
        {
            if (i != null)
            {
                if (i != this)
                {
                    if (shouldIgnore(i))
                    {
                        GameObjectTools.ignoreCollisionRecursively(gameObject, i.gameObject, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans the Joint property of every registered item for a live joint on this object or
    /// connected to its rigidbody. Items without a cached rigidbody never count as jointed.
    /// </summary>
    public bool hasJoint()
    {
        if (_rigidbody == null)
        {
            return false;
        }
        foreach (Item i in allItems)
        {
            if (i.hasProperty("Joint"))
            {
                ItemPropertyJoint ij = i.getProperty("Joint") as ItemPropertyJoint;
                foreach (JointInformation jinfo in ij.joints)
                {
                    if (jinfo.joint != null)
                    {
                        if (jinfo.joint.gameObject == gameObject || jinfo.joint.connectedBody == gameObject.rigidbody)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sums the severity of every damage property; with none it returns 0.
    /// </summary>
    public float getDamage()
    {
        float dam = 0f;
        foreach (ItemProperty p in properties)
        {
            if (p is ItemPropertyDamage)
            {
                ItemPropertyDamage d = (ItemPropertyDamage)p;
                dam += d.severity;
            }
        }
        return dam;
    }

    /// <summary>
    /// Symmetric: either definition's ignoreAllCollisions, or a property on either side, is enough
    /// to ignore the pair.
    /// </summary>
    public bool shouldIgnore(Item other)
    {
        if (definition.ignoreAllCollisions || other.definition.ignoreAllCollisions)
        {
            return true;
        }
        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (propertyArray[i].ignorePhysics(other))
            {
                return true;
            }
        }
        for (int i = 0; i < other.propertyArray.Length; i++)
        {
            if (other.propertyArray[i].ignorePhysics(this))
            {
                return true;
            }
        }
        return false;
    }

    public bool dragUsingPhysics()
    {
        return definition.dragUsingPhysics;
    }

    /// <summary>
    /// Throws toward position in the item's own z plane at 30, plus 10 for each Feather item in its
    /// hierarchy, so two feathers give 50. It needs a cached rigidbody and makes it non-kinematic.
    /// The large spin around -z is limited by the body's maximum angular velocity.
    /// </summary>
    public void throwAt(Vector3 position)
    {
        float throwSpeed = 30f;
        List<GameObject> objs = GameObjectTools.getAllGameObjects(gameObject);
        foreach (GameObject gobj in objs)
        {
            Item item = gobj.GetComponent("Item") as Item;
            if (item != null)
            {
                if (item.hasProperty("Feather"))
                {
                    throwSpeed += 10f;
                }
            }
        }
        position.z = transform.position.z;
        _rigidbody.isKinematic = false;
        GameObjectTools.setVelocity(_rigidbody, ((position - transform.position).normalized) * throwSpeed);
        GameObjectTools.setAngularVelocity(_rigidbody, Vector3.back * 10000f);
    }

    /// <summary>
    /// Queue filled by delayedAddProperty and emptied at the start of updateProperties.
    /// </summary>
    public List<ItemProperty> propertiesToAdd;

    /// <summary>
    /// Removes the property, calls its removed callback and rebuilds the array and map.
    /// </summary>
    public void removeProperty(ItemProperty property)
    {
        properties.Remove(property);
        property.removed();
        refreshContainers();
    }

    /// <summary>
    /// Defers the add to the next updateProperties, which runs it through addProperty.
    /// </summary>
    public void delayedAddProperty(ItemProperty property)
    {
        if (propertiesToAdd == null)
        {
            propertiesToAdd = new List<ItemProperty>();
        }
        propertiesToAdd.Add(property);
    }

    /// <summary>
    /// Adds without stacking checks or added callbacks, and attaches the item.
    /// ApplyDefinitionToGameObject uses it when loading.
    /// </summary>
    public void _addPropertySilently(ItemProperty property)
    {
        properties.Add(property);
        property.item = this;
        refreshContainers();
    }

    /// <summary>
    /// Rebuilds the array and name map from the list. It also points definition.properties at the
    /// same list object, so the item and its definition share one list. ItemPropertyTree is
    /// additionally stored under "树".
    /// </summary>
    public void refreshContainers()
    {
        propertyArray = properties.ToArray();
        propertyMap = new Dictionary<string, ItemProperty>();
        foreach (ItemProperty p in properties)
        {
            propertyMap[p.getTypeName()] = p;
            propertyMap[p.getTypeName().Replace("ItemProperty", string.Empty)] = p;
            if (p.getTypeName() == "ItemPropertyTree") propertyMap["树"] = p;
        }
        definition.properties = properties;
    }

    /// <summary>
    /// Callback order: the property is already in the list and maps when added and then
    /// addedOrUnserialized run.
    /// </summary>
    public void _addProperty(ItemProperty property)
    {
        _addPropertySilently(property);
        property.added();
        property.addedOrUnserialized();
    }

    public ItemPropertyConstruction getConstruction()
    {
        return getProperty("Construction") as ItemPropertyConstruction;
    }

    /// <summary>
    /// A second property of a type already present is dropped unless it allows stacking, in which
    /// case it is added as non-primary. The first property of a type is primary. Each added
    /// property gets a random randTicks between 0 and 99999.
    /// </summary>
    public void addProperty(ItemProperty property)
    {
        // The test uses the full type name, so a subclass of an existing property's type counts as
        // a new type.
        if (propertyMap.ContainsKey(property.getTypeName()))
        {
            if (!property.allowPropertyStacking())
            {
                return;
            }
            property.stackingPrimary = false;
        }
        else
        {
            property.stackingPrimary = true;
        }
        property.randTicks = UnityEngine.Random.Range(0, 100000);
        _addProperty(property);
    }

    /// <summary>
    /// Concatenates the type names with no separator.
    /// </summary>
    public string getProperties()
    {
        string retval = string.Empty;
        foreach (ItemProperty p in properties)
        {
            retval += p.getTypeName();
        }
        return retval;
    }

    /// <summary>
    /// Matches full or shortened type names through the map. The "动物" key instead matches any
    /// ItemPropertyAnimal, including subclasses whose map names differ.
    /// </summary>
    public bool hasProperty(string name)
    {
        if (propertyMap.ContainsKey(name))
        {
            return true;
        }


        if (name == "动物")
        {
            foreach (ItemProperty p in properties)
            {
                if (p is ItemPropertyAnimal)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// For "动物" it returns the first animal property in list order. For other names it returns the
    /// map entry, which is the last property stored under that name.
    /// </summary>
    public ItemProperty getProperty(string name)
    {
        if (name == "动物")
        {
            foreach (ItemProperty p in properties)
            {
                if (p is ItemPropertyAnimal)
                {
                    return p;
                }
            }
        }

        if (propertyMap.ContainsKey(name))
        {
            return propertyMap[name];
        }

        return null;
    }

    /// <summary>
    /// Reparents other under this item and disables its collider. CachedAccess.reset is called on
    /// the child, its previous parent and this item. The child must have a collider, and it is not
    /// registered or removed anywhere else here.
    /// </summary>
    public void addChild(Item other)
    {
        children.Add(other);
        CachedAccess.reset(other.gameObject, true);
        if (other.gameObject.transform.parent != null)
        {
            CachedAccess.reset(other.gameObject.transform.parent.gameObject, true);
        }
        other.gameObject.transform.parent = transform;
        other.collider.enabled = false;
        CachedAccess.reset(gameObject, true);
    }

    /// <summary>
    /// Decides which single item is under the mouse. An inventory slot under the cursor wins
    /// outright with its first item. Otherwise the last raycast hit is used: a world object under
    /// any UI is ignored, and an inventory-layer object is ignored when a later extensible
    /// interface covers its render group. The hit is normally promoted to its root; holding Shift
    /// over an item in a construction zone keeps the child instead.
    /// </summary>
    public static void staticallyDetermineMouseOver()
    {
        staticMouseOver = null;
        staticMouseOverChild = null;
        foreach (UI u in UIManager.allUI)
        {
            if (u is InventoryZone)
            {
                InventoryZone iz = u as InventoryZone;
                if (iz.slot >= 0)
                {
                    if (iz.approximateMouseOver(1f))
                    {
                        FlexibleInventory fi = iz.fi;
                        if (fi.allItems.Count > 0)
                        {
                            staticMouseOver = fi.allItems[0].i;
                            return;
                        }
                    }
                }
            }
        }
        if (UITools.lastHit == null)
        {
            return;
        }
        GameObject lHit = UITools.lastHit;
        lHit = ShadowCollider.resolveCollider(lHit);
        // World objects lose to any UI. Inventory-layer items lose only when their render group is
        // covered by an interface drawn after it.
        if (lHit.layer != GameConfig.layerInventoryItems)
        {
            if (UI.mouseOverAny())
            {
                return;
            }
        }
        else
        {
            if (UI.mouseOverAny())
            {
                UIRenderGroup renderGroup = UIRenderGroup.findObjectGlobal(lHit);
                if (renderGroup != null)
                {
                    if (ExtensibleInterface.mouseOverAnyAfter(renderGroup))
                    {
                        return;
                    }
                }
            }
        }
        Item hitItem = lHit.GetComponent("Item") as Item;
        bool assignToParent = false;
        assignToParent = true;
        bool inCZ = hitItem != null ? hitItem.inConstructionZone() : false;
        if (blockParentAssign() && inCZ)
        {
            assignToParent = false;
        }
        // Set before any promotion, so it always holds the object actually hit, or null when that
        // object has no Item.
        staticMouseOverChild = hitItem;
        if (assignToParent)
        {
            assignMouseOverToParent(lHit);
            return;
        }
        staticMouseOver = hitItem;
    }

    public static bool blockParentAssign()
    {
        return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
    }

    /// <summary>
    /// Climbs to the topmost transform, not just the topmost Item, and takes its Item, which is
    /// null when that object has none.
    /// </summary>
    public static void assignMouseOverToParent(GameObject gobj)
    {
        while (true)
        {
            if (gobj.transform.parent != null)
            {
                gobj = gobj.transform.parent.gameObject;
            }
            else
            {
                break;
            }
        }
        staticMouseOver = gobj.GetComponent("Item") as Item;
    }

    /// <summary>
    /// ignoreIgnoreMouse lets a caller bypass the definition's ignoreMouse flag. Background items
    /// never count as under the mouse.
    /// </summary>
    public bool MouseOver(bool ignoreIgnoreMouse = false)
    {
        if (definition.ignoreMouse && !ignoreIgnoreMouse)
        {
            return false;
        }
        if (definition.createInBackground)
        {
            return false;
        }
        return staticMouseOver == this;
    }

    /// <summary>
    /// Loads "objects/" plus the override name for the model and instantiates it; returns null when
    /// the resource is missing.
    /// </summary>
    public static GameObject getModelByName(string name)
    {
        string modelName = ItemProperties.overrideModel(name);
        UnityEngine.Object obj = ResourcesTools.Load("objects/" + modelName);
        if (obj == null)
        {
            //failure:
            return null;
        }
        return Instantiate(obj) as GameObject;
    }

    /// <summary>
    /// When the definition names a parent model, loads it, detaches the child whose name matches
    /// the definition and destroys the rest. If the parent model fails to load, or no child
    /// matches, it loads by the definition's own name instead.
    /// </summary>
    public static GameObject getModelForDefinition(ItemDefinition def)
    {
        if (def.parentModelForLoading != string.Empty)
        {
            GameObject model = getModelByName(def.parentModelForLoading);
            if (model == null)
            {
                Debug.Log("无法找到：" + def.name);
                return getModelByName(def.name);
            }
            List<GameObject> allChildren = GameObjectTools.getAllGameObjects(model);
            foreach (GameObject child in allChildren)
            {
                if (child.name == def.name)
                {
                    child.transform.parent = null;
                    Destroy(model);
                    return child;
                }
            }
        }
        return getModelByName(def.name);
    }

    /// <summary>
    /// _createItem adds a fresh Wetness property, which is removed here before the definition's own
    /// properties are added silently, so no added callbacks run. Position, scale, rotation and mass
    /// come from the definition. The collider definition is applied unless the item is a Level, and
    /// the hierarchy data is applied last.
    /// </summary>
    public static Item ApplyDefinitionToGameObject(GameObject obj, ItemDefinition def)
    {
        Item item = _createItem(obj);
        if (item.hasProperty("Wetness"))
        {
            item.removeProperty(item.getProperty("Wetness"));
        }
        item.definition = def;
        obj.transform.position = def.position;
        obj.transform.localScale = def.scale;
        obj.transform.rotation = def.rotation;
        if ((item.definition.kinematic || item.definition.kinematicUntilDragged) && obj.rigidbody != null)
        {
            obj.rigidbody.isKinematic = true;
        }
        if (obj.rigidbody != null)
        {
            obj.rigidbody.mass = item.definition.mass;
        }
        foreach (ItemProperty p in def.properties)
        {
            item._addPropertySilently(p);
        }

        if (item.definition.colliderDefinition != null)
        {
            if (!item.hasProperty("Level"))
            {
                item.definition.colliderDefinition.apply(item.gameObject);
            }
        }

        item.definition.heirachy.apply(item.gameObject);

        return item;
    }

    /// <summary>
    /// Returns null when no model can be loaded for the definition.
    /// </summary>
    public static Item CreateItemByDefinition(ItemDefinition def)
    {
        GameObject obj = getModelForDefinition(def);
        if (obj == null) return null;
        return ApplyDefinitionToGameObject(obj, def);
    }

    /// <summary>
    /// Clears all constraints first. The position flag then freezes z movement and the rotation
    /// flag freezes x and y rotation, which leaves a body moving in the x-y plane and spinning
    /// around z.
    /// </summary>
    public static void setupRigidbodyConstraints(GameObject obj, bool position, bool rotation)
    {
        if (obj.rigidbody != null)
        {
            obj.rigidbody.constraints = RigidbodyConstraints.None;
            if (position)
            {
                obj.rigidbody.constraints |= RigidbodyConstraints.FreezePositionZ;
            }
            if (rotation)
            {
                obj.rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
            }
        }
    }

    /// <summary>
    /// The collider type comes from ItemProperties for the object's name. Box adds a BoxCollider if
    /// missing, sets its centre and scales its size by collisionSize; with fitCollisionToChildren
    /// it uses the bounds centre and the bounds size with y and z halved, so bounds of 2×4×6 give
    /// 2×2×3. Sphere scales the radius. Mesh replaces the root collider with a MeshCollider on each
    /// object that has a MeshFilter. None adds nothing.
    /// </summary>
    public static void createCollider(GameObject obj)
    {
        int colliderMode = ItemProperties.getCollisionMode(obj.name);
        if (ItemProperties.shouldCreateCollider(obj.name))
        {
            if (colliderMode == ItemProperties.collisionMethodBox)
            {
                if (obj.GetComponent("BoxCollider") == null)
                {
                    obj.AddComponent("BoxCollider");
                }
                BoxCollider cc = obj.GetComponent("BoxCollider") as BoxCollider;
                cc.center = obj.transform.position - CachedBounds.getBounds(obj).center;
                if (ItemProperties.getProperties(obj.name) != null)
                {
                    ItemProperties itemProperties = ItemProperties.getProperties(obj.name);
                    cc.size *= itemProperties.collisionSize;
                    Vector3 sizeModifier = cc.size;
                    cc.size = sizeModifier;
                    if (itemProperties.fitCollisionToChildren)
                    {
                        Bounds bounds = CachedBounds.getBounds(obj.gameObject);
                        cc.center = bounds.center;
                        Vector3 newSize = bounds.max - bounds.min;
                        newSize.y /= 2f;
                        newSize.z /= 2f;
                        cc.size = newSize;
                    }
                }

            }
            else
            {
                if (colliderMode == ItemProperties.collisionMethodSphere)
                {
                    SphereCollider sc = obj.AddComponent("SphereCollider") as SphereCollider;
                    if (ItemProperties.getProperties(obj.name) != null)
                    {
                        sc.radius *= ItemProperties.getProperties(obj.name).collisionSize;
                    }
                }
                else
                {
                    if (colliderMode == ItemProperties.collisionMethodNone)
                    {
                        //Nothing!
                    }
                    else
                    {
                        if (colliderMode == ItemProperties.collisionMethodMesh)
                        {
                            if (obj.collider != null)
                            {
                                // DestroyImmediate removes the old collider at once, instead of at
                                // the end of the frame as Destroy would.
                                DestroyImmediate(obj.collider);
                            }
                            List<GameObject> all = GameObjectTools.getAllGameObjects(obj);
                            foreach (GameObject gobj in all)
                            {
                                if (gobj.GetComponent("MeshFilter") != null)
                                {
                                    Debug.Log(obj.name);
                                    gobj.AddComponent("MeshCollider");
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Common setup for every creation path. It adds a rigidbody with drag 0.05 when ItemProperties
    /// allows one, a WaterObject, hidden renderers on helper children and colliders, then the Item
    /// itself with a Wetness property. Constraints come from ItemProperties and the definition's
    /// scale from the current local scale. The collider is set to ignore the player's before the
    /// first layer and player-collision passes run.
    /// </summary>
    private static Item _createItem(GameObject obj)
    {
        if (obj == null)
        {
            return null;

        }
        int i;

        Rigidbody _rigidbody = null;

        // Objects whose name parses as an integer never get a rigidbody here.
        if (!int.TryParse(obj.name, out i))

        {

            if (ItemProperties.shouldCreateRigidbody(obj.name))
            {
                _rigidbody = obj.AddComponent("Rigidbody") as Rigidbody;
                _rigidbody.drag = 0.05f;
            }


        }

        obj.AddComponent("WaterObject");
        List<GameObject> children = GameObjectTools.getAllGameObjects(obj);
        // Children whose names contain hide, collisionbox or collisionmesh keep their objects but
        // stop rendering.
        foreach (GameObject child in children)
        {
            if (child.name.Contains("hide"))
            {
                if (child.renderer != null)
                {
                    child.renderer.enabled = false;
                }
            }
            if (child.name.Contains("collisionbox"))
            {
                if (child.renderer != null)
                {
                    child.renderer.enabled = false;
                }
            }
            if (child.name.Contains("collisionmesh"))
            {
                if (child.renderer != null)
                {
                    child.renderer.enabled = false;
                }
            }
        }

        createCollider(obj);

        obj.AddComponent("Item");
        Item item = obj.GetComponent("Item") as Item;
        item._rigidbody = _rigidbody;
        item.name = obj.name;
        item.addProperty(new ItemPropertyWetness());

        if (obj.rigidbody != null)
        {
            ItemProperties props = ItemProperties.getProperties(obj.name);
            if (props != null)
            {
                item.definition.constrainRotation = props.constrainRotation;
                item.definition.constrainPosition = props.constrainPosition;
            }
            Item.setupRigidbodyConstraints(obj, item.definition.constrainPosition, item.definition.constrainRotation);
        }

        // Records the model's current scale as the definition scale, which getScale and
        // updateScale then enforce.
        item.definition.scale = item.gameObject.transform.localScale;
        if (obj.collider != null)
        {
            if (obj.collider != Player.current.gameObject.collider)
            {
                GameObjectTools.IgnoreCollisionNotStupid(Player.current.gameObject.collider, obj.collider);
            }
        }
        item.setupCollisionBox();
        item.updateLayer();
        item.secondaryUpdateIgnoreCollisions();
        return item;
    }

    /// <summary>
    /// Records the parent's name as the model to load from, so getModelForDefinition can later find
    /// this object inside it.
    /// </summary>
    public static Item CreateItemFromExisting(GameObject obj)
    {
        Item item = CreateItem(obj);
        if (item.transform.parent != null)
        {
            item.definition.parentModelForLoading = item.transform.parent.name;
        }
        item.definition.name = obj.name;
        return item;
    }

    /// <summary>
    /// Applies the ItemProperties defaults for the name, makes the body kinematic when the
    /// definition asks, and offsets and scales the root collider from the definition.
    /// </summary>
    public static Item CreateItem(GameObject obj)
    {
        Item item = _createItem(obj);
        ItemProperties.applyProperties(item, obj.name);
        if ((item.definition.kinematic || item.definition.kinematicUntilDragged) && item._rigidbody != null)
        {
            item._rigidbody.isKinematic = true;
        }

        GameObjectTools.setColliderCenter(item.gameObject.collider, item.definition.collisionOffset);
        GameObjectTools.setColliderScale(item.gameObject.collider, item.definition.collisionScale);

        return obj.GetComponent("Item") as Item;
    }

    /// <summary>
    /// Places the item at z 10, the middle of the play-field depth.
    /// </summary>
    public static Item CreateItem(GameObject obj, float x, float y)
    {
        Item item = CreateItem(obj);
        item.gameObject.transform.position = new Vector3(x, y, 10);
        return item;
    }

    public static Item CreateItem(string modelName)
    {
        return CreateItem(modelName, 0, 0);
    }

    /// <summary>
    /// Picks a random variation when one is configured. It loads through the override name but
    /// keeps the chosen variation as the object's name, and places the object at (x, y, 10).
    /// Returns null if the resource is missing. A defaultGroundRotation other than (270, 0, 0) is
    /// applied to the item; otherwise the current rotation is stored as the default. Background
    /// items move to a random z between 100 and 299.
    /// </summary>
    public static Item CreateItem(string modelName, float x, float y)
    {
        GameDebug.addDebugItem(modelName);
        if (ItemProperties.getProperties(modelName) != null)
        {
            ItemProperties p = ItemProperties.getProperties(modelName);
            if (p.variations != null)
            {
                modelName = p.variations[UnityEngine.Random.Range(0, p.variations.Length)];
            }
        }

        string loadModel = ItemProperties.overrideModel(modelName);

        UnityEngine.Object obj = ResourcesTools.Load("objects/" + loadModel);
        if (obj == null)
        {
            return null;
        }
        GameObject gobj = Instantiate(obj) as GameObject;
        if (gobj == null)
        {
            Debug.Log("无法载入数据：" + modelName);
        }
        gobj.name = modelName;
        Item item = CreateItem(gobj, x, y);
        if (item.definition.defaultGroundRotation != new Vector3(270f, 0f, 0f))
        {
            item.transform.eulerAngles = item.definition.defaultGroundRotation;
        }
        else
        {
            item.definition.defaultGroundRotation = item.transform.eulerAngles;
        }
        if (item.definition.randomRotation)
        {
            item.transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));
        }
        item.name = modelName;
        if (item.definition.createInBackground)
        {
            Vector3 pos = gobj.transform.position;
            pos.z = UnityEngine.Random.Range(100, 300);
            gobj.transform.position = pos;
        }
        if (item._rigidbody != null)
        {
            item._rigidbody.mass = item.definition.mass;
        }

        item.definition.heirachy.setup(item.gameObject);

        return item;
    }

    /// <summary>
    /// Items without gravity are held still; Update zeroes their velocity each frame.
    /// </summary>
    public bool stayStill()
    {
        return !affectedByGravity();
    }

    /// <summary>
    /// Brings the definition up to date before saving. Properties prepare themselves, localScale
    /// goes back to definition.scale, which undoes any inventory shrink, and position, rotation,
    /// collider shape and hierarchy are copied from the live object.
    /// </summary>
    public void readyDefinitionForSerialization()
    {
        foreach (ItemProperty p in properties)
        {
            p.readyForSerialization();
        }
        transform.localScale = definition.scale;
        definition.position = transform.position;
        definition.rotation = transform.rotation;
        definition.colliderDefinition = ColliderDefinition.getDefinition(this.gameObject);
        definition.heirachy.reconcileForSaving(gameObject);
    }

    /// <summary>
    /// Logs for the "empty" name or a name missing from the defaults, but serializes in every case.
    /// </summary>
    public string serialize()
    {
        if (definition.name == "empty")
        {
            Debug.Log("错误：物品未定义：" + name);
        }
        if (!ItemProperties.defaults.ContainsKey(definition.name))
        {
            Debug.Log("休眠物品：" + definition.name + "未找到！");
        }

        readyDefinitionForSerialization();
        return Serialization.serialize(definition);
    }

    /// <summary>
    /// No gravity for items in an inventory or for the player's item while it has a Hanging
    /// property; otherwise the definition decides.
    /// </summary>
    public bool affectedByGravity()
    {
        if ((this == Player.current.item && hasProperty("Hanging")) || inInventory())
            return false;
        return definition.affectedByGravity;
    }

    /// <summary>
    /// Collisions are off for dummies, for children of a Fireplace root, for items whose definition
    /// disables colliders, and for the player's current item and its direct children.
    /// </summary>
    public bool collisionEnabled()
    {
        if (dummy)
            return false;
        if (transform.parent != null && getUltimateParent().hasProperty("Fireplace"))
        {
            return false;
        }
        if (!definition.colliderEnabled)
        {
            return false;
        }
        if (Player.current.getCurrentItem() == this)
        {
            return false;
        }
        if (Player.current.getCurrentItem() != null)
        {
            if (Player.current.getCurrentItem() == getParentItem())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True for the player's current item and its direct children; grandchildren do not count.
    /// </summary>
    public bool carrying()
    {
        if (Player.current.getCurrentItem() == this)
        {
            return true;
        }
        if (Player.current.getCurrentItem() != null)
        {
            if (Player.current.getCurrentItem() == getParentItem())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tick at which the item was last seen in a construction zone. The starting value of -1000
    /// keeps inConstructionZone false until it is stamped.
    /// </summary>
    public int lastInConstructionZone = -1000;

    public bool inConstruction()
    {
        return inConstructionZone();
    }

    /// <summary>
    /// True for 5 ticks after lastInConstructionZone is stamped; stamped at tick 100, it holds
    /// through tick 104.
    /// </summary>
    public bool inConstructionZone()
    {
        return ticks - lastInConstructionZone < 5;
    }

    /// <summary>
    /// Kinematic while parented, when any property demands it, when forceKinematic is set, or when
    /// the definition is kinematic or kinematic until dragged.
    /// </summary>
    public bool kinematic()
    {
        if (transform.parent != null)
        {
            return true;
        }
        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (propertyArray[i].isKinematic())
            {
                return true;
            }
        }
        if (forceKinematic)
        {
            return true;
        }
        return definition.kinematic || definition.kinematicUntilDragged;
    }

    public bool forceKinematic = false;

    /// <summary>
    /// Target z for free items: 10 - (10 - zdepth) * explodeDepth. With explodeDepth 1 it is zdepth
    /// and with 0 it is 10; for example, zdepth 12 with explodeDepth 0.5 gives 11. The player,
    /// parented items and items with a property that ignores depth keep their current z.
    /// </summary>
    public float depth()
    {
        if (Player.current != null)
        {
            if (Player.current.gameObject == gameObject)
            {
                return transform.position.z;
            }
        }
        if (this.transform.parent != null)
        {
            return transform.position.z;
        }
        for (int i = 0; i < propertyArray.Length; i++)
        {
            if (propertyArray[i].ignoreDepth())
            {
                return transform.position.z;
            }
        }
        return 10f - (10f - definition.zdepth) * GameManager.explodeDepth;
    }

    /// <summary>
    /// Compares by reference, unlike hasProperty, which compares by name.
    /// </summary>
    public bool hasSpecificProperty(ItemProperty ip)
    {
        foreach (ItemProperty p in properties)
        {
            if (p == ip)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Overwrites the damage's severity with amount before applying it.
    /// </summary>
    public void damage(ItemPropertyDamage dam, float amount, Vector3 position = default(Vector3))
    {
        dam.severity = amount;
        damage(dam, position);
    }

    /// <summary>
    /// Returns at once while the game editor exists. Animals and players update the running damage
    /// total first. The player's item then takes nothing in the housing context or while paused,
    /// although the total was already updated. After that, an indicator is shown, and for players
    /// the camera flashes red at severity / 20 (10 gives 0.5) with a major injury sound above 20 or
    /// a minor one above 1, unless the camera is fading.
    /// </summary>
    public void damage(ItemPropertyDamage dam, Vector3 position = default(Vector3))
    { //Apply damamge
        if (GameEditor.editor != null)
        {
            return;
        }
        // A position within 0.1 of the origin is treated as missing, and the item's own position
        // is used instead.
        if (Vector3.Distance(position, Vector3.zero) < 0.1f)
        {
            position = transform.position;
        }
        if (hasProperty("动物") || hasProperty("Player"))
        {
            if (Time.frameCount - lastDamage < 1000)
            {
                lastDamageAmount += (int)dam.severity;
            }
            else
            {
                lastDamageAmount = (int)dam.severity;
            }
            lastDamage = Time.frameCount;
        }
        if (this == Player.current.item)
        {
            if (MainMenu.gameContext == "housing")
            {
                return;
            }
            if (GameManager.isPaused())
            {
                return;
            }
        }
        DamageIndicator.createDamageIndicator(position, this, (int)dam.severity);
        if (!CameraControl.current.isFading())
        {
            if (hasProperty("Player"))
            {
                if (dam.severity > 1f)
                {
                    CameraControl.current.flash("damage", Color.red, dam.severity / 20f);
                }
                if (dam.severity > 20)
                {
                    Audio.playSound("player_injure_major_0" + UnityEngine.Random.Range(0, 4), gameObject);
                }
                else
                {
                    if (dam.severity > 1f)
                    {
                        Audio.playSound("player_injure_minor_0" + UnityEngine.Random.Range(0, 4), gameObject);
                    }
                }
            }
        }
        // The damage merges into every existing property of the same type, and is added as a new
        // property only when none exists. Every property is told through damaged in both cases.
        bool containsDamage = false;
        foreach (ItemProperty p in properties)
        {
            if (p.getTypeName() == dam.getTypeName())
            {
                ItemPropertyDamage damageProperty = p as ItemPropertyDamage;
                damageProperty.applyDamage(dam);
                containsDamage = true;
            }
        }
        foreach (ItemProperty p in properties)
        {
            p.damaged();
        }
        if (!containsDamage)
        {
            addProperty(dam);
        }
    }

    /// <summary>
    /// Creates a ConstructionJoint property on the first request and returns the existing one after
    /// that.
    /// </summary>
    public ItemPropertyConstructionJoint getConstructionJoint()
    {
        if (!hasProperty("ConstructionJoint"))
        {
            addProperty(new ItemPropertyConstructionJoint());
        }
        return getProperty("ConstructionJoint") as ItemPropertyConstructionJoint;
    }

    /// <summary>
    /// Collects every live joint on any registered item that sits on this object or is connected to
    /// its rigidbody.
    /// </summary>
    public JointInformation[] getJoints()
    {
        List<JointInformation> joints = new List<JointInformation>();
        foreach (Item i in allItems)
        {
            if (i.hasProperty("Joint"))
            {
                ItemPropertyJoint ij = i.getProperty("Joint") as ItemPropertyJoint;
                foreach (JointInformation jinfo in ij.joints)
                {
                    if (jinfo.joint != null && (jinfo.joint.gameObject == gameObject || jinfo.joint.connectedBody == gameObject.rigidbody))
                    {
                        joints.Add(jinfo);
                    }
                }
            }
        }
        return joints.ToArray();
    }

    /// <summary>
    /// Places the item 2 units above the player's position.
    /// </summary>
    public void findFreePositionAbovePlayer()
    {
        transform.position = Player.current.transform.position + Vector3.up * 2f;
    }
}

/*
 * Tracks how wet an item is and paints the matching tint onto its renderers. handleRainDrop raises
 * wetness. update dries it slowly, clamps it to -1..1 and, on some frames, pushes getColor's
 * result to every renderer in the item's object tree. getColor starts from the wetness tint and
 * then applies, in order, depth dimming, char, poison, cooking, base color, hover, selection,
 * construction and placement tints, and later steps can overwrite earlier ones. The same wetness
 * value also feeds the tooltip line and the status icon.
 */
using System.Collections.Generic;
using UnityEngine;
public class ItemPropertyWetness : ItemProperty
{
    /// <summary>
    /// Stays within -1..1 once update has clamped it; positive values tint toward the blue color in
    /// getWetnessColor and read as wet, negative values tint toward its other color and read as
    /// dry.
    /// </summary>
    public float wetness;
    /// <summary>
    /// Scales how strongly wetness shows in getWetnessColor; at 0, which is what reset leaves, the
    /// tint stays white whatever the wetness.
    /// </summary>
    public float visibility;
    public bool setAlpha = true;
    /// <summary>
    /// Forces one frame of white highlight; getColor clears it as soon as it enters the highlight
    /// branch.
    /// </summary>
    public bool markLightNextFrame = false;

    /// <summary>
    /// Holds the material of the last renderer that was recolored.
    /// </summary>
    public Material mat;
    /// <summary>
    /// Last color written to the renderers; update compares against it so unchanged frames skip the
    /// repaint.
    /// </summary>
    public Color oldColor;

    public override void handleRainDrop()
    {
        // Items held in the inventory or being dragged ignore rain.
        if (!canMakeWet())
            return;
        // Each drop wets by 0.1, as it fills a container by 0.1; update dries and clamps it.
        wetness += 0.1f;
    }

    public void reset()
    {
        wetness = 0;
        visibility = 0;
    }
    public bool canMakeWet()
    {
        return !item.inInventory() && !item.isReallyDragging();
    }

    public override string[] exceptFields()
    {
        return ArrayTools.concat(base.exceptFields(), new string[] { "mat" });
    }

    public override void update()
    {
        base.update();

        if (!item.onScreen)
            return;

        if (item.definition.metaObject)
            return;

        if (item.layerHelper.wrongLayer())
            return;

        // Parented items are skipped unless Item.blockParentAssign() returns true.
        if (item.transform.parent != null && !Item.blockParentAssign())
            return;

        // Drying takes 0.001 per update, so a fully wet item at 1.0 needs 1000 updates to reach 0;
        // negative wetness is not moved back toward zero here, and 1.05 becomes 1.049 and is then
        // clamped to 1.
        if (wetness > 0)
            wetness -= 0.001f;
        if (wetness > 1)
            wetness = 1;
        if (wetness < -1)
            wetness = -1;

        // Recoloring only runs when randTicks is odd.
        if (randTicks % 2 == 0)
            return;

        if (item.hasProperty("Water"))
            return;
        if (item.hasProperty("Player"))
            return;


        if (GameConfig.newDepth3D)
            return;


        Color myColor = getColor();
        // Besides a color change larger than 0.001, being in construction or being in the level's
        // first ten ticks also forces a repaint.
        if (!Tools.colorsClose(myColor, oldColor, 0.001f) || item.inConstruction() || randTicks % 50 == 0 || Level.current.intTicks < 10)
        {
            List<GameObject> all = GameObjectTools.getAllGameObjects(item.gameObject);
            foreach (GameObject aobj in all)
            {
                if (aobj == null)
                    continue;

                // oldColor is stored only once a non-null object is seen, so if every object is
                // null the next update tries again.
                oldColor = myColor;

                Renderer r = CachedAccess.getRenderer(aobj);

                if (r != null)
                {
                    Color c = myColor;

                    // In Unity, Renderer.material gives this renderer its own material instance,
                    // so the color writes below change that renderer's copy instead of an asset
                    // shared with other items.
                    if (r.sharedMaterial != mat)
                        mat = r.material;

                    if (r.sharedMaterial != null)
                    {
                        // Materials with _Color keep their current alpha, and only the computed
                        // RGB is applied.
                        if (r.sharedMaterial.HasProperty("_Color"))
                        {
                            c.a = r.sharedMaterial.color.a;
                        }
                        r.sharedMaterial.color = c;
                    }
                }
            }
        }
    }

    public Color getColor()
    {
        Color myColor = getWetnessColor();

        // Only unparented items are dimmed by layer: layer 0 keeps full brightness, layer 1 gives
        // 0.75, layer 2 gives 0.5 and layer 4 turns black.
        if (item.transform.parent == null)
        {
            // simple depth formula for light
            float depthDim = 1.0f - (float)item.definition.layer * 0.25f;
            myColor.r = myColor.r * depthDim;
            myColor.g = myColor.g * depthDim;
            myColor.b = myColor.b * depthDim;
        }

        if (item.hasProperty("DamageCharred"))
        {
            ItemPropertyDamageCharred charred = item.getProperty("DamageCharred") as ItemPropertyDamageCharred;

            // Severity 0 gives 1.0, 50 gives 0.55 and 100 gives 0.1; the clamps hold severity
            // above 100 at 0.1 and negative severity at 1.
            float mul = 1.0f - 0.9f * (float)charred.severity / 100.0f;
            if (mul > 1)
                mul = 1;
            if (mul < 0.1f)
                mul = 0.1f;

            myColor.r = myColor.r * mul;
            myColor.g = myColor.g * mul;
            myColor.b = myColor.b * mul;
        }

        if (item.hasProperty("Poisoned"))
        {
            myColor = Color.Lerp(myColor, new Color(0.13333334f, 0.69411767f, 0.29803923f, 1f), 0.5f);
        }

        if (item.hasProperty("Edible"))
        {
            ItemPropertyEdible edible = item.getProperty("Edible") as ItemPropertyEdible;
            Color cookedColor = (Color)new Color32(120, 25, 47, 255);
            // Color.Lerp clamps cooked to 0..1, so 0 leaves the color as it is and 1 gives the
            // cooked color outright.
            myColor = Color.Lerp(myColor, cookedColor, edible.cooked);
        }

        myColor *= item.definition.baseColor;

        // This highlight replaces every tint computed so far; markLightNextFrame is cleared even
        // when hideUI suppresses the white.
        if (item.mouseOverThisFrame || markLightNextFrame || item.isReallyDragging())
        {
            markLightNextFrame = false;

            if (!GameConfig.hideUI)
                myColor = Color.white;
        }

        if (item.selectedAndInInventory())
        {
            // ticks times 4 degrees is converted to radians, so green pulses between 0.9 and 1.1
            // with a period of 90 ticks, replacing all earlier tinting.
            float f = 1 + Mathf.Sin(item.ticks * 4 * Mathf.PI / 180) / 10;
            myColor = new Color(0.5f, f, 0.5f, 1);
        }

        if (item.inConstruction())
        {
            if (constructionMarkAsBlue())
            {
                // A factor of 1.0 replaces the color with pure green, while the branch below keeps
                // 20% of the original.
                myColor = Color.Lerp(myColor, Color.green, 1.0f);
            }
            else if (constructionMarkAsGreen())
            {

                myColor = Color.Lerp(myColor, Color.green, 0.8f);
            }
        }

        if (item.isReallyDragging())
        {
            // A placement result of 1 mixes in half red.
            if (FlexibleInventory.speculativelyPlaceGlobal(item) == 1)
            {
                myColor = Color.Lerp(myColor, Color.red, 0.5f);
            }
        }

        return myColor;
    }

    public bool constructionMarkAsBlue()
    {
        if (!item.inConstruction())
            return false;

        ItemPropertyConstruction construct = item.getProperty("Construction") as ItemPropertyConstruction;

        if (construct == null)
            return false;

        if (construct.shouldFlash())
            return true;


        return false;
    }

    public bool constructionMarkAsGreen()
    {
        if (!item.inConstruction())
            return false;

        ItemPropertyConstruction construct = item.getProperty("Construction") as ItemPropertyConstruction;

        if (construct == null)
            return false;

        if (item.definition.kinematic)
            return true;

        if (item.hasProperty("ConstructionJoint"))
        {
            ItemPropertyConstructionJoint joint = item.getProperty("ConstructionJoint") as ItemPropertyConstructionJoint;

            return joint.isAttached();
        }


        return false;
    }

    public Color getWetnessColor()
    {
        // Example: wetness 0.5 with visibility 1 gives the midpoint between white and (85,94,160);
        // wetness 0 takes the else branch with factor 0 and returns white.
        if (wetness > 0)
        {
            return Color.Lerp(new Color32(255, 255, 255, 255), new Color32(85, 94, 160, 255), wetness * visibility);
        }
        else
        {
            return Color.Lerp(new Color32(255, 255, 255, 255), new Color32(204, 175, 75, 255), -wetness * visibility);
        }
    }

    public bool stopFire()
    {
        return false;
    }

    public override ToolTipLine tooltipLine()
    {
        // Wetness between -0.5 and 0.5 produces no tooltip line.
        if (wetness < -.5)
            return createToolTipLine("干燥");
        else if (wetness > .5)
            return createToolTipLine("湿润");
        return null;
    }

    public float wetnessDisplay()
    {
        // Scaled by 1.5, so icon progress reaches 1 at a wetness of about 0.67; wetness 1 reports
        // 1.5, and dry or negative values report 0.
        if (wetness > 0)
            return wetness * 1.5f;
        else
            return 0;
    }

    public override string iconName()
    {
        return "Wet";
    }

    public override float iconProgress()
    {
        return wetnessDisplay();
    }

    public override bool showIcon()
    {
        // The icon appears once wetness exceeds about 0.0067, which is 0.01 divided by 1.5.
        if (wetnessDisplay() > 0.01f)
            return true;
        return false;
    }

    public override int iconSlot()
    {
        return 12;
    }
    public override string iconToolTipName()
    {
        return "Wet";
    }

    public override string iconToolTipBody()
    {
        return "烘干取暖";
    }
}

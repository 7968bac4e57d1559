/*
 * Registers four tool families, each in a regular and a crude version: picks, axes, knives and
 * hammers. Every loop creates a record into ip and sets it up for repeated right-hand use, facing
 * the mouse, with glow, a swingable property, a damage range and materials. Whether the id
 * contains "crude" decides the values: crude versions get stone instead of metal, plus wood, and
 * lower damage.
 */
using UnityEngine;
public class ItemPropertiesGeneratorTools : ItemPropertiesGenerator
{
    public override void generate()
    {
        // This first instance is replaced inside every loop before it is used.
        ItemPropertySwingable first = new ItemPropertySwingable();
        string[] toolIds = new string[2]
        {
            "pick",
            "crude_pick"
        };
        foreach (string pickId in toolIds)
        {
            ip = create(pickId);
            first = new ItemPropertySwingable();
            first.impactSound = "pick_impact_**";
            ip.addProperty(first);
            ip.useLength = 20;
            // Only picks set useTrigger (12, within a useLength of 20), and only picks narrow the
            // collision scale to 0.2 on x.
            ip.useTrigger = 12;
            ip.collisionScale = new Vector3(0.2f, 1f, 1f);
            ip.useAnimation = "strike_pickaxe";
            ip.faceMouse = true;
            ip.glow = 1;
            ip.carryMode = ItemDefinition.carryModeRightHand;
            // Damage goes by substring: "crude_pick" gets 2–5 and "pick" gets 5–8.
            if (pickId.Contains("crude"))
            {
                setupDamage(ip, 2, 5);
            }
            else
            {
                setupDamage(ip, 5, 8);
            }
            if (pickId.Contains("crude"))
            {
                ip.displayName = "粗糙的鹤嘴锄";
            }
            else
            {
                ip.displayName = "鹤嘴锄";
            }
            ip.displayDescription = "当作工具或者武器";
            ip.repeatUse = true;
            if (pickId == "pick")
            {
                mats(ip, "metal", "wood");
            }
            else if (pickId == "crude_pick")
            {
                mats(ip, "stone", "wood");
            }
        }
        // The regular axe's id is the string "斧子" itself, and the exact comparisons below use the
        // same string.
        toolIds = new string[2]
        {
            "斧子",
            "crude_axe"
        };
        foreach (string axeId in toolIds)
        {
            ip = create(axeId);
            ip.useAnimation = "strike_axe";
            ip.glow = 1;
            ip.useLength = 20;
            ip.faceMouse = true;
            ip.carryMode = ItemDefinition.carryModeRightHand;
            ip.repeatUse = true;
            first = new ItemPropertySwingable();
            first.impactSound = "hammer_impact_**";
            ip.addProperty(first);
            if (axeId.Contains("crude"))
            {
                ip.displayName = "粗糙的斧头";
            }
            else
            {
                ip.displayName = "斧子";
            }
            ip.displayDescription = "工具，武器";
            if (axeId.Contains("crude"))
            {
                setupDamage(ip, 5, 8);
            }
            else
            {
                setupDamage(ip, 7, 12);
            }
            // The material property is built here with ItemPropertyDefaultMaterial.create
            // directly, which is the same call mats makes.
            if (axeId == "斧子")
            {
                ip.addProperty(ItemPropertyDefaultMaterial.create("metal", "wood"));
            }
            else if (axeId == "crude_axe")
            {
                ip.addProperty(ItemPropertyDefaultMaterial.create("stone", "wood"));
            }
        }
        toolIds = new string[2]
        {
            "knife",
            "crude_knife"
        };
        foreach (string knifeId in toolIds)
        {
            ip = create(knifeId);
            ip.useAnimation = "strike_axe";
            ip.glow = 1;
            ip.useLength = 20;
            ip.faceMouse = true;
            ip.carryMode = ItemDefinition.carryModeRightHand;
            // Only knives among the tools get ItemPropertyKnife, and both knife damage ranges
            // start at 0 (0–4 crude, 0–10 regular).
            ip.addProperty(new ItemPropertyKnife());
            ip.repeatUse = true;
            if (knifeId.Contains("crude"))
            {
                ip.displayName = "粗糙的小刀";
            }
            else
            {
                ip.displayName = "小刀";
            }
            if (knifeId.Contains("crude"))
            {
                setupDamage(ip, 0, 4);
            }
            else
            {
                setupDamage(ip, 0, 10);
            }
            first = new ItemPropertySwingable();
            ip.addProperty(first);
            first.impactSound = "hammer_impact_**";
            ip.displayDescription = "工具，武器";
            if (knifeId == "knife")
            {
                mats(ip, "metal", "wood");
            }
            else if (knifeId == "crude_knife")
            {
                mats(ip, "stone", "wood");
            }
        }
        // The regular hammer's id is "锤子", while its display name is "铁锤".
        toolIds = new string[2]
        {
            "锤子",
            "crude_hammer"
        };
        foreach (string hammerId in toolIds)
        {
            ip = create(hammerId);
            ip.useAnimation = "strike_axe";
            ip.glow = 1;
            ip.useLength = 20;
            ip.faceMouse = true;
            ip.carryMode = ItemDefinition.carryModeRightHand;
            ip.repeatUse = true;
            if (hammerId.Contains("crude"))
            {
                setupDamage(ip, 2, 4);
            }
            else
            {
                setupDamage(ip, 3, 6);
            }
            first = new ItemPropertySwingable();
            first.impactSound = "hammer_impact_**";
            ip.addProperty(first);
            if (hammerId.Contains("crude"))
            {
                ip.displayName = "粗糙的锤子";
            }
            else
            {
                ip.displayName = "铁锤";
            }
            ip.displayDescription = "工具，武器";
            // Any id other than "锤子" falls through to stone and wood, which here means
            // crude_hammer.
            if (hammerId == "锤子")
            {
                mats(ip, "metal", "wood");
            }
            else
            {
                mats(ip, "stone", "wood");
            }
        }
    }
}

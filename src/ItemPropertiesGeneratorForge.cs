/*
 * Registers the forge-related items in a fixed sequence: two forge levels, four interchangeable
 * mineral rocks, black powder and shot, metal ingots, a tin box, a ladder, a generator, a light
 * bulb, a cup and a mine. Each entry follows the same pattern of create into ip, then display text
 * and property objects, so ip ends up pointing at the mine record.
 */
using UnityEngine;
public class ItemPropertiesGeneratorForge : ItemPropertiesGenerator
{
    public override void generate()
    {
        ip = create("forge1");
        ip.displayName = "熔炉";
        ip.displayDescription = "允许制造金属和电器";
        // Level 1 keeps the forge property's default opening size; level 2 below sets it to 5.5 by
        // 5.5.
        ItemPropertyForge second = new ItemPropertyForge();
        second.level = 1;
        ip.addProperty(second);
        ip = create("forge2");
        ip.displayName = "高级锻造";
        ip.displayDescription = "允许制造高级金属和电器";
        second = new ItemPropertyForge();
        second.level = 2;
        second.openWidth = 5.5f;
        second.openHeight = 5.5f;
        ip.addProperty(second);
        // i runs from 0 to 3, creating mineralrock1 to mineralrock4. Each iteration builds a fresh
        // array of the four ids for variations.
        for (int i = 0; i < 4; i++)
        {
            ip = create("mineralrock" + (i + 1));
            ip.variations = new string[4]
            {
                "mineralrock1",
                "mineralrock2",
                "mineralrock3",
                "mineralrock4"
            };
            ip.displayName = " ";
            ip.displayDescription = "有用的配方材料";
            mats(ip, "mineral");
        }
        ip = create("blackpowder");
        ip.displayName = "黑火药";
        ip.displayDescription = "燃烧性强，用于填装老式的大口径短枪武器";
        ip.addProperty(new ItemPropertyFlammable());
        // Black powder and shot differ only in the ItemPropertyLoad type and in black powder being
        // flammable; both carry ItemPropertyQuantity.
        ItemPropertyLoad third = new ItemPropertyLoad();
        third.type = "blackpowder";
        ip.addProperty(third);
        ip.addProperty(new ItemPropertyQuantity());
        ip = create("blackpowdershot");
        ip.displayName = "子弹";
        ip.displayDescription = "用于填装老式的大口径短枪爆弹";
        third = new ItemPropertyLoad();
        third.type = "shot";
        ip.addProperty(third);
        ip.addProperty(new ItemPropertyQuantity());
        ip = create("ingot");
        ip.displayName = "锭";
        ip.displayDescription = "铁条";
        mats(ip, "metal");
        ip = create("tinbox");
        ip.displayName = "铁盒";
        ip.displayDescription = "有用的存储盒";
        ItemPropertyStorage first = new ItemPropertyStorage();
        first.openRotation = new Vector3(270f, 0f, 0f);
        first.modelName = "tinbox";
        ip.addProperty(first);
        ip = create("ladder_6");
        ip.displayName = "梯子";
        ip.displayDescription = "放置建造模式来爬升！";
        ip.addProperty(new ItemPropertyLadder());
        ip.addProperty(new ItemPropertyConstruction());
        ip = create("power_anchor");
        // The generator's construction property has attachAsJoint set, unlike the plain
        // construction properties given to the ladder and the bulb.
        ItemPropertyConstruction fourth = new ItemPropertyConstruction();
        fourth.attachAsJoint = true;
        ip.addProperty(fourth);
        ip.addProperty(new ItemPropertyPowerGenerator());
        ip.displayName = "发电机";
        ip.displayDescription = "当旋转时发电";
        mats(ip, "wood");
        // The bulb carries glow, activatable and power-consumer properties, the counterpart of the
        // power generator on power_anchor.
        ip = create("lightbulb");
        ip.addProperty(new ItemPropertyGlow());
        ip.addProperty(new ItemPropertyActivatable());
        ip.addProperty(new ItemPropertyPowerConsumer());
        ip.addProperty(new ItemPropertyConstruction());
        ip.displayName = "电灯泡";
        ip.displayDescription = "发电机供电，电机打开";
        ip = create("crude_cup");
        ip.displayName = "粗糙的杯子";
        ip.displayDescription = "用于饮用水资源";
        ip.addProperty(new ItemPropertyContainer());
        // The mine's behaviour comes entirely from the three added properties: a smoke bomb, an
        // explosive and a trip plate.
        ip = create("mine");
        ip.displayName = "地雷";
        ip.displayDescription = "对于击杀大型动物很有用";
        ip.addProperty(new ItemPropertySmokeBomb());
        ip.addProperty(new ItemPropertyExplosive());
        ip.addProperty(new ItemPropertyTripPlate());
    }
}

/*
 * Registers the firearms and the sword. The blunderbuss and the blunderpistol share loading,
 * sounds and damage, and differ only in accuracy (30 vs 50) and shot count (5 vs 3). The rifle and
 * the pistol use rifle sounds plus an animation property. All four guns aim with mouse look and
 * have a use length of 0. The sword reuses the tools' knife melee setup.
 */
using UnityEngine;
public class ItemPropertiesGeneratorWeapons : ItemPropertiesGenerator
{
    public override void generate()
    {
        ip = create("blunderbuss");
        ip.displayName = "大口径短枪";
        ip.displayDescription = "填装火药并射击";
        ItemPropertyRifle second = new ItemPropertyRifle();
        second.accuracy = 30f;
        second.shotCount = 5;
        second.reloadSound = "blunderbuss_load_**";
        second.shootSound = "blunderbuss_fire_**";
        ip.addProperty(second);
        ip.carryMode = ItemDefinition.carryModeRightHand;
        // Only the two black-powder guns get ItemPropertyLoadable; the rifle and the pistol do
        // not.
        ip.addProperty(new ItemPropertyLoadable());
        ip.useAnimation = "shoot";
        ip.idleAnimation = "aim";
        ip.mouseLook = true;
        // Guns use a use length of 0, where the melee items use 20.
        ip.useLength = 0;
        setupDamage(ip, 50, 120);
        mats(ip, "metal", "wood");
        ip = create("blunderpistol");
        ip.displayName = "火枪";
        ip.displayDescription = "填装火药并射击";
        second = new ItemPropertyRifle();
        second.accuracy = 50f;
        second.shotCount = 3;
        second.reloadSound = "blunderbuss_load_**";
        second.shootSound = "blunderbuss_fire_**";
        ip.addProperty(second);
        ip.carryMode = ItemDefinition.carryModeRightHand;
        ip.addProperty(new ItemPropertyLoadable());
        ip.useAnimation = "shoot";
        ip.idleAnimation = "aim";
        ip.mouseLook = true;
        ip.useLength = 0;
        setupDamage(ip, 50, 120);
        mats(ip, "metal", "wood");
        ip = create("rifle");
        ItemPropertyAnimation first = new ItemPropertyAnimation();
        ip.addProperty(first);
        second = new ItemPropertyRifle();
        second.reloadSound = "rifle_load_**";
        second.shootSound = "rifle_fire_**";
        ip.addProperty(second);
        ip.useAnimation = "shoot";
        ip.idleAnimation = "aim";
        ip.mouseLook = true;
        ip.useLength = 0;
        setupDamage(ip, 50, 120);
        mats(ip, "metal", "wood");
        ip.carryMode = ItemDefinition.carryModeRightHand;
        ip.displayName = "来福枪";
        ip.displayDescription = "强大的武器";
        ip.glow = 1;
        ip = create("pistol");
        first = new ItemPropertyAnimation();
        ip.addProperty(first);
        second = new ItemPropertyRifle();
        second.reloadSound = "rifle_load_**";
        second.shootSound = "rifle_fire_**";
        ip.addProperty(second);
        ip.useAnimation = "shoot";
        ip.idleAnimation = "aim";
        ip.mouseLook = true;
        ip.useLength = 0;
        ip.carryMode = ItemDefinition.carryModeRightHand;
        mats(ip, "metal", "wood");
        ip.displayName = "手枪";
        ip.displayDescription = "紧凑的武器";
        // The sword copies the knife's melee setup, including ItemPropertyKnife, with damage 6–16
        // and metal as its only material.
        ip = create("sword");
        ip.useAnimation = "strike_axe";
        ip.glow = 1;
        ip.useLength = 20;
        ip.faceMouse = true;
        ip.carryMode = ItemDefinition.carryModeRightHand;
        ip.addProperty(new ItemPropertyKnife());
        ip.repeatUse = true;
        ip.displayName = "剑";
        setupDamage(ip, 6, 16);
        ip.addProperty(new ItemPropertySwingable());
        ip.displayDescription = "Weapon";
        mats(ip, "metal");
    }
}

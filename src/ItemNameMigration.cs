/*
 * Maps old item names to their current names through a static dictionary that is built on first
 * use. containsMigration and migrateName both call setupMigrations first, so either one can be the
 * first call. migrateName returns names without an entry unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemNameMigration
{
    public static Dictionary<string, string> migrations;

    public ItemNameMigration()
    {
    }

    public static bool containsMigration(string oldName)
    {
        setupMigrations();
        return migrations.ContainsKey(oldName);
    }

    public static void setupMigrations()
    {
        if (migrations != null)
        {
            return;
        }

        migrations = new Dictionary<string, string>();
        migrations["premade_axe"] = "斧子";
        migrations["premade_hammer"] = "锤子";
        migrations["premade_pick"] = "pick";
        migrations["rock"] = "stone_boulder";
        migrations["stone_boulder_large"] = "stone_boulder";
        migrations["stone_boulder_big"] = "stone_boulder";
        migrations["smallrock"] = "smallrock1";
        migrations["block"] = "rock_destroyable_big";
        migrations["blockmedium"] = "rock_destroyable_big";
        migrations["blockheavy"] =
            "rock_destroyable_big";
        
        migrations["secret_cover"] = "rock_destroyable_big";
        migrations["spearhead"] = "rock_sharp1";
        // Covers driftwood1 through driftwood5, all mapped to one target.
        for (int i = 1; i <= 5; i++)
        {
            migrations["driftwood" + i] =
                "stick_long1";
        }

        migrations["fireplacebase"] =
            "fireplace";
    }

    public static string migrateName(string oldName)
    {
        setupMigrations();
        // For example "rock" gives "stone_boulder"; the result is not looked up again, so each
        // call applies one step of mapping.
        if (migrations.ContainsKey(oldName))
        {
            return migrations[oldName];
        }

        return oldName;
    }
}

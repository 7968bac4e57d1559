/*
 * Builds a static catalog of crafting recipes once and matches selected items against it. init
 * registers every recipe through addRecipe, which stamps the shared currentContext on the new
 * recipe and leaves it in currentRecipe, so the following addIngredient and addResult calls attach
 * to it. detectRecipes expands the given items to every Item component in their object trees and
 * asks each recipe's appliesTo. appliesTo checks the tool against the recipe's context and assigns
 * one distinct item per ingredient, storing the picks in appliedItems. craft then builds results
 * from those picks, applies default materials and, unless dummy, removes and destroys the
 * ingredients, so craft relies on the appliedItems left by the latest appliesTo of the same
 * recipe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Recipe
{
    /// <summary>
    /// Set to 50, 200, 250, 400 or 600 on station recipes in init and left at 0 on the rest;
    /// nothing in this class reads it.
    /// </summary>
    public int creationDelay;

    /// <summary>
    /// When true, toolValidForRestriction accepts only a tool equal to context, so the hands
    /// fallback, the advanced-station upgrade and "any" no longer apply.
    /// </summary>
    public bool lockContext = false;
    /// <summary>
    /// addRecipe overwrites this with currentContext, so the default only holds for recipes built
    /// some other way.
    /// </summary>
    public string context = contextHands;
    /// <summary>
    /// Filled by appliesTo in ingredient order, so appliedItems[x] is the item matched to
    /// ingredients[x]; craft and postProcessWithDefault rely on that pairing. Every appliesTo call
    /// replaces it, and a failed call leaves it only partly filled.
    /// </summary>
    public List<Item> appliedItems;
    public List<RecipeIngredient> ingredients = new List<RecipeIngredient>();
    public List<RecipeResult> results = new List<RecipeResult>();
    public string sound = String.Empty;

    public string name = String.Empty;
    public string displayName = String.Empty;

    /// <summary>
    /// Kept in registration order; detectRecipe returns the first match, so an earlier recipe wins
    /// when several apply.
    /// </summary>
    public static List<Recipe> allRecipies = new List<Recipe>();

    /// <summary>
    /// Makes init run only once, although detectRecipes calls it on every lookup.
    /// </summary>
    public static bool _inited = false;

    public static string contextHands = "hands";
    public static string contextWorkbench = "workbench";
    public static string contextAdvancedWorkbench = "advancedworkbench";
    public static string contextForge = "forge";
    public static string contextAdvancedForge = "advancedforge";

    /// <summary>
    /// Builder state for init: addRecipe copies currentContext into each new recipe and leaves that
    /// recipe in currentRecipe for the calls that follow.
    /// </summary>
    public static string currentContext = String.Empty;
    public static Recipe currentRecipe = null;

    /// <summary>
    /// Returns one display string per result, in list order; ingredientModels below does the same
    /// for ingredients.
    /// </summary>
    public List<String> resultModels()
    {
        List<String> retv = new List<String>();
        foreach(RecipeResult rr in results)
        {
            retv.Add(rr.display);
        }
        return retv;
    }

    public List<String> ingredientModels()
    {
        List<String> retv = new List<String>();
        foreach (RecipeIngredient rr in ingredients)
        {
            retv.Add(rr.display);
        }
        return retv;

    }

    public static void init()
    {
        if (_inited)
            return;
        _inited = true;

        // Each assignment to currentContext applies to every addRecipe after it until the next
        // assignment, which splits the list into hands, workbench, advanced workbench, forge and
        // advanced forge blocks.
        currentContext = "hands";
        addRecipe("crudesharpstick");
        currentRecipe.displayName = "削尖的树枝";
        currentRecipe.addIngredient("stick_short1");
        currentRecipe.addResult("stick_short_sharp");

        addRecipe("stick_long_sharp");
        currentRecipe.displayName = "削尖的长树枝";
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addResult("stick_long_sharp");

        addRecipe("crudesharpbone");
        currentRecipe.displayName = "削尖的骨头";
        currentRecipe.addIngredient("bone1");
        currentRecipe.addResult("bone_sharp1");

        addRecipe("crudesharprock");
        currentRecipe.displayName = "磨利的岩石";
        currentRecipe.addIngredient("smallrock1");
        currentRecipe.addResult("smallrock_sharp");


        addRecipe("crudeaxe");
        currentRecipe.displayName = "粗糙的斧头";
        // An ingredient object is stored as it is, while a string is turned into an ingredient by
        // RecipeIngredient.create.
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addResult("crude_axe");
        // Locked to hands, so a workbench tool rejects this recipe, while the unlocked "斧子" recipe
        // further down takes the same two ingredients at the workbench.
        currentRecipe.lockContext = true;

        addRecipe("crudepick");
        currentRecipe.displayName = "粗糙的鹤嘴锄";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_long1");
        // Two separate sharp ingredients: appliesTo removes each matched item from its list, so
        // one sharp item cannot fill both.
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addResult("crude_pick");
        currentRecipe.lockContext = true;

        addRecipe("crudeknife");
        currentRecipe.displayName = "粗糙的小刀";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_short1");
        currentRecipe.addResult("crude_knife");
        currentRecipe.lockContext = true;

        addRecipe("pullapart");
        currentRecipe.displayName = "拉开物品";
        currentRecipe.addIngredient(new RecipeIngredientHasChild());
        currentRecipe.addResult(new RecipeResultChildSplit());

        addRecipe("butcher");
        currentRecipe.displayName = "屠宰动物";
        currentRecipe.addIngredient(new RecipeIngredientCarcass());
        currentRecipe.addResult(new RecipeResultCarcassSplit());

        addRecipe("workbench");
        currentRecipe.displayName = "工作台";
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addResult("workbench1");
        currentRecipe.lockContext = true;
        currentRecipe.creationDelay = 50;

        currentContext = Recipe.contextWorkbench;

        addRecipe("spiketrap");
        currentRecipe.displayName = "尖刺陷阱";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient(new RecipeIngredientSharp());

        currentRecipe.addResult(new RecipeResultSpikeTrap());

        addRecipe("planks");
        currentRecipe.displayName = "木板";
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        // craft calls createResults once per entry, so these four entries make four batches from a
        // single tree piece.
        currentRecipe.addResult(new RecipeResultPlanks());
        currentRecipe.addResult(new RecipeResultPlanks());
        currentRecipe.addResult(new RecipeResultPlanks());
        currentRecipe.addResult(new RecipeResultPlanks());

        addRecipe("twobyfour");
        currentRecipe.displayName = "施工木板";
        currentRecipe.addIngredient(new RecipeIngredientPlank());
        currentRecipe.addResult("twobyfour");

        addRecipe("pole");
        currentRecipe.displayName = "杆子";
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addResult("wooden_pole");

        addRecipe("spear");
        currentRecipe.displayName = "长矛";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addResult(new RecipeResultSpear());

        addRecipe("woodblock");
        currentRecipe.displayName = "木块";
        currentRecipe.addIngredient(new RecipeIngredientTreePiece());
        currentRecipe.addResult(new RecipeResultWoodBlocks());

        addRecipe("stoneblock");
        currentRecipe.displayName = "石砌块";
        currentRecipe.addIngredient("stone_boulder");
        currentRecipe.addResult("stoneblock");

        addRecipe("thatching");
        currentRecipe.displayName = "屋顶";
        currentRecipe.addIngredient("treebranch");
        currentRecipe.addIngredient("treebranch");
        currentRecipe.addIngredient("treebranch");
        currentRecipe.addIngredient("treebranch");
        currentRecipe.addResult("thatching");


        addRecipe("smallstoragecrate");
        currentRecipe.displayName = "小储藏库";
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addResult("smallstoragecrate");

        addRecipe("斧子");
        currentRecipe.displayName = "斧子";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addResult("斧子");

        addRecipe("pick");
        currentRecipe.displayName = "鹤嘴锄";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_long1");
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addResult("pick");

        addRecipe("knife");
        currentRecipe.displayName = "小刀";
        currentRecipe.addIngredient(new RecipeIngredientSharp());
        currentRecipe.addIngredient("stick_short1");
        currentRecipe.addResult("knife");

        addRecipe("backpack_medium");
        currentRecipe.displayName = "中型背包";
        currentRecipe.addIngredient("boar_carcass");
        currentRecipe.addResult("backpack_medium");

        addRecipe("advancedworkbench");
        currentRecipe.displayName = "先进的工作台";
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addResult("workbench2");
        currentRecipe.lockContext = true;
        currentRecipe.creationDelay = 200;

        addRecipe("forge");
        currentRecipe.displayName = "熔炉";
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.creationDelay = 250;
        currentRecipe.addResult("forge1");

        addRecipe("constructionbench");
        currentRecipe.displayName = "建造台";
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.creationDelay = 400;
        currentRecipe.addResult("constructionbench1");

        currentContext = Recipe.contextAdvancedWorkbench;

        addRecipe("door");
        currentRecipe.displayName = "门";
        currentRecipe.addIngredient(new RecipeIngredientPlank());
        currentRecipe.addIngredient(new RecipeIngredientPlank());
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addResult("woodendoor");

        addRecipe("window");
        currentRecipe.displayName = "窗户";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addResult("window");

        addRecipe("waterwheel");
        currentRecipe.displayName = "水勺";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addResult("waterwheel");

        addRecipe("sail");
        currentRecipe.displayName = "帆";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("yarrow");
        currentRecipe.addResult("sail");

        addRecipe("fireplace");
        currentRecipe.displayName = "壁炉";
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addResult("fireplace");

        addRecipe("bed");
        currentRecipe.displayName = "床";
        currentRecipe.addIngredient(new RecipeIngredientPlank());
        currentRecipe.addIngredient(new RecipeIngredientPlank());
        currentRecipe.addIngredient("yarrow");
        currentRecipe.addIngredient("yarrow");
        currentRecipe.addIngredient("yarrow");
        currentRecipe.addIngredient("yarrow");
        currentRecipe.addResult("bed");

        addRecipe("ladder_6");
        currentRecipe.displayName = "梯子";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addResult("ladder_6");

        addRecipe("backpack_heavy");
        currentRecipe.displayName = "重型背包";
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("boar_carcass");
        currentRecipe.addResult("backpack_heavy");

        addRecipe("bigstoragecrate");
        currentRecipe.displayName = "大储藏库";
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addResult("bigstoragecrate");

        addRecipe("advancedforge");
        currentRecipe.displayName = "熔炉";
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient("ingot");
        currentRecipe.creationDelay = 400;
        currentRecipe.addResult("forge2");

        addRecipe("advancedconstructionbench");
        currentRecipe.displayName = "高级建造台";
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("stoneblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient("ingot");
        currentRecipe.creationDelay = 600;
        currentRecipe.addResult("constructionbench2");

        currentContext = Recipe.contextForge;

        addRecipe("blackpowder");
        currentRecipe.displayName = "黑火药";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("sulfur"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("blackpowder");

        addRecipe("shot");
        currentRecipe.displayName = "子弹";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("ironore"));
        currentRecipe.addResult("blackpowdershot");

        addRecipe("iron");
        currentRecipe.displayName = "铁块";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("ironore"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("ingot");

        addRecipe("crude_cup");
        currentRecipe.displayName = "粗糙的杯子";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("clay"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("crude_cup");

        addRecipe("blunderpistol");
        currentRecipe.displayName = "火枪";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("blunderpistol");

        addRecipe("tinbox");
        currentRecipe.displayName = "铁盒";
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("tinbox");

        addRecipe("sword");
        currentRecipe.displayName = "弯刀";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("ironore"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("ironore"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("sword");

        currentContext = Recipe.contextAdvancedForge;

        addRecipe("blunderbuss");
        currentRecipe.displayName = "大口径短枪";
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("wooden_pole");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("blunderbuss");

        addRecipe("generator");
        currentRecipe.displayName = "发电机";
        currentRecipe.addIngredient("woodblock");
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("power_anchor");

        addRecipe("lightbulb");
        currentRecipe.displayName = "电灯泡";
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("lightbulb");

        addRecipe("trip_plate");
        currentRecipe.displayName = "旅行板";
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addResult("trip_plate");

        addRecipe("rocket");
        currentRecipe.displayName = "火箭发动机";
        currentRecipe.addIngredient("ingot");
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addIngredient("blackpowder");
        currentRecipe.addResult("rocket");

        addRecipe("fuse");
        currentRecipe.displayName = "导火线";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("sulfur"));
        currentRecipe.addIngredient("blackpowder");
        currentRecipe.addResult("fuse");

        addRecipe("mine");
        currentRecipe.displayName = "地雷";
        currentRecipe.addIngredient(new RecipeIngredientMaterial("coal"));
        currentRecipe.addIngredient(new RecipeIngredientMaterial("clay"));
        currentRecipe.addIngredient("blackpowder");
        currentRecipe.addResult("mine");
    }

    /// <summary>
    /// Names are not checked for duplicates; registering a name twice adds a second entry.
    /// </summary>
    public static Recipe addRecipe(string name)
    {
        currentRecipe = new Recipe();
        currentRecipe.context = currentContext;
        currentRecipe.name = name;
        allRecipies.Add(currentRecipe);

        return currentRecipe;
    }

    /// <summary>
    /// The position in the list decides which applied item and which DefaultMaterial slot this
    /// ingredient pairs with; the ingredient is returned so the caller can adjust it further.
    /// </summary>
    public RecipeIngredient addIngredient(object ingredient)
    {
        if (ingredient is RecipeIngredient)
        {
            ingredients.Add(ingredient as RecipeIngredient);
            return ingredient as RecipeIngredient;
        }

        RecipeIngredient ri = RecipeIngredient.create(ingredient);
        ingredients.Add(ri);

        return ri;
    }

    /// <summary>
    /// Dispatches the same way as addIngredient but returns nothing.
    /// </summary>
    public void addResult(object result)
    {
        if (result is RecipeResult)
        {
            results.Add(result as RecipeResult);
        }
        else
        {
            results.Add(RecipeResult.create(result));
        }
    }

    /// <summary>
    /// Traces: tool "advancedforge" with a forge recipe gives true; tool "workbench" with an
    /// unlocked hands recipe gives true; tool "forge" with a workbench recipe gives false; a locked
    /// hands recipe with tool "any" gives false because the lock is checked first.
    /// </summary>
    public bool toolValidForRestriction(string tool)
    {
        if (lockContext)
        {
            return tool == context;
        }

        if (tool == "any")
            return true;

        if (tool == Recipe.contextAdvancedForge && context == Recipe.contextForge)
            return true;

        if (tool == Recipe.contextAdvancedWorkbench && context == Recipe.contextWorkbench)
            return true;

        if (context  == Recipe.contextHands)
        {
            return true;
        }
        return tool == context;
    }

    /// <summary>
    /// Returns null when no recipe applies.
    /// </summary>
    public static Recipe detectRecipe(List<Item> objs, string tool)
    {
        List<Recipe> recipes = detectRecipes(objs, tool);

        if (recipes.Count > 0)
        {
            return recipes[0];
        }
        return null;
    }

    public static List<Recipe> detectRecipes(List<Item> objs, string tool)
    {
        // Lazy init, so lookups work without an explicit setup call.
        init();

        List<Item> newObjs = new List<Item>();

	    foreach (Item item in objs)
	    {
            // Each given item is replaced by the Item components of every object getAllGameObjects
            // returns for it, so items nested under the selection can also count as ingredients.
            List<GameObject> all = GameObjectTools.getAllGameObjects(item.gameObject);
            foreach (GameObject aobj in all)
            {
                if (aobj == null)
                    continue;
                // Objects without an Item component are dropped.
                if (aobj.GetComponent("Item") != null)
                {
                    newObjs.Add(aobj.GetComponent("Item") as Item);
                }
            }
	    }

        objs = newObjs;

        List<Recipe> retv = new List<Recipe>();

		// Every recipe is tested, so this call rewrites the appliedItems of every recipe, not only
		// of those returned.
		foreach (Recipe recipe in allRecipies)
		{
			if (recipe.appliesTo(objs, tool))
			{
				retv.Add(recipe);
			}
		}

        

		return retv;
    }

    public bool appliesTo(List<Item> objs, string tool)
    {
        // Holding developer key C skips the tool check, so the recipe's context is ignored.
        if (KeyboardTools.GetDeveloperKey(KeyCode.C))
        {

        }
        else
        {
            if (!toolValidForRestriction(tool))
            {
                return false;
            }
        }

	    // Matched items are removed from this list, so a single item cannot satisfy two
	    // ingredients.
	    objs = Tools.clone(objs);
	    appliedItems = new List<Item>();

        // Matching is greedy: each ingredient, in order, takes the first remaining item it
        // matches, with no backtracking, so a broad ingredient listed early can take the item a
        // later one needed and the recipe fails even if another pairing would work.
        foreach (RecipeIngredient req in ingredients)
        {
		    Item appliedItem = findIngredientInItemList(objs, req);
		    if (appliedItem == null)
			    return false; // we didnt find a matching item for this req, so bye bye recipe

		    appliedItems.Add(appliedItem);
		    objs.Remove(appliedItem);
	    }

	    return true; // if we found all the essentials then you can make this recipe, if you have waaaaaay too many essentials you can still
	                 // make this.
    }

    public List<ToolTipLine> getTypeModelToolTip()
    {
        // An unknown context logs an error and still returns the two lines, with empty text.
        string head = string.Empty;
        string body = string.Empty;

        if (context == Recipe.contextHands)
        {
            head = "工具";
            body = "游戏开头你就可以用工具腰带制作此物品。";
        }
        else if (context == Recipe.contextWorkbench)
        {
            head = "工作台";
            body = "建造工作台制作此配方";	
        }
        else if (context == Recipe.contextAdvancedWorkbench)
        {
            head = "先进的工作台";
            body = "建造工作台制作此配方";
        }
        else if (context == Recipe.contextForge)
        {
            head = "熔炉";
            body = "建造熔炉制作此配方";
        }
        else if (context == Recipe.contextAdvancedForge)
        {
            head = "高级锻造";
            body = "建造高级熔炉制作此配方";
        }
        else
        {
            Logging.logError("Unkonwo asdasdf");
        }

        List<ToolTipLine> lines = new List<ToolTipLine>();
        lines.Add(ToolTipLine.header(head));
        lines.Add(ToolTipLine.body(body));

        return lines;
    }

    public string getTypeModel()
    {
        // Unknown contexts log an error and fall back to the hands model.
        if (context == Recipe.contextHands)
        {
            return "recipedisplay-hands";
        }
        else if (context == Recipe.contextWorkbench)
        {
            return "recipedisplay-workbench1";
        }
        else if (context == Recipe.contextAdvancedWorkbench)
        {
            return "recipedisplay-workbench2";
        }
        else if (context == Recipe.contextForge)
        {
            return "forge1";
        }
        else if (context == Recipe.contextAdvancedForge)
        {
            return "forge2";
        }
        else
        {
            Logging.logError("Unkonnwn model type");
            return "recipedisplay-hands";
        }
    }

    /// <summary>
    /// Returns the first match in list order, or null when nothing matches or the list is empty.
    /// </summary>
    public Item findIngredientInItemList(List<Item> objs, RecipeIngredient ri)
    {
        foreach (Item item in objs)
        {
            if (ri.matches(item))
                return item;
        }

        return null;
    }

    public static void clearRecipes()
    {
        // After this runs, craft must not be called until appliesTo has refilled appliedItems,
        // because craft iterates them.
        foreach (Recipe r in allRecipies)
        {
            r.appliedItems = null;
        }
    }

    public List<Item> craft(bool dummy = false)
    {
        // The crafted recipe is recorded even for dummy crafts.
        PlayerState.playerState.addRecipeCrafted(name);

        List<Item> retv = new List<Item>();

        foreach (RecipeResult result in results)
        {
            // createResults receives the applied items, and each new item is post-processed before
            // it is returned.
            foreach (Item item in result.createResults(appliedItems))
            {
                item.dummy = dummy;
                postProcessItem(item);
                retv.Add(item); 
            }
        }

        // Ingredients are destroyed only after every result exists, because postProcessWithDefault
        // reads their Material properties; dummy crafts keep them.
        if (!dummy)
        {
            foreach (Item item in appliedItems) // get rid of what you used to make these
            {
                FlexibleInventory.removeItem(item);
                item.destroy();
            }
        }
        return retv;
    }

    /// <summary>
    /// The result's DefaultMaterial entry x takes its material from the applied item matched to
    /// ingredient x. Only ingredient 0 also copies the material type's properties onto the result.
    /// If the result has more material slots than the recipe has ingredients, each extra slot logs
    /// an error once for every applied item.
    /// </summary>
    public void postProcessWithDefault(Item i)
    {
        // Not null here, because postProcessItem calls this only after checking
        // hasProperty("DefaultMaterial").
        ItemPropertyDefaultMaterial defaultMat = i.getProperty("DefaultMaterial") as ItemPropertyDefaultMaterial;
        ItemPropertyMaterial finalMat = new ItemPropertyMaterial();

        for (int x = 0; x < defaultMat.materialTypes.Count; x++)
        {
            foreach (Item item in appliedItems)
            {
                if (x >= ingredients.Count)
                {
                    Logging.logError("Attempting to apply material index: " + x + " to item: " + i.definition.name);
                    continue;
                }

                // Only appliedItems[x] can pass, so each slot takes the material of the item at
                // index x; an item without Material adds nothing, and the later entries in
                // finalMat move down one place. Example: two slots with ingredients Sharp then
                // stick, both with Material, give finalMat [sharp type, stick type].
                if (item == appliedItems[x] && ingredients[x].matches(item) && item.hasProperty("Material"))
                {
                    ItemPropertyMaterial itemMat = item.getProperty("Material") as ItemPropertyMaterial;
                    // Only the first material type of the ingredient is carried over.
                    string materialType = itemMat.materialTypes[0];

                    finalMat.materialTypes.Add(materialType);

                    if (x == 0) // first item in default material thing applies to properties
                    {
                        MaterialType mt = MaterialTypes.getMaterialType(materialType);
                        foreach (ItemProperty ip in mt.properties)
                        {
                            i.addProperty(ip);
                        }
                    }
                }
            }
        }

        // Added even when no slot found a material, in which case its list stays empty.
        i.addProperty(finalMat);
    }

    /// <summary>
    /// Picks one of seven name patterns uniformly: Random.Range with int bounds excludes the upper
    /// bound, so the index runs from 0 to 6. The sound field is not consulted.
    /// </summary>
    public string getSound()
    {
        string[] possibilities = { 
                                    "wood_break_**",
                                    "wood_carve_**",
                                    "wood_hit_**",
                                    "stone_break_**",    
                                    "stone_carve_**",
                                    "stone_hit_**",
                                    "hammer_impact_**"
                                 };

        int choose = UnityEngine.Random.Range(0, possibilities.Length);

        return possibilities[choose];
    }

    public void postProcessItem(Item i)
    {
        // Results without DefaultMaterial get no material; only a debug line is logged.
        if (!(i.hasProperty("DefaultMaterial")))
        {
            Debug.Log("Empty no default material! " + i.name);
            return;
        }

        postProcessWithDefault(i);
    }
}

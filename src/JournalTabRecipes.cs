/*
 * Shows recipes two per journal spread, left and right of the journal centre; page is the pair
 * index. A page turn clears the current layouts and builds the next pair with
 * RecipeDisplay.getRecipeDisplayObjects. Each update forces tooltips on the item models in those
 * layouts. The recipes list holds every attached layout so clearRecipes can destroy them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JournalTabRecipes : JournalTab
{
    public RecipeDisplay rd;
    public List<Layout> recipes = new List<Layout>();

    public override void create()
    {
        base.create();
        setRecipes(page);
    }

    public override bool canTurn(int direction)
    {
        if (page + direction < 0)
        {
            return false;
        }
        // Page p shows recipes 2p and 2p+1. With 5 recipes, page 2 gives 5 > 5, which is false, so
        // the turn is allowed and shows recipe 4 alone. Page 3 gives 7 > 5 and is refused.
        if ((page + direction) * 2 + 1 > Recipe.allRecipies.Count)
        {
            return false;
        }
        return true;
    }

    public override void turn(int direction)
    {
        base.turn(direction);
        setRecipes(page);
    }

    public void setRecipes(int page)
    {
        clearRecipes();
        float offsetX = Player.current.journalInterface.x;
        float offsetY = Player.current.journalInterface.y;
        createRecipe(page * 2, offsetX - 1.6f, offsetY - 0.4f);
        createRecipe(page * 2 + 1, offsetX + 1.6f, offsetY - 0.4f);
    }

    public void createRecipe(int r, float x, float y)
    {
        Recipe.init();
        // Out-of-range indexes, such as the right slot on a final page when the recipe count is
        // odd, draw nothing.
        if (r < 0)
        {
            return;
        }
        if (r >= Recipe.allRecipies.Count)
        {
            return;
        }
        GUIHelper guiHelper = new GUIHelper();
        Layout recipeDisplayObjects = RecipeDisplay.getRecipeDisplayObjects(Recipe.allRecipies[r]);
        recipeDisplayObjects.compute();
        recipes.Add(recipeDisplayObjects);
        // compute must run before this line so that _height is set. Subtracting half of it centres
        // the layout vertically on y + 2.5.
        guiHelper.attachLayout(recipeDisplayObjects, x, y - recipeDisplayObjects._height / 2f + 2.5f, Player.current.journalInterface);
    }

    public override void update()
    {
        base.update();
        foreach (Layout recipe in recipes)
        {
            // The layouts are flattened again on every update, so widgets added by a rebuild are
            // picked up without extra bookkeeping.
            foreach (UI widget in recipe.flatten(0f, 0f, false))
            {
                if (widget is UIModelDisplay)
                {
                    UIModelDisplay modelDisplay = (UIModelDisplay)widget;
                    modelDisplay.useApproximateMouseOver = true;
                    // The tooltip is rebuilt from the item's getToolTip on each frame the mouse is
                    // over a model.
                    if (modelDisplay.i != null && modelDisplay.mOver())
                    {
                        List<ToolTipLine> lines = modelDisplay.i.getToolTip();
                        foreach (ToolTipLine line in lines)
                        {
                            if (line.order >= ToolTipLine.orderPreUse)
                            {
                                line.order = -1;
                            }
                        }
                        ToolTip toolTip = ToolTip.createToolTip(modelDisplay.displayObject, lines, true);
                        if (toolTip != null)
                        {
                            toolTip.mainAlpha = 1f;
                        }
                    }
                }
            }
        }
    }

    public void clearRecipes()
    {
        foreach (Layout recipe in recipes)
        {
            foreach (UI widget in recipe.flatten(0f, 0f, true))
            {
                widget.destroy();
            }
        }
        recipes = new List<Layout>();
    }

    /// <summary>
    /// clearRecipes runs before base.destory so the recipe widgets are destroyed while the tab
    /// still exists.
    /// </summary>
    public override void destory()
    {
        clearRecipes();
        if (rd != null)
        {
            rd.destroy();
        }
        base.destory();
    }
}

/*
 * A recipe panel that slides in from the right screen edge when clicked and pages through
 * Recipe.allRecipies with two arrow buttons, wrapping at both ends. Its static builders turn one
 * Recipe into a nested layout. The layout has a header row (type model, name, and a frozen crafted
 * tickbox), then an ingredient row joined by plus signs, then a result row that starts with an
 * equals sign. A row with more than six objects splits in two. update rebuilds the shown recipe on
 * the first tick and after each arrow click, destroying the previous widgets kept in
 * displayObjects. JournalTabRecipes reuses getRecipeDisplayObjects for its pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RecipeDisplay : UI
{
    public UI leftButton;

    public UI rightButton;

    public UI textDisplay;

    public int currentRecipe;

    /// <summary>
    /// Counts update calls toward onScreenTime. It moves one step per update, so sliding fully in
    /// or out takes 20 updates.
    /// </summary>
    public float onScreenProgress;

    public float onScreenTime = 20f;

    public bool _onScreen;

    /// <summary>
    /// Holds the flattened widgets of the current recipe, so the next rebuild and destroy can
    /// remove each one.
    /// </summary>
    public List<UI> displayObjects;

    public static RecipeDisplay createRecipeDisplay()
    {
        RecipeDisplay recipeDisplay = new RecipeDisplay();
        recipeDisplay.setup();
        recipeDisplay.setTexture("gui/recipedisplaybacking");
        recipeDisplay.setUVs(1f, 0f, 0f, 1f);
        return recipeDisplay;
    }

    public override void setup()
    {
        base.setup();
        GUIHelper helper = new GUIHelper();
        this.leftButton = helper.button("gui/arrow", string.Empty);
        this.leftButton.setTile(0, 0, 2, 1);
        this.leftButton.width = 0.8f;
        this.leftButton.height = 0.8f;
        this.rightButton = helper.button("gui/arrow", string.Empty);
        this.rightButton.setTile(1, 0, 2, 1);
        this.rightButton.width = 0.8f;
        this.rightButton.height = 0.8f;
        this.textDisplay = helper.text("Recipes", 1f, 20);
        // Rotating by 90 degrees makes the label run vertically along the panel's edge.
        this.textDisplay.rotation = 90f;
    }

    public bool shouldBeOnScreen()
    {
        return this._onScreen;
    }

    public override void update()
    {
        if (this.mHit())
        {
            // A click flips only the target state. The slide position then moves one step per
            // update toward it, so a click mid-slide reverses the slide from where it is.
            this._onScreen = !this._onScreen;
        }
        if (this.shouldBeOnScreen())
        {
            this.onScreenProgress += 1f;
        }
        else
        {
            this.onScreenProgress -= 1f;
        }
        Recipe.init();
        // The clamp keeps progress between 0 and onScreenTime, so hiddenFraction below stays
        // within 0 to 1.
        this.onScreenProgress = Mathf.Clamp(this.onScreenProgress, 0f, this.onScreenTime);
        // hiddenFraction is 1 when fully hidden and 0 when fully shown, so the panel sits 18.5 or 13 units
        // left of the right screen edge.
        float hiddenFraction = (this.onScreenTime - this.onScreenProgress) / this.onScreenTime;
        this.x = UI.screenWidth - (13f + 5.5f * Interpolation.squareSquareInterpolateLock(0f, 1f, hiddenFraction));
        base.update();
        this.y = UI.screenHeight / 2f;
        this.width = 6f;
        this.height = 4f;
        this.leftButton.x = this.x - 1.8f;
        this.leftButton.y = this.y + 1.3f;
        this.rightButton.x = this.x + 1.8f;
        this.rightButton.y = this.y + 1.3f;
        // The label sits 0.5 units in from the right edge: with width 6, that is x + 2.75.
        this.textDisplay.x = this.x + (this.width - 0.5f) / 2f;
        this.textDisplay.y = this.y;
        // Rebuilding on tick 1 makes the first recipe appear without any click.
        bool needsRebuild = this.ticks == 1;
        if (this.leftButton.mHit())
        {
            this.currentRecipe--;
            needsRebuild = true;
        }
        if (this.rightButton.mHit())
        {
            this.currentRecipe++;
            needsRebuild = true;
        }
        // Stepping left from 0 wraps to the last recipe, and stepping right from the last wraps to
        // 0.
        if (this.currentRecipe < 0)
        {
            this.currentRecipe = Recipe.allRecipies.Count - 1;
        }
        if (this.currentRecipe >= Recipe.allRecipies.Count)
        {
            this.currentRecipe = 0;
        }
        if (needsRebuild)
        {
            this.resetDisplay(Recipe.allRecipies[this.currentRecipe]);
        }
    }

    public void resetDisplay(Recipe r)
    {
        GUIHelper helper = new GUIHelper();
        // The old recipe's widgets are destroyed before the new layout is attached, so two recipes
        // never overlap.
        if (this.displayObjects != null)
        {
            foreach (UI widget in this.displayObjects)
            {
                widget.destroy();
            }
        }
        Layout recipeDisplayObjects = RecipeDisplay.getRecipeDisplayObjects(r);
        // The widgets are flattened before the layout is attached, and that list is what later
        // resets and destroy remove.
        this.displayObjects = recipeDisplayObjects.flatten(0f, 0f, true);
        helper.attachLayout(recipeDisplayObjects, this.x, this.y, this);
    }

    public static Layout getRecipeDisplayObjects(Recipe r)
    {
        GUIHelper helper = new GUIHelper();
        helper.defaultFont = "Handwriting";
        helper.textColor = new Color(0.08235294f, 0.07058824f, 0.03137255f, 1f);
        UI typeModel = helper.modelDisplay(r.getTypeModel(), false);
        typeModel.toolTip = r.getTypeModelToolTip();
        typeModel.toolTipForce = true;
        typeModel.width = 0.7f;
        typeModel.height = 0.7f;
        UI nameText = helper.text(r.displayName, 0.75f, 100);
        // Crafted state is looked up by the recipe's name, not its display name, and decides both
        // the label and the tick.
        bool crafted = PlayerState.playerState.hasBeenCrafted(r.name);
        string craftedText = "尚未制作";
        if (crafted)
        {
            craftedText = "已经制作";
        }
        Tickbox craftedTickbox = helper.tickbox(craftedText);
        if (crafted)
        {
            craftedTickbox.enabled = true;
        }
        craftedTickbox.freeze = true;
        LayoutVert titleLayout = helper.vert(new object[]
        {
            nameText,
            craftedTickbox
        }, 0f);
        Layout headerLayout = helper.horiz(new object[]
        {
            typeModel,
            titleLayout
        }, 0.1f);
        List<object> ingredientObjects = new List<object>();
        List<RecipeIngredient> ingredients = r.ingredients;
        for (int i = 0; i < ingredients.Count; i++)
        {
            RecipeIngredient ingredient = ingredients[i];
            UI plusText = helper.text("+", 1f, 20);
            // The first ingredient keeps its plus sign but draws it fully transparent, so the row
            // starts with a blank slot the size of a plus.
            if (i == 0)
            {
                plusText.baseAlpha = 0f;
            }
            ingredientObjects.Add(helper.pad(plusText, 0.05f, 0.05f));
            // Each ingredient adds two objects, a sign and a model. Three ingredients make 6 and
            // fit one row; four make 8 and split into two rows.
            ingredientObjects.Add(RecipeDisplay.getWrappedModel(ingredient, 0.75f));
        }
        Layout ingredientLayout = RecipeDisplay.buildDisplay(ingredientObjects);
        List<object> resultObjects = new List<object>();
        // The result row is "=", then each result, with "+" only between results. Two results give
        // =, r1, +, r2, which is four objects.
        resultObjects.Add(helper.pad(helper.text("=", 1f, 20), 0.05f, 0.05f));
        List<RecipeResult> results = r.results;
        for (int j = 0; j < results.Count; j++)
        {
            resultObjects.Add(RecipeDisplay.getWrappedModel(results[j], 0.75f));
            if (j != results.Count - 1)
            {
                resultObjects.Add(helper.pad(helper.text("+", 1f, 20), 0.05f, 0.05f));
            }
        }
        Layout resultLayout = RecipeDisplay.buildDisplay(resultObjects);
        return helper.vert(new object[]
        {
            headerLayout,
            ingredientLayout,
            resultLayout
        }, 0.1f);
    }

    public static Layout buildDisplay(List<object> objs)
    {
        float spacing = -0.05f;
        GUIHelper helper = new GUIHelper();
        // Up to six objects stay on one row. Beyond that, the first six form the first row and
        // every remaining object forms the second row. For example, 9 objects become 6 and 3.
        if (objs.Count <= 6)
        {
            LayoutVert layoutVert = helper.vert(new object[]
            {
                helper.horiz(objs.ToArray(), spacing)
            }, 0f);
            layoutVert.align = -1;
            layoutVert.compute();
            return layoutVert;
        }
        List<object> firstRow = new List<object>();
        List<object> secondRow = new List<object>();
        for (int i = 0; i < 6; i++)
        {
            firstRow.Add(objs[0]);
            // This changes the caller's list: after the call, it holds only the second-row
            // objects.
            objs.RemoveAt(0);
        }
        secondRow = objs;
        LayoutVert twoRowLayout = helper.vert(new object[]
        {
            helper.horiz(firstRow.ToArray(), spacing),
            helper.horiz(secondRow.ToArray(), spacing)
        }, 0f);
        twoRowLayout.align = -1;
        twoRowLayout.compute();
        return twoRowLayout;
    }

    public static string getDisplayName(string name)
    {
        ItemProperties properties = ItemProperties.getProperties(name);
        // A name with no registered properties comes back as "empty", in which case the raw name
        // is returned unchanged.
        if (properties.name != "empty")
        {
            return properties.displayName;
        }
        return name;
    }

    public static object getWrappedModel(RecipeObject ro, float sizeMult = 0.75f)
    {
        string display = ro.display;
        // An empty display string is replaced with "empty" before the model lookup.
        if (display == string.Empty)
        {
            display = "empty";
        }
        string displayName = RecipeDisplay.getDisplayName(ro.getDisplayName());
        GUIHelper helper = new GUIHelper();
        helper.defaultFont = "Handwriting";
        helper.textColor = new Color(0.08235294f, 0.07058824f, 0.03137255f, 1f);
        UI backing = helper.image("recipeoutputbackingbook");
        backing.width = 0.9f;
        backing.height = 0.9f;
        UIModelDisplay modelDisplay = helper.modelDisplay(display, true);
        if (modelDisplay.i == null)
        {
            // If the model fails to load, a message is logged and postProcessModel is skipped. The
            // cell is still built, labelled with the name looked up above.
            Debug.Log("problem " + ro.display);
        }
        else
        {
            ro.postProcessModel(modelDisplay.i);
        }
        modelDisplay.width = sizeMult;
        modelDisplay.height = sizeMult;
        // Parenting the backing to the model makes it follow the model's position.
        backing.setParent(modelDisplay);
        // The shown label comes from the model's nameText when a model loaded, replacing the name
        // looked up above.
        if (modelDisplay.i != null)
        {
            displayName = modelDisplay.i.nameText();
        }
        UI nameText = helper.text(displayName, 0.5f, 20);
        object paddedName = helper.pad(nameText, 1f, 0.1f);
        return helper.vert(new object[]
        {
            modelDisplay,
            paddedName
        }, 0f);
    }

    public override void destroy()
    {
        base.destroy();
        // The buttons and label are not in displayObjects, so each one is destroyed separately
        // here.
        this.textDisplay.destroy();
        this.leftButton.destroy();
        this.rightButton.destroy();
        if (this.displayObjects != null)
        {
            foreach (UI widget in this.displayObjects)
            {
                widget.destroy();
            }
        }
    }
}

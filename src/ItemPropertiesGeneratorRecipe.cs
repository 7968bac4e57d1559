/*
 * Registers placeholder recipe items that carry only display text. Each is stored under its name
 * with a "recipe_" prefix, so "sharp" becomes "recipe_sharp".
 */
using UnityEngine;
public class ItemPropertiesGeneratorRecipe : ItemPropertiesGenerator
{
    public override void generate()
    {
        addRecipe("sharp", "利器", "任何短利器");
        addRecipe("butcher_guts", "Food", "食物和其他有用的物品");
        addRecipe("butcher_animal", "动物", "动物尸体");
        addRecipe("pullapart_spear", "烤肉叉物品", "串在矛上的物品");
        addRecipe("pullapart_object", "完成", "分离物品");
    }
    public void addRecipe(string name, string displayName, string description)
    {
        ip = create("recipe_" + name);
        ip.displayName = displayName;
        ip.displayDescription = description;
    }
}

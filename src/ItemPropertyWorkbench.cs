/// <summary>
/// Bench whose level picks the recipe context (0 none, 1 workbench, 2 advanced) and model, e.g.
/// crafting-workbench2.
/// </summary>
public class ItemPropertyWorkbench : ItemPropertyBench
{
	public override string getContext()
	{
		string[] c = {string.Empty, Recipe.contextWorkbench, Recipe.contextAdvancedWorkbench}; 
		return c[level];
	}
	
	public override string getModel()
	{
		return "crafting-workbench" + level;
	}
}

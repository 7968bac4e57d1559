/// <summary>
/// Adds a fixed prefix to the item's name through modifyName.
/// </summary>
public class ItemPropertySharp : ItemProperty
{
	public override void update()
	{
		base.update();
	}

	public override string modifyName(string name)
	{
		return "粗糙的利器" + name;
	}
}

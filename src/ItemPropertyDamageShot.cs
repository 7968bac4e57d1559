/// <summary>
/// Shot damage whose update does nothing; shows a Shot tooltip and shot progress text.
/// </summary>
public class ItemPropertyDamageShot : ItemPropertyDamage
{
	public override void update()
	{
	}
	
	public override ToolTipLine tooltipLine()
	{
		return createToolTipLine("Shot");
	}
	
	public override string progressText() 
	{
		return GameText.damageShot;	
	}
}

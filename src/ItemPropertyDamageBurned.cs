/// <summary>
/// Labels burn damage in tooltips, the icon and progress text, always in icon slot 4, and leaves
/// severity handling to the base class.
/// </summary>
public class ItemPropertyDamageBurned : ItemPropertyDamage {
		
	public override ToolTipLine tooltipLine() {
		return createToolTipLine("Burned");
	}

	public override int iconSlot () {
		return 4;
	}
	
	public override string iconName () {
		return "Burned";
	}
	
	public override string progressText() {
		return GameText.damageBurned;
	}
	
	public override string iconToolTipName () {
		return "Burned";
	}
	
	public override string iconToolTipBody () {
		return "你烧伤了";
	}
}

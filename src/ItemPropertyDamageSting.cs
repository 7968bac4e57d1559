/// <summary>
/// A sting loses one severity point every 100 unpaused ticks and skips the base update. It is
/// labelled as stung in icon slot 4.
/// </summary>
public class ItemPropertyDamageSting : ItemPropertyDamage {
		
	public override void update () {

		if (!paused() && ticks % 100 == 0) {
			severity --;
		}
	}		
	
	public override int iconSlot () {
		return 4;
	}
	
	public override string iconName () {
		return "Stung";
	}

	public override ToolTipLine tooltipLine () {
		return createToolTipLine("Stung");
	}

	public override string progressText() {
		return GameText.damageSting;
	}
	
	public override string iconToolTipName () {
		return "Stung";
	}
	
	public override string iconToolTipBody () {
		return "你被蜜蜂蜇了";
	}
}

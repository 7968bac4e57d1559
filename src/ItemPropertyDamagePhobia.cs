/// <summary>
/// Phobia fades by 0.01 severity per unpaused tick after the base update. Its icon progress shows
/// five times the base value, so a base value of 0.1 displays as 0.5.
/// </summary>
public class ItemPropertyDamagePhobia : ItemPropertyDamage {
		
	public override void update () {
		base.update();
		
		if (!paused()) {
			severity -= 0.01f;
		}
		
		if (item.hasProperty("Player")) {
		}
	}
		
	public override int iconSlot () {
		return 23;
	}
	
	public override string iconName () {
		return "恐惧动物";
	}

	public override float iconProgress () {
		return base.iconProgress() * 5;
	}
	
	public override string progressText() {
		return GameText.damagePhobia;
	}
	
	public override string iconToolTipName () {
		return "动物恐惧症";
	}
	
	public override string iconToolTipBody () {
		return "被打伤之后，你就不敢再靠近凶猛的动物了";
	}
}

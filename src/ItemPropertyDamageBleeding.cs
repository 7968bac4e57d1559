/// <summary>
/// Bleeding grows by 0.1 severity every 100 unpaused ticks and skips the base update. Its icon name
/// and slot change at severity 50 and at 75, for example slot 19 at severity 60.
/// </summary>
public class ItemPropertyDamageBleeding : ItemPropertyDamage {

	public override void update () {
		if (!paused() && ticks % 100 == 0) {
			severity += 0.1f;
		}
	}

	public override string iconToolTipName () {
		return "失血";
		}

	public override string iconToolTipBody () {
		return "你受伤了 - 用蓍草作临时的绷带！";
	}

	public override ToolTipLine tooltipLine () {
		return createToolTipLine("失血");
	}

	public override string iconName () {

		if (severity < 50) {
			return "未愈合的\n伤口";
		} else {
			if (severity < 75) {
				return "受感染的\n伤口";
			} else {
				return "溃烂的\n伤口";
			}
		}

		}

	public override int iconSlot () {

		if (severity < 50) {
			return 14;
		} else {
			if (severity < 75) {
				return 19;
			} else {
				return 25;
			}
		}




	}

	public override string progressText() {
		return GameText.damageBleeding;
	}
}

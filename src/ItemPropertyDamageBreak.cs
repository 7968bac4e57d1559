/// <summary>
/// Describes a break at the damage's location in tooltips, progress text and icons, and makes the
/// carrier limp by the full severity. severityNum gives 0 up to 50, 1 above 50 and 2 above 100.
/// iconName uses its own thresholds of 25 and 50.
/// </summary>
public class ItemPropertyDamageBreak : ItemPropertyDamage {

	public override void update () {

		base.update();

					}

	public string getSeverityDescription (int num) {
		// The material picks one of two wording sets. num 2 and num 1 each have a label, and any
		// other value falls through to the final return.
		if (item.definition.material == "flesh") {
			if (num == 2) {
				return "Broken";
			}
			
			if (num == 1) {
				return "Sprained";
			}
			
			return "伤";
		} else {
			if (num == 2) {
				return "骨折";
			}
			
			if (num == 1) {
				return "受伤严重";
			}
	
			return "损坏";
		}
	}
		
	public override string iconToolTipName () {
		return iconName();
	}

	public override string iconToolTipBody () {
		return "做块夹板，帮助恢复";
	}

	public string textLocation (string location) {

		string severityText = getSeverityDescription(severityNum());

		if (location == "Skull" && severityText != "Broken") {
			return "Head";
		} else {
			return location;
		}
	}

	public override ToolTipLine tooltipLine () {
		return createToolTipLine(getSeverityDescription(severityNum()) + location);
		
	}

	public override float limpAmount () {
		return severity;
	}

	public override string iconName () {
		if (severity < 25) {
			return "Sore\n" + location;
		} else {
			if (severity < 50) {
				return "扭伤\n" + location;
			} else {
				return "骨折\n" + location;
			}
		}
		}

		public override int iconSlot () {
		
		// Severity up to 100 uses slot 16; above 100 it uses 15.
		if (severityNum() <= 1) {
			return 16;		
		} else {
			return 15;
		}

		}

		public int severityNum() {
		if (severity > 100) {
			return 2;
		} else {
			if (severity > 50) {
				return 1;
			} else {
				return 0;
			}
		}


	}


	public override string progressText() {
		if (location == null) {
			return string.Empty;
		}

		// For example, location Ribs at severity 60 yields the break text, then "ribs are", then
		// the level-1 description and a period.
		return GameText.damageBreak + " " + location.ToLower() + " " + pluralText(location.ToLower()) + " " + getSeverityDescription(severityNum()) + ".";
	}

	public string pluralText(string obj) {
		if (obj.Contains("ribs")) {
			return "are";
		}
		return "is";
	}


}

/*
 * Models an item's temperature on a scale from -1 to 1 and turns it into damage, drying and a
 * status icon. Every tenth randTicks, updateTargetTemperature rebuilds a target from rain, the
 * Level.ticks range, wetness and nearby burning items. update eases internalTemperature toward
 * that target, adds the decaying extraTemperature and clamps the sum.
 */
using UnityEngine;

using LitJson;

public class ItemPropertyTemperature : ItemProperty {

	public float temperature; // value between -1 and 1. -1 being cold and 1 being hot.
	public float internalTemperature; // value between -1 and 1. -1 being cold and 1 being hot.
	public float targetTemperature; // temp we're heading towards. -1 being cold and 1 being hot.

	public float extraTemperature; // extra temp that we retain

	public void reset() {
		temperature = 0f;
		internalTemperature = 0f;
		targetTemperature = 0f;

		extraTemperature = 0f;
	}


	public void updateTargetTemperature(){
		
		// extraTemperature shrinks 0.1% per refresh and a further 1% for each fire in range.
		extraTemperature = extraTemperature * 0.999f;
		targetTemperature = 0;

		if(Level.raining()) targetTemperature = -0.1f;
		
		if(Level.ticks < 0.1f || Level.ticks > 0.9f) targetTemperature -= 0.2f;
		
		ItemPropertyWetness ipw = item.getProperty("Wetness") as ItemPropertyWetness;
		if(ipw != null) {
			if(ipw.wetness > 0) {
				targetTemperature -= ipw.wetness / 5;
			}
		}
		
		foreach(Item i in Item.allItems) {
			if(i == null || item == null) continue;
			if(!i.hasProperty("OnFire")) continue;
			float dist = Vector3.Distance(i.transform.position, item.transform.position);
			if(dist < 5 && i.hasProperty("OnFire")) {
				// Heat falls off linearly with distance: a fire 2.5 units away adds 0.3*(1-0.5) =
				// 0.15, and one 5 or more units away adds nothing.
				targetTemperature += 0.3f*(1-dist/5);
				extraTemperature *= 0.99f;
			}
			
		}

	}

	public override void update() {
		if(randTicks % 10 == 0) updateTargetTemperature();

		extraTemperature = Mathf.Clamp (extraTemperature, -1, 1);

		// Closes 1% of the gap each call, so from 0 toward a target of -0.3 the first step reaches
		// -0.003.
		internalTemperature = internalTemperature * 0.99f + targetTemperature*0.01f;

		temperature = internalTemperature + extraTemperature;

		temperature = Mathf.Clamp (temperature, -1, 1);

		// Cold damage is much slower than burning: at -1 it is 0.004 per call, while +1 deals 0.2.
		if(temperature < -0.5f) item.damage(new ItemPropertyDamageCold(), Mathf.Abs(temperature)/250f, Vector3.zero) ;
		if(temperature > 0.5f) item.damage(new ItemPropertyDamageBurned(), Mathf.Abs(temperature)/5f, Vector3.zero) ;
		
		// Anything warmer than 0.1 removes 0.01 wetness per call.
		if(hotDisplay() > 0.1f) {
			ItemPropertyWetness ipw = item.getProperty("Wetness") as ItemPropertyWetness;
			if(ipw != null) ipw.wetness -= 0.01f;
		}

	}

	public float coldDisplay() {
		if(temperature < 0) return -temperature;

		return 0;
	}

	public float hotDisplay() {
		if(temperature > 0) return temperature;
		
		return 0;
	}

	public override bool displayExclamation () {
		if(coldDisplay() > 0.5f || hotDisplay() > 0.5f) return true;
		return false;
	}

	public override bool showIcon () {
		if(coldDisplay() > 0.1f || hotDisplay() > 0.1f) return true;
		return false;
	}


	public override string iconToolTipName() {
		if(coldDisplay() > 0.1f) return "Cold";
		return "Hot";
	}

	public override string iconToolTipBody() {
		if(coldDisplay() > 0.1f) return "生火或进入洞穴取暖";
		return "离火远一点";	
	}

	public override float iconProgress() {
		return Mathf.Max(hotDisplay(), coldDisplay());
	}

	/// <summary>
	/// Any positive temperature picks a hot name; zero or below falls through to the cold names,
	/// chosen by magnitude.
	/// </summary>
	public override string iconName() {
		if(hotDisplay() > 0) {
			if(hotDisplay() < 0.3f) return "温暖";
			if(hotDisplay() < 0.6f) return "热";
			return "热";
		}
		
		if(coldDisplay() < 0.3f) return "寒冷";
		if(coldDisplay() < 0.6f) return "冷";
		return "Freezing";
	}

	/// <summary>
	/// Slot 0 holds heat; cold, including exactly zero, goes to slot 1.
	/// </summary>
	public override int iconSlot() {
		if(hotDisplay() > 0) return 0;
		return 1;
	}
		
	public void handleHail() {
		extraTemperature -= 0.2f;
	}
}

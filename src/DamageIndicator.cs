/*
 * Shows a floating damage number: createDamageIndicator builds a jittered label, and each update
 * reprojects it to UI space, lifts it, fades it and destroys it once ticks exceed 100.
 */
using UnityEngine;

public class DamageIndicator : UI
{
	public Vector3 worldPos;

	public DamageIndicator ()
	{
	}

	public static DamageIndicator createDamageIndicator(Vector3 pos, Item i, int damage){
		// Zero damage or authentic mode returns null, so callers must handle null.
		if(damage==0){
			return null;
		}
	if(Config.config.authenticMode){
	return null;}
		
		DamageIndicator di = new DamageIndicator();
		pos+=Vector3.right*Random.Range(-0.5f, 0.5f);
		pos+=Vector3.up*Random.Range(-0.5f, 0.5f);
		di.font = "Handwriting";
		di.setup();
		if( i.hasProperty("动物")){
		di.baseColor = Color.red;
		}else{
		di.baseColor = Color.white;
		}
		
		di.setText(damage.ToString(), 0.4f);
		di.worldPos = pos;
		return di;
	}


	public override void update ()
	{
		base.update ();
		Vector3 uiPos = ScreenTools.worldToUIPosition(worldPos);
		x = uiPos.x;
		y = uiPos.y;
		worldPos+=Vector3.up*0.015f;
		// Alpha stays at 1 or above until tick 50, then falls to 0 at tick 100; for example, tick
		// 75 gives 2 - 1.5 = 0.5.
		setAlpha(2.0f - ((float)ticks/50.0f));
		
		if(ticks>100){
			destroy();
		}
	}
}

/*
 * Weather whose amount fades in over the first quarter of switchTime, holds at maxAmount, then
 * fades out over the last quarter.
 */
using UnityEngine;

public class LevelWeatherAdditional : LevelWeather{
	public LevelWeatherAdditional (){}
	public override float getAmount(){
		float amount = maxAmount;
		if (ticks < switchTime / 4f){
			amount = Interpolation.fromToLock(0,switchTime/4f,ticks) * maxAmount;
		}
		if (ticks > switchTime * 3f / 4f){
			// With switchTime 400, ticks below 100 and above 300 use fromToLock. The fade-out
			// passes switchTime first, so the factor runs the other way.
			amount  = Interpolation.fromToLock(switchTime,switchTime * 3f / 4f,ticks) * maxAmount;
		}
		return amount;
	}
	public void createAmbiences(string name){
		Level.playAmbient("ambience_" + name + "_**",getAmount());
		if (Level.current.inCave()){
			Level.playAmbient("ambience_cave_**",1);
		}else{
			Level.playAmbient("ambience_wind_**",1);
		}
	}
	public override void update (){
		base.update ();
	}
}

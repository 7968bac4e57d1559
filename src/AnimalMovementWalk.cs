/*
 * Side-on walking for ground animals. Steering calls such as walk, walkRandomly and growlAtTargets
 * set velocity and the walking and growling flags during a tick. updateMovement reads those flags
 * to pick animation and sounds, then clears them, so each flag lasts one update and must be set
 * again before the next. walk also stores the direction on the animal, which decides which way it
 * can see.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalMovementWalk : AnimalMovement {
	public int direction = 1;
	public float maxSpeed = 12;
	public float rotation = 0;
	
	public string anim;
	
	public int growlProgress = 0;
	
	public bool walking = false;
	public bool growling = false;
	
	public int walkDirection = 0;
	public int nextDirectionChange = 0;
	
	public override void updateMovement(){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		
		// mirror the emoticon to the walking direction
		if (animal.emoticon!=null){
			if (direction==1){
				animal.emoticon.gameObject.transform.localScale = Vector3.one;
			}else{
				Vector3 flipped = Vector3.one;
				flipped.x = -1;
				animal.emoticon.gameObject.transform.localScale = flipped;
			}
		}
		
		// turn towards the walking direction
		if (direction==1){
			rotation += 20;
			if (rotation>80) rotation = 80;
		}else{
			rotation -= 20;
			if (rotation<-80) rotation = -80;
		}
		item.transform.eulerAngles = new Vector3(0, rotation, 0);
		
		if (!item.inInventory()){
			Vector3 position = item.transform.position;
			position.z = 10;
			item.transform.position = position;
		}
		
		if (animal.dead){
			anim = "death";
		}else if (animal.target!=null){
			anim = "run";
		}else if (growling){
			anim = "growl";
		}else if (walking){
			anim = "walk";
		}else{
			anim = "idle";
		}
		
		if (item.gameObject.animation[anim]!=null){
			// Past 100 death ticks the clip is played and set to normalized time 5 instead of
			// crossfading.
			if (animal.deathTicks>100){
				item.gameObject.animation.Play(anim);
				item.gameObject.animation[anim].normalizedTime = 5;
			}else if (!GameManager.isPaused()){
				item.gameObject.animation.CrossFade(anim);
			}else{
				item.gameObject.animation.Stop();
			}
		}
		
		int soundState = 0;
		if (growling){
			soundState = 0;
		}else if (walking){
			soundState = 1;
		}else{
			soundState = 2;
		}
		// 99999 matches none of the three loops, so a dead animal has the idle, move and growl
		// sounds all off; otherwise exactly one plays.
		if (animal.dead){
			soundState = 99999;
		}
		Audio.setSoundPlaying(animal.baseAnimalName()+"_idle_**", item.gameObject, soundState==2, 1);
		Audio.setSoundPlaying(animal.baseAnimalName()+"_move_**", item.gameObject, soundState==1, 1);
		Audio.setSoundPlaying(animal.baseAnimalName()+"_growl_**", item.gameObject, soundState==0, 1);
		
		walking = false;
		growling = false;
	}
	
	public void growlAtTargets(){
		List<Item> targets = getTargets();
		Item nearest = null;
		float nearestDistance = 0;
		foreach (Item i in targets){
			if (i.distanceTo(item)<nearestDistance || nearest==null){
				nearest = i;
				nearestDistance = i.distanceTo(item);
			}
		}
		
		// Within 5 units the growl builds. Once growlProgress exceeds 100, on the 101st
		// consecutive call, the nearest target becomes the animal's target and the attack sound
		// plays. Moving out of range resets the count.
		if (nearest!=null && nearestDistance<5){
			growlProgress++;
			growling = true;
			direction = (nearest.transform.position.x<item.transform.position.x) ? -1 : 1;
			if (growlProgress>100){
				animal().target = nearest;
				Audio.playSound(animal().baseAnimalName()+"_attack_**", item.gameObject);
			}
			return;
		}
		growling = false;
		growlProgress = 0;
	}
	
	public void walkRandomly(float speed){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		if (animal.dead) return;
		
		maxSpeed = speed;
		nextDirectionChange--;
		// When the countdown runs out there is a 60% chance to stand still, otherwise left or
		// right evenly, and the next change comes 50 to 79 calls later.
		if (nextDirectionChange<0){
			if (UnityEngine.Random.Range(0,100)<60){
				walkDirection = 0;
			}else{
				walkDirection = (UnityEngine.Random.Range(0,100)<50) ? -1 : 1;
			}
			nextDirectionChange = UnityEngine.Random.Range(50,80);
		}
		
		if (walkDirection!=0){
			walk(walkDirection, 2);
		}
	}
	
	public void walkAwayFromTarget(Item walkTarget){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		if (animal.dead) return;
		if (!animal.item.onScreen) return;
		
		maxSpeed = 14;
		if (walkTarget.transform.position.x<item.transform.position.x){
			// Fleeing only happens while on screen, and it pushes five times harder than a normal
			// walk, up to speed 14.
			walk(1, 10);
		}else{
			walk(-1, 10);
		}
	}
	
	public void walkTowardsTarget(Item walkTarget){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		if (animal.dead) return;
		
		maxSpeed = 12;
		if (walkTarget.transform.position.x<item.transform.position.x){
			walk(-1, 2);
		}else{
			walk(1, 2);
		}
	}
	
	public void walk(int _direction, float acceleration = 1){
		ItemPropertyAnimal animal = item.getProperty("动物") as ItemPropertyAnimal;
		walking = true;
		direction = _direction;
		animal.dir = _direction;
		
		// Acceleration times direction gives the signed push; for example, 2 and -1 pass -2 with
		// maxSpeed to GameObjectTools.addXVelocityUntilSpeed.
		float speed = (float)acceleration*direction;
		GameObjectTools.addXVelocityUntilSpeed(item.gameObject, speed, maxSpeed);
	}
}

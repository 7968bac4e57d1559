/*
 * Maps the player's gameplay state onto an animation state machine and plays one clip per update
 * through the player's Animator. update advances stateTicks and applies soft transitions for idle,
 * running, jumping, landing impact, and pointing while an item is dragged. It then forces states
 * that mirror Player.state through doHardOverride, where later overrides win and canTransition
 * blocks some exits. A clip is picked from per-state rules, then the stateToAnim table, then a
 * held item's idle clip. Facing and halt flags are written back to playerMovement. stateFlag is
 * per-state scratch data reset on every state change.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAnimation
{
	public int stateTicks;

	public int state;

	public string currentAnim;

	public Player player;

	public static int stateIdle = 0;

	public static int stateRunning = 1;

	public static int stateJumping = 2;

	public static int stateImpact = 3;

	public static int stateHanging = 4;

	public static int stateClimbing = 5;

	public static int stateSwimming = 6;

	public static int stateCrawling = 7;

	public static int statePointing = 8;

	public static int stateThrowing = 9;

	public static int stateUseItem = 10;

	public static int stateHangingOut = 11;

	public static int stateDead = 12;

	public static int stateCraft = 13;

	public static int stateTreadWater = 14;

	public static int stateDiving = 15;

	public static int stateRecoil = 16;

	/// <summary>
	/// Meaning depends on state: for hanging it is a random 0 or 1 for the exit clip. For jumping,
	/// 1 enables landing checks. For impact, 0/1/2 means small/medium/large. For diving it counts
	/// exit ticks.
	/// </summary>
	public int stateFlag;

	/// <summary>
	/// ItemPropertyHanging sets this to 1, -1 or 0, and it becomes the climb clip's
	/// normalizedSpeed.
	/// </summary>
	public float climbRopeSpeed = 5.0f;

	public string currentUseItemAnim = string.Empty;

	public Dictionary<int, string> stateToAnim;
	
	public void changeState(int newState)
	{
		// Repeated requests for the current state return early, so doHardOverride can request a
		// state every frame without resetting its ticks or flag.
		if (newState == state) {
			return;
		}
		state = newState;
		stateFlag = 0;
		stateTicks = 0;
	}
	
	public void init()
	{
		// Built once. The impact_large speed change also runs only on that first call.
		if (stateToAnim != null) {
			return;
		}
		stateToAnim = new Dictionary<int, string>();
		// States in this table override any clip chosen earlier in update. For example, jumping
		// always plays jump_start and craft plays idle.
		stateToAnim[stateIdle] = "idle";
		stateToAnim[stateJumping] = "jump_start";
		stateToAnim[statePointing] = "point_in";
		stateToAnim[stateClimbing] = "climbing";
		stateToAnim[stateSwimming] = "swim";
		stateToAnim[stateThrowing] = "throw";
		stateToAnim[stateDead] = "dead";
		stateToAnim[stateCraft] = "idle";
		stateToAnim[stateTreadWater] = "tread_water";
		stateToAnim[stateRecoil] = "recoil";
		Player.current.playerMesh.animation["impact_large"].speed = 1.3f;
	}
	
	public bool animationPlaying(string animName)
	{
		return currentAnim == animName;
	}
	
	public float animationNormalTime(string animName)
	{
		return player.animator.go.animation[animName].normalizedTime;
	}
	
	public void updateHanging()
	{
		// Hanging starts with a random flag of 0 or 1, which later picks the two-handed or
		// one-handed exit clip. After the player leaves, the exit state lasts just over 10 ticks,
		// then goes to jumping or idle.
		if (player.state == Player.stateHanging && state != stateHanging) {
			changeState(stateHanging);
			stateFlag = Random.Range(0, 2);
		} else if (state == stateHanging && player.state != Player.stateHanging) {
			changeState(stateHangingOut);
		} else if (state == stateHangingOut && stateTicks > 10) {
			if (Player.current.playerMovement.jumping) {
				changeState(stateJumping);
			} else {
				changeState(stateIdle);
			}
		}
	}

	public void update()
	{
		init();
		bool faceMouse = false;
		stateTicks++;
		string anim = "idle";
		if (state == stateIdle || state == statePointing) {
			if (player.playerMovement.walking) {
				changeState(stateRunning);
			}
		}
		
		if (state == stateRunning && !player.playerMovement.walking) {
			changeState(stateIdle);
		}
		
		if (state == stateIdle || state == stateRunning) {
			// Being off the ground for more than 20 ticks without a jump also enters jumping, with
			// stateFlag 1 so landing is checked at once.
			if (player.playerMovement.jumping || player.playerMovement.lastStandingOnGround > 20) {
				changeState(stateJumping);
				if (player.playerMovement.lastStandingOnGround > 20) {
					stateFlag = 1;
				}
			}
		}
		
		if (state == stateJumping) {
			// A swaplevel fade returns to idle. After 50 ticks of jumping over water the state
			// becomes diving.
			if (CameraControl.current.getFade("swaplevel") > 0.0f) {
				changeState(stateIdle);
				stateTicks = 0;
			}
			if (Player.current.overWater() && stateTicks > 50) {
				changeState(stateDiving);
			}
		}
		
		if (state == stateIdle && itemPickedUp()) {
			changeState(statePointing);
		}
		
		if (state == statePointing) {
			faceMouse = true;
			if (!itemPickedUp()) {
				changeState(stateIdle);
			}
		}
		
		player.playerMovement.fallingOutOfControl = false;
		if (state == stateJumping) {
			player.playerMovement.lastStandingOnGround++;
			if (player.playerMovement.lastStandingOnGround > 20) {
				stateFlag = 1;
			}
			// Landing is checked only with flag 1 or more than 5 standing-on-ground counts, and
			// never on the first 2 ticks.
			if (stateFlag == 1 || player.playerMovement.standingOnGroundCount > 5) {
				
				if (player.playerMovement.standingOnGround() && stateTicks > 2) {
					// A hard landing needs speed above 12 and lastJump over 10. It is medium when
					// limping, large above speed 20, and small otherwise. Softer landings go
					// straight to idle. For example, landing at 15 without limping gives flag 0:
					// impact_small for 5 ticks.
					if (player.playerMovement.lastVelocity.magnitude > 12f && player.playerMovement.lastJump > 10) {
						changeState(stateImpact);
						Audio.playSound("player_land_0" + UnityEngine.Random.Range(0, 3), Player.current.gameObject);
						if (player.playerMovement.limping()) {
							stateFlag = 1;
						} else if (player.playerMovement.lastVelocity.magnitude > 20.0f) {
							stateFlag = 2;
						} else {
							stateFlag = 0;
						}
					} else {
						changeState(stateIdle);
					}
				}
			}
			
			// fallingOutOfControl is cleared above each update, so it holds only while a jump has
			// lasted over 100 ticks.
			if (stateTicks > 100) {
				player.playerMovement.fallingOutOfControl = true;
			}
		}
		if (state == stateImpact) {
			
			// Small impacts last 5 ticks, medium and large 20. A large impact keeps movement
			// running and ends early after tick 5 once impact_large has played more than 0.5
			// seconds.
			int impactFrames = 20;
			if (stateFlag == 0) {
				impactFrames = 5;
			}
			
			if (stateFlag == 2) {
				impactFrames = 20;
				player.playerMovement.doMovement();
			}

			if (stateFlag == 2 && stateTicks > 5 && player.playerMesh.animation["impact_large"].time > 0.5f) {
				impactFrames = 0;
			}
			
			if (stateTicks > impactFrames) {
				changeState(stateIdle);
			}
		}
		
		if (Player.current.state == Player.stateSwappingLevel && Player.current.doTransition) {
			doHardOverride(stateRunning, true);
		}
		
		if (Player.current.state == Player.stateFadeLevelIn && Player.current.doTransition) {
			doHardOverride(stateRunning, true);
		}
		
		// Overrides run in this order each update, so a later true predicate replaces an earlier
		// one. A false predicate drops to idle only if its state is current.
		doHardOverride(stateRecoil, Player.current.state == Player.stateNormal && Player.current.lastShot < 10);

		doHardOverride(stateCrawling, Player.current.state == Player.stateCrawling);
		doHardOverride(stateClimbing, Player.current.state == Player.stateClimbing);
		doHardOverride(stateThrowing, Player.current.state == Player.stateThrowingItem || Player.current.overrideThrowing());
		bool dead = Player.current.state == Player.stateDead;
		// A dead player more than 0.1 under water uses the swim clip instead of the dead clip. The
		// swim speed below drops that clip to 0.001 while dead() is true.
		bool treadWater = dead && Player.current.underWaterAmount() > 0.1f;
		doHardOverride(stateDead, dead && !treadWater);
		bool treadingInPlace = Player.current.state == Player.stateTreadWater && !Player.current.playerMovement.walking;
		
		bool swimming = (Player.current.state == Player.stateSwimming || Player.current.state == Player.stateTreadWater) && !treadingInPlace;
		swimming |= Player.current.state == Player.stateFadeLevelIn && Player.current.underWater();
		swimming |= treadWater;

		doHardOverride(stateSwimming, swimming);
		doHardOverride(stateTreadWater, treadingInPlace);
		doHardOverrideSwing();
		
		updateHanging();

		// divingDrag is zeroed every update and set to 1 while diving. Once the player is in
		// water, on ground or no longer over water, stateFlag counts exit ticks and drag becomes
		// sqrt(1 - flag/20); flag 5 gives sqrt(0.75) ≈ 0.87. After 20 such ticks the state
		// switches to swimming.
		Player.current.playerMovement.divingDrag = 0.0f;
		if (state == stateDiving) {

			Player.current.playerMovement.divingDrag = 1.0f;
			if (stateTicks < 10) {
				anim = "dive_in";
			} else {
				anim = "dive_cycle";
			}
			if (Player.current.underWaterAmount() > 0.0f || Player.current.playerMovement.standingOnGround() || !Player.current.overWater()) {
				stateFlag++;
				anim = "dive_out";
				Player.current.playerMovement.divingDrag = 1.0f - ((float)stateFlag / 20.0f);
				Player.current.playerMovement.divingDrag = Interpolation.clamp(Player.current.playerMovement.divingDrag, 0.0f, 1.0f);
				Player.current.playerMovement.divingDrag = Mathf.Sqrt(Player.current.playerMovement.divingDrag);
				if (stateFlag > 20) {
					changeState(stateSwimming);
				}
			}
		}

		if (state == stateRunning) {
			if (player.playerMovement.limping()) {
				anim = "limp";
			} else if (player.playerMovement.runProgress > 0 || player.inTransition()) {
				anim = "run";
			} else {
				anim = "walk";
			}
		}
		
		if (state == stateCrawling) {
			if (player.playerMovement.walking) {
				anim = "crawl";
			} else {
				anim = "crawl_idle";
			}
		}
		
		if (Player.current.dead()) {
			Player.current.playerMesh.animation["swim"].speed = 0.001f;
		} else {
			if (Player.current.playerMovement.anyMovementKeyDown()) {
				Player.current.playerMesh.animation["swim"].speed = 1.0f;
			} else {
				Player.current.playerMesh.animation["swim"].speed = 0.2f;
			}
		}
		
		if (state == stateHanging) {
			anim = "climb_rope_vertical";
			ItemPropertyHanging itemPropertyHanging = Player.current.item.getProperty("Hanging") as ItemPropertyHanging;
			if (itemPropertyHanging != null && itemPropertyHanging.atEnd()) {
				anim = "climbhalt";
			}
			// With climbRopeSpeed as normalizedSpeed, the clip runs backward while climbing down
			// and stops when still.
			Player.current.playerMesh.animation[anim].normalizedSpeed = climbRopeSpeed;
		}
		
		if (state == stateHangingOut) {
			if (stateFlag == 0) {
				anim = "hang_out";
			} else {
				anim = "hang_onehand_out";
			}
		}
		
		if (state == stateImpact) {
			if (stateFlag == 0) {
				anim = "impact_small";
			} else if (stateFlag == 1) {
				anim = "impact_medium";
			} else {
				anim = "impact_large";
			}
		}
		
		if (state == stateUseItem) {
			anim = currentUseItemAnim;
		}

		

		if (stateToAnim.ContainsKey(state)) {
			anim = stateToAnim[state];
		}

		
		if (Player.current.getCurrentItem() != null) {
			Item item = Player.current.getCurrentItem();
			// A held item's idle clip replaces only plain idle. The item's look flags replace the
			// earlier faceMouse value, including the one pointing set.
			if (anim == "idle") {
				if (item.definition.idleAnimation != string.Empty) {
					anim = item.definition.idleAnimation;
				}
			}
			faceMouse = item.definition.mouseLook || item.definition.faceMouse || item.hasProperty("Throwable");
		}
		
		player.playerMovement.faceMouse = faceMouse;

		player.animator.setAnimation(anim);
		currentAnim = anim;

		// Movement halts only in small and medium impacts. Large impacts, flag 2, keep doMovement
		// running.
		player.playerMovement.haltMovement = state == stateImpact && stateFlag <= 1;
	}
	
	public bool canTransition(int fromState, int toState)
	{
		// No hard override can interrupt an impact, and diving cannot be forced into swimming or
		// treading water. The diving branch in update switches to swimming itself.
		if (fromState == stateImpact) {
			return false;
		}
		
		if (fromState == stateDiving) {
			if (toState == stateSwimming || toState == stateTreadWater) {
				return false;
			}
		}
		
		return true;
	}
	
	public void doHardOverride(int stateNumber, bool predicate)
	{
		if (!canTransition(state, stateNumber)) {
			return;
		}
		if (predicate) {
			changeState(stateNumber);
		}
		// A current state whose predicate is false falls back to idle, so override states last
		// only as long as their condition.
		if (state == stateNumber && !predicate) {
			changeState(stateIdle);
		}
	}
	
	public void doHardOverrideSwing()
	{
		// Rebuilt every update. A non-empty use clip from the held item's definition both triggers
		// stateUseItem and becomes its clip.
		currentUseItemAnim = string.Empty;
		if (Player.current.state == Player.stateUsingItem && Player.current.getCurrentItem() != null) {
			Item item = Player.current.getCurrentItem();
			if (item.definition.useAnimation != string.Empty) {
				currentUseItemAnim = item.definition.useAnimation;
			}
		}

		doHardOverride(stateUseItem, currentUseItemAnim != string.Empty);
	}
	
	public bool itemPickedUp()
	{
		// True when any item in Item.allItems reports isReallyDragging, whoever is dragging it.
		foreach (Item i in Item.allItems) {
			if (i.isReallyDragging()) {
				return true;
			}
		}
		return false;
	}
}

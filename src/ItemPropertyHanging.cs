/*
 * Keeps an item hanging on a rope segment or ladder and moves it along. climbProgress runs from -1
 * to 1. On a ladder it maps onto a fixed span. On a rope it interpolates toward the neighbouring
 * segments reached through the climbable property, and crossing ±1 hands over to that neighbour at
 * progress 0. Each update freezes the item's rigidbody, records the hang on the player's movement
 * state, handles exit or swing input according to config, and eases the item toward the computed
 * point. For the player it also steps climbing. release ends the hang for this property and the
 * player's reference.
 */
using UnityEngine;

public class ItemPropertyHanging : ItemProperty
{
	public GameObject obj;
	
	public Item hangingItem;
	
	public float climbProgress = 0.0f;
	
	public bool setPos;

	public int jumpOffDelay;

	public bool _atEnd;

	public override string[] exceptFields()
	{
		return ArrayTools.concat(base.exceptFields(), new string[] { "hangingItem", "obj" });
	}

	public override bool removeWhenReset()
	{
		return true;
	}
	
	public Vector3 positionForPos(float p = -100.0f)
	{
		// Any argument below -50, including the -100 default, means the current climbProgress is
		// used.
		if (p < -50) {
			p = climbProgress;
		}
		
		Vector3 a = hangingItem.gameObject.transform.TransformPoint(Vector3.right * 3.0f);
		Vector3 b = hangingItem.gameObject.transform.TransformPoint(Vector3.left * 3.0f);
		// The ends are ordered so that a is the lower point: p = -1 is the bottom, p = 1 the top,
		// and p = 0 maps to t = (0 + 1) / 2 = 0.5, midway.
		if (b.y < a.y) {
			Vector3 t = b;
			b = a;
			a = t;
		}
		
		return Vector3.Lerp(a, b, (p + 1.0f) / 2.0f);
	}
	
	public bool setInitialPos()
	{
		if (!hangingItem.hasProperty("Ladder")) {
			return true;
		}
		if (!setPos) {
			float closestProgress = 0.0f;
			float closestDistance = 9999.0f;
			// Samples progress in 0.01 steps from -1 toward 1, about 200 points, and keeps the one
			// nearest the player. setPos is set either way, so the search runs once. It returns
			// false only when that nearest point is over 1 unit away.
			for (float i = -1.0f; i < 1.0f; i += 0.01f) {
				Vector3 position = positionForPos(i);
				float distance = Vector3.Distance(position, Player.current.transform.position);
				if (distance < closestDistance) {
					closestDistance = distance;
					closestProgress = i;
				}
			}
			setPos = true;
			climbProgress = closestProgress;
			if (closestDistance > 1.0f) {
				return false;
			}
		}
		return true;
	}
	
	public override Vector3 overrideRotation()
	{
		if (hangingItem.hasProperty("Ladder")) {
			return Vector3.left * 180.0f;
		}
		return base.overrideRotation();
	}
	
	public override void update()
	{
		if (obj == null) {
			_shouldRemove = true;
			return;
		}

		Player.current.playerMovement.hangingJumped = false;

		Player.current.playerMovement.lastHanging = Player.current.ticks;
		Player.current.playerMovement.lastHangingItem = hangingItem;

		// Zeroing both velocities each tick keeps physics from moving the item away from the
		// position set below.
		GameObjectTools.setVelocity(item.rigidbody, Vector3.zero);
		GameObjectTools.setAngularVelocity(item.rigidbody, Vector3.zero);

		GameObject climbingNode = GameObject.Find("climbingnode");
		if (hangingItem == null) {
			return;
		}

		Vector3 position = hangingItem.transform.position;
		if (hangingItem.hasProperty("Ladder")) {
			position = positionForPos();
		} else if (climbProgress > 0.0f) {
			if (lastHangingItem(hangingItem) != null) {
				position = Vector3.Lerp(position, (lastHangingItem(hangingItem).transform.position), climbProgress);
			} else {
				position = hangingItem.transform.position;
			}
		} else if (climbProgress < 0.0f) {
			if (nextHangingItem(hangingItem) != null) {
				position = Vector3.Lerp(position, (nextHangingItem(hangingItem).transform.position), -climbProgress);
			} else {
				position = hangingItem.transform.position;
			}
		}
		if (GameConfig.rightToExitClimb) {
			bool leftPressed = MappedInput.GetKeyDown(KeyCode.A);
			bool rightPressed = MappedInput.GetKeyDown(KeyCode.D);
			bool leftHeld = MappedInput.GetKey(KeyCode.A);
			bool rightHeld = MappedInput.GetKey(KeyCode.D);

			// jumpOffDelay starts on a fresh A or D press, counts while a key stays held, and
			// resets when both are released. After more than 10 ticks held, a held key counts as a
			// press, so holding acts like pressing again.
			if (!leftHeld && !rightHeld) {
				jumpOffDelay = 0;
			} else if (jumpOffDelay > 0 || leftPressed || rightPressed) {
				jumpOffDelay++;
			}

			if (jumpOffDelay > 10) {
				leftPressed = leftHeld;
				rightPressed = rightHeld;
			}

			if (leftPressed || rightPressed) {
				// Exit happens when the key matches facing: A while facing -1, or D while facing
				// anything else. On a ladder either side key exits. Otherwise the key only turns
				// the player.
				bool isRightDirection = leftPressed == (Player.current.direction == -1);
				isRightDirection |= hangingItem.hasProperty("Ladder");

				if (isRightDirection) {
					Player.current.playerMovement.hangingJumped = false;
					release();

					// Holding W while exiting turns the release into a jump of strength 14.
					if (MappedInput.GetKey(KeyCode.W)) {
						Player.current.playerMovement.hangingJumped = true;
						Player.current.playerMovement.doJump(14.0f);
					}
					return;
				} else {
					Player.current.playerMovement.direction = (leftPressed) ? -1 : 1;
				}
			}
		} else {
			// In this mode side keys push the segment's rigidbody, if any, and set facing, but
			// never release.
			if (hangingItem != null) {
				if (MappedInput.GetKeyDown(KeyCode.A)) {
					if (hangingItem.rigidbody != null) {
						hangingItem.rigidbody.AddForce(Vector3.left * 100.0f);
					}
					Player.current.playerMovement.direction = -1;
				} else if (MappedInput.GetKeyDown(KeyCode.D)) {
					if (hangingItem.rigidbody != null) {
						hangingItem.rigidbody.AddForce(Vector3.right * 100.0f);
					}
					Player.current.playerMovement.direction = 1;
				}
			}
		}


		// The item sits at the target only long enough to read climbingnode's position, then is
		// restored. alignedPosition mirrors that node through the target. The offset ramps in over
		// the first 10 ticks (halfway at tick 5), and the item closes 20% of the remaining gap
		// each update.
		Vector3 cachedPos = item.transform.position;
		item.transform.position = position;
		Vector3 alignedPosition = position + (position - climbingNode.transform.position);
		item.transform.position = cachedPos;
		Vector3 rampedPosition = Interpolation.linearClamp(position, alignedPosition, ticks / 10.0f);
		item.transform.position = Interpolation.linear(item.transform.position, rampedPosition, 0.2f);

		if (Player.current.gameObject == item.gameObject) {
			updatePlayerMovement();
		}
	}
	
	public bool upDown()
	{
		if (GameConfig.rightToExitClimb) {
			return MappedInput.GetKey(KeyCode.W);
		}
		return KeyboardTools.buttonDown(KeyCode.W);
	}
	
	public bool downDown()
	{
		if (GameConfig.rightToExitClimb) {
			return MappedInput.GetKey(KeyCode.S);
		}
		return KeyboardTools.buttonDown(KeyCode.S);
	}

	public bool atEnd()
	{
		return _atEnd;
	}
	
	public void updatePlayerMovement()
	{
		float climbSpeed = 0.08f;
		if (hangingItem.hasProperty("Ladder")) {
			// Ladders climb at a third of rope speed, about 0.0267 per tick. A full -1 to 1 climb
			// takes about 75 ticks, against 25 on a rope.
			climbSpeed /= 3.0f;
		}
		Player.current.state = Player.stateHanging;
		_atEnd = false;
		
		// _atEnd is set when progress sits exactly at ±1 with no neighbour that way, which the
		// clamping below produces. PlayerAnimation reads it to choose the halt clip.
		if (climbProgress == 1.0f && lastHangingItem(hangingItem) == null) {
			_atEnd = true;
		}
		
		if (climbProgress == -1.0f && nextHangingItem(hangingItem) == null) {
			_atEnd = true;
		}
		
		if (upDown()) {
			Player.current.playerAnimation.climbRopeSpeed = 1.0f;
			climbProgress += climbSpeed;
			// Passing 1 moves to lastHangingItem's segment at its midpoint (0). With none,
			// progress clamps to 1. The downward branch mirrors this with nextHangingItem.
			if (climbProgress > 1.0f) {
				if (lastHangingItem(hangingItem) != null) {
					hangingItem = lastHangingItem(hangingItem);
					climbProgress = 0.0f;
				} else {
					climbProgress = 1.0f;
				}
			}
		} else {
			if (downDown()) {
				climbProgress -= climbSpeed;
				Player.current.playerAnimation.climbRopeSpeed = -1.0f;
				if (climbProgress < -1.0f) {
					if (nextHangingItem(hangingItem) != null) {
						hangingItem = nextHangingItem(hangingItem);
						climbProgress = 0.0f;
					} else {
						climbProgress = -1.0f;
					}
				}
			} else {
				Player.current.playerAnimation.climbRopeSpeed = 0.0f;
			}
		}
		
		if (!GameConfig.rightToExitClimb) {
			// Without rightToExitClimb, a W tap after the first 20 ticks jumps off with strength
			// 20, and an S tap drops off.
			if (ticks > 20 && KeyboardTools.buttonHitting(KeyCode.W)) {
				Player.current.playerMovement.doJump(20.0f);
				release();
			}
			if (KeyboardTools.buttonHitting(KeyCode.S)) {
				release();
			}
		}
	}
	
	public void release()
	{
		Player.current.state = Player.stateNormal;
		_shouldRemove = true;
		// The player's hanging reference is also marked for removal and cleared, so the player
		// stops pointing at a hang that is ending.
		if (Player.current.propertyHanging != null) {
			Player.current.propertyHanging._shouldRemove = true;
			Player.current.propertyHanging = null;
		}
	}
	
	public Item nextHangingItem(Item i)
	{
		// Uses the first climbable property found. An item without one has no neighbour, which
		// ends climbing in that direction.
		foreach (ItemProperty itemProperty in i.properties) {
			if (itemProperty is ItemPropertyClimbable) {
				return (itemProperty as ItemPropertyClimbable).getNextItem();
			}
		}
		return null;
	}
	
	public Item lastHangingItem(Item i)
	{
		foreach (ItemProperty itemProperty in i.properties) {
			if (itemProperty is ItemPropertyClimbable) {
				return (itemProperty as ItemPropertyClimbable).getLastItem();
			}
		}
		return null;
	}
}

/*
 * Moves the player each frame, with update as the entry point. update handles the developer
 * fast-forward, advances tick counters, and probes the ground with raycasts. It then runs
 * crawling, jumping, rotation, the startMovement, updateMovement and finaliseMovement sequence,
 * and swimming, in that order. Input methods write shared fields such as direction, walking,
 * lastDirection and swimDirection, and finaliseMovement turns them into rigidbody velocity.
 * Counters such as lastJump and lastStandingOnGround count ticks since an event and gate jumps and
 * movement. Depth-running mode switches to free 3D movement rotated by cameraRotation, which
 * updateDepth3D takes from the island path of the level item being stood on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* Class handling player movement, including
 * - Walking
 * - Off-the-ground movement
 * - Crawling
 * - Swimming */
public class PlayerMovement
{
    public Player player;

    /// <summary>
    /// Ticks since the last jump. doJump resets it, and jumping, jump-key checks and landing each
    /// wait until it is above 5.
    /// </summary>
    public int lastJump = 0;
    /// <summary>
    /// Ticks since the player last used an item. It is reset on every tick spent in stateUsingItem.
    /// </summary>
    public int lastSwing = 0;
    public bool jumping = false;
    public bool walking = false;
    public float rotation = 0.0f;
    /// <summary>
    /// Extra upward pushes left for the current jump. doJump sets it to 10, so holding jump while
    /// rising can add up to 10 units of velocity.
    /// </summary>
    public int jumpBoost = 0;
    public bool faceMouse = false;
    public bool haltMovement = false;
    public GameObject standingOnGameObject = null;
    /// <summary>
    /// Ticks since the player last touched ground. It stays 0 while grounded or more than 0.1 under
    /// water, and doJump sets it to 10 so the grace window in standingOnGroundForJumping (below 8)
    /// is already closed.
    /// </summary>
    public int lastStandingOnGround = 0;
    public Vector3 lastStandingOnGroundPosition = Vector3.zero;
    /// <summary>
    /// Consecutive ticks on the ground, or more than 0.1 under water. It is reset to 0 on any
    /// airborne tick.
    /// </summary>
    public int standingOnGroundCount = 0;
    /// <summary>
    /// Facing, either 1 or -1. It keeps its last value when no key is held, and it drives both
    /// rotation and walking velocity.
    /// </summary>
    public int direction = 1;
    public Vector3 lastVelocity = Vector3.zero;
    public int forceJump = 0;

    public float climbingTargetX = 0.0f;
    public float climbingTargetY = 0.0f;
    public float climbingStartX = 0.0f;
    public float climbingStartY = 0.0f;

    public Vector3 hangingTarget = Vector3.zero;
    public Block hangingBlock = null;
    public Item hangingItem = null;
    public Vector3 lastDirection = Vector3.zero;

    public bool fallingOutOfControl = false;
    public float fallingOutOfControlAmount = 0.0f;

    public int runProgress = 0;
    public int stillProgress = 0;

    /// <summary>
    /// Built on first use in updateSwimming and kept afterwards.
    /// </summary>
    public Dictionary<string, Vector3> swimmingDirections = null;

    /// <summary>
    /// Position recorded on each normal frame. Fast-forward holds the player at this point.
    /// </summary>
    private Vector3 fastForwardPosition = Vector3.zero;

    public Vector3 vectorDirection = Vector3.zero;
    private Vector3 fallingRotation = Vector3.zero;

    /// <summary>
    /// One-time rotation request. mapOverrideRotation consumes any value above -1000 and sets the
    /// field back to -10000.
    /// </summary>
    public float mapRotation = -1000f;
    public float lastMapOverrideRotation = 0f;

    /// <summary>
    /// Tick count recorded when hanging. hangingOverrideJump compares it with player.ticks.
    /// </summary>
    public int lastHanging = 0;
    public Item lastHangingItem = null;

    public bool hangingJumped = false;

    public float divingDrag = 0f;
    /// <summary>
    /// Angle in degrees used by rotateVectorForCamera.
    /// </summary>
    public float cameraRotation = 0f;
    public float depthRotation = 0f;

    public float swimDirection = 0f;

    /// <summary>
    /// Returns a pending map rotation once, and only while the player is not running or is in a
    /// transition. A request made while running is used up and discarded. The result, or -10000, is
    /// also stored in lastMapOverrideRotation for canJump. Example: mapRotation 90 with runProgress
    /// 0 returns 90, then -10000 on the next call.
    /// </summary>
    public float mapOverrideRotation () {
        if (this.mapRotation > -1000f)
        {
            float rotationToReturn = this.mapRotation;
            this.mapRotation = -10000;
            if (this.runProgress == 0 || this.player.inTransition())
            {
                this.lastMapOverrideRotation = rotationToReturn;
                return rotationToReturn;
            }
        }

        this.lastMapOverrideRotation = -10000;
        return -10000f;
    }

    // 1 for east, -1 for west.
    public int movementKeyDirection () {
        // D is checked first, so holding A and D together gives 1. With neither key held the
        // result is 0.
        if (MappedInput.GetKey(KeyCode.D)) {
            return 1;
        }
        if (MappedInput.GetKey(KeyCode.A)) {
            return -1;
        }

        return 0;
    }

    // True if any movement key is down.
    public bool anyMovementKeyDown () {
        return MappedInput.GetKey(KeyCode.W) ||
            MappedInput.GetKey(KeyCode.S) ||
            MappedInput.GetKey(KeyCode.A) ||
            MappedInput.GetKey(KeyCode.D);
    }

    // Returns true if it makes sense to stand on this gameobject, i.e. if it is eligible to be standingOnGameObject.
    // Excludes the player itself and items that ignore player collision.
    public bool validForStandingOnGround (GameObject gobj) {
        // With new3D set, every object counts as ground.
        if (GameConfig.new3D)
        {
            return true;
        }

        // Walks up the hierarchy first, so any object with a qualifying ancestor counts, for
        // example a child collider of a block.
        if (gobj.transform.parent != null && validForStandingOnGround(gobj.transform.parent.gameObject))
        {
            return true;
        }

        if (player.gameObject == gobj)
        {
            return false;
        }

        if (gobj.GetComponent("Block") != null)
        {
            return true;
        }

        Item item = gobj.GetComponent("Item") as Item;
        if (item != null && !item.ignorePlayerCollision())
        {
            return true;
        }

        return false;
    }

    // Boolean detecting if in contact with the ground.
    public bool standingOnGround () {

        // During level fade-in and level swap the player counts as grounded without raycasting,
        // and standingOnGameObject keeps its previous value.
        if (player.doTransition)
        {
            if (player.state == Player.stateFadeLevelIn || player.state == Player.stateSwappingLevel)
            {
                return true;
            }
        }

        standingOnGameObject = null;

        // Casts three rays down, at x offsets -0.199, 0 and +0.199. Each starts 0.05 above the
        // centre, is moved down half the capsule height, and reaches 0.8. The first valid hit wins
        // and is replaced by its topmost parent.
        for (int nn = -1; nn <= 1; ++nn) {
            CapsuleCollider collider = player.gameObject.collider as CapsuleCollider;
            Vector3 basePosition = player.transform.position +
                Vector3.right * nn * 0.199f +
                Vector3.down * -0.05f;
            basePosition += Vector3.down * collider.height / 2;

            float groundDetectionRange = 0.8f;

            RaycastHit[] hits = Physics.RaycastAll(basePosition, Vector3.down, groundDetectionRange);

            for (int i = 0; i < hits.Length; ++i) {
                if (validForStandingOnGround(hits[i].collider.gameObject)) {
                    standingOnGameObject = hits[i].collider.gameObject;

                    while (standingOnGameObject.transform.parent != null) {
                        standingOnGameObject = standingOnGameObject.transform.parent.gameObject;
                    }

                    return true;
                }
            }
        }

        return false;
    }

    public Vector3 rotateVectorForCamera (Vector3 inv)
    {
        Vector3 res = new Vector3();
        // Rotates within the XZ plane by cameraRotation degrees and keeps y. For example, 90 turns
        // (1,0,0) into (0,0,-1).
        float ang = cameraRotation * Mathf.PI / 180f;
        res.x = Mathf.Cos(ang) * inv.x + Mathf.Sin(ang) * inv.z;
        res.z = -Mathf.Sin(ang) * inv.x + Mathf.Cos(ang) * inv.z;
        res.y = inv.y;
        return res;
    }

    public void updateDepth3D ()
    {
        if (standingOnGameObject != null)
        {
            if (standingOnGameObject.GetComponent("Item") != null)
            {
                Item item = standingOnGameObject.GetComponent("Item") as Item;
                ItemPropertyLevel levelProperty = item.getProperty("Level") as ItemPropertyLevel;
                if (levelProperty != null)
                {
                    // The Level property's value indexes imd.paths, so GameEditor.editor must
                    // exist. The camera is set to minus the path's angle from start to end. For
                    // example, a path from (0,0) to (1,1) is at 45°, giving cameraRotation -45.
                    IslandMapPathDefinition ipd = GameEditor.editor.imd.paths[levelProperty.level];
                    Vector3 start = ipd.startPoint.position;
                    Vector3 end = ipd.endPoint.position;
                    
                    float angLine = Mathf.Atan2(end.y - start.y, end.x - start.x) * 180f / Mathf.PI;

                    cameraRotation = -1f * angLine;
                }
            }
        }
    }

    public void update () {

        if (MainMenu.inMainMenu)
        {
            return;
        }

        if (GameConfig.newDepth3D)
        {
            updateDepth3D();
        }

        // Fast-forward runs time at 5x while holding the player at the last recorded position with
        // zero velocity. fastForwarding is cleared, so it lasts one frame unless it is set again.
        if (KeyboardTools.GetDeveloperKey(KeyCode.T) || player.fastForwarding) {
            Time.timeScale = 5f;

            player.transform.position = fastForwardPosition;
            GameObjectTools.setVelocity(player.rigidbody, Vector3.zero);
            player.fastForwarding = false;
        } else {
            Time.timeScale = 1f;
            fastForwardPosition = player.transform.position;
        }

        ++player.ticks;
        ++lastJump;
        ++lastSwing;

        if (!standingOnGround()) {
            ++lastStandingOnGround;
            standingOnGroundCount = 0;
        } else {
            lastStandingOnGroundPosition = player.transform.position;
            lastStandingOnGround = 0;
            ++standingOnGroundCount;
        }

        // Being more than 0.1 under water counts as grounded for the counters, so swimmers pass
        // checks that need recent ground contact.
        if (player.underWaterAmount() > 0.1f) {
            lastStandingOnGround = 0;
            ++standingOnGroundCount;
        }

        if (player.state == Player.stateUsingItem) {
            lastSwing = 0;
        }

        // Out of control, rotation is unfrozen and torque builds along a random axis. The amount
        // grows by 0.002 per tick, so after 100 ticks the torque is the axis times 0.2 × 500 =
        // 100. In the other case a new axis is picked for the next fall.
        if (fallingOutOfControl) {
            player.rigidbody.AddTorque(fallingRotation * fallingOutOfControlAmount * 500f);
            player.rigidbody.constraints = RigidbodyConstraints.None;
            fallingOutOfControlAmount += 0.002f;
        } else {
            player.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
            fallingRotation = new Vector3(UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f), UnityEngine.Random.Range(0, 1.0f));
            fallingOutOfControlAmount = 0.0f;
        }

        // Taken before this frame's movement. updateRotation uses it for the depth-running facing.
        lastVelocity = player.rigidbody.velocity;

        updateCrawling();
        // A jump needs canMove(0) and canJump, or a hanging override, plus a jump press. It also
        // needs one of these: ground contact on land, the hanging override, or swimming near the
        // surface (less than half under water after more than 20 underwater ticks). In every case
        // lastJump must be above 5.
        if ((canMove(0) && canJump()) || hangingOverrideJump()) {

            if (jumpButton()) {
                if ((!isSwimming() && standingOnGroundForJumping()) || hangingOverrideJump() || (isSwimming() && player.underWaterAmount() < 0.5f && player.underwaterTime > 20)) {
                    if (lastJump > 5) {
                          doJump();
                    }
                }
            }
        }

        if (jumping && jumpButtonDown()) {
            if (player.rigidbody.velocity.y > 0f && jumpBoost > 0) {
                --jumpBoost;
                player.rigidbody.AddForce(new Vector3(0f, 1f, 0f), ForceMode.VelocityChange);
            }
        }

        // Waiting for lastJump above 5 matters here: the ground is still detected right after
        // takeoff and would otherwise end the jump at once.
        if (jumping && lastJump > 5 && standingOnGround()) {
            jumping = false;
        }

        // Cleared every frame. updateMovement sets it again only when movement input is applied.
        walking = false;
        updateRotation();

        lastDirection = Vector3.zero;

        // Order matters. startMovement clears swimDirection, updateMovement reads input into the
        // shared fields, and finaliseMovement turns them into velocity.
        startMovement();
        updateMovement();
        finaliseMovement();

        updateSwimming();

        // Counts consecutive running ticks. Crawling, limping or standing still resets it, and any
        // value above 0 gives the 1.3x speed in runSpeed.
        if (walking && player.state != Player.stateCrawling && !limping()) {
            ++runProgress;
        } else {
            runProgress = 0;
        }

        // Falls by 5 per walking tick and rises by 1 per still tick, clamped to -100..300. From
        // 300, 80 walking ticks reach -100. It is held at 300 while the item is in construction.
        if (walking) {
            stillProgress = stillProgress - 5;
        } else {
            ++stillProgress;
        }

        stillProgress = Tools.lockInt(stillProgress, -100, 300);

        if (player.item.inConstruction()) {
            stillProgress = 300;
        }

        float p = player.animator.currentProgress;

        // Play footsteps.
        if (lastStandingOnGround < 20 && Player.current.state != Player.stateSwimming && walking) {
            string sbegin = "player_footstep_";
            // Crawling has a different sound
            if (Player.current.state == Player.stateCrawling)
            {
                sbegin = "player_crawlstep_";
            }
            string s = sbegin + Misc.getMaterial(standingOnGameObject) + "_**";
            Audio.playSoundOnLatch(s, "foota", player.gameObject, p > 0.23f);
            Audio.playSoundOnLatch(s, "footb", player.gameObject, p > 0.7f);
        }

        // On the ground with no walking input, x velocity is damped by a factor of 0.6 every
        // frame.
        if (standingOnGround() && !walking) {
            player.gameObject.dampenVelocityX(0.6f);
        }

        // Outside depth running the player is held at z = 10, except during level fade-in.
        if (player.state != Player.stateFadeLevelIn && !GameConfig.depthRunning)
        {
            player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 10);
        }
    }

    /// <summary>
    /// Sums the WASD directions and normalises the result, so W+D has length 1 rather than 1.41,
    /// then rotates it for the camera. Opposite keys cancel out to zero.
    /// </summary>
    public Vector3 depthMovementDirection ()
    {
        Vector3 direction = new Vector3();
        if (MappedInput.GetKey(KeyCode.A))
        {
            direction += Vector3.left;
        }
        if (MappedInput.GetKey(KeyCode.D))
        {
            direction += Vector3.right;
        }
        if (MappedInput.GetKey(KeyCode.W))
        {
            direction += Vector3.forward;
        }
        if (MappedInput.GetKey(KeyCode.S))
        {
            direction += Vector3.back;
        }
        if (direction.magnitude > 0.1f)
        {
            direction = direction.normalized;
        }

        direction = rotateVectorForCamera(direction);

        return direction;
    }

    public void updateMovement () {
        // Depth running only sets the direction vector and walking here. Velocity is applied later
        // in finaliseMovement.
        if (GameConfig.depthRunning)
        {
            vectorDirection = depthMovementDirection();

            walking = vectorDirection.magnitude > 0.1f;

            return;
        }
        // Horizontal movement is blocked while movement is halted.

        if (canMove(movementKeyDirection())) {
            // Right takes precedence. The left branch runs only when the right branch did not set
            // walking.
            if (!haltMovement && movementKeyDirection() == 1) {
                direction = 1;
                lastDirection.x = direction;
                doMovement();
                walking = true;
            }

            if (!walking && !haltMovement && movementKeyDirection() == -1) {
                direction = -1;
                lastDirection.x = direction;
                doMovement();
                walking = true;
            }

            if (player.state == Player.stateSwimming || player.state == Player.stateTreadWater) {
                // W and S pass 1.2 and -1.2 to swim, but only while swimming or treading water.
                if (MappedInput.GetKey(KeyCode.W)) {
                    swim(1.2f);
                } else if (MappedInput.GetKey(KeyCode.S)) {
                    swim(-1.2f);
                }
            }
        }
    }

    public void updateRotation () {

        if (GameConfig.depthRunning && lastVelocity.magnitude > 0.1f)
        {
            // Adds 180 to the velocity's heading measured from +z. Moving along +z gives 180, and
            // moving along +x gives 270.
            depthRotation = 180f + Mathf.Atan2(lastVelocity.x, lastVelocity.z) * 180f / Mathf.PI;
        }



        // Rotation applies to main player gameobject.
        if (player.state == Player.stateNormal || player.state == Player.stateCrawling || player.state == Player.stateUsingItem || player.state == Player.stateSwappingLevel || player.state == Player.stateFadeLevelIn || player.state == Player.stateHanging) {

            // Prevent player from changing rotation because they have fallen out of control.
            if (!fallingOutOfControl)
            {

                // Make the player's body face its in-game rotation unless it is dead under water
                if (!(player.state == Player.stateDead && player.underWaterAmount() > 0.1f))
                {
                    player.transform.eulerAngles = new Vector3(0f, rotation, 0f);
                }
            }
        }

        // Maximum facing angle: 60°, or 90° with a rifle or swingable item. Facing left aims at
        // +maxRot and facing right at -maxRot.
        float maxRot = 60f;
        if (player.getCurrentItem() != null) {
            if (player.getCurrentItem().hasProperty("Rifle") || player.getCurrentItem().hasProperty("Swingable")) {
                maxRot = 90f;
            }
        }

        // Priority order: depth rotation first, then a map override above -1000, then facing
        // direction.
        float target = mapOverrideRotation();

        if (GameConfig.depthRunning)
        {
            rotation = Interpolation.tendTowardsAngle(rotation, depthRotation, 20f);
        }
        else if (target > -1000)
        {
            rotation = Interpolation.tendTowardsAngle(rotation, target, 20f);
        }
        else if (direction == -1)
        {
            rotation = Interpolation.tendTowardsAngle(rotation, maxRot, 20f);
        }
        else
        {
            rotation = Interpolation.tendTowardsAngle(rotation, -maxRot, 20f);
        }

        // An item property whose overrideRotation().x is above -10000 replaces rotation outright.
        // When several do, the last one in the list wins.
        foreach (ItemProperty prop in player.item.properties)
        {
            if (prop.overrideRotation().x > -10000f)
            {
                rotation = prop.overrideRotation().x;
            }
        }

        player.collider.transform.rotation = player.transform.rotation;
    }

    /// <summary>
    /// Casts three upward rays of length 1.8 at x -0.6, 0 and 0.6, starting 0.15 below the collider
    /// centre. Any hit other than the current player counts as a ceiling.
    /// </summary>
    public bool standingBelowCeiling ()
    {
        for (int nn = -1; nn <= 1; ++nn)
        {
            
            CapsuleCollider collider = player.gameObject.collider as CapsuleCollider;
            Vector3 basePosition = player.transform.position +
                Vector3.right * nn * 0.6f +
                Vector3.down * -0.05f;
            basePosition += collider.center + Vector3.down * 0.2f;
            float groundDetectionRange = 1.8f;


            RaycastHit[] hits = Physics.RaycastAll(basePosition, Vector3.up, groundDetectionRange);
            Debug.DrawLine(basePosition, basePosition + Vector3.up * groundDetectionRange);

            for (int i = 0; i < hits.Length; ++i) {
                if (hits[i].collider.gameObject != Player.current.gameObject)
                {
                    
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Skipped while paused. Releasing S leaves crawling only when no ceiling is above, so the
    /// player stays low under a ceiling. The collider is refreshed afterwards to match the state.
    /// </summary>
    public void updateCrawling ()
    {
        if (GameManager.isPaused())
        {
            return;
        }

        standingBelowCeiling();


        if (MappedInput.GetKey(KeyCode.S))
        {
            if (standingOnGround() && canCrawl() && player.state == Player.stateNormal)
            {
                player.state = Player.stateCrawling;
            }
               
        }
        else
        {
            if (player.state == Player.stateCrawling && !standingBelowCeiling())
            {
                player.state = Player.stateNormal;
            }
        }

        player.updateCollider();
    }

    public void updateDepthRunning ()
    {


    }

    /// <summary>
    /// Adds up limpAmount over all damage properties on the player's item. Above 30 the player
    /// limps, which halves runSpeed and stops runProgress.
    /// </summary>
    public bool limping () {
        float limpAmount = 0.0f;
        foreach (ItemProperty prop in player.item.properties) {
            if (prop is ItemPropertyDamage) {
                ItemPropertyDamage damage = prop as ItemPropertyDamage;
                limpAmount += damage.limpAmount();
            }
        }

        return limpAmount > 30.0f;
    }

    /// <summary>
    /// Jump velocity is 28 under newDepth3D and 14 otherwise.
    /// </summary>
    public void doJump ()
    {
        if (GameConfig.newDepth3D)
        {
            doJump(28.0f);
        }
        else
        {
            doJump(14.0f);
        }
        
    }

    // 调整玩家游泳的动作，比如当玩家入水的时候，
    public void updateSwimming () {
        // Skipped while swapping level, climbing, hanging or dead, so water never changes those
        // states here.
        if (player.state == Player.stateSwappingLevel) {
            return;
        }

        if (player.state == Player.stateClimbing || player.state == Player.stateHanging) {
            return;
        }

        if (player.state == Player.stateDead) {
            return;
        }

        if (isSwimming() && anyMovementKeyDown()) {
            // The swim sound is latched, so it plays once per animation cycle as the normalised
            // time passes 0.8.
            float t = player.playerAnimation.animationNormalTime("swim") % 1.0f;
            if (player.playerAnimation.animationPlaying("swim") && player.helper.latch("swimn", t > 0.8f)) {
                Audio.playSound("player_swim_**", player.gameObject);
            }

        }

        // More than 0.9 under water means swimming, except in swamp levels. Above 0.2, an airborne
        // player treads water. Otherwise swimming ends at once, while treading ends only when
        // fully out (at 0 or less), so between 0 and 0.2 a treading player keeps treading.
        if (player.underWaterAmount() > 0.9f) {
            if (!Level.current.waterSwamp) {
                player.changeState(Player.stateSwimming, false);
            }
        } else if (player.underWaterAmount() > 0.2f) {
            if (!standingOnGround()) {
                player.changeState(Player.stateTreadWater, false);
            }
        } else {
            if (player.state == Player.stateTreadWater && player.underWaterAmount() <= 0.0f) {
                player.changeState(Player.stateNormal, false);
            }

            if (player.state == Player.stateSwimming) {
                player.changeState(Player.stateNormal, false);
            }
        }

        // Drag rises with submersion, from 1 when dry to 21 when fully under water. Half under
        // gives 11. A positive divingDrag interpolates it toward 1.
        player.rigidbody.drag = 1.0f + player.underWaterAmount() * 20;
        if (divingDrag > 0f)
        {
            player.rigidbody.drag = Interpolation.linear(player.rigidbody.drag, 1f, divingDrag);
        }

        // More than half under water ends a jump. A jump still in progress keeps drag at 1.
        if (player.underWaterAmount() > 0.5f) {
            jumping = false;
        }
        if (jumping) {
            player.rigidbody.drag = 1f;
        }

        // Update swimming rotation.
        if (player.state == Player.stateSwimming || player.state == Player.stateTreadWater) {
            if (swimmingDirections == null) {
                swimmingDirections = new Dictionary<string, Vector3>();

                // These directions are designed to look good, but there is not much meaning to them.
                swimmingDirections.Add("-1,0",  new Vector3(290, 123, 329));
                swimmingDirections.Add("-1,-1", new Vector3(297, 245, 207));
                swimmingDirections.Add("1,-1",  new Vector3(297, 71,  207));
                swimmingDirections.Add("1,0",   new Vector3(290, 290, 329));
                swimmingDirections.Add("0,-1",  new Vector3(293, 187, 181));
                swimmingDirections.Add("1,1",   new Vector3(299, 278, 4));
                swimmingDirections.Add("-1,1",  new Vector3(299, 123, 4));
                swimmingDirections.Add("0,1",   new Vector3(340, 352, 10));

                swimmingDirections.Add("t-1,0",  new Vector3(290, 123, 329));
                swimmingDirections.Add("t-1,-1", new Vector3(297, 245, 207));
                swimmingDirections.Add("t1,-1",  new Vector3(297, 71,  207));
                swimmingDirections.Add("t1,0",   new Vector3(290, 290, 329));
                swimmingDirections.Add("t0,-1",  new Vector3(293, 187, 181));
                swimmingDirections.Add("t1,1",   new Vector3(0, -60, 0));
                swimmingDirections.Add("t-1,1",  new Vector3(0, 60, 0));
                swimmingDirections.Add("t0,1",   new Vector3(340, 352, 10));
            }

            // Uses the animation's state, not the player's state.
            bool treadWater = (player.playerAnimation.player.state == PlayerAnimation.stateTreadWater);

            if (lastDirection.magnitude > 0.0f || treadWater) {
                // The key uses the integer parts of lastDirection, so 1.2 becomes 1 and -1.2
                // becomes -1. While treading, y is forced to 1, so facing left gives "t-1,1". With
                // no direction and no treading, the rotation is left as it is.
                String key = ((int)lastDirection.x) + "," + ((int)lastDirection.y);
                if (treadWater) {
                    key = "t" + ((int)lastDirection.x) + ",1";
                }

                if (swimmingDirections.ContainsKey(key)) {
                    Quaternion target = Quaternion.Euler(swimmingDirections[key]);
                    // For swimming poses the target is the table rotation turned a further 90°
                    // about local x. The transform is set temporarily to work this out, then
                    // restored before moving 5% toward the target.
                    if (!treadWater) {
                        Quaternion curRot = player.transform.rotation;
                        player.transform.rotation = target;
                        player.transform.Rotate(new Vector3(90f, 0f, 0f));
                        target = player.transform.rotation;
                        player.transform.rotation = curRot;
                    }
                    player.transform.rotation = Quaternion.Slerp(player.transform.rotation, target, 0.05f);
                }
            }
        }

    }

    /// <summary>
    /// Reports the key as held, which jump boosting uses: Space in depth running, W otherwise.
    /// </summary>
    public bool jumpButtonDown ()
    {
        if (GameConfig.depthRunning)
        {
            return Input.GetKey(KeyCode.Space);
        }

        return Input.GetKey(KeyCode.W);
    }

    /// <summary>
    /// Reports a fresh press. The exception is treading water more than 50 ticks after the last
    /// jump, where holding W is enough and repeats the jump.
    /// </summary>
    public bool jumpButton () {
        if (GameConfig.depthRunning)
        {
            return Input.GetKeyDown(KeyCode.Space);
        }

        if (player.state == Player.stateTreadWater && this.lastJump > 50) {
            return MappedInput.GetKey(KeyCode.W);
        }

        return MappedInput.GetKeyDown(KeyCode.W);
    }

    /// <summary>
    /// Returns false, so updateCrawling never switches into crawling.
    /// </summary>
    public bool canCrawl () {
        return false;
    }

    // For when the player jumps within 10 ticks of hanging.
    public bool hangingOverrideJump ()
    {
        // Open for 10 ticks after lastHanging, unless hangingJumped is set.
        return player.ticks - this.lastHanging < 10 && !this.hangingJumped;
    }

    /// <summary>
    /// Otherwise jumping is allowed only while vertical velocity is below 10.
    /// </summary>
    public bool canJump () {

        // The player can't jump while the map override rotation is close to zero.
        if (Mathf.Abs(lastMapOverrideRotation) < 1.0f)
        {
            return false;
        }
        if (player.playerAnimation.player.state == PlayerAnimation.stateImpact) {
            return false;
        }

        if (lastJump < 5) {
            return false;
        }

        if (player.rigidbody.velocity.y < 10.0f) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hanging and dead players can't move. After more than 20 airborne ticks, a falling player
    /// can't move toward a side that has objects.
    /// </summary>
    public bool canMove (int movementDirection) {
        if (player.state == Player.stateHanging) {
            return false;
        }

        if (lastStandingOnGround > 20) {
            if (player.rigidbody.velocity.y < 0 && player.objectsToSide(movementDirection).Count > 0) {
                return false;
            }
        }

        if (player.state == Player.stateDead) {
            return false;
        }

        return true;
    }

    public void startMovement () {
        swimDirection = 0f;
    }

    public void finaliseMovement () {

        if (GameConfig.depthRunning)
        {
            // Depth running adds velocity along vectorDirection × 4, with 8 × runSpeed passed as
            // the speed limit.
            player.gameObject.addVelocityUntilSpeed(vectorDirection * 4.0f, 8.0f * runSpeed());
        }
        else
        {
            float speedMultiplier = 1.0f;
            // While also swimming vertically, walking is scaled by 1/√2 ≈ 0.707. Crawling
            // multiplies the result by 0.2.
            if (Mathf.Abs(swimDirection) > 0.5f && walking) {
                speedMultiplier = 1.0f / Mathf.Sqrt(2.0f);
            }

            if (player.state == Player.stateCrawling) {
                speedMultiplier *= 0.2f;
            }

            if (walking) {
                player.gameObject.addXVelocityUntilSpeed(speedMultiplier * (float)direction * 4.0f, 8.0f * runSpeed());
            }

            if (swimDirection != 0) {
                // Upward swimming is doubled in the field itself. W gives 1.2 → 2.4, times 2 and
                // underWaterAmount, so fully submerged it is 4.8 against a limit of 8.
                if (swimDirection > 0) {
                    swimDirection *= 2;
                }

                player.gameObject.addYVelocityUntilSpeed(speedMultiplier * swimDirection * 2.0f * player.underWaterAmount(), 8.0f);
            }
        }
    }

    public void swim (float amount) {
        // Also sets lastDirection.y, which selects the swimming pose.
        lastDirection.y = amount;
        swimDirection = amount;
    }

    public void doMovement () {

    }

    private bool isSwimming () {
        return player.state == Player.stateSwimming || player.state == Player.stateTreadWater;
    }

    /// <summary>
    /// Multiplies together the held item's carrySpeed, 0.5 when crawling, 0.5 when limping, and 1.3
    /// when running. Example: carrySpeed 0.8 while running gives 1.04.
    /// </summary>
    public float runSpeed () {
        float speedUp = 1.0f;
        if (player.getCurrentItem() != null) {
            speedUp *= player.getCurrentItem().definition.carrySpeed;
        }

        if (player.state == Player.stateCrawling) {
            speedUp *= 0.5f;
        }

        if (limping()) {
            speedUp *= 0.5f;
        }

        if (this.runProgress > 0) {
            return 1.3f * speedUp;
        }

        return 1.0f * speedUp;
    }

    /// <summary>
    /// Standing on a LevelSwitch item blocks jumping. Otherwise a jump is allowed for up to 7 ticks
    /// after leaving the ground.
    /// </summary>
    public bool standingOnGroundForJumping () {
        if (standingOnGameObject != null && standingOnGameObject.GetComponent("Item") != null) {
            Item item = standingOnGameObject.GetComponent("Item") as Item;

            if (item.hasProperty("LevelSwitch")) {
                return false;
            }
        }

        return lastStandingOnGround < 8;
    }

    public void doJump (float force) {
        // No jump while propertyHanging is set.
        if (player.propertyHanging != null) {
            return;
        }

        // The integer Random.Range excludes 5, so one of five sounds, numbered 0 to 4, is picked.
        Audio.playSound("player_jump_0" + UnityEngine.Random.Range(0, 5), player.gameObject);
        forceJump = 1;

        float leftRightVelocity = 0;
        // The horizontal push of 8 in the facing direction applies only while A or D is held.
        if (MappedInput.GetKey(KeyCode.A) || MappedInput.GetKey(KeyCode.D)) {
            leftRightVelocity = direction * 8;
        }

        float verticalVelocity = force;

        Vector3 v = player.rigidbody.velocity;
        // A jump from hanging first zeroes vertical velocity, so the jump adds to zero instead of
        // to the current fall speed.
        if (hangingOverrideJump())
        {
            v.y = 0;
        }
        player.rigidbody.velocity = v;

        player.rigidbody.AddForce(new Vector3(leftRightVelocity, verticalVelocity, 0), ForceMode.VelocityChange);
        lastStandingOnGround = 10;
        lastJump = 0;
        jumping = true;
        jumpBoost = 10;
    }
}

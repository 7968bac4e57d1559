/*
 * Positions and rotates the main camera on each update and copies its position to the GUI,
 * inventory and map cameras. x follows a hinge point beside the player, y is blended toward it,
 * and both are clamped to the level's camera bounds. Rotation comes from level progress or
 * middle-mouse panning and is eased with Slerp, while depth depends on the 3D mode flags. Needs
 * Player.current, Level.current and the CachedAccess cameras set.
 */
using UnityEngine;
using System;

public partial class CameraLogic  {
    //Turn on and off camera hinging.
    //Camera hinging applies a per-ticklastMoved/7 of how far away
    //we are from the perfect position of our hinging
    public bool cameraHinged = true;
    public Vector3 lastHingePosition;
    public int lastMoved;
    
    /// <summary>
    /// The last rotation target chosen in update. It stays unchanged when manipulateCamera is on
    /// and no branch picks a rotation.
    /// </summary>
    public Vector3 lastTarget = Vector3.zero;
    /// <summary>
    /// Depth running raises the hinge by 10 units; the 1.2 offset to the left always applies.
    /// </summary>
    public Vector3 cameraHingePosition()
    {
        Vector3 down = Vector3.zero;
        if (GameConfig.depthRunning)
        {
            down += Vector3.up * 10f;
        }
        return Player.current.transform.position  + Vector3.left*1.2f + down;
    }

    public float zoom = 1f;//no longer really needed
    public Vector3 lastCameraPosition = Vector3.zero;

    public static CameraLogic current = new CameraLogic();

    public void update()
    {
        zoom = 2f;

        if (KeyboardTools.GetDeveloperKeyDown(KeyCode.C))
        {
        }

        // While keys are held, developer nudges accumulate into GameConfig.cameraExtraPosition:
        // 0.01 per update vertically, 0.05 sideways and 0.1 in depth.
        if (GameConfig.manipulateCamera)
        {
            if (Input.GetKey(KeyCode.Keypad2))
            {
                GameConfig.cameraExtraPosition += Vector3.down * 0.01f;
            }
            if (Input.GetKey(KeyCode.Keypad8))
            {
                GameConfig.cameraExtraPosition += Vector3.up * 0.01f;
            }
            if (Input.GetKey(KeyCode.Keypad4))
            {
                GameConfig.cameraExtraPosition += Vector3.left * 0.05f;
            }
            if (Input.GetKey(KeyCode.Keypad6))
            {
                GameConfig.cameraExtraPosition += Vector3.right * 0.05f;
            }
            if (Input.GetKey(KeyCode.Keypad7))
            {
                GameConfig.cameraExtraPosition += Vector3.forward * 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad9))
            {
                GameConfig.cameraExtraPosition += Vector3.back * 0.1f;
            }
        }
        Camera c = Camera.allCameras[0];
        //the player can pan up and down
        //therefore hinging at this position is messed up
        //instead we use a static
        //the hinging is meant to stop the overall camera movements from being too noisy
        //but they can pan up and down.
        //so it cannot be a static position, it's basically a hacked circle.
        Vector3 position = new Vector3(cameraHingePosition().x, c.transform.position.y, c.transform.position.z);

        if (GameConfig.manipulateCamera)
        {
            position += GameConfig.cameraExtraPosition;
        }
        float rotX = -8.399994f;
        if (!GameConfig.wideCamera)
        {
            rotX = -3.399994f;
        }
        float rotY = 1.03f;
        // Maps the camera's previous x across the level to a yaw between 0 and 2 degrees. At
        // levelMinX the first expression is 2, so rotY becomes 0; at cameraMaxX it is 0, so rotY
        // becomes 2.
        if (!MainMenu.inMainMenu)
        {
            rotY = 2f * (Level.current.cameraMaxX - c.transform.position.x) /
                    (Level.current.cameraMaxX - Level.current.levelMinX);
            rotY = 2f - rotY;
        }
        if (GameConfig.depthRunning)
        {
            rotY = 0;
            rotX = 10f;
        }
        // Example: a camera y of 10 and a hinge y of 20 give 10*0.9+20*0.1 = 11, so y closes 10%
        // of the gap on each update.
        position.y = (position.y * 0.9f) + (cameraHingePosition().y * 0.1f);
        // Keeps x 0.5 units inside the horizontal bounds and y within the vertical bounds; skipped
        // in manipulate and newDepth3D modes.
        if (!GameConfig.manipulateCamera && !GameConfig.newDepth3D)
        {
            if (position.x < Level.current.cameraMinX + 0.5f)
            {
                position.x = Level.current.cameraMinX + 0.5f;
            }
            if (position.x > Level.current.cameraMaxX - 0.5f)
            {
                position.x = Level.current.cameraMaxX - 0.5f;
            }
            if (position.y < Level.current.cameraMinY)
            {
                position.y = Level.current.cameraMinY;
            }
            if (position.y > Level.current.cameraMaxY)
            {
                position.y = Level.current.cameraMaxY;
            }
        }

        Vector3 useRotation = Vector3.zero;
        if (useConstructionScrollLogic())
        {
            //we want to move this position to be the resting position of a rectangle.
            useRotation = new Vector3(rotX, rotY, 0);
            lastTarget = useRotation;
        }
        else if (Input.GetMouseButton(2))
        {
            Vector3 target = Input.mousePosition;
            target = UnityEngine.Camera.allCameras[0].ScreenToViewportPoint(target);
            target = Tools.clampVector(target, 0f, 1f);
            target -= new Vector3(0.5f, 0.5f, 0f);
            float xScale = 50/2f;
            float yScale = 50f;
            if (position.x + target.x * xScale < Level.current.cameraMinX)
            {
                target.x = (Level.current.cameraMinX - position.x) / xScale;
            }
            if (position.x + target.x * xScale > Level.current.cameraMaxX)
            {
                target.x = (Level.current.cameraMaxX - position.x) / xScale;
            }
            if (position.y + target.y * yScale < Level.current.cameraMinY)
            {
                target.y = (Level.current.cameraMinY - position.y) / yScale;
            }
            if (position.y + target.y * yScale > Level.current.cameraMaxY)
            {
                target.y = (Level.current.cameraMaxY - position.y) / yScale;
            }
            useRotation = new Vector3(rotX - target.y * 20f, rotY + target.x * 20f, 0);
            lastTarget = useRotation;
        }
        else if (!GameConfig.manipulateCamera)
        {
            useRotation = new Vector3(rotX, rotY, 0);
            lastTarget = useRotation;
        }
        //we want this outside of the main logic piece so it ties in with what the threed rendering does
        Quaternion origQuat = c.transform.rotation;
        c.transform.eulerAngles = useRotation;
        Quaternion afterQuat = c.transform.rotation;
        // When the screen is nearly fully faded, position snaps to the hinge and rotation to the
        // target, so the camera jumps instead of easing.
        if (CameraControl.current.isFadingExtreme(0.95f))
        {
            position = cameraHingePosition();
            origQuat = afterQuat;
        }        
        c.transform.rotation = Quaternion.Slerp(origQuat, afterQuat, 0.15f);
        
        float targetZ = -52;
        if (GameConfig.new3D)
        {
            targetZ = -100;
        }
        // Example: a targetZ of -52 and a stillProgress of 200 put the camera at z -54.
        if (Player.current.playerMovement.stillProgress > 0)
        {
            position.z = targetZ - (((float)Player.current.playerMovement.stillProgress)/100f);
        }
        else
        {
            position.z = targetZ;
        }
        // The 3D modes override the depth computed above. newDepth3D replaces the whole position
        // with a point above and behind the player, rotated by the player's movement.
        if (GameConfig.new3D)
        {
            position.z = Player.current.transform.position.z - 62f;
        }

        if (GameConfig.newDepth3D)
        {
            position.z = Player.current.transform.position.z - 30f;
            position = Player.current.transform.position + (Vector3.up * 5f) + (Player.current.playerMovement.rotateVectorForCamera(Vector3.back*30f));
        }
        if (GameConfig.manipulateCamera)
        {
            position.z += GameConfig.cameraExtraPosition.z;
            CachedAccess.mainCamera.transform.LookAt(cameraHingePosition());
        }
        if (GameConfig.newDepth3D)
        {
            CachedAccess.mainCamera.transform.LookAt(Player.current.transform);
        }
        CachedAccess.mainCamera.transform.position = position;
        CachedAccess.guiCamera.transform.position = position;
        // The inventory camera stays at fixed depth -52 with the base rotation, ignoring both
        // panning and easing.
        CachedAccess.inventoryCamera.transform.position = Tools.setZ(position, -52f);
        CachedAccess.inventoryCamera.transform.eulerAngles = new Vector3(rotX, rotY, 0);
        CachedAccess.mapCamera.transform.position = CachedAccess.guiCamera.transform.position;
        if (Vector3.Distance(CachedAccess.mainCamera.transform.position, lastCameraPosition) > .1f)
        {
            lastMoved = 0;
        }
        else
        {
            lastMoved++;
        }
        lastCameraPosition = CachedAccess.mainCamera.transform.position;
        AudioListenerUpdator.current.shift(false);
        if (GameConfig.newDepth3D)
        {
            update3DLogic();
        }
        if (GameEditor.editor != null)
        {
            GameEditorCamera.updateCamera();
        }
    }

    /// <summary>
    /// Rejects objects by a substring of their name; any other name is accepted.
    /// </summary>
    public bool colliderValidForCameraMove(GameObject go)
    {
        //bonds item
        if (go.name.Contains("direction"))
        {
            return false;
        }
        if (go.name.Contains("player"))
        {
            return false;
        }
        if (go.name.Contains("625"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Always returns false, so the first rotation branch in update never runs.
    /// </summary>
    public bool useConstructionScrollLogic()
    {
        return false;
    }
}

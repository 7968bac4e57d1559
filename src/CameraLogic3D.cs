using UnityEngine;

public partial class CameraLogic  {
    /// <summary>
    /// The 3D depth mode: the camera that update placed behind the player is pulled in front of any
    /// solid collider between it and the player, then, while hinged, moves 1/7 of the way from its
    /// last hinge position each frame so the view does not jitter.
    /// </summary>
    public void update3DLogic()
    {
        Transform cam = CachedAccess.mainCamera.transform;
        Vector3 target = Player.current.transform.position + Vector3.up;
        Vector3 toCamera = cam.position - target;
        float distance = toCamera.magnitude;
        foreach (RaycastHit hit in Physics.RaycastAll(target, toCamera.normalized, distance))
        {
            if (!hit.collider.isTrigger && colliderValidForCameraMove(hit.collider.gameObject))
            {
                // Stay half a unit in front of the nearest obstacle, but never closer than 1 unit.
                distance = Mathf.Min(distance, Mathf.Max(hit.distance - 0.5f, 1f));
            }
        }
        Vector3 position = target + toCamera.normalized * distance;
        if (cameraHinged && lastHingePosition != Vector3.zero)
        {
            position = lastHingePosition + (position - lastHingePosition) / 7f;
        }
        lastHingePosition = position;
        cam.position = position;
        cam.LookAt(Player.current.transform);
        CachedAccess.guiCamera.transform.position = position;
        CachedAccess.mapCamera.transform.position = position;
    }
}

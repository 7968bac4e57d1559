using UnityEngine;

public static class ScreenTools
{
    public static Vector3 mouseViewportPosition(Camera cam=null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        return cam.ScreenToViewportPoint(Input.mousePosition);
    }

    public static Vector3 mouseWorldPosition()
    {
        Vector3 xx = ScreenTools.mouseViewportPosition();
		// A fixed plane at world z 10 is used, matching the default item depth.
		return ScreenTools.fixedViewportToWorldPosition( xx, 10, CachedAccess.mainCamera );
    }

    public static Vector3 mouseWorldYPosition(float y=0)
    {
        Vector3 xx = ScreenTools.mouseViewportPosition();
        return ScreenTools.fixedViewportToWorldYPosition(xx, y, CachedAccess.mainCamera);
    }

    public static Vector3 translateCameraPosition(Vector3 inPos, Camera cam1, Camera cam2)
    {        
        Vector3 xcc = cam1.WorldToViewportPoint(inPos);       
        // The source point's own z is kept as the depth for the second camera, not the viewport
        // depth from the first camera.
        xcc.z = inPos.z;
        return cam2.ViewportToWorldPoint(xcc);
    }

    public static Vector3 viewportPosition(Vector3 world, Camera cam=null)
    {
        if (cam == null)
        {
            cam = CachedAccess.mainCamera;
        }
        return cam.WorldToViewportPoint(world);
    }

    public static Vector3 fixedUIToWorldPosition(Vector3 inPos, float z, Camera cam=null)
    {
        // Dividing by the UI size turns UI pixels into viewport 0..1. For example, x 400 with a
        // width of 800 gives 0.5.
        inPos.x = inPos.x / UI.screenWidth;
        inPos.y = inPos.y / UI.screenHeight;
        return fixedViewportToWorldPosition(inPos, z, cam);
    }

    public static Vector3 fixedViewportToWorldPosition(Vector3 inPos, float z, Camera cam=null)
    {
        
        if (cam == null){cam = CachedAccess.mainCamera;}
        // ViewportToWorldPoint reads z as a distance in front of the camera, so this is the gap
        // from the camera to the target plane. For example, a camera at z -10 and a plane at z 10
        // give a distance of 20.
        inPos.z = z - cam.transform.position.z;
        Vector3 wp = cam.ViewportToWorldPoint(inPos);
        Vector3 ret = Vector3.zero;
        // This is the ratio of the depth that was asked for to the depth the projection reached.
        // It is 1 when the camera looks straight along +z. Otherwise the x and y offsets are
        // stretched by it so the point lands on the plane z.
        var scale = ((z - cam.transform.position.z) / (wp.z - cam.transform.position.z));
        ret.x = cam.transform.position.x + (wp.x - cam.transform.position.x) * scale;
        ret.y = cam.transform.position.y + (wp.y - cam.transform.position.y) * scale;
        // z is forced so the result always lies exactly on the requested plane.
        ret.z = z;
        return ret;
    }

    public static Vector3 fixedViewportToWorldYPosition(Vector3 inPos, float y, Camera cam=null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        // The camera's height above the plane y is used as the ray depth.
        inPos.z = cam.transform.position.y - y;
        var wp = cam.ViewportToWorldPoint(inPos);
        var disp = wp - cam.transform.position;
        var ndp = disp.normalized;
        Vector3 ret = cam.transform.position;
        // This marches from the camera along the mouse ray in steps of 0.01 units until it reaches
        // or passes below y. The result is therefore within one step of the true crossing.
        // A ray that does not point downward never crosses y, so no march is done for it.
        while (ret.y > y && ndp.y < 0)
        {
            ret = ret + (ndp * 0.01f);
        }
        // y is snapped exactly so that overshooting the last step does not show in the height.
        ret.y = y;
        return ret;
    }

    public static Vector3 worldToUIPosition(this Vector3 worldPos, Camera cam = null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        Vector3 vpp = ScreenTools.worldToViewportPosition(worldPos, cam);
        vpp.x = vpp.x * UI.screenWidth;
        vpp.y = vpp.y * UI.screenHeight;
        return vpp;
    }

    public static Vector3 fixz(Vector3 inPos, float z, Camera cam=null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        // Going world to viewport and back keeps the same screen spot but moves the point onto the
        // plane z.
        inPos = cam.WorldToViewportPoint(inPos);
        return fixedViewportToWorldPosition(inPos, z, cam);
    }

    public static float planeMouseDistance(Vector3 inPos, Camera cam=null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        Vector3 xx = ScreenTools.mouseViewportPosition();
		var wp = ScreenTools.fixedViewportToWorldPosition( xx, inPos.z, cam );
        // The distance is measured on the plane at inPos.z, so the mouse point and inPos share the
        // same depth.
        return (Vector3.Distance(wp, inPos));
        
    }

    public static Vector3 worldToViewportPosition(Vector3 world, Camera cam=null)
    {
        if (cam == null){cam = CachedAccess.mainCamera;}
        return cam.WorldToViewportPoint(world);
    }
}

/*
 * Destroys its game object once no camera has rendered it for MaxInvisibleTime seconds.
 * OnWillRenderObject resets the timer whenever a camera is about to render it.
 */
using System;
using UnityEngine;

public class DestroyWhenNotVisible : MonoBehaviour
{
    public int MaxInvisibleTime = 1;

    private float invisibleTime;

    private void Update()
    {
        // A missing or disabled renderer pauses the timer without resetting it.
        if (base.renderer == null || !base.renderer.enabled)
        {
            return;
        }
        this.invisibleTime += UnityEngine.Time.deltaTime;
        if (this.invisibleTime >= this.MaxInvisibleTime)
        {
            UnityEngine.Object.DestroyObject(base.gameObject);
        }
    }

    private void OnWillRenderObject()
    {
        this.invisibleTime = 0f;
    }
}

/*
 * Fades each entity in with t, staggered by its position, so entities further right and lower
 * appear later.
 */
using UnityEngine;

public class GUILayerTransitionAlpha : GUILayerTransition
{
    public override void applyTransition(float t)
    {
        foreach (UI current in this.layer.entities)
        {
            if (current.skipTransition)
            {
                current.transitionAlpha = 1f;
            }
            else
            {
                // For x=5, y=5 the delay is 0.75, so at t=1 alpha is 0.25; entities wider than
                // half the screen skip the stagger.
                float delay = (current.x + current.y) / 10f - 0.25f;
                if (current.width > UI.screenWidth / 2f)
                {
                    delay = 0f;
                }
                current.transitionAlpha = Mathf.Clamp01(t - delay);
            }
        }
    }
}

/*
 * Moves each floating entity's render offset by combining a slow sine drift, a spring nudged by
 * mouse movement over the entity, and a slide in or out tied to the transition value t. Per-entity
 * state lives in floatInformation, is created the first time an entity is seen and is kept across
 * calls, so applyTransition must run once per frame for drift and spring to advance.
 * lastMousePosition carries the mouse position from the end of one call to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILayerTransitionFloat : GUILayerTransition
{
    /// <summary>
    /// Advances by 0.1 per applyTransition call and drives the drift sines.
    /// </summary>
    public float floatTicks;

    public Vector3 lastMousePosition;

    public Dictionary<UI, FloatInformation> floatInformation = new Dictionary<UI, FloatInformation>();

    /// <summary>
    /// A random point in a 16 by 9 area; entities slide toward or away from it during transitions.
    /// </summary>
    public float pointx = UnityEngine.Random.Range(0f, 16f);

    public float pointy = UnityEngine.Random.Range(0f, 9f);

    public bool doTransitionOffset = true;

    public override void applyTransition(float t)
    {
        this.floatTicks += 0.1f;
        foreach (UI entity in this.layer.entities)
        {
            if (entity.shouldFloat)
            {
                // A quarter of the alpha transition's stagger: for x=5, y=5 it is (1 - 0.25) / 4 =
                // 0.1875.
                float delay = (entity.x + entity.y) / 10f - 0.25f;
                delay /= 4f;
                if (!this.floatInformation.ContainsKey(entity))
                {
                    this.floatInformation[entity] = new FloatInformation();
                    // The slide offset is the unit vector from the random point to the entity,
                    // scaled to length 4.
                    float dx = entity.x - this.pointx;
                    float dy = entity.y - this.pointy;
                    float distance = Mathf.Sqrt(dx * dx + dy * dy);
                    dx /= distance;
                    dy /= distance;
                    this.floatInformation[entity].transitionOffsetX = dx * 4f;
                    this.floatInformation[entity].transitionOffsetY = dy * 4f;
                }
                FloatInformation floatInformation = this.floatInformation[entity];
                // Reduced detail and anchored entities skip drift and spring and get only the
                // transition slide.
                if (GameConfig.reducedDetail || entity.anchor)
                {
                    entity.renderoffx = 0f;
                    entity.renderoffy = 0f;
                    if (this.doTransitionOffset)
                    {
                        if (this.layer.fadeDirection > 0f)
                        {
                            // Fading in, the offset shrinks from the full slide offset to zero as
                            // (t - delay) / 2 rises; fading out, the input is reversed, so the
                            // offset grows from zero.
                            float progress = Interpolation.dampenInterpolateLock(0f, 1f, (t - delay) / 2f);
                            entity.renderoffx += Interpolation.linear(floatInformation.transitionOffsetX, 0f, progress);
                            entity.renderoffy += Interpolation.linear(floatInformation.transitionOffsetY, 0f, progress);
                        }
                        else
                        {
                            float progress = Interpolation.squareSquareInterpolateLock(0f, 1f, 1f - (t - delay) / 2f);
                            entity.renderoffx += Interpolation.linear(0f, floatInformation.transitionOffsetX, progress);
                            entity.renderoffy += Interpolation.linear(0f, floatInformation.transitionOffsetY, progress);
                        }
                    }
                }
                else
                {
                    // Within one unit of the mouse, the spring is pushed only during the first 19
                    // frames; bounceFrameLimit resets once the mouse moves away.
                    if (entity.mouseRelativePosition().magnitude < 1f)
                    {
                        floatInformation.bounceFrameLimit++;
                        if (floatInformation.bounceFrameLimit < 20)
                        {
                            Vector3 mouseDelta = MouseTools.UIMousePosition() - this.lastMousePosition;
                            float scale = 0.01f * entity.dampen / (entity.width + entity.height);
                            // The square root softens large moves and keeps the sign, so a delta
                            // of 4 becomes 2 times scale; larger or less dampened entities get a
                            // smaller push.
                            mouseDelta.x = Mathf.Sign(mouseDelta.x) * Mathf.Sqrt(Mathf.Abs(mouseDelta.x)) * scale;
                            mouseDelta.y = Mathf.Sign(mouseDelta.y) * Mathf.Sqrt(Mathf.Abs(mouseDelta.y)) * scale;
                            floatInformation.springPhysics.addForce(mouseDelta);
                        }
                    }
                    else
                    {
                        floatInformation.bounceFrameLimit = 0;
                    }
                    floatInformation.springPhysics.update();
                    // Drift adds a sine each frame, so the offset follows the running sum of the
                    // sine rather than the sine itself.
                    floatInformation.cumx += Mathf.Sin((this.floatTicks - floatInformation.offa) * floatInformation.speed) * floatInformation.magx * entity.dampen;
                    floatInformation.cumy += Mathf.Sin((this.floatTicks - floatInformation.offb) * floatInformation.speed) * floatInformation.magy * entity.dampen;
                    // A linked entity that already has an entry supplies the drift, slide and
                    // spring values, so both move together; this entity's own state is still
                    // advanced above.
                    if (entity.link != null && this.floatInformation.ContainsKey(entity.link))
                    {
                        floatInformation = this.floatInformation[entity.link];
                    }
                    entity.renderoffx = floatInformation.cumx;
                    entity.renderoffy = floatInformation.cumy;
                    if (this.doTransitionOffset)
                    {
                        if (this.layer.fadeDirection > 0f)
                        {
                            float progress = Interpolation.dampenInterpolateLock(0f, 1f, (t - delay) / 2f);
                            entity.renderoffx += Interpolation.linear(floatInformation.transitionOffsetX, 0f, progress);
                            entity.renderoffy += Interpolation.linear(floatInformation.transitionOffsetY, 0f, progress);
                        }
                        else
                        {
                            float progress = Interpolation.squareSquareInterpolateLock(0f, 1f, 1f - (t - delay) / 2f);
                            entity.renderoffx += Interpolation.linear(0f, floatInformation.transitionOffsetX, progress);
                            entity.renderoffy += Interpolation.linear(0f, floatInformation.transitionOffsetY, progress);
                        }
                    }
                    entity.renderoffx += floatInformation.springPhysics.pos.x;
                    entity.renderoffy += floatInformation.springPhysics.pos.y;
                    // Model displays also tilt by the final offset, unless setRotation is set:
                    // renderoffx 0.01 with dampen 1 gives a z angle of 2.5 degrees.
                    if (entity is UIModelDisplay)
                    {
                        UIModelDisplay modelDisplay = entity as UIModelDisplay;
                        if (modelDisplay.model != null && !modelDisplay.setRotation)
                        {
                            Vector3 eulerAngles = modelDisplay.model.transform.eulerAngles;
                            eulerAngles.z = entity.renderoffx * 250f * modelDisplay.dampen;
                            eulerAngles.y = entity.renderoffy * 120 * modelDisplay.dampen;
                            modelDisplay.model.transform.eulerAngles = eulerAngles;
                        }
                    }
                }
            }
        }
        // Taken after all entities, so the next call's mouse delta covers exactly one call.
        this.lastMousePosition = MouseTools.UIMousePosition();
    }
}

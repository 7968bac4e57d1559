/*
 * Holds one entity's state for the floating animation: accumulated drift, a spring offset, a
 * bounce counter, and a random phase, amplitude and speed drawn when each instance is created.
 */
using System;
using UnityEngine;

public class FloatInformation
{
    public float cumx;

    public float cumy;

    public int bounceFrameLimit;

    public SpringPhysics springPhysics = new SpringPhysics();

    public float offa = UnityEngine.Random.Range(0f, 100f);

    public float offb = UnityEngine.Random.Range(0f, 100f);

    /// <summary>
    /// Drift amplitude ends up between 0 and 0.0005.
    /// </summary>
    public float magx = UnityEngine.Random.Range(0f, 0.1f) / 200f;

    public float magy = UnityEngine.Random.Range(0f, 0.1f) / 200f;

    public float speed = UnityEngine.Random.Range(0.25f, 0.5f);

    /// <summary>
    /// GUILayerTransitionFloat overwrites both transition offsets when it creates an instance.
    /// </summary>
    public float transitionOffsetX = UnityEngine.Random.Range(-8f, -4f);

    public float transitionOffsetY = UnityEngine.Random.Range(8f, 4f);
}

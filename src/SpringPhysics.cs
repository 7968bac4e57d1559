/*
 * A damped spring that pulls pos back to zero; addForce kicks the velocity, and update advances
 * the spring by one step.
 */
using UnityEngine;

public class SpringPhysics
{
    public Vector3 pos = Vector3.zero;

    public Vector3 dpos = Vector3.zero;

    public float force = 0.01f;

    public float dampening = 0.9f;

    public void addForce(Vector3 f)
    {
        this.dpos += f;
    }

    public void update()
    {
        // From pos 1 at rest, one step gives dpos -0.009 and pos 0.991.
        this.dpos += -this.pos * this.force;
        this.dpos *= this.dampening;
        this.pos += this.dpos;
    }
}

/*
 * Applies bleeding damage to a hit item that has the named property and lies within 60 degrees of
 * direction, since the dot product of the normalized vectors must exceed 0.5.
 */
using UnityEngine;

public class ItemPropertyCauseDamage : ItemProperty
{
    public Vector3 direction = Vector3.up;

    public override void handleHit(Item other)
    {
        base.handleHit(other);

        if(other.hasProperty("动物")) {
            if(Vector3.Dot((other.gameObject.transform.position - item.transform.position).normalized, direction.normalized) > 0.5f) {
                other.damage(new ItemPropertyDamageBleeding(), new Vector3());
            }
        }
    }
}

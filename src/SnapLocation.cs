/*
 * Pairs a position with a rotation as a plain data record.
 */
using UnityEngine;

public class SnapLocation
{
    public Vector3 position;

    public Quaternion rotation;
}

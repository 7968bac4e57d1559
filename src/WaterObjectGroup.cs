/*
 * Collects game objects in objectList; computeArray then copies them into parallel arrays of
 * objects, transforms and x positions that share each index.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterObjectGroup
{
    public GameObject[] objects;

    public Transform[] transforms;

    public List<GameObject> objectList = new List<GameObject>();

    public float[] xpositions;

    public void computeArray()
    {
        // The arrays stay null until this runs, and x positions are captured at call time, so
        // later moves need another call.
        this.objects = new GameObject[this.objectList.Count];
        this.transforms = new Transform[this.objectList.Count];
        this.xpositions = new float[this.objectList.Count];
        int index = 0;
        foreach (GameObject current in this.objectList)
        {
            this.objects[index] = current;
            this.transforms[index] = current.transform;
            this.xpositions[index] = current.transform.position.x;
            index++;
        }
    }
}

/*
 * A named child entry: existence flag, item definition and local position.
 */
using UnityEngine;

public class ItemHeirachyChild {

    public string name;
    public bool exists;
    public ItemDefinition definition;
    public Vector3 localPosition = new Vector3(-100000000, 0, 0);

}

/*
 * Pairs a material name with a fallback name, both empty by default.
 */
using UnityEngine;

public class ItemMaterial {

    public string name = string.Empty;
    public string fallback = string.Empty;
}

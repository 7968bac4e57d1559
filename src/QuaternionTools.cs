/*
 * Declares an empty class with only a parameterless constructor.
 */
using UnityEngine;

public class QuaternionTools
{
    public QuaternionTools()
    {
    }
}

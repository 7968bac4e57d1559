/*
 * Declares an empty class with only a default constructor.
 */
using UnityEngine;

public class BlockDeformationDefinition
{
    public BlockDeformationDefinition()
    {
    }
}

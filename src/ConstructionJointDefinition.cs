/*
 * Holds three joint options, defaulting to single, motorless, and stopFloat on.
 */
using UnityEngine;

public class ConstructionJointDefinition {

    public bool allowMultiple = false;

    public bool motor = false;

    public bool stopFloat = true;
}

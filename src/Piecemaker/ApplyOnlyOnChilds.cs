/*
 * Declares two marker attributes with no members or data.
 */
using System;

namespace Piecemaker
{
    public class ApplyOnlyOnChildsAttribute : Attribute { }

    public class ApplyOnlyOnLastChildAttribute : Attribute { }
}

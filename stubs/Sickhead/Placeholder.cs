// Stand-in for the Sickhead.Engine.Util namespace, which the game only names in usings.
namespace Sickhead.Engine.Util
{
    internal static class Placeholder { }
}

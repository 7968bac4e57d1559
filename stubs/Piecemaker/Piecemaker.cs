// Stand-in for the Piecemaker fracture tool's Settings and ApplyTargetType, named in the game's LevelPropertyApplicator.
namespace Piecemaker
{
    public class Settings { }

    public enum ApplyTargetType { }
}

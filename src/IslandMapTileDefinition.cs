/// <summary>
/// One island map grid cell with coordinates, type, filled and coastal flags, and ocean distance.
/// </summary>
public class IslandMapTileDefinition
{
	public static IslandMapTileDefinition create()
	{
		return new IslandMapTileDefinition();
	}

	public string type = string.Empty;

	public int x;

	public int y;

	public bool filled;

	public bool coastal;

	public float oceanDistance;
}

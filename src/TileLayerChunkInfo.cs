/// <summary>
/// Plain holder for a chunk's startx and endx integer bounds.
/// </summary>
public class TileLayerChunkInfo{
	public TileLayerChunkInfo(){
	}

	public int startx;
	public int endx;
}

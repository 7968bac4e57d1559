/*
 * Holds a tile's colour and the four UV corners that TileMap copies into its mesh, in its vertex
 * corner order. setTile picks a cell from a texture atlas grid and can turn it in quarter turns;
 * the constructor selects the whole texture.
 */
using UnityEngine;

public class TileMapTile
{
	public TileMapTile()
	{
		this.setTile(0, 0, 1, 1, 0, 0.01f);
	}

	public float rotatex(float x, float y, int rotation)
	{
		if (rotation == 0)
		{
			return x;
		}
		if (rotation == 1)
		{
			return y;
		}
		if (rotation == 2)
		{
			return -x;
		}
		return -y;
	}

	public float rotatey(float x, float y, int rotation)
	{
		if (rotation == 0)
		{
			return y;
		}
		if (rotation == 1)
		{
			return -x;
		}
		if (rotation == 2)
		{
			return -y;
		}
		return x;
	}

	public Vector2 rotateVector(Vector2 vec, float rot)
	{
		// Converts degrees to radians. Positive angles turn clockwise, so (1, 0) at 90 degrees
		// becomes (0, -1).
		rot *= 0.017453292f;
		float rotatedX = Mathf.Cos(rot) * vec.x + Mathf.Sin(rot) * vec.y;
		float rotatedY = -Mathf.Sin(rot) * vec.x + Mathf.Cos(rot) * vec.y;
		return new Vector2(rotatedX, rotatedY);
	}

	public void setTile(int x, int y, int width, int height, int rotation = 0, float feather = 0.01f)
	{
		// Flips y so that row 0 is the top of the atlas; feather insets each edge, so cell (0, 0)
		// of a 1 by 1 grid spans 0.01 to 0.99.
		y = height - 1 - y;
		float left = (float)x / (float)width + feather;
		float right = (float)(x + 1) / (float)width - feather;
		float bottom = (float)y / (float)height + feather;
		float top = (float)(y + 1) / (float)height - feather;
		Vector2[] corners = new Vector2[4];
		corners[0] = new Vector2(left, bottom);
		corners[1] = new Vector2(right, bottom);
		corners[2] = new Vector2(left, top);
		corners[3] = new Vector2(right, top);
		Vector2 center = new Vector2(((float)x + 0.5f) / (float)width, ((float)y + 0.5f) / (float)height);
		for (int i = 0; i < 4; i++)
		{
			corners[i] = this.rotateVector(corners[i] - center, (float)(rotation * 90)) + center;
		}
		this.uvs = corners;
	}

	public Vector2[] uvs;

	public Color color = Color.white;
}

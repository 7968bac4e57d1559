/*
 * Draws a grid of coloured, textured quads as one mesh, one quad per TileMapTile. setTiles turns
 * the tile array into vertex, index, colour and UV arrays and writes them to the mesh, calling
 * setup first if no GameObject exists yet. An optional tform delegate remaps each vertex position
 * before it is stored.
 */
using UnityEngine;

public class TileMap
{
	public delegate Vector2 TFormDelegate(Vector2 inv);

	public TileMap()
	{
	}

	/// <summary>
	/// Makes a 10 by 10 white grid whose alpha follows the column. The tile at j*10+i sits in
	/// column i, so column 0 is fully transparent and column 9 has alpha 0.9.
	/// </summary>
	public static TileMap create()
	{
		TileMap tileMap = new TileMap();
		tileMap.setup();
		TileMapTile[] tiles = new TileMapTile[100];
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 10; j++)
			{
				TileMapTile tileMapTile = new TileMapTile();
				tileMapTile.color = new Color(1f, 1f, 1f, (float)i / 10f);
				tiles[j * 10 + i] = tileMapTile;
			}
		}
		tileMap.setTiles(10, 10, tiles);
		return tileMap;
	}

	public void setup()
	{
		this.displayObject = new GameObject();
		this.displayObject.name = "TileMap";
		this.meshRenderer = this.displayObject.AddComponent("MeshRenderer") as MeshRenderer;
		this.meshFilter = this.displayObject.AddComponent("MeshFilter") as MeshFilter;
		this.mesh = this.meshFilter.mesh;
		this.meshRenderer.material = ResourcesTools.Load("TileMapMaterial") as Material;
	}

	public void setTiles(int width, int height, TileMapTile[] tiles)
	{
		if (this.displayObject == null)
		{
			this.setup();
		}
		this.width = width;
		this.height = height;
		this.tiles = tiles;
		// tiles.Length must not exceed width*height, because every array here is sized from width
		// and height.
		Vector3[] vertices = new Vector3[width * height * 4];
		int[] triangles = new int[width * height * 2 * 3];
		Vector2[] uvs = new Vector2[width * height * 4];
		Color[] colors = new Color[width * height * 4];
		float tileWidth = 0.5f;
		float tileHeight = 0.5f;
		for (int i = 0; i < tiles.Length; i++)
		{
			TileMapTile tileMapTile = tiles[i];
			int column = i % width;
			// Tiles are row-major and centred on the origin. With width and height 10, tile 23 is
			// column 3, row 2, and its lower-left corner is at (-2, -3).
			int row = (i - column) / width;
			float left = (float)column - (float)width / 2f;
			float bottom = (float)row - (float)height / 2f;
			tileHeight = 1f;
			tileWidth = 1f;
			vertices[i * 4] = new Vector3(left, bottom);
			vertices[i * 4 + 1] = new Vector3(left + tileWidth, bottom);
			vertices[i * 4 + 2] = new Vector3(left, bottom + tileHeight);
			vertices[i * 4 + 3] = new Vector3(left + tileWidth, bottom + tileHeight);
			// tform must be set before setTiles for it to affect the mesh.
			if (this.tform != null)
			{
				for (int j = i * 4; j <= i * 4 + 3; j++)
				{
					vertices[j] = this.tform(vertices[j]);
				}
			}
			colors[i * 4] = tileMapTile.color;
			colors[i * 4 + 1] = tileMapTile.color;
			colors[i * 4 + 2] = tileMapTile.color;
			colors[i * 4 + 3] = tileMapTile.color;
			// The quad is split into triangles (0,1,2) and (3,2,1), which share the edge between
			// corners 1 and 2.
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 2;
			triangles[i * 6 + 3] = i * 4 + 3;
			triangles[i * 6 + 4] = i * 4 + 2;
			triangles[i * 6 + 5] = i * 4 + 1;
			uvs[i * 4] = tileMapTile.uvs[0];
			uvs[i * 4 + 1] = tileMapTile.uvs[1];
			uvs[i * 4 + 2] = tileMapTile.uvs[2];
			uvs[i * 4 + 3] = tileMapTile.uvs[3];
		}
		this.mesh.vertices = vertices;
		this.mesh.triangles = triangles;
		this.mesh.colors = colors;
		this.mesh.uv = uvs;
		this.mesh.RecalculateNormals();
	}

	public GameObject displayObject;

	public MeshRenderer meshRenderer;

	public MeshFilter meshFilter;

	public Mesh mesh;

	public int width;

	public int height;

	public TileMapTile[] tiles;

	public TileMap.TFormDelegate tform;
}

using UnityEngine;

/// <summary>
/// A source mesh's buffers, queued by MeshTools to be merged into a target mesh.
/// </summary>
public class MeshCombineInfo {
	public Vector3[] sourceVertices;
	public Vector3[] sourceNormals;
	public Vector2[] sourceUVs;
	public Vector2[] sourceUV1s;
	public Vector2[] sourceUV2s;
	public int[] sourceTriangles;
	public Color[] sourceColors;
	public Vector4[] sourceTangents;
}

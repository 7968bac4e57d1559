// Stand-in for the mesh slicer library (not the original): cuts a mesh's triangles by a plane into the two sides.
using System.Collections.Generic;
using UnityEngine;
using MeshUtilities;

public class Slicer {
	public VirtualMesh[] Slice(VirtualMesh mesh, Plane plane, SliceSettings settings) {
		VirtualMesh above = new VirtualMesh(), below = new VirtualMesh();
		Dictionary<int, int> aboveMap = new Dictionary<int, int>(), belowMap = new Dictionary<int, int>();
		for (int t = 0; t + 2 < mesh.Triangles.Count; t += 3) {
			int[] idx = { mesh.Triangles[t], mesh.Triangles[t + 1], mesh.Triangles[t + 2] };
			float[] d = new float[3];
			int aboveCount = 0;
			for (int k = 0; k < 3; k++) {
				d[k] = plane.GetDistanceToPoint(mesh.Vertices[idx[k]]);
				if (d[k] >= 0) aboveCount++;
			}
			if (aboveCount == 3) { above.AddTriangle(mesh, aboveMap, idx[0], idx[1], idx[2]); continue; }
			if (aboveCount == 0) { below.AddTriangle(mesh, belowMap, idx[0], idx[1], idx[2]); continue; }
			// Rotate so the vertex alone on its side comes first; the winding is kept.
			bool loneAbove = aboveCount == 1;
			int lone = 0;
			while ((d[lone] >= 0) != loneAbove) lone++;
			int a = idx[lone], b = idx[(lone + 1) % 3], c = idx[(lone + 2) % 3];
			float da = d[lone], db = d[(lone + 1) % 3], dc = d[(lone + 2) % 3];
			VirtualMesh loneSide = loneAbove ? above : below, pairSide = loneAbove ? below : above;
			Dictionary<int, int> loneMap = loneAbove ? aboveMap : belowMap, pairMap = loneAbove ? belowMap : aboveMap;
			float tab = da / (da - db), tac = da / (da - dc);
			int ab1 = loneSide.AddLerp(mesh, a, b, tab), ac1 = loneSide.AddLerp(mesh, a, c, tac);
			loneSide.Triangles.AddRange(new[] { loneSide.Map(mesh, loneMap, a), ab1, ac1 });
			int ab2 = pairSide.AddLerp(mesh, a, b, tab), ac2 = pairSide.AddLerp(mesh, a, c, tac);
			int pb = pairSide.Map(mesh, pairMap, b), pc = pairSide.Map(mesh, pairMap, c);
			pairSide.Triangles.AddRange(new[] { ab2, pb, pc, ab2, pc, ac2 });
		}
		above.RecalculateBounds();
		below.RecalculateBounds();
		return new[] { above, below };
	}
}

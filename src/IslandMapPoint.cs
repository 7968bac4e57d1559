/*
 * Builds map-layer point markers tinted light grey and drawn with an alpha-blended, vertex-lit
 * particle shader; each can carry an IslandMapPointDefinition, and update adds nothing to the base
 * UI update.
 */
using UnityEngine;

public class IslandMapPoint : UI
{
	public IslandMapPoint()
	{
	}

	public static IslandMapPoint createPoint()
	{
		IslandMapPoint islandMapPoint = new IslandMapPoint();
		islandMapPoint.setup();
		islandMapPoint.setTexture("point");
		islandMapPoint.displayObject.layer = GameConfig.layerMap;
		islandMapPoint.baseColor = new Color(0.7f, 0.7f, 0.7f);
		islandMapPoint.displayObject.renderer.material.shader = Shader.Find("Particles/VertexLit Alpha+Blended");
		return islandMapPoint;
	}

	public override void update()
	{
		base.update();
	}

	public IslandMapPointDefinition definition;
}

/*
 * Draws a map path as a tile-mesh model inside the UI. setup builds a TileMap whose vertices are
 * bent by the path definition's curveVector and fills it with one randomly chosen band of the path
 * texture. It then wraps the mesh in a UIModelDisplay drawn on the map layer. Each update copies
 * the element's position, alpha and rotation onto that display and rescales the mesh from the
 * element's width and height. The destroy, bringToFront and render-group overrides forward to the
 * display, so the two stay in step.
 */
using UnityEngine;

public class IslandMapPath : UI
{
	public IslandMapPathDefinition definition;
	public TileMap tm;
	public int tileWidth = 10;
	public int tileHeight = 4;
	public UIModelDisplay md;
	public Vector3 oldScale;
	public int flash = 0;
	/// <summary>
	/// This is the height that maps to the mesh's original Y scale. update divides by it, so it
	/// must be set to a positive value before the first update.
	/// </summary>
	public float initialHeight = -1f;
	
	public IslandMapPath ()
	{
	}

	public override void setup ()
	{
		base.setup ();
		tm = new TileMap ();
		tm.tform = definition.curveVector;
		tm.setTiles (tileWidth, tileHeight, generateTiles ());
		MaterialTools.setTexture (tm.displayObject, "path", string.Empty, false);
		md = UIModelDisplay.createModelDisplay ();
		md.model = tm.displayObject;
		md.textureName = "模型显示";
		tm.displayObject.renderer.material.shader = Shader.Find ("Particles/VertexLit Alpha+Blended");
		md.shouldFloat = false;
		md.updateLocation (true);
		md.setScale = false;
		md.layer = GameConfig.layerMap;
		// The mesh's scale is saved once here, so update can multiply it by width and height
		// instead of compounding them.
		oldScale = tm.displayObject.transform.localScale;
		md.baseColor = new Color (0.7f, 0.7f, 0.7f, 1f);
		GameObjectTools.setColor (md.model, md.baseColor);
	}

	public TileMapTile[] generateTiles ()
	{
		// The texture is treated as 10 bands, each tileHeight rows tall, and one band is chosen
		// per path.
		int section = Random.Range (0, 10);
		TileMapTile[] ret = new TileMapTile[tileWidth * tileHeight];
		for (int x = 0; x < tileWidth; x++) {
			for (int y = 0; y < tileHeight; y++) {
				ret [y * tileWidth + x] = new TileMapTile ();
				// Rows are flipped inside the chosen band. With tileHeight 4 and band 3, y 0
				// samples row 15 and y 3 samples row 12, out of 40 rows.
				ret [y * tileWidth + x].setTile (x, section * tileHeight + tileHeight - y - 1, tileWidth, 10 * tileHeight, 0, 0f);
			}
		}
		return ret;
	}

	public override void bringToFront ()
	{
		base.bringToFront ();
		md.bringToFront ();
	}

	public override void destroy ()
	{
		base.destroy ();
		md.destroy ();
	}

	public override void setRenderGroup (UIRenderGroup rg)
	{
		base.setRenderGroup (rg);
		if (md != null) {
			md.setRenderGroup (rg);
		}
	}

	public override void update ()
	{
		base.update ();
		// flash counts down once per update and stops at zero.
		flash--;
		if (flash < 0) {
			flash = 0;
		}
		dampen = 0;
		md.x = x;
		md.y = y;
		// The Y scale is height / initialHeight. For example, height 20 with initialHeight 10
		// doubles the saved Y scale.
		md.model.transform.localScale = new Vector3 (oldScale.x * width, oldScale.y * height / initialHeight, 1);
		md.baseAlpha = baseAlpha;
		md.rotation = rotation;
		md.setRotation = true;
		md.dampen = 0;
		md.setModelAlpha = true;
	}
}

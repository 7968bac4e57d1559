/// <summary>
/// Player icon on the map layer: each update zeroes dampen after the base update, and face eases
/// the rotation toward a point.
/// </summary>
public class IslandMapIcon : UI
{
	public IslandMapIcon()
	{
	}

	public override void update()
	{
		base.update();
		this.dampen = -0f;
	}

	public static IslandMapIcon createIslandMapIcon()
	{
		IslandMapIcon icon = new IslandMapIcon();
		icon.setup();
		icon.displayObject.layer = GameConfig.layerMap;
		icon.setTexture("map-icon-player");
		return icon;
	}

	public void face(global::UnityEngine.Vector2 pos)
	{
		float radians = global::UnityEngine.Mathf.Atan2(this.parentOffsetY - pos.y, this.parentOffsetX - pos.x);
		// Atan2 gives the angle of the vector from pos to the icon; this converts it to degrees
		// and offsets it by 90 before easing toward it at rate 20.
		float angle = radians * 180f / 3.1415927f + 90f;
		this.rotation = Interpolation.tendTowardsAngle(this.rotation, angle, 20f);
	}
}

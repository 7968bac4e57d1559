/// <summary>
/// Registers the construction plank twobyfour as a wooden item usable for building.
/// </summary>
public class ItemPropertiesGeneratorWorkbench : ItemPropertiesGenerator
{
    public override void generate()
    {
        ip = create("twobyfour");
        ip.displayName = "施工木板";
        ip.displayDescription = "实木板，用于建筑物的墙壁";
        mats(ip, "wood");
        ip.addProperty(new ItemPropertyConstruction());
    }
}

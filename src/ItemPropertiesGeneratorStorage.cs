/*
 * Registers two storage crates through createStorage. It builds a record whose storage property
 * opens at a 270° x rotation, with a window sized from the given vector. generate then overwrites
 * the name-based placeholder texts on ip.
 */
using UnityEngine;
public class ItemPropertiesGeneratorStorage : ItemPropertiesGenerator
{
    public override void generate()
    {
        createStorage("bigstoragecrate", new Vector2(6f, 4.3f));
        ip.displayName = "大储藏库";
        ip.displayDescription = "物品的便捷储藏库";
        createStorage("smallstoragecrate", new Vector2(4f, 4f));
        ip.displayName = "小储藏库";
        ip.displayDescription = "物品的便捷储藏库";
    }
    public void createStorage(string name, Vector2 size)
    {
        ip = create(name);
        ip.displayName = name;
        ip.displayDescription = name;
        ItemPropertyStorage first = new ItemPropertyStorage();
        first.openRotation = new Vector3(270f, 0f, 0f);
        first.modelName = name;
        first.openWidth = size.x;
        first.openHeight = size.y;
        ip.addProperty(first);
    }
}

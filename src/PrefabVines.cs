/*
 * Hangs a rope between two rope items at the top and the raised bottom. Its length is 3.5 times
 * the square root of height, so height 16 gives 14.
 */
using UnityEngine;

public class PrefabVines : PrefabBase
{
	public override void create ()
	{
        y += 0.5f;

        Debug.Log("种植葡萄藤");
        float length = Mathf.Sqrt(height);

        int ropeLength = (int)(length*3.5f);
        Item topEnd = Item.CreateItem("rope", x, y+height);
        Item bottomEnd = Item.CreateItem("rope", x, y);
        ItemConstructorRope.setup(topEnd, bottomEnd, ropeLength);//create a rope coming down
	}
}

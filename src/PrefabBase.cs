/*
 * Base for level prefabs built from a LevelObject. It has a factory mapping four keys to
 * subclasses and helpers that lay wooden planks between two points. getPlankLength splits the
 * rounded distance into planks of length 4 plus one shorter remainder. createPlankStretch places
 * kinematic anchors and planks along the true line with no joints. createBridge steps along x,
 * takes heights from yforx and joins each anchor to its neighbouring planks through construction
 * joints. createBridge can also add a middle support and leave inner anchors non-kinematic.
 */
using UnityEngine;

public class PrefabBase {
    /// <summary>
    /// Shared z depth given to every item that createPlankStretch places.
    /// </summary>
    public static float depth = 12.0f;
    public float x;
    public float y;
    public float width;
    public float height;

    public LevelObject lobj;

    public virtual void create() { }

    /// <summary>
    /// Keys are compared exactly and checked in turn; an unknown key returns null and leaves lobj
    /// unused.
    /// </summary>
    public static PrefabBase init(string key, LevelObject lobj) {
        PrefabBase p = null;
        if(key == "support") {
            p = new PrefabSupport();
        }
        if(key == "bridge") {
            p = new PrefabBridge();
        }
        if(key == "pier") {
            p = new PrefabPier();
        }
        if(key == "vines") {
            p = new PrefabVines();
        }
        if(p == null) {
            return null;
        }
        p.lobj = lobj;
        return p;
    }

    public int[] getPlankLength(float startx, float starty, float endx, float endy) {
        float lx = endx - startx;
        float ly = endy - starty;

        float len = Mathf.Sqrt((lx * lx) + (ly * ly));

        // Example: (0,0) to (9,4) has length sqrt(97) ≈ 9.85, which rounds to 10. That gives 2
        // full planks with remainder 2, so the result is [4, 4, 2]. A length under 0.5 rounds to 0
        // and returns an empty array.
        int exactPlanks = (int)(len + 0.5f);

        int fullPlanks = exactPlanks / 4;
        int remainder = exactPlanks % 4;

        int planks = (remainder == 0 ? fullPlanks : fullPlanks + 1);
        int[] plankLength = new int[planks];

        for(int i = 0; i < plankLength.Length; i++) {
            if(i == plankLength.Length - 1 && remainder > 0) {
                plankLength[i] = remainder;
            } else {
                plankLength[i] = 4;
            }
        }

        return plankLength;
    }

    public void createPlankStretch(float startx, float starty, float endx, float endy) {
        ConstructionJointDefinition cjd = new ConstructionJointDefinition();
        cjd.allowMultiple = true;

        ItemPropertyMaterial pmat = new ItemPropertyMaterial();
        pmat.setMaterialType(MaterialTypes.getTreeWood().name);

        float lx = endx - startx;
        float ly = endy - starty;

        float len = Mathf.Sqrt((lx * lx) + (ly * ly));

        // Segments shorter than 1 create nothing; this also keeps len away from zero before it is
        // used as a divisor below.
        if(len < 1f) {
            return;
        }

        int[] plankLength = getPlankLength(startx, starty, endx, endy);

        float gap = 4.1f;

        float ldx = lx / len;
        float ldy = ly / len;

        float d = 0;

        // The loop runs once more than there are planks, so the last pass adds only the end
        // anchor. For [4, 4, 2], anchors land at distances 0.1, 4.2, 8.3 and 10.4, and planks are
        // centred at 2.1, 6.2 and 9.3.
        for(int i = 0; i <= plankLength.Length; i++) {
            float lwidth = 0;
            if(i > 0) {
                lwidth = plankLength[i - 1];
            }
            d += lwidth;
            d += 0.1f;

            float x = startx + (d * ldx);
            float y = starty + (d * ldy);

            Item p = Item.CreateItem("anchor_link", x, y);
            p.gameObject.rigidbody.isKinematic = true;
            p.gameObject.transform.eulerAngles = Vector3.zero;
            p.definition.zdepth = depth;
            p.transform.position = new Vector3(x,y,depth);
            p.definition.kinematic = true;

            Item o = null;

            if(i < plankLength.Length) {
                // Each plank is centred half its length past the anchor at distance d.
                float p1x = startx + ((d + plankLength[i] / 2f) * ldx);
                float p1y = starty + ((d + plankLength[i] / 2f) * ldy);

                o = Item.CreateItem("plank_" + plankLength[i], p1x, p1y);
                o.addProperty(pmat.clone());
                o.gameObject.rigidbody.isKinematic = true;
                o.transform.eulerAngles = Vector3.zero;
                o.transform.LookAt(new Vector3(p1x + (ldx), p1y + (ldy), 10));
                o.transform.Rotate(new Vector3(0, 90, 0));
                o.rigidbody.mass = 10f;
                o.transform.position = new Vector3(p1x, p1y, depth);
                o.definition.zdepth = depth;
                o.definition.kinematic = true;
            }
        }
    }

    public void createBridge(
        float startx,
        float starty,
        float endx,
        float endy,
        bool hasSupport,
        bool rigid) {

        ConstructionJointDefinition cjd = new ConstructionJointDefinition();
        cjd.allowMultiple = true;

        float lx = endx - startx;
        float ly = endy - starty;

        float len = Mathf.Sqrt((lx * lx) + (ly * ly));

        int[] plankLength = getPlankLength(startx, starty, endx, endy);

        float gap = 4f;

        int d = 0;

        Item previousAnchor = null;
        Item previousPlank = null;

        ItemPropertyMaterial pmat = new ItemPropertyMaterial();
        pmat.setMaterialType(MaterialTypes.getTreeWood().name);

        // d is an integer x offset, so the bridge advances by plank lengths along x rather than
        // along the slope. For [4, 4, 2] from startx 0, anchors sit at x 0, 4, 8 and 10.
        for(int i = 0; i < plankLength.Length + 1; i++) {
            float x = startx + d;
            float y = yforx(x, startx, starty, endx, endy);

            string root = "anchor_link_right";

            // The two end anchors use the anchor point item, and the far one is turned 180 degrees
            // about z.
            if(i == 0 || i == plankLength.Length) {
                root = "anchor_point_right";
            }

            Item p = Item.CreateItem(root, x, y);
            p.gameObject.rigidbody.isKinematic = true;
            p.definition.kinematic = true;
            p.gameObject.transform.eulerAngles = Vector3.zero;

            if(i == plankLength.Length) {
                p.transform.Rotate(new Vector3(0, 0, 180));
            }

            // When not rigid, only inner anchors have their definition marked non-kinematic, and
            // planks take kinematic = rigid.
            if(!rigid) {
                if(i != 0 && i != plankLength.Length) {
                    p.definition.kinematic = false;
                }
            }

            if(hasSupport) {
                // The support plank goes 3 units below the anchor at index plankLength.Length / 2,
                // using integer division; for 3 planks that is index 1.
                if(i == plankLength.Length / 2) {
                    Item plank = Item.CreateItem("plank", x, y - 3);
                    plank.gameObject.rigidbody.isKinematic = true;
                    plank.definition.kinematic = true;
                    plank.gameObject.transform.eulerAngles = Vector3.zero;
                    p.getConstructionJoint().setAttachedTo(plank, true, null);
                }
            }

            Item o = null;

            if (i < plankLength.Length)
            {
                float p1x = x + (plankLength[i] / 2f);
                float p1y = yforx(p1x, startx, starty, endx, endy);

                float p2x = x + ((plankLength[i] + gap) / 2f);
                float p2y = yforx(p2x, startx, starty, endx, endy);

                o = Item.CreateItem("plank_" + plankLength[i], p1x, p1y);
                o.gameObject.rigidbody.isKinematic = true;
                o.transform.eulerAngles = Vector3.zero;
                o.transform.LookAt(new Vector3(p1x + (gap / 2f), p2y, 10));
                o.transform.Rotate(new Vector3(0, 90, 0));
                o.addProperty(pmat.clone());
                o.rigidbody.mass = 10f;
                o.definition.kinematic = rigid;

                // Each anchor attaches to the plank on its right here and, below, to the previous
                // plank on its left, so every plank is joined at both ends.
                p.getConstructionJoint().setAttachedTo(o, true, cjd);
            }

            if (previousPlank != null) {
                p.getConstructionJoint().setAttachedTo(previousPlank, true, cjd);
            }

            previousAnchor = p;
            previousPlank = o;
            if (i < plankLength.Length) {
                d += plankLength[i];
            }
        }
    }

    /// <summary>
    /// Linear interpolation of y along the start-to-end line; for (0,0) to (10,5), x = 4 gives 2.
    /// </summary>
    public float yforx(float x, float startx, float starty, float endx, float endy) {
        float a = (x - startx) / (endx - startx);
        return starty + ((endy - starty) * a);
    }
}

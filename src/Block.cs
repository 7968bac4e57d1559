/*
 * Places at most one decorative overlay prefab on a map block. The choice comes from hashing the
 * level's seed with the block's grid coordinates, so a block gets the same result on each build.
 * createOverlays reads candidate overlay names and offsets from the block's behaviour and checks
 * placement through overlayValidForLocation against BlockMap.current. It then loads the prefab
 * from Resources, positions and tilts it, and registers it in Level.current.decorations.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public int x;

    public int y;

    public BlockMap map;

    public BlockBehaviour behaviour;

    public int num;

    public bool destroyed;

    public string cachedName;

    public GameObject particles;

    public int ticks;

    public bool onLeft;

    public bool onRight;

    public bool onTop;

    public bool onBottom;

    public void createOverlays()
    {
        if (behaviour == null)
        {
            return;
        }

        // Both lookups hash the same "seed,x,y" key, so whether a block gets an overlay and which
        // one it gets are both fixed per location.
        if (behaviour.overlayPossibilities.Length > 0 && Tools.jenkinsRange(Level.current.jenkinsSeed + "," + x.ToString() + "," + y.ToString(), 0, 4) == 2)
        {
            int overlayIndex = Tools.jenkinsRange(Level.current.jenkinsSeed + "," + x.ToString() + "," + y.ToString(), 0, behaviour.overlayPossibilities.Length - 1);

            string overlay = behaviour.overlayPossibilities[overlayIndex];

            if (!overlayValidForLocation(overlay))
            {
                return;
            }

            Object box = Resources.Load("boxes/" + overlay);

            if (box == null)
            {
                return;
            }

            GameObject gob = Instantiate(box) as GameObject;

            gob.transform.localScale = new Vector3(2.55f, 2.55f, 2.55f);

            gob.transform.position = new Vector3(transform.position.x + behaviour.overlayLocationX * 0.5f, transform.position.y + (behaviour.overlayLocationY) * 0.7f, transform.position.z);

            // Converts the offset direction to degrees: an offset of (0, 1) gives 0 and (1, 0)
            // gives 90. The angle is added on the X axis.
            float angle = Mathf.Atan2(behaviour.overlayLocationX, behaviour.overlayLocationY) * 180.0f / Mathf.PI;

            Level.current.decorations.Add(gob);

           gob.transform.eulerAngles += new Vector3(angle, 0, 0);

           gob.name += " (instantiated in block";
        }
    }

    void Start()
    {
    }

    public bool overlayValidForLocation(string overlay)
    {
        if (overlay.Contains("blob-4"))
        {
            // A "blob-4" overlay needs all five cells from x-2 to x+2 on its row occupied. Cells
            // off the map count as occupied because anythingAt returns true there.
            for (int i = x - 2; i <= x + 2; i++)
            {
                if (!BlockMap.current.anythingAt(i, y))
                {
                    return false;
                }
            }

            return true;
        }

        return true;
    }

    void Update()
    {
    }

}

/*
 * Describes an axis-aligned rectangle in a level, with its corner at x,y, a name and string
 * properties. The point tests use strict comparisons, so a point on an edge counts as outside.
 * horizontallyAligned decides whether the object sits nearer the left or right edges or the bottom
 * or top edges of Level.current's bounds. getMapSide and levelSide report that side as a sign or a
 * letter.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class LevelObject
{
    public string name;
    public float x;
    public float y;
    public float width;
    public float height;
    public Dictionary<string, string> properties = new Dictionary<string, string>();

    public LevelObject()
    {
    }

    /// <summary>
    /// Draws only the two vertical edges at z 10: green when horizontally aligned, red otherwise.
    /// </summary>
    public void displayDebugRect()
    {
        Color c = Color.red;
        if (horizontallyAligned())
        {
            c = Color.green;
        }

        Debug.DrawLine(new Vector3(x, y, 10), new Vector3(x, y + height, 10), c);
        Debug.DrawLine(new Vector3(x + width, y, 10), new Vector3(x + width, y + height, 10), c);
    }

    public bool pointIn(float px, float py)
    {
        if (px > x && px < x + width)
        {
            if (py > y && py < y + height)
            {
                return true;
            }
        }

        return false;
    }

    public bool pointInX(float px)
    {
        if (px > x && px < x + width)
        {
            return true;
        }

        return false;
    }

    public bool pointInY(float py)
    {
        if (py > y && py < y + height)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The buffer widens both sides; with x 0, width 10 and buffer 4, px must lie strictly between
    /// -4 and 14.
    /// </summary>
    public bool pointInXBuffer(float px, float buffer)
    {
        if (px > x - buffer && px < x + width + buffer)
        {
            return true;
        }

        return false;
    }

    public bool pointInYBuffer(float py, float buffer)
    {
        if (py > y - buffer && py < y + height + buffer)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Distances are measured from the corner x,y and are positive inside the level bounds. If
    /// either is positive the nearer axis wins, so toX 3 and toY 20 give true. When both are 0 or
    /// less, a shape wider than tall gives false.
    /// </summary>
    public bool horizontallyAligned()
    {
        var toLeft = x - Level.current.levelMinX;
        var toRight = Level.current.levelMaxX - x;
        var toBot = y - Level.current.levelMinY;
        var toTop = Level.current.levelMaxY - y;
        var toX = Mathf.Min(toLeft, toRight);
        var toY = Mathf.Min(toBot, toTop);
        if (toX > 0 || toY > 0)
        {
            return toX < toY;
        }

        if (width > height)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false while the transform's y is strictly inside the level's vertical range. Outside
    /// that range, it requires the transform and this object to be on the same side of the middle
    /// y, then checks that x lies within 4 units of the object's span.
    /// </summary>
    public bool collidingVertically(Transform transform)
    {
        if (transform.position.y < Level.current.levelMaxY)
        {
            if (transform.position.y > Level.current.levelMinY)
            {
                return false;
            }
        }

        if ((transform.position.y > Level.current.levelMiddleY) != (y > Level.current.levelMiddleY))
        {
            return false;
        }

        return pointInXBuffer(transform.position.x, 4);
    }

    /// <summary>
    /// Mirrors collidingVertically on the other axis: x must be outside the level's horizontal
    /// range, on this object's side of the middle x, and y within 4 units of its span.
    /// </summary>
    public bool collidingHorizontally(Transform transform)
    {
        if (transform.position.x < Level.current.levelMaxX)
        {
            if (transform.position.x > Level.current.levelMinX)
            {
                return false;
            }
        }

        if ((transform.position.x > Level.current.levelMiddleX) != (x > Level.current.levelMiddleX))
        {
            return false;
        }

        return pointInYBuffer(transform.position.y, 4);
    }

    /// <summary>
    /// For example, a horizontally aligned object with x below the middle gives -1.
    /// </summary>
    public int getMapSide()
    {
        if (horizontallyAligned())
        {
            return ((x < Level.current.levelMiddleX) ? (-1) : (1));
        }

        return ((y < Level.current.levelMiddleY) ? (-1) : (1));
    }

    public string levelSide()
    {
        if (horizontallyAligned())
        {
            return ((x < Level.current.levelMiddleX) ? ("L") : ("R"));
        }

        return ((y < Level.current.levelMiddleY) ? ("B") : ("T"));
    }
}

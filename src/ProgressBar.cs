/*
 * Draws a bar from two UI pieces: setup creates the child onTop, and every update sets its width
 * to width times progress, copies the bar's height and visibility, and offsets it half the bar's
 * width to the left, so a 200-wide bar at progress 0.25 gets a 50-wide child.
 */
using UnityEngine;

public class ProgressBar : UI
{
    public UI onTop;
    public float progress; // between 0 and 1, sets the progress.

    /// <summary>
    /// Build bars through createProgressBar, which runs setup; this method only logs an error and
    /// returns null.
    /// </summary>
    public static UI create()
    {
        Logging.logError("Not real UI function!");
        return null;
    }

    public override void setup()
    {
        base.setup();

        onTop = UI.create();
        onTop.handleX = -1;
        onTop.x = x - width / 2;
        onTop.setParent(this);
        onTop.visible = false;
    }

    public override void update()
    {
        base.update();
        onTop.parentOffsetX = -width / 2;
        onTop.width = width * progress;
        onTop.height = height;
        onTop.visible = visible;
    }

    public override void destroy()
    {
        onTop.destroy();
    }

    public static ProgressBar createProgressBar()
    {
        ProgressBar pb = new ProgressBar();
        pb.setup();
        return pb;
    }
}

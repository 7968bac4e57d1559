/// <summary>
/// Sizes itself to its widest and tallest child and sets every child's x and y to the center of
/// that box, so children stack on top of one another.
/// </summary>
public class LayoutOverlay : Layout
{
    public float padding;

    public override void compute()
    {
        this._height = this.greatestHeight(this.children);
        this._width = this.greatestWidth(this.children);
        int i = 0;
        int count = this.children.Count;

        while (i < count)
        {
            this.children[i].x = this._width / 2;
            this.children[i].y = this._height / 2;
            i++;
        }
    }

    public override float getWidth()
    {
        return this._width;
    }

    public override float getHeight()
    {
        return this._height;
    }
}

/// <summary>
/// A layout of fixed _width and _height that places its first child inside that box. An align value
/// of -1 sets the child's centre half the child's size from the low edge, 0 centres it, and any
/// other value pushes it to the high edge. Example: _width 2, child width 0.5, alignX 1 gives x
/// 1.75.
/// </summary>
public class LayoutPad : Layout
{
	public int alignX;

	public int alignY;

	public override float getWidth()
	{
		return this._width;
	}

	public override float getHeight()
	{
		return this._height;
	}

	public override void compute()
	{
		if (this.alignX == -1)
		{
			this.children[0].x = this.children[0].getWidth() / 2f;
		}
		else if (this.alignX == 0)
		{
			this.children[0].x = this._width / 2f;
		}
		else
		{
			this.children[0].x = this._width - this.children[0].getWidth() / 2f;
		}
		if (this.alignY == -1)
		{
			this.children[0].y = this.children[0].getHeight() / 2f;
		}
		else if (this.alignY == 0)
		{
			this.children[0].y = this._height / 2f;
		}
		else
		{
			this.children[0].y = this._height - this.children[0].getHeight() / 2f;
		}
	}
}

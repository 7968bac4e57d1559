using System.Collections.Generic;

/// <summary>
/// Base for journal pages: it tracks a page number, remembers it per tab class in a static
/// dictionary so it survives tab recreation, and destroys the UI elements listed in cleanUp when
/// the tab is torn down.
/// </summary>
public class JournalTab : Updateable
{
	public static Dictionary<string, int> lastPage = new Dictionary<string, int>();

	public List<UI> cleanUp = new List<UI>();

	public int page;

	public override void create()
	{
		base.create();
		if (JournalTab.lastPage.ContainsKey(base.GetType().Name))
		{
			this.page = JournalTab.lastPage[base.GetType().Name];
		}
	}

	public virtual bool canTurn(int direction)
	{
		return true;
	}

	public virtual void turn(int direction)
	{
		this.page += direction;
		// Saved under the class name so a new instance of the same tab reopens on this page.
		JournalTab.lastPage[base.GetType().Name] = this.page;
	}

	public override void destory()
	{
		base.destory();
		foreach (UI current in this.cleanUp)
		{
			current.destroy();
		}
	}
}

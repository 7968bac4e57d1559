/// <summary>
/// Base island property whose hooks do nothing by default; descriptions pass through unchanged,
/// chance and text give zero and empty, and clone makes a shallow member copy.
/// </summary>
public class IslandProperty {
	public IslandProperty() {
	}
	
	public virtual string modifyDescription(string descr) {
		return descr;
	}
	public virtual void init() {
	}
	public virtual void intro() {
	}
	public IslandProperty clone() {
		return base.MemberwiseClone() as IslandProperty;
	}
	public virtual float chance() {
		return 0;
	}
	
	public virtual string text() {
		return string.Empty;
	}
	
	public virtual void gameStarted() {
	}}

/// <summary>
/// When removed, logs an error message to the Unity console, then runs the base removal.
/// </summary>
public class ItemPropertyWarnRemoved : ItemProperty
{
  public override void removed()
  {
		UnityEngine.Debug.Log("错误！移除错误对象。");
    base.removed();
  }
}

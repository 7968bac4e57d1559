/// <summary>
/// Keeps the item's local transform at its values from when it was added, then removes itself after
/// 3 ticks.
/// </summary>
public class ItemPropertyChildLock : ItemProperty{
	public UnityEngine.Vector3 localPosition;
	public UnityEngine.Quaternion localRotation;
	public UnityEngine.Vector3 localScale;
	
	public override void added(){
		base.added();
		resetValues();
	}
	
	public void resetValues(){
		this.localPosition = item.transform.localPosition;
		this.localRotation = item.transform.localRotation;
		this.localScale = item.transform.localScale;
	}
	
	public override void update(){
		base.update();
		item.transform.localPosition = localPosition;
		item.transform.localRotation = localRotation;
		item.transform.localScale = localScale;
		
		if(ticks>3){
			_shouldRemove = true;
		}
	}
}

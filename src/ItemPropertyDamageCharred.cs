/// <summary>
/// Charred damage kind that adds nothing to the ItemPropertyDamage base.
/// </summary>
public class ItemPropertyDamageCharred : ItemPropertyDamage 
{
	
}

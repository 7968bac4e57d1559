/// <summary>
/// Makes a fish move at a tenth of its speed, sting a nearby player, and keep every water bound at
/// depth 10.
/// </summary>
public class ItemPropertyAnimalJellyfish : ItemPropertyAnimalFish {
	
	public override void update () {
		
		base.update();
		
		speedMult = 0.1f;
		
		damagePlayerIfClose(5f, 10);

		waterBoundsMin.z = 10;
		waterBoundsMax.z = 10;
		waterBoundsMinScared.z = 10;
		waterBoundsMaxScared.z = 10;
	}
	
}

/// <summary>
/// Drives a chicken that wanders within 8 units until the environment reports a hunter, then keeps
/// that hunter. For 30 ticks it only emotes surprise; from tick 31 on it runs away. It eats
/// nothing.
/// </summary>
public class ItemPropertyAnimalChicken : ItemPropertyAnimal {
	
	public Item hunter;
	
	/// <summary>
	/// Counted up while a hunter is known and never reset here, so surprise plays only once.
	/// </summary>
	public int surprisedTicks = 0;

	public bool hasBeenDamaged = false;

    public override string[] exceptFields () {
        return ArrayTools.concat<string>(base.exceptFields(), new string[] {
            "protect",
			"hunter"
        });
    }
	
	public override string baseAnimalName () {
		return "chicken";
	}
	
	public override void update () {

		base.update();
	
		if (paused()) {
			return;
		}

		AnimalMovementWalk mov = movement as AnimalMovementWalk;

		mov.updateMovement();
		
	
		if (dead) {
			return;
		}
	
		if (hunter == null) {
			hunter = environment.getHunter();
		}
		
		if (hunter != null) {
			surprisedTicks++;
			if (surprisedTicks > 30) {
				emote("running");
				mov.walkAwayFromTarget(hunter);
			} else {
				emote("surprised");
			}
		} else {
			mov.walkRandomly(8f);	
		}
	
		
		if (dead) {
			return;
		}
	}

	
	
	public override void added () {
		base.added();
			
		item.gameObject.transform.localScale *= UnityEngine.Random.Range(0.8f, 1.2f);
			
		AnimalMovementWalk m = new AnimalMovementWalk();
		m.item = item;

		movement = m;

	}



	
	public override void damaged () {
		hasBeenDamaged = true;
	}
	
	public override bool canEat (Item i) {
		return false;
	}
	
}

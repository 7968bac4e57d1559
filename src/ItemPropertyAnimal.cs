/*
 * The core animal property attached to an item. It owns an AnimalBehaviourEnvironment for
 * perception and food choice and an optional AnimalMovement, and relinks them to itself on add and
 * load, and the environment again every update. On first addition it creates hunger, thirst,
 * temperature and breathing properties; after loading it finds them again by property key. Each
 * update ticks death, dragging, breathing mode, emoticon and idle sounds, then decides death from
 * summed damage and poison, and picks a target while hunting.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemPropertyAnimal : ItemProperty {
	public float startx = 0;
	public float starty = 0;
	public float dir = 0.01f;
	public bool dead = false;
	public int deathTicks = 0;
	
	public int state;
	public int health;
	public int defaultHealth = 10;
	public static int stateNormal = 1;
	public static int stateHunting = 2;
	public static int stateMoving = 3;
	public static int stateFleeing = 4;
	public static int stateDead = 5;
	
	public ItemPropertyHunger hunger;
	public ItemPropertyThirst thirst;
	public ItemPropertyTemperature temperature;
	public ItemPropertyBreathing breathing;
	
	public Item target;
	
	public int nextRandomIdle = 0;
	
	public AnimalMovement movement;
	public AnimalBehaviourEnvironment environment;
	
	public Emoticon emoticon;
	
	public List<ItemPropertyDamage> Injuries = new List<ItemPropertyDamage>();
	
	public bool draggableWhenAlive = false;
	
	public string baseName = string.Empty;
	public string carcass = string.Empty;
	
	public static string locationFoot = "Foot";
	public static string locationHead = "Skull";
	public static string locationHand = "Finger";
	public static string locationChest = "Ribs";
	
	public Vector3 hoverOffset = Vector3.zero;
	
	public int lastDamaged = 0;
	
	public ItemPropertyAnimal(){
		environment = new AnimalBehaviourEnvironment();
		environment.animal = this;
	}
	
	public override void addedOrUnserialized(){
		base.addedOrUnserialized();
		if (movement!=null) movement.item = item;
		environment.animal = this;
		// The need links are excluded fields, so after loading they are null and are looked up on
		// the item rather than created again.
		if (hunger==null){
			hunger = item.getProperty("Hunger") as ItemPropertyHunger;
			thirst = item.getProperty("Thirst") as ItemPropertyThirst;
			temperature = item.getProperty("Temperature") as ItemPropertyTemperature;
			breathing = item.getProperty("Breathing") as ItemPropertyBreathing;
		}
		
		// give it a health property
		if (item.getProperty("Health")==null){
			ItemPropertyHealth ph = new ItemPropertyHealth();
			ph.currentHealth=defaultHealth;
			ph.maxHealth=defaultHealth;
			item.addProperty(ph);
		}
	}
	
	public override bool mapResetOnSwap(){
		if (item.hasProperty("Player")) return false; // don't remove player
		return true;
	}
	
	public bool paused(){
		return GameManager.isPaused();
	}
	
	public virtual string baseAnimalName() { return string.Empty; }
	
	public override void deserialized(){
		if (movement!=null) movement.item = item;
		environment.animal = this;
	}
	
	public override void added(){
		hunger = new ItemPropertyHunger();
		item.addProperty(hunger);
		thirst = new ItemPropertyThirst();
		item.addProperty(thirst);
		temperature = new ItemPropertyTemperature();
		item.addProperty(temperature);
		breathing = new ItemPropertyBreathing();
		item.addProperty(breathing);
		
		if (item.definition.dragSound==string.Empty) item.definition.dragSound = baseAnimalName()+"_drag_**";
	}
	
	public override string[] exceptFields(){
		return ArrayTools.concat(base.exceptFields(), new string[] {"target", "emoticon", "hunger", "thirst", "temperature", "breathing"});
	}
	
	public override void update(){
		if (dead)
			deathTicks++;
		
		// handle dragging if it is dragable
		if (dead || draggableWhenAlive){
			item.definition.draggable = true;
		}
		else{
			item.definition.draggable = false;
		}
		
		if (movement!=null){
			// Swimmers breathe in water. Flyers drain at 1/300 per tick outside their medium
			// instead of the default 1/3000, so they run out ten times sooner.
			if (movement is AnimalMovementSwim || this is ItemPropertyAnimalFish) {
				breathing.swims = true;
			}
			else{
				breathing.swims = false;
			}
			if (movement is AnimalMovementFly) {
				breathing.breathCapacity = 300;
			}
		}
		
		if (environment!=null){
			environment.animal = this;
			environment.update();
		}
		else{
			throw new System.Exception("动物环境为空！");
		}
		
		updateEmoticon();
		
		item.definition.windModifier = 0;
		item.definition.driftMultiplier = 0;
		
		nextRandomIdle--;
		if (!dead && nextRandomIdle<0){
			nextRandomIdle = UnityEngine.Random.Range(100,150);
			Audio.playSound(baseAnimalName()+"_idle_**", gameObject);
		}
		
		base.update();
		
		// Death check: the severities of all damage properties are summed and compared with
		// health. For example, injuries of 4 and 7 (11) against health 10 kill the animal. The die
		// sound plays only on the change to dead.
		float totalDamage = 0;
		foreach (ItemProperty ip in item.properties){
			if (ip is ItemPropertyDamage){
				ItemPropertyDamage ipd = (ItemPropertyDamage) ip;
				totalDamage += ipd.severity;
			}
		}
		if (totalDamage>item.getHealth()){
			if (!dead) Audio.playSound(baseAnimalName()+"_die_**", gameObject);
			PlayerState.milestone("kill", item.name);
			dead = true;
		}
		// Poison adds sickness damage of 1 every tick it remains, and health below zero kills.
		if (item.hasProperty("Poisoned")){
			item.damage(new ItemPropertyDamageSick(), 1);
			if (item.getHealth()<0){
				dead = true;
			}
		}
		
		if (state==stateHunting && target==null){
			target = getTarget();
		}
	}
	
	public override bool canIgnoreCollision(){ return true; }
	
	public override bool ignorePhysics(Item other){
		// Players and throwables always collide. A non-player animal skips items marked
		// SkipAnimalCollision, and anything else follows the other item's
		// ignoreCollisionWithPlayer flag.
		if (other.hasProperty("Player")) return false; // can interact with players.
		if (other.hasProperty("Throwable")) return false;
		if (item.hasProperty("Player")==false && other.hasProperty("SkipAnimalCollision")) return true;
		return other.definition.ignoreCollisionWithPlayer;
	}
	
	public override void handleCollision(Collision c){
		// Bees and fish take no impact damage. Only the first contact point is checked, and only
		// for items with a rigidbody.
		if (this is ItemPropertyAnimalBee) return; // bees have their own special rules
		if (this is ItemPropertyAnimalFish) return;
		
		foreach (ContactPoint cp in c.contacts){
			if (item.gameObject.rigidbody!=null){
				ItemPropertyDamage damage = getDamageFromContact(cp, item.lastVelocity);
				if (damage!=null) item.damage(damage);
			}
			break;
		}
		
	}
	
	public void damagePlayerIfClose(float low, float high){
		if (dead) return;
		
		float damageAmount = UnityEngine.Random.Range(low,high);
		// Vertical distance counts half, so dx 0.5 and dy 1.6 give 0.94 and hit. After a hit, the
		// next one waits at least 51 ticks.
		Vector3 dif = item.transform.position - Player.current.transform.position;
		dif.y = dif.y/2;
		if (dif.magnitude<1 && ticks-lastDamaged>50){
			Player.current.item.damage(new ItemPropertyDamageBleeding(), damageAmount);
			lastDamaged = ticks;
		}
	}
	
	public ItemPropertyDamage getDamageFromContact(ContactPoint cp, Vector3 velocity){
		ItemPropertyDamageBreak breakDamage = new ItemPropertyDamageBreak();
		// Severity is half the last vertical speed, so anything below 15, a fall slower than 30,
		// makes no damage.
		breakDamage.severity = Mathf.Abs(item.lastVelocity.y)/2;
		
		if (breakDamage.severity < 15) return null;
		
		
		Vector3 delta = cp.point - item.transform.position;
		// Contact height picks the body part: below 1 is the foot, above 2 the head, more than 1
		// to either side a hand, and otherwise the chest.
		if (delta.y < 1){
			breakDamage.location = locationFoot;
		}else if (delta.y > 2){
			breakDamage.location = locationHead;
		}else if (delta.x<-1 || delta.x>1){
			breakDamage.location = locationHand;
		}else{
			breakDamage.location = locationChest;
		}
		
		return breakDamage;
	}
	
	public override ToolTipLine tooltipLine(){
		if (dead){
			return createToolTipLine("Dead");
		}
		return null;
	}

	public Item getTarget(){
		return environment.getTarget();
	}
	
	public bool markedForEating(Item i){
		return false;
	}
	
	public virtual bool canEat(Item i){
		// Base diet is items within 30 units that carry AnimalWorm. This rule feeds
		// AnimalMovement.getTargets, while getTarget uses the environment's size rule instead.
		if (Vector3.Distance(i.gameObject.transform.position, item.gameObject.transform.position)>30) return false;
		return i.hasProperty("AnimalWorm");
	}
	
	public void hoverAround(Vector3 target, float speed){
		GameObjectTools.moveTowardsPoint(item.gameObject, target+hoverOffset, speed);
		// Within speed*10 units of the offset point a new offset is drawn: a random value in
		// [-1,1] per axis, scaled by 1 to 4. For example, speed 0.1 re-picks inside 1 unit.
		if (Vector3.Distance(item.gameObject.transform.position, target+hoverOffset)<speed*10){
			hoverOffset = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f);
			hoverOffset = hoverOffset * UnityEngine.Random.Range(1.0f, 4.0f);
		}
	}
	
	public void updateEmoticon() {
		if (emoticon!=null){
			emoticon.update();
			emoticon.gameObject.transform.position = item.transform.position + Vector3.up*2;
			if (dead) emoticon.gameObject.transform.position += Vector3.up*10000;
		}
	}
	
	public void emote(string name){
	}
	
	public static List<ItemPropertyAnimal> allAnimals(){
		List<ItemPropertyAnimal> animals = new List<ItemPropertyAnimal>();
		foreach (Item i in Item.allItems){
			if (i.hasProperty("动物")){
				animals.Add(i.getProperty("动物") as ItemPropertyAnimal);
			}
		}
		return animals;
	}
	
	public virtual bool readyForCarcass(){
		// A carcass is offered once the animal has been dead for over 50 ticks and has a carcass
		// name; useText then returns its prompt.
		return deathTicks>50 && carcass!=string.Empty;
	}
	
	public override string useText(){
		if (readyForCarcass()){
			return "屠夫正使用你的工具";
		}
		return string.Empty;
	}
	
	public override void removed(){
		if (emoticon!=null){
			emoticon.destroy();
		}
	}
}

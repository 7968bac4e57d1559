/*
 * Fills the item-definition table by overriding generate() with one long sequence of create calls,
 * each followed by the settings and behaviour components for that item. Every create result goes
 * into the inherited field ip, and the lines after it configure that object until the next create,
 * so each statement must stay under the create it belongs to. The two static tables at the top are
 * read only by the light-source loop. Names passed around as strings (carcasses, break pieces,
 * variations, crop and seed targets) match items defined elsewhere in this same method. The lines
 * after createCrop calls work on cropProperty and cropChildrenProperties, so they depend on
 * sitting directly after the call they follow.
 */
using UnityEngine;
//THIS FILE CONTAINS THE HARD SETTING VALUES OF EACH GAME OBJECT. THIS IS WHERE YOU CAN CHANGE THEM.
public class ItemPropertiesGeneratorBlub : ItemPropertiesGenerator
{
	/// <summary>
	/// Four colours in order red, green, blue and white, all fully opaque; the light-source loop
	/// picks one with i % 4, so the index stays within 0..3.
	/// </summary>
	public static Color[] lightColors = new Color[] {new Color(1, 0, 0, 1), new Color(0, 1, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 1, 1)};
	
	/// <summary>
	/// Three brightness levels picked by i / 8 in the light-source loop, which yields 0..2 for i
	/// below 24, exactly the length of this array.
	/// </summary>
	public static float[] lightIntensities = new float[] {1, 1.5f, 2};
	
	/// <summary>
	/// Runs the whole table in one pass, with no input and no return value; its only effect is the
	/// sequence of create, createCrop, createRandom and helper calls and the settings written onto
	/// their results.
	/// </summary>
	public override void generate()
	{
		
		
		// This entry receives no settings, and the string "empty" is reused below as modelOverride
		// for the light sources, heat haze, vent, waterfalls and talkbox.
		ip = create("empty");//空

		
		//鱼
		for(int i=0; i<9; i++)
		{
			// Builds fish-1 to fish-9, each with its own ItemPropertyAnimalFish instance, so
			// changing one fish's environment or carcass does not touch the others.
			ip = create("fish-" + (i+1));//鱼1
			ip.collisionSize = 1;
			ItemPropertyAnimalFish fishProperty = new ItemPropertyAnimalFish();
			fishProperty.environment.animalSize = AnimalBehaviourEnvironment.sizeMedium;
			ip.addProperty(fishProperty);
			ip.fitCollisionToChildren = true;
			// The variations list is reset to empty for each fish before the inner loop, so it
			// never carries names over from the previous fish; each fish ends with the same nine
			// names, fish-1 to fish-9.
			ip.variations = new string[0];
			for(int j=0; j<9; j++)
				ip.variations = ArrayTools.concat(ip.variations, new string[] {"fish-" + (j+1)});
			ip.displayName = "鱼";
			ip.displayDescription = "用长矛猎食";
			fishProperty.carcass = "fish_carcass";
		}
		
		// The boulder is the heavy throwable rock, with mass 20, density 2 and a random size from
		// 0.6 to 1.4 times on every axis.
		ip = create("stone_boulder");
		ip.collisionMethod = collisionMethodSphere;
		ItemPropertyWeight wtprop = new ItemPropertyWeight();
		wtprop.weight = 5;
		ip.addProperty(wtprop);
		ip.collisionSize = 0.9f;
		ip.impactSound = string.Empty;
		ip.friction = 10;
		ip.angularFriction = 10;
		ip.ignoreCollisionWithPlayer = false;
		ip.mass = 20;
		ip.scaleVariationLow = 0.6f * Vector3.one;
		ip.scaleVariationHigh = 1.4f * Vector3.one;
		ip.density = 2;
		// This multiplies whatever windModifier the item already had after create, rather than
		// setting a fixed value, so a different starting value changes the result.
		ip.windModifier *= 0.1f;
		ip.displayName = "卵石";
		ip.dragSound = "boulderdrag_**";
		ip.displayDescription = "很重，扔下去压碎物体";
		ip.addProperty(new ItemPropertyConstruction());
		ItemPropertyBreakable breakable = new ItemPropertyBreakable();
		// Twelve entries: nine smallrock1 and three mineralrock1. Both names are plain strings,
		// and smallrock1 is created later in this method, so a rename there must be copied here.
		breakable.objects = new string[]{"smallrock1"
										,"smallrock1"
										,"smallrock1"
										,"smallrock1"
										,"smallrock1"
										,"smallrock1"
										,"mineralrock1"
										,"mineralrock1"
										,"mineralrock1"
										,"smallrock1"
										,"smallrock1"
										,"smallrock1"};
		ip.addProperty(breakable);
		ip.addProperty(new ItemPropertySkipAnimalCollision());
		mats(ip, "stone", string.Empty);

		
		//椰子
		ip = create("coconut");//椰子
		// The coconut gets its own throwable and edible components, and breaks into the two half
		// items that are defined just below.
		ip.collisionMethod = collisionMethodSphere;
		ItemPropertyThrowable throwableProperty;
		ItemPropertyEdible edible;
		throwableProperty = new ItemPropertyThrowable();
		ip.addProperty(throwableProperty);
		ip.impactSound = string.Empty;
		ip.pickupSound = "foot";
		ip.displayName = "椰子";
		ip.displayDescription = "充满能量。";
		ip.addProperty(new ItemPropertyEdible());
		breakable = new ItemPropertyBreakable();
		breakable.objects = new string[]{"coconut_half_a",
										"coconut_half_b"};
		ip.addProperty(breakable);
		// Defines the two half items named in the coconut's break list; after this loop ip refers
		// to coconut_half_b, not the coconut.
		string[] halvesOfCoconut = new string[] {"coconut_half_a","coconut_half_b"};
		foreach(string halfOfCoconut in halvesOfCoconut)
		{
			ip = create(halfOfCoconut);
			ip.collisionSize = 0.8f;
			edible = new ItemPropertyEdible();
			ip.addProperty(edible);
			ip.displayName = "半个椰子";
			ip.displayDescription = "Edible";
		}
		

		ip = create("worm");
		// Squashes the worm's collision on the y axis to 0.3 while x and z stay at 1.
		ip.collisionScale = new Vector3(1,0.3f, 1);
		throwableProperty = new ItemPropertyThrowable();
		ip.addProperty(throwableProperty);
		ItemPropertyAnimalWorm wormProperty = new ItemPropertyAnimalWorm();
		wormProperty.draggableWhenAlive = true;
		ip.addProperty(wormProperty);
		// The worm gets a new edible component; the variable is reused many times below, so each
		// item always receives its own fresh instance.
		edible = new ItemPropertyEdible();

		ip.addProperty(edible);
		ItemPropertyProgressText wormProgressText = new ItemPropertyProgressText();
		wormProgressText.text = "能用虫子做饵，引来较大的生物";
		ip.addProperty(wormProgressText);
		ip.displayName = "蠕虫";
		ip.displayDescription = "鱼饵，可食用";

		ip = create("glowworm");
		ip.collisionSize = 0.3f;
		throwableProperty = new ItemPropertyThrowable();
		ip.addProperty(throwableProperty);
		// The glow worm gets a default health of 1, so it can be dragged while alive but has very
		// little health.
		ItemPropertyAnimalGlowWorm wormGlow = new ItemPropertyAnimalGlowWorm();
		wormGlow.defaultHealth = 1;
		wormGlow.draggableWhenAlive = true;
		ip.addProperty(wormGlow);
		ItemPropertyGlow glowProperty = new ItemPropertyGlow();
		ip.addProperty(glowProperty);
		ip.displayName = "萤火虫";
		ip.displayDescription = "带着用以照明";
		ip.addProperty(new ItemPropertyAttachable());
		ip.addProperty(new ItemPropertyConstruction());
		setPropertyText(ip, GameText.glowWorm);

		
		//矛尖
		ip = create("spearhead");
		// The attach class "arrowhead" is also given to the firecracker further down, so both
		// items can attach in the same places as spear tips.
		ItemPropertyAttachable arrowHeadAttachable = new ItemPropertyAttachable();
		arrowHeadAttachable.attachClass = "arrowhead";
		ip.addProperty(arrowHeadAttachable);
		ip.glow = 1;
		ip.scaleMultiplier *= 1.0f;
		ip.displayName = "矛尖";
		ip.displayDescription = "接上，做成长矛";
		ip.addProperty(new ItemPropertyConstruction());
		
		ip = create("flint");
		ip.addProperty(new ItemPropertyFlint());
		ip.glow = 1;
		ip.displayName = "打火石";
		ip.displayDescription = "用于生火";
		ItemPropertyProgressText flintText = new ItemPropertyProgressText();
		flintText.text = "一块燧石；生火正好。";
		ip.addProperty(flintText);

		ip = create("spikes");
		ip.displayName = "尖刺陷阱";
		ip.displayDescription = "用于伤害敌人";
		ip.addProperty(new ItemPropertySpikes());
		
		ip = create("saw");
		ip.glow = 1;
		ip.useLength = 20;
		ip.carryMode = ItemDefinition.carryModeRightHand;
		ip.displayName = "锯子";
		ip.displayDescription = "将树变成木板";

		ip = create("branch");
		ip.collisionSize = 0.25f;
		// With createRigidbody false the branch gets no rigidbody of its own, unlike the
		// treebranch items later, which set it to true.
		ip.createRigidbody = false;
		ItemPropertyRustle rustleProperty = new ItemPropertyRustle();
		ip.addProperty(rustleProperty);
		ip.displayName = "树叶";
		ip.displayDescription = "用于生火";
		ip.addProperty(new ItemPropertyConstruction());
		
		ip = create("rope");
		ip.addProperty(new ItemPropertyRope());
		ip.mass = 1;
		// The rope uses a large sphere collision of size 2.5, half wind effect, low drag and no
		// position or rotation constraints, and it ignores the mouse.
		ip.collisionMethod = collisionMethodSphere;
		ip.collisionSize = 2.5f;
		ip.windModifier = 0.50f;
		ip.ignoreMouse = true;
		ip.drag = 0.05f;
		ip.constrainPosition = false;
		ip.constrainRotation = false;
		// The aloe vera item follows the rope without a blank line; from here on, every setting
		// belongs to aloevera.
		ip = create("aloevera");
		ip.kinematicUntilDragged = true;
		
		ip = create("aloevera_leaf");
		
		ip = create("boar");
		ip.ignoreCollisionWithPlayer = false;
		ItemPropertyAnimalBoar wildBoar = new ItemPropertyAnimalBoar();
		wildBoar.defaultHealth = 50;
		ip.addProperty(wildBoar);
		// Adds up to the offset (0, 0.6, -0.2): the collision centre is raised 0.6 and moved back
		// 0.2, and the collision shape is stretched 1.5 times along z.
		ip.collisionOffset = Vector3.up*0.6f + Vector3.forward*-0.2f;
		ip.collisionScale = new Vector3(1, 1, 1.5f);
		ip.mass = 10;
		ip.displayName = "猪";
		ip.displayDescription = "小心点 - 危险！";
		wildBoar.carcass = "boar_carcass";
		
		ip = create("bear");
		ip.ignoreCollisionWithPlayer = false;
		ip.addProperty(new ItemPropertyAnimalBear());
		ip.mass = 10;
		// The bear's model is scaled 10 times, while its collision scale is 0.25 and its offset is
		// 0.1 up.
		ip.collisionScale = Vector3.one * 0.25f;
		ip.collisionOffset = Vector3.up * 0.1f;
		ip.scaleMultiplier = 10;
		ip.displayName = "熊";
		ip.displayDescription = "小心点 - 很危险！";
		
		ip = create("chicken");
		ip.ignoreCollisionWithPlayer = false;
		ItemPropertyAnimalChicken wildChicken = new ItemPropertyAnimalChicken();
		// The chicken's environment is replaced with a new AnimalBehaviourEnvironment before setup
		// is called on it, while the fish and bee only change animalSize on the environment they
		// already have.
		wildChicken.environment = new AnimalBehaviourEnvironment();
		wildChicken.defaultHealth = 10;
		wildChicken.environment.setup(AnimalBehaviourEnvironment.classHerbivore, AnimalBehaviourEnvironment.sizeLarge);
		ip.addProperty(wildChicken);
		ip.mass = 1;
		ip.collisionOffset = new Vector3(0, 0.5f, 0);
		ip.collisionScale *= 2;
		ip.collisionMethod = collisionMethodSphere;
		ip.displayName = "火鸡";
		ip.displayDescription = "猎食";
		wildChicken.carcass = "chicken_carcass";
		
		
		ItemPropertyConstruction cons;
		// Three prefixes times six numbers gives 18 items, plank_1 to plank_6, fatplank_1 to
		// fatplank_6 and stick_1 to stick_6, all wooden building parts with the same texts.
		foreach(string prefix in new string[] {"plank", "fatplank"
											, "stick"
			})
		{
			for(int i=1; i<=6; i++)
			{
				ip = create(prefix + "_" + i);
				ip.ignoreCollisionWithPlayer = false;
				ip.addProperty(new ItemPropertyComposite());
				ip.density = 0.5f;
				ip.hitSound = "wood_hit_**";
				ip.breakSound = "wood_break_**";
				ip.material = "wood";
				// Only numbers 4, 5 and 6 of each prefix shrink to 0.75 of their crafting-screen
				// scale.
				if(i>=4)
					ip.craftingScreenScaleMultiplier *= 0.75f;
				ip.displayName = "木板";
				ip.displayDescription = "建筑材料";
				cons = new ItemPropertyConstruction();
				ip.addProperty(new ItemPropertyDefaultMaterial());
				// Only "fatplank" contains "fat", so the fat planks are the only ones that attach
				// as root; the stick and plain-plank branches both set false.
				if(prefix.Contains("fat"))
				{
					cons.attachRoot = true;
				}
				else if(prefix.Contains("stick"))
					cons.attachRoot = false;
				else
					cons.attachRoot = false;
				ip.addProperty(cons);
				// Each item gets its own texture-replacement component with nameFilter "woodstick"
				// and three log textures.
				ItemPropertyTextureReplacement texRepl = new ItemPropertyTextureReplacement();
				texRepl.nameFilter = "woodstick";
				texRepl.textures = new string[] {"objects/Materials/log1"
												,"objects/Materials/log2"
												,"objects/Materials/log3"};
				ip.addProperty(texRepl);
				markAsShipwreckGood(ip);
			}
		}

		
		ip = create("thatching");
		ip.addProperty(new ItemPropertyConstruction());
		ip.addProperty(new ItemPropertyFlammable());
		ip.displayName = "茅草屋";
		ip.displayDescription = "放在建筑屋顶，用于覆盖";
		// Changing .y in place compiles only because collisionScale is a field; if it became a
		// property holding a Vector3, this line and the others like it would stop compiling.
		ip.collisionScale.y *= 2;
		ip.craftingScreenScaleMultiplier = 0.5f;

		
		ip = create("bullet");
		ip.addProperty(new ItemPropertyProjectile());
		ip.displayName = "子弹";
		ip.displayDescription = "哎哟，你打中我了！";

		ip = create("explosion_crate");
		ip.addProperty(new ItemPropertyExplosive());
		ip.ignoreCollisionWithPlayer = false;
		ip.density = 1.5f;
		ip.material = "wood";
		setupDamage(ip, 100, 300);
		ip.displayName = "爆炸板条箱";
		ip.displayDescription = "用火或子弹爆炸";
		ip.addProperty(new ItemPropertyConstruction());
		markAsShipwreckGood(ip);
		
		ip = create("crate");
		ip.ignoreCollisionWithPlayer = false;
		ip.density = 0.8f;
		ip.breakSound = "crate_smash_**";
		breakable = new ItemPropertyBreakable();
		// containNearbyObjects is set only on this crate's break component. The two piece names
		// refer to the items defined right after it.
		breakable.containNearbyObjects = true;
		breakable.objects = new string[]{"cratepiece","cratepiece1"};
		ip.addProperty(breakable);
		ip.mass = 2;
		ip.material = "wood";
		ip.displayName = "货箱";
		ip.displayDescription = "粉碎，好好搜寻";
		ip.collisionScale.z *= 0.5f;
		ip.addProperty(new ItemPropertyConstruction());
		markAsShipwreckGood(ip);
		
		//other breakable objects
		ip = create("cratepiece");
		// The two crate pieces are set up identically; both are needed because the crate's break
		// list names both of them.
		ip.displayName = "板条箱块";
		ip.displayDescription = "用作木柴";
		ip.addProperty(new ItemPropertyConstruction());
		ip.material = "wood";
		
		ip = create("cratepiece1");
		ip.displayName = "板条箱块";
		ip.displayDescription = "用作木柴";
		ip.addProperty(new ItemPropertyConstruction());
		ip.material = "wood";

		ip = create("steel_crate");
		ip.ignoreCollisionWithPlayer = false;
		ip.density = 0.8f;
		ip.mass = 50;
		ip.displayName = "钢板箱";
		ip.displayDescription = "无敌的箱子";
		ip.addProperty(new ItemPropertyConstruction());

		ip = create("firstaid");
		edible = new ItemPropertyEdible();
		// The first-aid kit is the only edible in this method that gets an explicit heal value,
		// 100.
		edible.heal = 100;
		ip.addProperty(edible);
		ip.displayName = "急救药箱";
		ip.displayDescription = "用以治愈伤口";
		

		ip = create("beehive");
		ip.addProperty(new ItemPropertyBeeHive());
		throwableProperty = new ItemPropertyThrowable();
		ip.addProperty(throwableProperty);
		ip.kinematicUntilDragged = true;
		ip.displayName = "蜂窝";
		ip.displayDescription = "小心拖动！";
		setPropertyText(ip, GameText.beehive);

		ip = create("bee");
		ItemPropertyAnimalBee bee = new ItemPropertyAnimalBee();
		bee.environment.animalSize = AnimalBehaviourEnvironment.sizeBoss;
		ip.addProperty(bee);
		ip.mass = 0.2f;
		ip.collisionScale = new Vector3(0.1f, 0.1f, 0.1f);
		ip.displayName = "蜜蜂";
		ip.displayDescription = "受到打扰时会蜇人";
		
		ip = create("bucket");
		ip.addProperty(new ItemPropertyContainer());
		ip.scaleMultiplier = 1;
		ip.displayName = "水桶";
		ip.displayDescription = "充满雨水或海水";
		ip.craftingScreenScaleMultiplier = 0.4f;
		
		ip = create("torch");
		ip.addProperty(new ItemPropertyGlow());
		ip.carryMode = ItemDefinition.carryModeRightHand;
		ip.displayName = "火把";
		ip.displayDescription = "用以照明";

		// Creates 24 light sources, lightsource1 to lightsource24. Example for i = 13: 13 % 8 = 5
		// turns the halo on, 13 % 4 = 1 picks green and 13 / 8 = 1 picks intensity 1.5, giving
		// lightsource14.
		for(int i=0; i<3 * 2 * 4; i++)
		{
			// The halo is on for the second half of each group of eight (values 4 to 7), and the
			// variable named intensity actually chooses the colour, while shadows chooses the
			// intensity.
			int color = i % 8;
			int intensity = i % 4;
			int shadows = i / 8;
			ip = create("lightsource" + (i+1));
			ip.modelOverride = "empty";
			ip.kinematic = true;
			ip.displayName = " ";
			glowProperty = new ItemPropertyGlow();
			glowProperty.showHalo = color >= 4;
			glowProperty.color = lightColors[intensity];
			glowProperty.intensity = lightIntensities[shadows];
			ip.addProperty(glowProperty);
			ip.ignoreAllCollisions = true;
			ip.addProperty(new ItemPropertyLightSource());
			ip.ignoreMouse = true;
		}

		// The drop spawner is kinematic, ignores all collisions and the mouse, and emits "Drip"
		// particles; the meaning of the 1f argument is not stated here.
		ip = create("dropspawner");
		ip.mass = 0.01f;
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ItemPropertyParticleSpawner rainSpawnerProp = new ItemPropertyParticleSpawner();
		rainSpawnerProp.addParticle("Drip", 1f);
		ip.addProperty(rainSpawnerProp);
		ip.ignoreMouse = true;
		
		ItemPropertyFlammable flammableProperty;
		for(int j=0; j<3; j++)
		{
			// Creates grass1 to grass3. All three share the variations grass1 to grass3, and a new
			// item is renamed to its variation, so each variation is one of these item names.
			ip = create("grass" + (j+1));
			ip.addProperty(new ItemPropertyAmbientWorld());
			ip.addProperty(new ItemPropertyNoCollision());
			ip.kinematicUntilDragged = true;
			ip.ignoreAllCollisions = true;
			// The scale is drawn between 0.3 on every axis and (1, 1.2, 1), so grass can be taller
			// than it is wide.
			ip.scaleVariationLow = new Vector3(0.3f, 0.3f, 0.3f);
			ip.scaleVariationHigh = new Vector3(1f, 1.2f, 1);
			ip.baseColor = new Color(0.58f, 0.58f, 0.58f);
			ip.variations = new string[] {"grass1", "grass2", "grass3"};
			// Each grass entry gives a creation count from 1 to 3, placed with an x offset between
			// -0.5 and 0.5 and a fixed y offset of -0.2.
			ip.creationCountLow = 1;
			ip.creationCountHigh = 3;
			ip.creationOffsetLow = new Vector3(-0.5f, -0.2f, 0);
			ip.creationOffsetHigh = new Vector3(0.5f, -0.2f, 0);
			rustleProperty = new ItemPropertyRustle();
			ip.addProperty(rustleProperty);
			flammableProperty = new ItemPropertyFlammable();
			// Grass catches fire with difficulty 0.1 and burns for 20; the dried leaves further
			// down use the same two values.
			flammableProperty.catchFireDifficulty = 0.1f;
			flammableProperty.fireLife = 20;
			ip.addProperty(flammableProperty);
			
			ip.displayName = " 草 ";
			ip.displayDescription = "弄干，用以点火";
		}

		// Seaweed uses the same base colour as grass but has no variations and no flammable or
		// rustle components.
		ip = create("seaweed");
		ip.kinematicUntilDragged = true;
		ip.addProperty(new ItemPropertyAmbientWorld());
		ip.kinematicUntilDragged = true;
		ip.ignoreAllCollisions = true;
		ip.scaleVariationLow = new Vector3(1f, 1f, 1f);
		ip.scaleVariationHigh = new Vector3(1f, 1.2f, 1);
		ip.baseColor = new Color(0.58f, 0.58f, 0.58f);
		ip.displayName = "海草";
		ip.displayDescription = "还不是特别有用……";

		for(int j=1; j<=3; j++)
		{
			// Creates coral1 to coral3, all kinematic with no collisions, each listing all three
			// coral names as variations.
			ip = create("coral" + j);
			ip.kinematic = true;
			ip.ignoreAllCollisions = true;
			ip.baseColor = new Color(0.58f, 0.58f, 0.58f);
			ip.variations = new string[] {"coral1", "coral2", "coral3"};
			ip.displayName = "珊瑚";
			ip.displayDescription = "也还不是特别有用";
		}

		// The outer loop picks the prefix (k = 0 gives "bone", k = 1 gives "bone_sharp") and the
		// inner loop numbers them 1 to 3, giving six items in total.
		for(int k=0; k<2; k++)
			for(int i=1; i<=3; i++)
			{
				string thePrefix = "bone";
				if(k==1)
					thePrefix = "bone_sharp";
				ip = create(thePrefix + (i));	
				// Variations stay within one prefix, so plain bones never list sharp bones and the
				// other way round.
				ip.variations = new string[] {thePrefix + (1)
												,thePrefix + (2)
												,thePrefix + (3)};
				mats(ip, "bone", string.Empty);
				ip.displayName = "骨头";
				ip.displayDescription = "一只死去多时的动物的骨头";
				ip.addProperty(new ItemPropertyConstruction());
				ip.carryMode = ItemDefinition.carryModeRightHand;
				ip.addProperty(new ItemPropertyThrowable());
				// Sharp bones get setupDamage(ip, 0, 6) plus ItemPropertySharp, while plain bones
				// get only setupDamage(ip, 0, 1).
				if(k==1)
				{
					setupDamage(ip, 0, 6);
					ip.addProperty(new ItemPropertySharp());
				}
				else
				{
					setupDamage(ip, 0, 1);
				}
			}
		
		ip = create("cup");
		ip.addProperty(new ItemPropertyContainer());
		
		ip = create("ammo");
		ip.addProperty(new ItemPropertyAmmo());
		ip.displayName = "子弹";
		ip.displayDescription = "用于装填手枪或步枪";
		ip.glow = 1;
		
		// Each createCrop call passes the crop name, its product names and two text strings; those
		// names must match items referenced elsewhere, such as "tomatobush" in random_shrubbery
		// and in the tomato seed.
		createCrop("onioncrop", new string[] {"onion"}, "洋葱", "Onion");
		createCrop("beanplant", new string[] {"bean"}, "豆子", "Beans");
		
		createCrop("potatocrop", new string[] {"potato"}, "土豆", "Potato");
		// Setting high equal to low gives the potato crop a fixed offset of 0.2 down, with no
		// random range. The next call, pumpkinpatch, comes after this line, so the change cannot
		// affect it.
		cropProperty.creationOffsetLow = Vector3.down * 0.2f;
		cropProperty.creationOffsetHigh = cropProperty.creationOffsetLow;
		createCrop("pumpkinpatch", new string[] {"pumpkin"}, "南瓜田", "Pumpkin");

		createCrop("mushroomcrop", new string[] {"mushroom1", "mushroom2"}, "蘑菇作物", "Mushroom");
		// Mushroom crops get a fixed offset of 0.4 down and half their previous collisionSize.
		cropProperty.creationOffsetLow = Vector3.down * 0.4f;
		cropProperty.creationOffsetHigh = cropProperty.creationOffsetLow;
		cropProperty.collisionSize *= 0.5f;

		createCrop("poisonedmushroomcrop", new string[] {"poisonedmushroom1", "poisonedmushroom2"}, "蘑菇作物", "Mushroom");
		// p and ip point to the same object, so the components added through ip land on each
		// poisoned-mushroom child, each of which gets its own poisoned, throwable and edible
		// instance.
		foreach(ItemProperties p in cropChildrenProperties)
		{
			ip = p;
			// p.name already holds the child's name, including the poisoned prefix, so the model
			// used is that name.
			p.modelOverride = p.name;
			ip.addProperty(new ItemPropertyPoisoned());
			ip.addProperty(new ItemPropertyThrowable());
			edible = new ItemPropertyEdible();
			ip.addProperty(edible);
		}

		createCrop("mintbush", new string[] {"mint"}, "薄荷丛", "Mint");
		createCrop("watermelloncrop", new string[] {"watermellon"}, "西瓜作物", "Watermellon");
	
		createCrop("poisonberrycrop", new string[] {"poisonberry"}, "红果类叶升麻作物", "Poisonberry");
		// ip is aliased to cropProperty, so the additions through ip and through cropProperty
		// below both go to the same poisonberry crop object.
		ip = cropProperty;
		cropProperty.collisionSize = 0.7f;
		ip.addProperty(new ItemPropertyPoisoned());
		cropProperty.addProperty(new ItemPropertyThrowable());
		cropProperty.displayName = "毒莓";
		cropProperty.displayDescription = "可食用，会中毒";

		createCrop("tomatobush", new string[] {"tomato"}, "西红柿", "Tomato");
		
		ip = create("musilibar");
		ip.addProperty(new ItemPropertyEdible());
		
		ip = create("bandages");
		ip.addProperty(new ItemPropertyBandage());
		ip.displayName = "绷带";
		ip.displayDescription = "用以治愈伤口";
		ip.glow = 1;
		
		for(int i=0; i<3; i++)
		{
			// Creates heathaze1 to heathaze3 with white heat-haze glows of intensity 1, 2 and 3
			// and no halo.
			ip = create("heathaze"+(i+1));
			ip.modelOverride = "empty";
			ip.kinematic = true;
			glowProperty = new ItemPropertyGlow();
			glowProperty.showHeatHaze = true;
			glowProperty.showHalo = false;
			glowProperty.color = Color.white;
			glowProperty.intensity = 1+i;
			ip.addProperty(glowProperty);
			ip.ignoreAllCollisions = true;
			ip.ignoreMouse = true;
		}
		// The vent, like the light sources, uses the "empty" model, is kinematic and ignores all
		// collisions and the mouse.
		ip = create("vent");
		ip.modelOverride = "empty";
		ip.kinematic = true;
		ip.addProperty(new ItemPropertyVent());
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		
		ip = create("steam");
		ip.kinematic = true;
		ip.ignoreMouse = true;
		ip.addProperty(new ItemPropertyDrift());
		// Steam drifts, has a kill timer set to 300 and a heat component with temperature 100.
		ItemPropertyKillTimer timer = new ItemPropertyKillTimer();
		timer.time = 300;
		ip.addProperty(timer);
		ItemPropertyHeat heat = new ItemPropertyHeat();
		heat.temperature = 100;
		ip.addProperty(heat);
		
		ip = create("shark");
		ip.addProperty(new ItemPropertyAnimalShark());
		ip.displayName = "鲨鱼";
		ip.displayDescription = "超级危险";

		ip = create("jellyfish");
		ip.addProperty(new ItemPropertyAnimalJellyfish());
		ip.displayName = "海蜇";
		ip.displayDescription = "蜇伤附近动物";

		ip = create("crab");
		ItemPropertyAnimalCrab crab = new ItemPropertyAnimalCrab();
		ip.addProperty(crab);
		// collisionScale.y and collisionOffset.y are changed in place, so the crab's x and z
		// collision values stay as create left them.
		ip.collisionScale.y = 0.4f;
		ip.collisionOffset.y = 0.15f;
		ip.displayName = "螃蟹";
		ip.displayDescription = "别踩上去";
		// The carcass name matches the crab_carcass item defined further down, just as the fish,
		// boar and chicken carcass strings match their items.
		crab.carcass = "crab_carcass";

		// The three small birds share the kind "bird" and the same description; the eagle and duck
		// each have their own kind.
		addBird("bird1", "bird", "用于猎食的矛");
		addBird("bird2", "bird", "用于猎食的矛");
		addBird("bird3", "bird", "用于猎食的矛");
		addBird("eagle", "eagle", "强大的猎人");
		addBird("duck", "duck", "Qwhaaack");
		
		string[] insects = new string[] {"fly", "butterfly", "mosquito"};
		foreach(string insect in insects)
		{
			// The insect behaviour is created before create inside each pass, so fly, butterfly
			// and mosquito each get their own instance with flies set to true.
			ItemPropertyAnimalInsect flyBehaviour = new ItemPropertyAnimalInsect();
			flyBehaviour.flies = true;
			ip = create(insect);
			ip.addProperty(flyBehaviour);
			ip.scaleMultiplier = 2;
			ip.collisionScale = Vector3.one * 0.2f;
		}

		// The six stick names listed here are created by the createStickTypes calls below, and are
		// used as the variations of the driftwood items and any_stick.
		System.Collections.Generic.List<string> foundSticks = new System.Collections.Generic.List<string>();
		foundSticks.Add("stick_long1");
		foundSticks.Add("stick_long2");
		foundSticks.Add("stick_long3");
		foundSticks.Add("stick_short1");
		foundSticks.Add("stick_short2");
		foundSticks.Add("stick_short3");
		
		for(int i=1; i<=5; i++)
		{
			ip = create("driftwood" + i);
			// ToArray returns a new array on each call, so every driftwood item and any_stick gets
			// its own copy of the six names.
			ip.variations = foundSticks.ToArray();
		}
		ip = create("any_stick");
		ip.variations = foundSticks.ToArray();
		

		// The int pairs are passed as they are to createStickTypes: {2, 4} for long sticks, {0, 2}
		// for short ones, and {0, 4} and {4, 8} for the sharp variants.
		createStickTypes("长树枝", new string[] {"stick_long1"
												,"stick_long2"
												,"stick_long3"
												},
					new int[] {2, 4});
		createStickTypes("短树枝", new string[] {"stick_short1"
												,"stick_short2"
												,"stick_short3"},
						new int[] {0, 2});
		createStickTypes("短树枝", new string[] {"stick_short_sharp"},
						new int[] {0, 4});
		createStickTypes("长树枝", new string[] {"stick_long_sharp"},
						new int[] {4, 8});
		// The wooden pole passes null where the other calls pass a pair of numbers.
		createStickTypes("木头杆", new string[] {"wooden_pole"}, null);
		ip = create("native_spear");
		ip.displayName = "矛";
		ip.displayDescription = "土著留下的";
		throwableProperty = new ItemPropertyThrowable();
		// The spear's throwable is the only one in this method with throwLikeSpear set. Its damage
		// goes through the int-array overload, with {10, 14}.
		throwableProperty.throwLikeSpear = true;
		ip.addProperty(throwableProperty);
		ip.material = "wood";
		ip.fitCollisionToChildren = true;
		ip.carryMode = ItemDefinition.carryModeRightHand;
		ip.addProperty(new ItemPropertyConstruction());
		setupDamage(ip, new int[] {10,14});
		humanMade(ip);
		
		for(int i=1; i<=2; i++)
		{
			ip = create("shell"+i);
			// shell1 and shell2 each list both shell names as variations and hold water as
			// containers.
			ip.variations = new string[] {"shell1", "shell2"};
			ip.addProperty(new ItemPropertyContainer());
			ip.displayName = "壳";
			ip.displayDescription = "能盛水";
		}
		
		ip = create("driedleaves");
		// The dried leaves reuse the treebranch model at half scale, with a collision box three
		// times as wide, offset (-0.5, -0.5, 0).
		ip.modelOverride = "treebranch";
		ip.scaleMultiplier = 0.5f;
		ip.displayName = "树叶";
		ip.collisionOffset = new Vector3(-0.5f, -0.5f, 0);
		ip.collisionScale = new Vector3(3, 1, 1);
		// wetness.wetness is set to -1 here; this is the only place in this method that writes
		// that value.
		ip.wetness.wetness = -1;
		ip.material = "plant";
		
		ItemPropertyFlammable flammableProp = new ItemPropertyFlammable();
		flammableProp.catchFireDifficulty = 0.1f;
		flammableProp.fireLife = 20;
		ip.addProperty(flammableProp);
		
		ip.displayDescription = "用打火石生火";
		rustleProperty = new ItemPropertyRustle();
		ip.addProperty(rustleProperty);

		ip = create("waterfall_left");
		ip.modelOverride = "empty";
		ip.kinematic = true;
		// The two waterfalls are identical except for direction, -1 for left and 1 for right.
		ItemPropertyWaterfall wfprop = new ItemPropertyWaterfall();
		wfprop.direction = -1;
		ip.addProperty(wfprop);
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		
		ip = create("waterfall_right");
		ip.modelOverride = "empty";
		ip.kinematic = true;
		wfprop = new ItemPropertyWaterfall();
		wfprop.direction = 1;
		ip.addProperty(wfprop);
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		
		// Water is nearly weightless at mass 0.01, with a quarter of its collision height and a
		// wind modifier of 0.01.
		ip = create("water");
		ip.addProperty(new ItemPropertyWater());
		ip.mass = 0.01f;
		ip.ignoreMouse = true;
		ip.collisionScale.y *= 0.25f;
		ip.windModifier = 0.01f;
		
		// collisionMethodNone together with createRigidbody false gives the talkbox neither a
		// collision shape nor a rigidbody, and it ignores the mouse.
		ip = create("talkbox");
		ip.addProperty(new ItemPropertyTalkbox());
		ip.modelOverride = "empty";
		ip.collisionMethod = collisionMethodNone;
		ip.createRigidbody = false;
		ip.ignoreMouse = true;
		
		ip = create("cape");
		ip.addProperty(new ItemPropertyClothes());
		ip.displayName = "斗篷";
		ip.displayDescription = "穿着保暖";
		
		// The name "树" passed here is the same string that random_tree uses as its only variation.
		createTree("树");
		createTree("tree-big");
		
		// The four tree bases (sand, stone, grass, dirt) get the same three settings: kinematic,
		// no collisions and ignored by the mouse.
		ip = create("treebase-sand");
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		ip = create("treebase-stone");
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		ip = create("treebase-grass");
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		ip = create("treebase-dirt");
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		
		// The firecracker combines fuse, throwable and explosive components and uses the same
		// "arrowhead" attach class as the spearhead.
		ip = create("firecracker");
		ip.addProperty(new ItemPropertyFuse());
		ip.addProperty(new ItemPropertyThrowable());
		ip.addProperty(new ItemPropertyExplosive());
		ip.carryMode = ItemDefinition.carryModeRightHand;
		ip.glow = 1;
		ip.displayName = "爆竹";
		ip.displayDescription = "用打火石照明";
		ItemPropertyAttachable flintHeadAttachable = new ItemPropertyAttachable();
		flintHeadAttachable.attachClass = "arrowhead";
		ip.addProperty(flintHeadAttachable);
		ip.addProperty(new ItemPropertyConstruction());
		
		// The chicken, boar and crab carcasses shrink their collision scale to 0.2 and turn their
		// collider on, while the fish carcass keeps its collision settings as they are.
		ip = create("chicken_carcass");
		ip.collisionScale *= 0.2f;
		ip.colliderEnabled = true;
		ip.addProperty(new ItemPropertyCarcass());
		ip.displayName = "死鸡";
		ip.displayDescription = "丰富的食物资源";
		
		ip = create("fish_carcass");
		ip.addProperty(new ItemPropertyCarcass());
		ip.displayName = "死鱼";
		ip.displayDescription = "丰富的食物资源";
		
		ip = create("boar_carcass");
		ip.collisionScale *= 0.2f;
		ip.colliderEnabled = true;
		ip.addProperty(new ItemPropertyCarcass());
		ip.displayName = "死猪";
		ip.displayDescription = "丰富的食物资源";
		
		ip = create("crab_carcass");
		ip.collisionScale *= 0.2f;
		ip.colliderEnabled = true;
		ip.addProperty(new ItemPropertyCarcass());
		ip.displayName = "死螃蟹";
		ip.displayDescription = "丰富的食物资源";

		// The seven animal_ parts all get ItemPropertyNoCollision; only animal_meat is also
		// edible.
		ip = create("animal_pelt");
		ip.displayName = "动物皮";
		ip.displayDescription = "用于制作衣服";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_guts");
		ip.displayName = "内脏";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_head");
		ip.displayName = "头";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_meat");
		ip.addProperty(new ItemPropertyEdible());
		ip.displayName = "肉";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_rib");
		ip.displayName = "肋骨";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_shell");
		ip.displayName = "壳";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());
		
		ip = create("animal_legs");
		ip.displayName = "腿";
		ip.displayDescription = "来自动物尸体";
		ip.addProperty(new ItemPropertyNoCollision());

		// treebranch, treebranch1 and treebranch2 each list all three as variations, get a
		// rigidbody and carry the tree-branch and construction components.
		foreach(string prefix in new string[] {"treebranch", "treebranch1", "treebranch2" 
		})
		{
			ip = create(prefix);
			ip.variations = new string[] {"treebranch","treebranch1","treebranch2"};
			ip.createRigidbody = true;
			ip.displayName = "树枝";
			ip.displayDescription = "盖屋顶";
			ip.craftingScreenScaleMultiplier = 0.5f;
			ip.addProperty(new ItemPropertyConstruction());
			ip.addProperty(new ItemPropertyTreeBranch());
		}

		// The big rock is passed in its own one-name array and the two small ones are passed
		// together in a single call.
		createDestroyableRocks(new string[]{"rock_destroyable_big1"});
		createDestroyableRocks(new string[]{"rock_destroyable_small1"
											,"rock_destroyable_small2"});
		

		string[] names = new string[] {"smallrock1", "smallrock2"};
		foreach(string name in names)
		{
			ip = create(name);
			// Both small rocks are given the same names array object rather than a copy, so a
			// later change to its contents would show up in both items.
			ip.variations = names;
			ip.displayName = "小石头";
			ip.displayDescription = "小石头，可以被磨锋利。";
			ip.hitSound = "stone_hit_**";
			ip.breakSound = "stone_break_**";
			ip.addProperty(new ItemPropertyThrowable());
			ip.addProperty(new ItemPropertyConstruction());
			ip.addProperty(new ItemPropertyKicksUp());
			ip.carryMode = ItemDefinition.carryModeRightHand;
			ip.density = 1.4f;
			setupDamage(ip, new int[] {2,4});
			mats(ip, "stone", string.Empty);
		}
		
		// The sharp rock gets damage {4, 6}, against {2, 4} for the plain small rocks, plus
		// ItemPropertySharp.
		ip = create("smallrock_sharp");
		ip.displayName = "岩石";
		ip.displayDescription = "用于制作矛";
		ip.addProperty(new ItemPropertyThrowable());
		ip.addProperty(new ItemPropertySharp());
		ip.addProperty(new ItemPropertyConstruction());
		ip.carryMode = ItemDefinition.carryModeRightHand;
		setupDamage(ip, new int[] {4,6});
		mats(ip, "stone", string.Empty);

		// The secret item is kinematic, ignores collisions and the mouse, has no collision method
		// and is marked with metaObject = true.
		ip = create("secret");
		ip.kinematic = true;
		ip.ignoreAllCollisions = true;
		ip.ignoreMouse = true;
		ip.collisionMethod = collisionMethodNone;
		ip.addProperty(new ItemPropertySecret());
		ip.metaObject = true;
		ip.displayName = "神秘地区";
		ip.displayDescription = "你不该看这描述。但你却这么做了。这可不妙。";

		ip = create("farming_dirt");
		ip.kinematic = true;
		ip.ignoreMouse = true;
		// Low and high offsets are equal, so farming dirt is always placed 0.8 below its point.
		ip.creationOffsetLow = Vector3.down * 0.8f;
		ip.creationOffsetHigh = Vector3.down * 0.8f;
		ip.addProperty(new ItemPropertyFarmingDirt());
		ip.displayName = "泥土";
		ip.displayDescription = "很适合耕作";

		// The second argument names the item that grows from the seed: "yarrow" is created just
		// below, and "tomatobush" comes from the tomato crop above.
		ip = createSeed("seed_yarrow", "yarrow");
		ip.displayName = "蓍草种子";
		ip.displayDescription = "种植蓍草";
		
		ip = createSeed("seed_tomato", "tomatobush");
		ip.displayName = "番茄种子";
		ip.displayDescription = "种植番茄";
		
		ip = create("yarrow");
		ip.addProperty(new ItemPropertyBandage());
		ip.craftingScreenScaleMultiplier *= 0.5f;
		ip.kinematicUntilDragged = true;
		ip.displayName = "蓍草";
		ip.displayDescription = "可用于治愈伤口";
		
		ip = create("fireplacemid");
		ip.craftingScreenScaleMultiplier *= 0.5f;
		ip.wetness.visibility = 0;
		ip.collisionScale.z *= 0.5f;
		// The four fireplace pieces multiply their mass and density by 5, starting from whatever
		// values create gave them.
		ip.mass *= 5;
		ip.density *= 5;
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "烟囱";
		ip.displayDescription = "引导壁炉升起的烟";

		ip = create("fireplacebase");
		ip.craftingScreenScaleMultiplier *= 0.5f;
		ip.wetness.visibility = 0;
		ip.collisionScale.z *= 0.5f;
		ip.mass *= 5;
		ip.density *= 5;
		ip.addProperty(new ItemPropertyFireplace());
		// This assignment replaces the whole vector, so the z halving done a few lines above does
		// not carry into the final value; fireplacetop works the same way.
		ip.collisionScale = new Vector3(2, 2, 1);
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "壁炉";
		ip.displayDescription = "烧木头的好地方";
		
		ip = create("fireplacetop");
		ip.craftingScreenScaleMultiplier *= 0.5f;
		ip.wetness.visibility = 0;
		ip.collisionScale.z *= 0.5f;
		ip.mass *= 5;
		ip.density *= 5;
		ip.collisionScale = new Vector3(1, 1.9f, 0.8f);
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "烟囱帽";
		ip.displayDescription = "放置烟囱帽来引导烟的方向";
		
		ip = create("fireplace");
		ip.craftingScreenScaleMultiplier *= 0.5f;
		ip.wetness.visibility = 0;
		ip.collisionScale.z *= 0.5f;
		ip.mass *= 5;
		ip.density *= 5;
		// Only the full fireplace sets modelName on its fireplace component; fireplacebase adds
		// one with default values.
		ItemPropertyFireplace prop = new ItemPropertyFireplace();
		prop.modelName = "fireplace";
		ip.addProperty(prop);
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "壁炉";
		ip.displayDescription = "烧木头的好地方";

		ip = create("woodendoor");
		ip.addProperty(new ItemPropertyDoor());
		ip.addProperty(new ItemPropertyConstruction());
		ip.collisionScale.y *= 3;
		ip.displayName = "门";
		ip.displayDescription = "放置建造模式";
		mats(ip, "wood", string.Empty);

		ip = create("window");
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "窗";
		ip.displayDescription = "用于查看你的房子内部";
		mats(ip, "wood", string.Empty);
		
		ip = create("bed");
		ip.addProperty(new ItemPropertyConstruction());
		ip.addProperty(new ItemPropertyBed());
		ip.displayName = "床";
		ip.displayDescription = "放进房子里，然后点击睡觉";
		mats(ip, "wood", string.Empty);
		
		// Each of the four anchor items gets its own construction component with attachAsJoint set
		// to true; only the two anchor_point items also change collision scale and player
		// collision.
		ip = create("anchor_link");
		cons = new ItemPropertyConstruction();
		cons.attachAsJoint = true;
		ip.addProperty(cons);
		ip.startDragSound = "anchorpoint_select";
		ip.displayName = "定位点";
		ip.displayDescription = "用于将木板连接到一起";
		ip = create("anchor_link_right");
		ip.startDragSound = "anchorpoint_select";
		cons = new ItemPropertyConstruction();
		cons.attachAsJoint = true;
		ip.addProperty(cons);
		ip.displayName = "定位点";
		ip.displayDescription = "用于将木板连接到一起";
		ip = create("anchor_point");
		ip.ignoreCollisionWithPlayer = false;
		ip.collisionScale = 0.5f * Vector3.one;
		ip.startDragSound = "anchorpoint_select";
		cons = new ItemPropertyConstruction();
		cons.attachAsJoint = true;
		ip.addProperty(cons);
		ip.displayName = "定位点";
		ip.displayDescription = "用于将木板连接到一起";
		ip = create("anchor_point_right");
		ip.ignoreCollisionWithPlayer = false;
		ip.collisionScale = 0.5f * Vector3.one;
		ip.startDragSound = "anchorpoint_select";
		cons = new ItemPropertyConstruction();
		cons.attachAsJoint = true;
		ip.addProperty(cons);
		ip.displayName = "定位点";
		ip.displayDescription = "用于将木板连接到一起";
			
		
		// Builds five blocks; every name except woodblock contains "stone", so four of them get
		// stone texts and materials.
		foreach(string prefix in new string[] 
										{ "woodblock"
										, "stoneblock"
										, "native_stoneblock1", "native_stoneblock2", "native_stoneblock3"})
		{
			ip = create(prefix);
			ip.addProperty(new ItemPropertyBlock());
			cons = new ItemPropertyConstruction();
			cons.attachRoot = true;
			ip.addProperty(cons);
			// Density doubles for every block except woodblock, while mass doubles for all five.
			// Example: native_stoneblock2 doubles both, takes the stone texts and the stone
			// material, and also goes through humanMade.
			if(!prefix.Contains("wood"))
			{	
				ip.density *= 2;
			}
			ip.mass *= 2;
			ip.ignoreCollisionWithPlayer = false;
			if(prefix.Contains("stone"))
			{
				ip.displayName = "石砌块";
				ip.displayDescription = "耐用的建筑材料";
				mats(ip, "stone", string.Empty);
			}
			else
			{
				ip.displayName = "木块";
				ip.displayDescription = "耐用的建筑材料";
				mats(ip, "wood", string.Empty);
			}
			// Only the three native_stoneblock names contain "native" and go through humanMade.
			if(prefix.Contains("native"))
				humanMade(ip);
		}

		ip = create("skull");
		ip.displayName = "颅骨";
		ip.displayDescription = "旧骨头";
		humanMade(ip);
		
		ip = create("sail");
		ip.addProperty(new ItemPropertySail());
		ip.addProperty(new ItemPropertyConstruction());
		ip.addProperty(new ItemPropertyComposite());
		ip.displayName = "帆";
		ip.displayDescription = "用于驱动风车或者船";
		mats(ip, "wood", string.Empty);
		
		ip = create("waterwheel");
		ip.addProperty(new ItemPropertyConstruction());
		ip.displayName = "水勺";
		ip.displayDescription = "用于制造水车";
		mats(ip, "wood", string.Empty);

		// Grass1 and grass2 are added with 10, and every other group with 1; the names must match
		// items defined above in this method.
		ip = createRandom("random_shrubbery");
		ip.addVariations(new string[] {"grass1", "grass2"}, 10);
		ip.addVariations(new string[] {"yarrow", "tomatobush", "mushroomcrop",
										"coral1", "coral2", "coral3",
										"seaweed"}, 1);
		ip.addVariations(new string[] {"driftwood1","driftwood2","driftwood3","driftwood4","driftwood5"}, 1);
		ip = createRandom("random_tree");
		ip.addVariations(new string[] {"树"}, 1);

		foreach(string n in new string[] {"joint_obscure", "joint_obscure_big"})
		{
			ip = create(n);
			ip.addProperty(new ItemPropertyConstruction());
			ip.displayName = "弯角";
			ip.displayDescription = "隐藏丑陋的接缝";
		}
		
		ip = create("rocket");
		ip.displayName = "Rocket";
		ip.displayDescription = "单击继续……";
		// The rocket's activatable component cannot be deactivated and has the verb "Light".
		ItemPropertyActivatable activate = new ItemPropertyActivatable();
		activate.canDeactivate = false;
		activate.verb = "Light";
		ip.addProperty(activate);
		ip.addProperty(new ItemPropertyRocket());
		ip.addProperty(new ItemPropertyConstruction());
		
		ip = create("trip_plate");
		ip.displayName = "旅行板";
		ip.displayDescription = "点燃引信";
		ip.addProperty(new ItemPropertyTripPlate());
		ip.addProperty(new ItemPropertyConstruction());
		
		ip = create("fuse");
		ip.displayName = "导火线";
		ip.displayDescription = "激活任意物件";
		ip.addProperty(new ItemPropertyConstruction());
		ip.addProperty(new ItemPropertyActivateFuse());
		
		ip = create("smoke_bomb");
		ip.displayName = "烟雾弹";
		ip.displayDescription = "用于让动物分心";
		ip.carryMode = ItemDefinition.carryModeRightHand;
		ip.addProperty(new ItemPropertyConstruction());
		ip.addProperty(new ItemPropertyThrowable());
		ip.addProperty(new ItemPropertySmokeBomb());
		ip.addProperty(new ItemPropertyFuse());
		
		ip = create("feather");
		ip.displayName = "羽毛";
		ip.displayDescription = "附在矛上增加稳定性";
		ip.addProperty(new ItemPropertyFeather());
		
		ip = create("catapult_joint");
		ip.displayName = "弹弓接头";
		ip.displayDescription = "单击继续……";
		ip.collisionScale.z *= 0.5f;
		cons = new ItemPropertyConstruction();
		cons.attachAsJoint = true;
		ip.addProperty(cons);
		ip.addProperty(new ItemPropertyConstructionCatapult());
		mats(ip, "wood", string.Empty);
		
		ip = create("workbench1");
		ip.displayName = "工作台";
		ip.displayDescription = "允许制造木制品和石制品";
		// The level-1 bench opens at 4.5 by 3.2, and the level-2 bench below opens at 6 by 4; both
		// use the collision scale (2, 2, 0.5).
		ItemPropertyWorkbench workbench = new ItemPropertyWorkbench();
		workbench.openWidth = 4.5f;
		workbench.openHeight = 3.2f;
		workbench.level = 1;
		ip.addProperty(workbench);
		ip.collisionScale = new Vector3(2, 2, 0.5f);
		
		ip = create("workbench2");
		ip.displayName = "先进的工作台";
		ip.displayDescription = "允许制造高级木制品和石制品";
		workbench = new ItemPropertyWorkbench();
		workbench.level = 2;
		workbench.openWidth = 6f;
		workbench.openHeight = 4f;
		ip.addProperty(workbench);
		ip.collisionScale = new Vector3(2, 2, 0.5f);
		
		ip = create("constructionbench1");
		ip.displayName = "建造台";
		ip.displayDescription = "提供无重力的建造环境";
		ItemPropertyConstructionBench conBench;
		// The two construction benches differ only in level, and each also gets a default
		// ItemPropertyActivatable.
		conBench = new ItemPropertyConstructionBench();
		conBench.level = 1;
		ip.addProperty(conBench);
		ip.addProperty(new ItemPropertyActivatable());
		
		ip = create("constructionbench2");
		ip.displayName = "建造台";
		ip.displayDescription = "提供无重力的建造环境";
		conBench = new ItemPropertyConstructionBench();
		conBench.level = 2;
		ip.addProperty(conBench);
		ip.addProperty(new ItemPropertyActivatable());
		
		ip = create("treepiece");
		ip.displayName = "木块";
		ip.displayDescription = "用斧头砍树";

		// Creates items named "1" to "7" through i.ToString(), with no further settings.
		for(int i=1; i<=7; i++)
		{
			ip = create(i.ToString());
		}
		
		ip = create("leafspawner");

		// Each backpack's inventory type is its own name string, for example "backpack_medium".
		string[] packs = {"backpack_light", "backpack_medium", "backpack_heavy"};
		foreach(string pack in packs)
		{
			ip = create(pack);
			ItemPropertyInventory inv = new ItemPropertyInventory();
			inv.type = pack;
			// The name and description start as the raw pack string; each of the three names has a
			// matching branch that replaces displayName, and the description is overwritten
			// further down in every case.
			ip.displayName = pack;
			ip.displayDescription = pack;
			if(pack == "backpack_light")
			{
				ip.displayName = "轻型背包";
			}
			else if(pack == "backpack_medium")
			{
				
				ip.displayName = "中型背包";
			}
			else if(pack == "backpack_heavy")
			{
				
				ip.displayName = "重型背包";
			}
			
			ip.displayDescription = "用在玩家上来增加你的库存大小";
			ip.addProperty(inv);
		}
		
		// The stone blocker has no flammable component, while the wooden blocker gets one with
		// fireLife 10; both are kinematic switch blockers that collide with the player.
		ip = create("doorblocker_stone");
		ip.kinematic = true;
		ip.addProperty(new ItemPropertySwitchBlocker());
		ip.ignoreCollisionWithPlayer = false;
		ip.displayName = "道路堵塞";
		ip.displayDescription = "用炸药来开路！";
		
		ip = create("doorblocker_wood");
		flammableProperty = new ItemPropertyFlammable();
		flammableProperty.fireLife = 10;
		ip.addProperty(flammableProperty);
		ip.kinematic = true;
		ip.addProperty(new ItemPropertySwitchBlocker());
		ip.ignoreCollisionWithPlayer = false;
		ip.displayName = "道路堵塞";
		ip.displayDescription = "点火或用炸药来开路！";
		
		// The empty string and "cave" give six items: levelswitch, levelswitchfront,
		// levelswitchblock and their cave counterparts.
		foreach(string name in new string[] {"", "cave"})
		{
			ip = create("levelswitch" + name);
			ip.kinematic = true;
			ItemPropertyLevelSwitch lswitch = new ItemPropertyLevelSwitch();
			ip.addProperty(lswitch);
			ip.ignoreMouse = true;
			ip.collisionMethod = collisionMethodNone;
			
			ip = create("levelswitch" + name + "front");
			ip.kinematic = true;
			lswitch = new ItemPropertyLevelSwitch();
			lswitch.front = true;
			ip.addProperty(lswitch);
			ip.ignoreMouse = true;
			ip.collisionMethod = collisionMethodNone;
			
			// Unlike the plain and front switches, the block variant does not set
			// collisionMethodNone, and it turns player collision on.
			ip = create("levelswitch" + name + "block");
			ip.kinematic = true;
			lswitch = new ItemPropertyLevelSwitch();
			lswitch.block = true;
			ip.addProperty(lswitch);
			ip.ignoreCollisionWithPlayer = false;
			ip.ignoreMouse = true;
		}

		// The player entry is created last and gets no settings.
		ip = create("player");
	}
}

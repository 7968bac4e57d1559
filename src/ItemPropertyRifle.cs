/*
 * Fires a held gun when the player left-clicks with it as the current item and canShoot passes.
 * Ordinary rifles spend one round; a blunderbuss, detected by name, clears its Loadable loads
 * instead and needs both blackpowder and shot. Each of shotCount pellets is a new bullet item
 * whose Projectile velocity is the player's aiming vector plus random spread scaled by accuracy,
 * with flash, smoke and optional emitter particles. The tooltip shows remaining rounds or which
 * load is missing.
 */
using System;
using System.Linq;
using UnityEngine;

public class ItemPropertyRifle : ItemProperty
{
	public bool bulletTrail;
	public float accuracy;
	/// <summary>
	/// Integer Random.Range excludes its upper bound, so a rifle starts with 0 to 5 rounds.
	/// </summary>
	public int ammo = UnityEngine.Random.Range(0, 6);
	public int capacity = 6;
	public string reloadSound = string.Empty;
	public string shootSound = string.Empty;
	public int shotCount = 1;

	public ItemPropertyRifle()
	{

	}

	public override bool handleUse()
	{
		return false;
	}

	public bool blunderbuss()
	{
		return (item.definition.name.Contains("blunder"));
	}

	/// <summary>
	/// With no ammoClass, a blunderbuss is ready only if it holds both blackpowder and shot; with
	/// an ammoClass, only whether that load type is present. Zero ammo is refused first, for every
	/// rifle other than a blunderbuss.
	/// </summary>
	public bool ammoToShoot(string ammoClass = "")
	{
		if (ammo == 0 && !blunderbuss())
		{
			return false;
		}
		if (blunderbuss())
		{
			ItemPropertyLoadable loadable = item.getProperty("Loadable") as ItemPropertyLoadable;
			if (loadable != null)
			{
				bool hasPowder = false;
				bool hasShot = false;
				foreach (ItemPropertyLoad load in loadable.loaded)
				{
					if (load.type == "blackpowder")
					{
						hasPowder = true;
					}
					if (load.type == "shot")
					{
						hasShot = true;
					}
					// Returns as soon as any load matches ammoClass; with the default empty class
					// this happens only for a load whose type is empty.
					if (load.type == ammoClass)
					{
						return true;
					}
				}
				if (ammoClass != string.Empty)
				{
					return false;
				}
				return hasPowder && hasShot;
			}
			return false;
		}
		else
		{
			return true;
		}
	}

	/// <summary>
	/// Refuses while hanging, dragging an item, hovering an inventory or any UI, outside the normal
	/// player state, walking, or off the ground.
	/// </summary>
	public bool canShoot()
	{
		if (Player.current.propertyHanging != null)
		{
			return false;
		}
		if (Item.currentDragging != null)
		{
			return false;
		}
		if (FlexibleInventory.mouseOverGlobal())
		{
			return false;
		}
		if (Player.current.state != Player.stateNormal)
		{
			return false;
		}
		if (Player.current.playerMovement.walking)
		{
			return false;
		}
		if (!Player.current.playerMovement.standingOnGround())
		{
			return false;
		}
		if (UI.mouseOverAny())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gets the bullet source GameObject - which is a child of the item named bulletsource.
	/// </summary>
	/// <returns>The bullet source.</returns>
	public GameObject getBulletSource()
	{
		// This local item comes from FlexibleInventory.getCurrentOrDummy; when it or its
		// bulletsource child is missing, null is returned and shoot uses this item's own position.
		Item item = FlexibleInventory.getCurrentOrDummy();
		if (item == null)
		{
			return null;
		}
		Transform source = item.gameObject.transform.FindChild("bulletsource");
		if (source == null)
		{
			return null;
		}
		return source.gameObject;
	}

	public override void update()
	{
		if (Player.current.getCurrentItem() == item && MouseTools.mouseClicking(0) && canShoot())
		{
			ItemPropertyWetness wetness = item.getProperty("Wetness") as ItemPropertyWetness;
			// In the editor an empty gun still fires instead of playing the dry-fire sound.
			if (!ammoToShoot() && !GameConfig.isEditor())
			{
				Audio.playSound("dryfire_**", item.gameObject);
			}
			else
			{
				shoot();
			}
		}
	}

	/// <summary>
	/// Shoot this instance.
	/// </summary>
	public void shoot()
	{
		if (blunderbuss())
		{
			ItemPropertyLoadable loadable = item.getProperty("Loadable") as ItemPropertyLoadable;
			loadable.loaded.Clear();
		}
		else
		{
			ammo -= 1;
		}
		Player.current.lastShot = 0;
		Audio.playSound(shootSound, Player.current.gameObject);
		for (int i = 0; i < shotCount; i++)
		{
			Vector3 pos = item.gameObject.transform.TransformPoint(Vector3.up * 4.4f + Vector3.left * 0.65f);
			pos = item.transform.position;
			GameObject bulletSource = getBulletSource();
			if (bulletSource != null)
			{
				pos = bulletSource.transform.position;
			}
			Item bullet = Item.CreateItem("bullet", pos.x, pos.y);
			bullet.definition.affectedByGravity = false;
			if (item.hasProperty("StatWeaponDamage"))
			{
				bullet.addProperty(item.getProperty("StatWeaponDamage").clone());
			}

			if (bulletTrail)
			{
				bullet.gameObject.AddComponent("TrailRenderer");
				TrailRenderer tr = bullet.gameObject.GetComponent("TrailRenderer") as TrailRenderer;
				tr.startWidth = 0.1f;
				tr.endWidth = 0.1f;
				tr.time = 0.2f;
				tr.material = Resources.Load("Materials/BulletTrailMaterial") as Material;
			}

			ItemPropertyProjectile proj = bullet.getProperty("Projectile") as ItemPropertyProjectile;

			// Turns the bullet to the aim angle, mirrored by the player's facing direction.
			proj.item.transform.Rotate(new Vector3(0, 0, Player.current.aimingAngle * Player.current.direction));
			proj.velocity = Player.current.aimingVector;

			// Horizontal spread only pushes along the direction of travel: with accuracy 3 and
			// positive x velocity, x gains 0 to 0.1, and zero x velocity gets none; vertical
			// spread is symmetric, -0.05 to 0.05.
			proj.velocity.x += UnityEngine.Random.Range(0, sgn(proj.velocity.x) * accuracy) / 30f;
			proj.velocity.y += UnityEngine.Random.Range(-accuracy / 2, accuracy / 2) / 30f;

			string particleName = "Rifle";
			if (item.definition.name.Contains("blunder"))
			{
				particleName = "Blunderbuss";
			}

			Particles.spawnOnce(particleName + "ShootFlash", pos);
			Particles.spawnOnce(particleName + "ShootSmoke", pos);

			// Needs doNewEffects and an emitter named after the gun type; up to ten emitters, the
			// first unnumbered, get the pellet velocity scaled by 25 to 30 over 8.
			if (GameConfig.doNewEffects && GameObjectTools.Find(particleName + "Emit") != null)
			{
				for (int j = 0; j < 10; j++)
				{
					string n = (j == 0) ? string.Empty : j.ToString();
					GameObject o = GameObjectTools.Find(particleName + "Emit" + n);
					if (o != null)
					{
						o.particleEmitter.worldVelocity = proj.velocity * UnityEngine.Random.Range(25f, 30f) / 8;
					}
				}

				Particles.spawnOnce(particleName + "Emit", pos);
				ObjectParticles.spawnObjectParticles("blunderparticles", pos,  proj.velocity * UnityEngine.Random.Range(25f, 30f));
			}
		}
	}

	/// <summary>
	/// Returns -1, 0 or 1 by the sign of f, orienting the horizontal spread.
	/// </summary>
	public float sgn(float f)
	{
		if (f < 0)
		{
			return -1;
		}
		if (f > 0)
		{
			return 1;
		}
		return 0;
	}

	public override ToolTipLine tooltipLine()
	{
		string str = string.Empty;
		if (blunderbuss())
		{
			if (ammoToShoot())
			{
				str = "Loaded!";
			}
			else
			{
				// Partial loads are probed by passing each load type as ammoClass, which returns
				// true when that type is loaded.
				bool shot = ammoToShoot("shot");
				bool powder = ammoToShoot("blackpowder");
				if (!shot && !powder)
				{
					str = "填装火药并射击";
				}
				else if (shot)
				{
					str = "填装火药";
				}
				else if (powder)
				{
					str = "填装炮弹";
				}
			}
		}
		else
		{
			str = ammo + "/" + capacity + "剩余子弹";
		}

		return createToolTipLine(str);
	}
}

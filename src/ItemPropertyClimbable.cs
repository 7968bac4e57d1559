/*
 * Starts the player hanging on this item once at least 25 ticks have passed since the last hang,
 * the player is within hangDistance (1 by default), and W or S is held. Subclasses can override
 * the distance and the next and last item lookups, which return null here.
 */
using UnityEngine;

public class ItemPropertyClimbable : ItemProperty
{
    public virtual Item getNextItem()
    {
        return null;
    }

    public virtual Item getLastItem()
    {
        return null;
    }

    public override void update()
    {
        base.update();
        if(canStartHang()) {
            Player.current.startHang(item.gameObject);
        }
    }

    public virtual float hangDistance()
    {
        return 1f;
    }

    public virtual bool canStartHang()
    {
        if(Player.current.ticks - Player.current.playerMovement.lastHanging < 25) {
            return false;
        }
        if(item.distanceToPlayer() > this.hangDistance()) {
            return false;
        }

        if(MappedInput.GetKey(KeyCode.W) || MappedInput.GetKey(KeyCode.S)) {
            return true;
        }

        return false;
    }
}

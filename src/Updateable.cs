/*
 * A base for per-frame objects: update increments ticks, and destory sets _destroyed.
 */
using UnityEngine;

public class Updateable{
	public bool _destroyed;
	public int ticks;
	public Updateable(){
		
	}
	public virtual void create(){
		
	}
	public virtual void update(){
		ticks++;
	}
	public virtual void destory(){
		_destroyed = true;
	}
}

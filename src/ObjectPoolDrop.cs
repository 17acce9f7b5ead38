/*
 * Pool subclass whose Awake stores its instance in the static drop used to recycle drops.
 */
using UnityEngine;

public class ObjectPoolDrop : ObjectPool {
	public static ObjectPoolDrop drop;

	protected override void Awake(){
		
			drop = this;
		
	}
}

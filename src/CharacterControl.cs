/*
 * Base character behaviour: keeps dead and slow state, leaves damage and healing for subclasses to
 * override, and finds the nearest enemy.
 */
using UnityEngine;

public class CharacterControl : MonoBehaviour {
	[HideInInspector]
	public bool IsDead = false;
	protected Transform thisTransform;
	protected bool isSlow = false;
	protected float slowSpeed = -1;

	public virtual void SetDamage (float damage,float speed = 0, float duration = 0, float immuneDur = 0) {
		print ("HAVE TO OVERRIDE"); 
	}

	public virtual void SetHeal (float damage) {
		print ("HAVE TO OVERRIDE"); 
	}

	public Transform GetEnemy(float miniumDistance) {
		GameObject closest = null;
		foreach (GameObject go in GameScene.ArrEnemy) {
			float distance = Vector3.Distance (thisTransform.position, go.transform.position);
			// The bound shrinks to each closer match, so the nearest enemy strictly inside the
			// starting distance wins; returns null if none qualifies.
			if (miniumDistance > distance) {
				closest = go;
				miniumDistance = distance;
			}
		}
		if (closest) {
			return closest.transform;
		}
		return null;
	}
}

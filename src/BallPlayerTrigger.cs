/*
 * When its collider enters an enemy, plays the boom and applies Type and Damage to that enemy.
 */
using UnityEngine;

public class BallPlayerTrigger : BallPlayer {

	protected override void Update() {
		
	}

	protected override void OnTriggerEnter(Collider col) {
		
		EnemyControl enemy = col.transform.GetComponent<EnemyControl> ();
		 
		if (enemy) { 
			playBoom ();
			enemy.SetDamage (Type, Damage, 0); 
		}
	}
	 
}

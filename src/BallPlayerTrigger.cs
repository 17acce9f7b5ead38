using UnityEngine;

public class BallPlayerTrigger : BallPlayer {

	protected override void Update() {
		
	}

	/// <summary>
	/// Only objects carrying EnemyControl burst the ball and take Damage.
	/// </summary>
	protected override void OnTriggerEnter(Collider col) {
		
		EnemyControl bot = col.transform.GetComponent<EnemyControl> ();
		 
		if (bot) { 
			playBoom ();
			bot.SetDamage (Type, Damage, 0); 
		}
	}
	 
}

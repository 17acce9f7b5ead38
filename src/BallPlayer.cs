/*
 * Player projectile that spawns its launch effect on Start. On hitting an enemy it deals damage,
 * or splashes half damage on the enemies around it, then explodes and destroys itself. Hitting
 * anything tagged map ends it too unless IgnoreMap is set.
 */
using UnityEngine;

/// <summary>
/// ball player at user.
/// </summary>
public class BallPlayer : Ball {
	
	public bool IsSplash;
	public bool IgnoreMap;

	public WBSource.eBall ball;

	[HideInInspector]
	public float Damage;
	
	[HideInInspector]
	public float CriticalDmg;
	
	[HideInInspector]
	public Transform Target;
	
	[HideInInspector]
	public Character.ePlayer Type;	//currunt only use for warrior class
	
	protected float _SplashDmg;

	[HideInInspector]
	public float Range = 1.5f;
	
	#region MonoBehaviour Function
	protected override void Start()
	{
		base.Start();

		// Splash damage is half the hit damage: Damage 40 gives 20 to each other enemy closer than
		// Range.
		_SplashDmg = Damage / 2;

		GameObject bam = WBSource.GetBallBam( ball );
		if( bam ){
			Instantiate( bam, _ThisTransform.position, _ThisTransform.rotation );
		}
	}
	
	protected virtual void OnTriggerEnter(Collider col){
		
		EnemyControl control = col.transform.GetComponent<EnemyControl>();
		
		//enemy
		if (control) {
			
			//dmg the related enemy
			if(IsSplash){
				// The collider is switched off after the first splash, so a second trigger before
				// destruction cannot apply the splash again.
				if(_ThisTransform.collider.enabled){
					foreach( GameObject arrEnemy in GameScene.ArrEnemy ){
						EnemyControl enemy = (EnemyControl)arrEnemy.GetComponent("EnemyControl");
						if( enemy ){
							if( col.gameObject == arrEnemy ){
								// The enemy actually struck takes full damage and the critical
								// value, while the others within Range get only the splash value
								// and no critical.
								enemy.SetDamage( Type, Damage, CriticalDmg );
							}else if( Vector3.Distance( _ThisTransform.position, arrEnemy.transform.position ) < Range ){
								enemy.SetDamage( Type, _SplashDmg, 0f ); //no critical
							}
						}
					}
				}

				_ThisTransform.collider.enabled = false;
			}else{
				control.SetDamage(Type, Damage, CriticalDmg);
			}
			
			playBoom();
			Destroy(this.gameObject);
		}else if( !IgnoreMap && col.tag.Contains( "map" ) ){
			//map or wall
			playBoom();
			Destroy(this.gameObject);
		}
	}

	//bam
	protected void playBoom(){
		
		GameObject bam = WBSource.GetBallBoom( ball );

		if( bam ){
			Instantiate( bam, _ThisTransform.position, _ThisTransform.rotation );
		}

		// Only the darknessBalst and bomb balls add the small explosion sound.
		switch (ball) {
		case WBSource.eBall.darknessBalst:
		case WBSource.eBall.bomb:
			GameSound.PlayWhenNone (GameSound.eType.explosionSmall);
			break;

		default:
			break;
		}
	}
	#endregion
}

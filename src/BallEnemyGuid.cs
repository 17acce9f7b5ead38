/*
 * Enemy projectile that either damages a character on contact or, as a drain ball, flies to its
 * target and heals it. Update steers it according to its mode, then hands off to the base ball
 * movement. The trigger applies the damage or heal and destroys the ball, and OnDestroy plays its
 * explosion and sound.
 */
using UnityEngine;

/// <summary>
/// ball enemy guid. absorb to hp when IsDrain.
/// </summary>
public class BallEnemyGuid : BallEnemy
{
	
	public bool IsDrainBall;

	/// <summary>
	/// Lowest height a drain ball may sit at while far from its target; if it is left at 0, Start
	/// fills it with the spawn height.
	/// </summary>
	public float _thisYPos;
	
	private int _cnt; //if _cnt > n, target is the character

#region MonoBehaviour Functions

	protected override void Start()
	{
		base.Start();
		if( _thisYPos == 0 ){
			_thisYPos = _ThisTransform.position.y;
		}
	}
	
	protected override void Update()
	{
		if(Time.timeScale == 0)
			return;
		
		if (IsDrainBall) {

			if (Target) {
				_ThisTransform.LookAt( Target );
				if( Vector3.Distance( _ThisTransform.position, Target.position ) > 1.9f ){
					// The ball is only lifted back when it has sunk below the saved height, and
					// within 1.9 units of the target its height is left alone.
					if( _thisYPos >= _ThisTransform.position.y ){
						_ThisTransform.position = new Vector3( _ThisTransform.position.x, _thisYPos, _ThisTransform.position.z );
					}
				}
			}
		} else {
			_cnt++;
			// For the first 40 frames the ball spins about its x axis; after that it turns toward
			// the target unless the player is sneaking.
			if( _cnt > 40 ){
				if( !GameScene.PlayerSkl.IsSneak ){
					_ThisTransform.LookAt( Target );
				}
			}else{
				_ThisTransform.Rotate( new Vector3( _ThisTransform.rotation.x + 1.9f, 0, 0 ) );
			}
		}
		
		//target without collider
		if (Target && !Target.collider) {
			Destroy (this.gameObject);
			return;
		}

		base.Update();
	}
	
	//extended
	protected override void OnTriggerEnter(Collider col)
	{
		CharacterControl ctr = col.transform.GetComponent<CharacterControl>();
		if(ctr) {

			if( IsDrainBall ){
				//current only target(player) can get hp.
				if( ctr.name.Contains( Target.name ) ){
					ctr.SetHeal( Damage );
					Destroy (this.gameObject);
				}
			}else{
				ctr.SetDamage (Damage);
				Destroy (this.gameObject);
			}
			
			
		}
	}
	
	private void OnDestroy()
	{
		if(!GameScene.IsQuitting) {
			playBoom( !IsDrainBall );

			if( IsDrainBall ){
				GameSound.PlayWhenNone( GameSound.eType.enemySoul );
			}
		}
	}	
	
#endregion
}

/*
 * Companion bot that fights beside the player: each frame it picks an enemy within PlayerSeeRng,
 * chases it with the NavMeshAgent, stops in range and attacks, either by firing copies of
 * BaseBullet or in melee. The Animator float eState drives its poses, and four flags track each
 * attack: _isAttacking starts delayAttackAction, entering Root.Attack sets _isAttackStart and
 * launches the shot or melee coroutine, seeing Root.Attack sets _isAttackEnd, and returning to
 * Root.Idle clears them all. With no target, or once the player is farther than PlayerSeeRng, it
 * runs back to the player at triple speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class BotControl : CharacterControl {

	[HideInInspector]
	public float ConstHealth;

	[HideInInspector]
	public float AttackDamage;
	public bool Invincible;

	public float PlayerSeeRng;
	public float AttackRange;
	public float ConstAttackSpeed;
	public float ConstMoveSpeed;

	public GameObject BaseBullet; //if error, dont set me

	private float _varAttackSpeed;
	private float _varMoveSpeed;

	private NavMeshAgent _navMeshAgent;

	private Transform _target;
	private Transform _player;
	private EnemyControl _targetCtr;
	
	private bool _isStop;
	private bool _isAttackStart;
	private bool _isAttacking;
	private bool _isAttackEnd;
	
	private bool _isGotoPlayer; //when no enemy to kill, goto player
	
	public static int TargetLimit = 5;
	private List<GameObject>	_targetList		= new List<GameObject>();

	private Animator _animator;
	
	/// <summary>
	/// Stored in the Animator as a float: attack is -1, idle 0 and run 1.
	/// </summary>
	private enum eState { attack = -1, idle, run };

#region MonoBehaviour Function

	private void Start ()
	{
		thisTransform				= GetComponent<Transform>();
		
		_navMeshAgent					= GetComponent<NavMeshAgent>();
		_navMeshAgent.enabled	= true;

		_animator = GetComponent<Animator> ();
		
		_player = GameObject.Find( Character.GetPlayerName() ).transform;

		_varAttackSpeed			= ConstAttackSpeed;
		_varMoveSpeed				= ConstMoveSpeed;
		_navMeshAgent.speed = _varMoveSpeed;

		// This writes onto the BaseBullet prefab's component, so every bullet later instantiated
		// from it ignores map hits, uses player type max and carries AttackDamage.
		if( BaseBullet ){
			BallPlayer bullet = BaseBullet.GetComponent<BallPlayer>();
			bullet.IgnoreMap = true;
			bullet.Type = Character.ePlayer.max;
			bullet.Damage = AttackDamage;
		}
	}
	
	private void Update ()
	{
		if(IsDead)
			return;
		
		// Update does nothing while slowSpeed is 0.
		if(slowSpeed == 0)
			return;
		
		// While returning to the player the bot ignores enemies; within 1.5 units it restores
		// normal speed, drops its target and halts.
		if( _isGotoPlayer ){
			if( IsDead || Vector3.Distance( thisTransform.position, _player.position ) < 1.5f ){
				_isGotoPlayer = false;
				_target = null;
				navMoveSpeed( ConstMoveSpeed );
				_navMeshAgent.Stop();
			}else{
				_navMeshAgent.SetDestination(_player.position);
			}
			return;
		}
		
		if( _target == null ||  (_targetCtr && _targetCtr.IsDead) ){
			
			_target = GetEnemy( PlayerSeeRng );
			if( _target == null ){
				_targetCtr = null;
			}else{
				//for GetDamage()
				_targetCtr = (EnemyControl)_target.GetComponent( "EnemyControl" );
			}
		}
		
		if ( _target ) {
			
			if ( _animator.GetFloat( "eState" ) == (float)eState.attack ) {

				if ( !_isAttackEnd && IsPlaying( "Root.Attack" ) ) {
					_isAttackEnd = true;
				}
				
				if ( _isAttackEnd && IsPlaying( "Root.Idle" ) ) {
					//clear
					_isAttackStart = _isAttackEnd = _isAttacking = false;
					
					//not so close
					if( Vector3.Distance( thisTransform.position, _player.position ) > PlayerSeeRng ){
						followLeader();
						return;
					}
				}
			}

			//set stop distance
			float dist = Vector3.Distance( _target.position, thisTransform.position );

			if( BaseBullet ){
				if( dist <= AttackRange ){
					_isStop = true;
				}else{
					_isStop = false;
				}
			}else{
				// Melee bots stop at 1.7 units but, once stopped, stay stopped out to AttackRange
				// and never resume chasing mid-attack; ranged bots simply stop whenever the target
				// is within AttackRange.
				float stopRange = _isStop ? AttackRange : 1.7f; //if setted 1.5f, attng-state delayed
				if( dist <= stopRange ){
					_isStop = true;
				}else if( !_isAttacking ){
					_isStop = false;
				}
			}
			
			if (_isStop) {
				_navMeshAgent.Stop ();
			} else {
				_navMeshAgent.SetDestination( _target.position );
			}
			
			if (_isStop) {
				
				thisTransform.rotation = Quaternion.Slerp (thisTransform.rotation, Quaternion.LookRotation (_target.position - thisTransform.position), 20.0F * Time.deltaTime);
				// Pitch and roll are zeroed after the slerp, so the bot only turns around its
				// vertical axis.
				thisTransform.eulerAngles = new Vector3(0, thisTransform.eulerAngles.y, 0);
				
				//start attack action
				if (!_isAttacking) {
					_isAttacking = true;
					// Coming straight out of a run, the attack pose starts at once; otherwise the
					// bot idles for the attack-speed delay first.
					if ( _animator.GetFloat ("eState") == (float)eState.run ) {
						StartCoroutine( "delayAttackAction", 0f );
					} else {
						StartCoroutine( "delayAttackAction", _varAttackSpeed );
					}

				//start e damage
				} else if ( !_isAttackStart && IsPlaying ( "Root.Attack" ) ) {
					_isAttackStart = true;
					if( BaseBullet ){
						StartCoroutine( "delayCallShot", 2.0f );	//if player shot, can't hit enemies with anim of 1.0f
					}else{
						StartCoroutine( "delayCallMelee", 0f );
					}
				}
				
			//played a bit away
			} else {
				_animator.SetFloat( "eState", (float)eState.run );
				StopAttack();
			}
			
		//no target, play run action back to the player
		} else {
			_navMeshAgent.Stop();
			StopAttack();
			
			if( Vector3.Distance( thisTransform.position, _player.position ) > PlayerSeeRng ){
				followLeader();
			}else{
				_animator.SetFloat( "eState", (float)eState.idle );
			}
		}
		
		// List.Remove drops at most one entry equal to null per frame.
		_targetList.Remove( null );
	}
	
	private void followLeader()
	{
		_animator.SetFloat( "eState", (float)eState.run );

		_isGotoPlayer = true;
		// Setting _isGotoPlayer makes the following Updates take the return branch at the top
		// until the player is reached.
		navMoveSpeed( ConstMoveSpeed * 3f );	
	}
	
#endregion
	
//wait..
	private IEnumerator delayAttackAction(float attackDelay)
	{
		if ( attackDelay > 0f ) {
			_animator.SetFloat( "eState", (float)eState.idle );
			yield return new WaitForSeconds ( attackDelay );
		}
		
		_animator.SetFloat( "eState", (float)eState.attack );
	}

	
	//shot bullet after waitN sec
	private IEnumerator delayCallShot( float delayTime )
	{
		yield return new WaitForSeconds ( delayTime );

		thisTransform.LookAt( _target );
		Instantiate (BaseBullet, new Vector3 (thisTransform.position.x, 1.0f, thisTransform.position.z), thisTransform.rotation);

		GameSound.Play (GameSound.eType.firebolt);
	}
	
	//near enemies get dmg after wait N sec
	private IEnumerator delayCallMelee( float delayTime )
	{
		yield return new WaitForSeconds ( delayTime );
		
		// Damage lands only if the target is still alive and within AttackRange when the wait
		// ends.
		if( _target && !_targetCtr.IsDead  ){
			if(Vector3.Distance(thisTransform.position, _target.position) < AttackRange){
				_targetCtr.SetDamage( Character.ePlayer.max, AttackDamage, 0f );
			}
		}
	}
	
	//kill invoke thing and clear
	private void StopAttack()
	{
		// The coroutines were started by name, so they are stopped by the same strings.
		StopCoroutine( "delayAttackAction" );
		if( BaseBullet ){
			StopCoroutine( "delayCallShot" );
		}else{
			StopCoroutine( "delayCallMelee" );
		}
		
		_isAttackStart = _isAttacking = false;
	}
	
	private bool IsPlaying( string name )
	{
		if( _animator.GetCurrentAnimatorStateInfo( 0 ).IsName( name ) ){
			return true;
		}
		
		return false;
	}
	
#region Interface ICharacter
	public override void SetDamage( float damage, float speed = 0, float duration = 0, float immuneDur = 0 )	//bot only
	{
		// Only damage equal to Character.OneKillDmg has any effect: it marks the bot dead and
		// destroys it after 0.1 s, and all other damage is ignored.
		if( thisTransform && damage == Character.OneKillDmg ){

			IsDead = true;
			StartCoroutine( botDestroy() );
			return;
		}
		
		return;
	}

	private void navMoveSpeed( float speed )
	{
		_varMoveSpeed = speed;
		// The new speed is pushed to the agent only when slowSpeed is -1; otherwise it is just
		// stored in _varMoveSpeed.
		if( slowSpeed == -1 ){
			_navMeshAgent.speed = _varMoveSpeed;
		}
	}
	
	private IEnumerator botDestroy()
	{
		yield return new WaitForSeconds( .1f );

		// The bot's slot among the first two entries of GameScene.ArrBot is cleared before the
		// object is destroyed.
		for(int i=0; i<2; ++i){
			if( GameScene.ArrBot[i] == thisTransform.gameObject ){
				GameScene.ArrBot[i] = null;
			}
		}
		Destroy( thisTransform.gameObject );
	}
#endregion

#region Target_List
	public void TargetAdd(GameObject obj)
	{
		_targetList.Add( obj );
	}
	
	public void TargetRemove(GameObject obj)
	{
		_targetList.Remove( obj );
	}
	
	public int TargetCount()
	{
		return _targetList.Count;
	}
#endregion

}

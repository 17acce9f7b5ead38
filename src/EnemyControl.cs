/*
 * Drives one pooled enemy. It picks the nearest target among the player and up to two bots, chases
 * that target with a NavMeshAgent, and runs an attack cycle through the Animator float "eState"
 * and named coroutines that fire a projectile or deal melee damage. Start sets up the projectile,
 * randomises speed and health, and caches the body parts or effects used at death. OnEnable
 * repeats the spawn checks when the object is reused. Other code applies slow, paralysis and
 * damage through the public methods, which feed a damage multiplier. On death the enemy pays out
 * score, time and XP, plays one of three death effects, resets its state and returns to
 * ObjectPoolEnemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;

/// <summary>
/// Each frame Update chooses between chasing and attacking. The timers, flags and targets below are
/// reset in destroyCheck so the same instance can be pooled and reused.
/// </summary>
[RequireComponent(typeof(Animator))]
public class EnemyControl : MonoBehaviour
{
	// Boss
	[HideInInspector] public bool IsBoss = false;
	
	// 캐릭터 이동정보
	protected Transform thisTransform;		// Self position info
	/// <summary>
	/// Extra fraction added to the 1.0 damage multiplier in SetDamage while slowed; SlowMoveStop
	/// clears it.
	/// </summary>
	protected float _addDmgSlow;			// 슬로우 상태로 인한 추가 뎀지율
	protected float _addDmgCrowd;			// 마비 용기로 인한 추가 뎀지율
	/// <summary>
	/// Current health. It starts at ConstHealth and SetDamage lowers it in whole points.
	/// </summary>
	protected float _varHealth;
	/// <summary>
	/// Movement bounds from WBUtil.GetMapSize, using the collider's x/z footprint measured in
	/// Start.
	/// </summary>
	protected Rect _mapPosition			= new Rect();
	/// <summary>
	/// Set once the Attack animation state is seen. The cycle finishes when Idle plays after that.
	/// </summary>
	protected bool _isAttackEnd			= false;
	/// <summary>
	/// True when the enemy should halt and attack instead of chasing.
	/// </summary>
	protected bool _isStop				= false;
	//
	protected Animator _animator;		// 애니메이션 컨트롤
	/// <summary>
	/// Set when the hit or shot for the current Attack has been scheduled, so it is scheduled once
	/// per swing.
	/// </summary>
	protected bool _isAttackStart		= false;	// 공격 Reset
	/// <summary>
	/// True from the start of an attack cycle until it ends or StopAttack cancels it. It keeps
	/// melee enemies from resuming the chase mid-swing.
	/// </summary>
	protected bool _isAttacking			= false;
	/// <summary>
	/// Wait before an attack when the enemy was not running; copied from ConstAttackSpeed in Start.
	/// </summary>
	protected float _varAttackSpeed;
	protected Transform _target;			// 적 타겟
	protected GameObject _baseBullet;		// 발사 무기
	protected NavMeshAgent _navMeshAgent;	// NavMesh Component
	protected CharacterControl _targetControl;
	//
	protected bool _isDiscipline		= false;	// 단결력 사용여부
	/// <summary>
	/// Values written into the Animator float "eState"; Update compares that float against them.
	/// </summary>
	protected enum eState { attack = -1, idle = 0, run = 1 }
	public Character.eEnemy Type;				// 캐릭터 타입
	//
	[HideInInspector] public bool IsDead			= false;	// 죽었으면 참
	[HideInInspector] public bool IsTargeted		= false;	// 타겟설정이 되었는지
	[HideInInspector] public float AttackRange;					// 공격 거리
	[HideInInspector] public float AttackDamage;				// 공격력
	[HideInInspector] public float ConstAttackSpeed;			// 공격속도
	[HideInInspector] public float ConstMoveSpeed;				// 이동속도
	[HideInInspector] public float ConstHealth;					// 체력
	//
	[HideInInspector] public int AddScore;
	[HideInInspector] public float AddTime;
	[HideInInspector] public int Gold;
	[HideInInspector] public float Xp;
	//
	[HideInInspector] public bool IsCrowd			= false;
	[HideInInspector] public bool IsSlowMove		= false;
	// Sub value ---
	private float _runDuration			= 0f;
	/// <summary>
	/// Countdown between bot checks in checkBot.
	/// </summary>
	private float _botCheckDuration		= 0f;
	// 시체 분리형
	private GameObject _fxBlood;
	private GameObject _fxFadeSmog;
	private Transform _hips;
	private Transform _arm1;
	private Transform _arm2;
	private Transform _leg1;
	private Transform _leg2;
	/// <summary>
	/// Random x/z offsets in [-1.5, 1.5], reused to scatter limbs in deathBySplit. _randAngle tilts
	/// the hips.
	/// </summary>
	private float _randBorn1;
	private float _randBorn2;
	private float _randBorn3;
	private int _randAngle;
	// 마비
	protected GameObject _crowdObj;
	
	/// <summary>
	/// Shield spawned by discipline for skelWarrior. While it exists, SetDamage scales damage by
	/// 0.4, and it is destroyed when the enemy dies.
	/// </summary>
	private GameObject _protect;
	
	protected virtual void Start()
	{
		thisTransform = GetComponent<Transform>();
		_navMeshAgent = GetComponent<NavMeshAgent>();
		_animator = GetComponent<Animator>();
		
		// 이동 가능한 크기 계산
		Vector3 size = thisTransform.collider.bounds.size;
		_mapPosition = WBUtil.GetMapSize(size.x, size.z);
		
		// 몹 공격방식 처리
		switch( Type )
		{
		// 원거리 몹
		case Character.eEnemy.skelArcher :
			// Ranged types keep a prefab in _baseBullet. Update, StopAttack and the stop rule
			// treat a non-null _baseBullet as a ranged enemy.
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyArrow);
			break;
		case Character.eEnemy.skelMage :
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyIceBolt);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(60f, 0.4f, 3f);
			break;
			//
		case Character.eEnemy.skelRanger :
			_baseBullet = WBSource.GetEnemyRes(WBSource.eEnemyRes.a_arrowRanger);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(55f, 0.52f, 3f);
			break;
		case Character.eEnemy.skelWizard :
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyShadowArrow);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(50f, 0.64f, 3f);
			break;
		case Character.eEnemy.skelGunner :
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyBullet);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(45f, 0.76f, 3f);
			break;
		case Character.eEnemy.skelShooter :
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyBeam);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(45f, 0.76f, 3f);
			break;
		case Character.eEnemy.skelCannon :
			_baseBullet = WBSource.GetBall(WBSource.eBall.enemyRocket);
			_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(0f, 0.7f, 3f);
			break;
		case Character.eEnemy.skelSolider :
			// The bomb prefab for skelSolider depends on the current map.
			if( Character.Map==Character.eMap.ceme || Character.Map==Character.eMap.fire ) {
				_baseBullet = WBSource.GetBall(WBSource.eBall.enemyNoxBomb);
			}
			else {
				_baseBullet = WBSource.GetBall(WBSource.eBall.enemyBomb);
			}
			if( Character.Map == Character.eMap.forest ) {
				_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(0f, 0f, 0f);
			} else {
				// The second value grows with the map index as (Map-1)*0.12+0.4, so map index 3
				// gives 0.64. The forest map passes all zeros.
				_baseBullet.GetComponent<BallEnemy>().setSlowSpeed(0f, (((int)Character.Map-1) * 0.12f)+0.4f, 3f);
			}
			break;
		default :
			break;
		}
		
		// 공격속도 (혹시 모를 돌연변이에 대비)
		_varAttackSpeed = ConstAttackSpeed;
		
		// 몹의 미세 차이별로 다르게
		float _speed = Random.Range(-3f, 2f);
		// Float Random.Range gives -3 to 2, scaled to -0.3..0.2 before WBUtil.GetPointThree, so
		// each enemy moves at a slightly different speed.
		ConstMoveSpeed += WBUtil.GetPointThree(_speed*0.1f);
		// The next line gives faster enemies a lower avoidancePriority, which NavMeshAgent treats
		// as more important. Speed 3.85 gives 100-36 = 64, and speed 2.85 gives 100.
		_navMeshAgent.speed = ConstMoveSpeed;
		// 타겟이 같을 경우 몬스터들끼리 겹치지 않도록, 우선순위 설정.
		_navMeshAgent.avoidancePriority = 100- (int)((ConstMoveSpeed-2.85f)*36.7f);

		// 몬스터 체력 미세 차이
		int _rand = Random.Range(-3, 3);
		// Integer Random.Range excludes its upper bound, so _rand is -3..2. After clamping, four
		// of the six outcomes add nothing and the other two add 15 or 30 health.
		if( _rand < 0 ) _rand =	0;
		ConstHealth	+= (15*_rand);
		// Current health starts full, at the randomised maximum.
		_varHealth = ConstHealth;

		// 시체분리형
		switch( Type )
		{
		case Character.eEnemy.skelGrunt :
		case Character.eEnemy.skelArcher :
		case Character.eEnemy.skelWarrior :
		case Character.eEnemy.skelRanger :
		case Character.eEnemy.skelGunner :
		case Character.eEnemy.skelShooter :
			//
			string _add = (Type==Character.eEnemy.skelArcher || Type==Character.eEnemy.skelRanger) ? "Body/" : string.Empty;
			// Split-death types cache the hips and four limb roots. Archer and ranger rigs sit one
			// level deeper, under Body.
			_hips = thisTransform.Find(_add+"Character1_Reference/Character1_Hips");
			_arm1 = thisTransform.Find(_add+"Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_LeftShoulder");
			_arm2 = thisTransform.Find(_add+"Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_RightShoulder");
			_leg1 = thisTransform.Find(_add+"Character1_Reference/Character1_Hips/Character1_LeftUpLeg");
			_leg2 = thisTransform.Find(_add+"Character1_Reference/Character1_Hips/Character1_RightUpLeg");
			//
			_randBorn1 = Random.Range(-1.5f, 1.5f);
			_randBorn2 = Random.Range(-1.5f, 1.5f);
			_randBorn3 = Random.Range(-1.5f, 1.5f);
			// The integer range gives -90..89 degrees for the hips tilt at death.
			_randAngle = Random.Range(-90, 90);
			break;
			//
		case Character.eEnemy.skelSolider :
		case Character.eEnemy.skelCannon :
			_hips = thisTransform.Find("bodies/Bip01");
			_arm1 = thisTransform.Find("bodies/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 L Clavicle");
			_arm2 = thisTransform.Find("bodies/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Neck/Bip01 R Clavicle");
			_leg1 = thisTransform.Find("bodies/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 L Thigh");
			_leg2 = thisTransform.Find("bodies/Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 R Thigh");
			//
			_randBorn1 = Random.Range(-1.5f, 1.5f);
			_randBorn2 = Random.Range(-1.5f, 1.5f);
			_randBorn3 = Random.Range(-1.5f, 1.5f);
			_randAngle = Random.Range(-90, 90);
			break;

		case Character.eEnemy.mummy :
		case Character.eEnemy.golem :
		case Character.eEnemy.gargoyle :
		case Character.eEnemy.zombieGrunt :
		case Character.eEnemy.zombieWarrior :
		case Character.eEnemy.zombieKing :
		case Character.eEnemy.imp :
		case Character.eEnemy.giant :
		case Character.eEnemy.zombieMurderer :
		case Character.eEnemy.pumpkin :
			// Types with a blood effect die as an animated corpse, and the remaining types get the
			// fade smoke. Whether _fxBlood, _fxFadeSmog or neither is set decides which path death
			// takes.
			_fxBlood = WBSource.GetFx(WBSource.eFxs.bloodGre);
			break;
			//
		case Character.eEnemy.metalGolem :
		case Character.eEnemy.b1Skeleton :
			_fxBlood = WBSource.GetFx(WBSource.eFxs.bloodBla);
			break;

		default :
			_fxFadeSmog = WBSource.GetEnemyRes(WBSource.eEnemyRes.f_fadeSmog);
			break;
		}

		// The target must be set before startProcess, which measures the distance to it.
		setTarget();
		startProcess();
	}


	private void OnEnable()
	{
		// Pooled enemies are re-enabled rather than restarted, so the spawn checks run again here.
		// On the very first enable, Start has not yet run, thisTransform is still null, and both
		// checks are skipped.
		startProcess();
	}


	private void startProcess()
	{
		// 바로 발견됐을 경우에 대비
		if( _target && Vector3.Distance(_target.position, thisTransform.position) <= AttackRange )
			_animator.SetFloat("eState", (float)eState.run);

		//
		if( GameScene.Player && thisTransform ) {
			// 근접몹이 나오면서 공격하는 전투 대비
			if( Type==Character.eEnemy.demonGrunt || Type==Character.eEnemy.metalGolem ) {
				// A demonGrunt or metalGolem spawning within 2.5 units of the player hits the
				// player at once with zero damage and a third argument of (Map-1)*0.13+0.5, for
				// example 0.63 on map index 2.
				if( Vector3.Distance(GameScene.Player.position, thisTransform.position) <= 2.5f ) {	// 대충 2.5거리
					GameScene.PlayerCtr.SetDamage(0, 0, ((((int)Character.Map-1) * 0.13f)+0.5f), 3f);
				}
			}
		}
	}


	// Update is called once per frame
	protected virtual void Update()
	{
		// 적이 모여 있을때
		if( IsCrowd ) {
			// Paralysed enemies cancel any attack and stand still, and the rest of Update is
			// skipped.
			aniToIdle();
			return;
		}
		else if( !targetLive() ) {
			// A lost or hidden target is replaced by the nearest eligible one.
			setTarget();
		}
		else if( GameScene.PlayerCtr.Type==Character.ePlayer.dark
			  || GameScene.PlayerCtr.Type==Character.ePlayer.thunder ) {
			// Only for these player types can a living player target be swapped for a nearby bot.
			checkBot();
		}

		// 타겟 체크
		if( !targetLive() ) {
			// With no valid target, the stop branch below falls through to idle.
			_isStop = true;
		}
		else {
			// 공격질
			if( _animator.GetFloat("eState") == (int)eState.attack ) {
				// Attack cycle bookkeeping: first seeing Attack marks it, and returning to Idle
				// afterwards clears all three flags so a new cycle can start.
				if( !_isAttackEnd && IsPlaying("Root.Attack") ) {
					_isAttackEnd = true;
				} else {
					if( _isAttackEnd && IsPlaying("Root.Idle") ) {
						_isAttackStart = _isAttackEnd = _isAttacking = false;
					}
				}
			}

			if( _baseBullet ) {
				// Ranged enemies stay halted exactly while within AttackRange.
				_isStop = Vector3.Distance(_target.position, thisTransform.position) <= AttackRange;
			} else {
				// Melee enemies close to 1.7 units before stopping. Once stopped, they stay put
				// until the target is beyond AttackRange, and they never restart the chase during
				// a swing. With AttackRange 2.5, a player 2 units away keeps a stopped grunt
				// stopped but does not stop a running one.
				float _dist = _isStop ? AttackRange : 1.7f;
				if( Vector3.Distance(_target.position, thisTransform.position) <= _dist )
					_isStop = true;
				// 계속 달려가게
				else if( !_isAttacking )
					_isStop = false;
			}
		}

		// 거리가 크면 추적, 아니면 공격
		if( _isStop ) {
			_navMeshAgent.Stop(true);
			//
			if( targetLive() ) {
				if( !_isAttacking ) {
					_isAttacking = true;
					// Coming straight from a run, the attack begins immediately. Otherwise it
					// waits _varAttackSpeed in idle, which paces repeated attacks.
					if( _animator.GetFloat("eState") == (int)eState.run ) {
						StartCoroutine("delayAttackAction", 0f);
					} else {
						StartCoroutine("delayAttackAction", _varAttackSpeed);
					}
				}
				else if( !_isAttackStart && IsPlaying("Root.Attack") ) {
					// The hit is scheduled once, and only after the Attack animation is actually
					// playing.
					thisTransform.LookAt(_target.position);
					_isAttackStart = true;
					//
					if( _baseBullet ) {
						if( Type==Character.eEnemy.skelGunner || Type==Character.eEnemy.skelShooter || Type==Character.eEnemy.skelCannon ) {
							// Gunner, shooter and cannon fire 0.5 s into the animation; other
							// ranged types wait 2 s.
							StartCoroutine("delayCallShot", 0.5f);
						} else {
							StartCoroutine("delayCallShot", 2f);
						}
					}
					else {
						// The melee hit delay depends on the map, and a metal-map grunt hits
						// soonest.
						if( Character.Map == Character.eMap.forest ) {
							StartCoroutine("delayCallMelee", 0.035f);
						}
						else if( Character.Map == Character.eMap.metal && Type == Character.eEnemy.skelGrunt ) {
							StartCoroutine("delayCallMelee", 0.012f);
						}
						else {
							StartCoroutine("delayCallMelee", 0.02f);
						}
					}
				}
			} else {
				aniToIdle();
			}
		} else {
			aniToRun(_target.position);
		}
	}


	protected void aniToIdle()
	{
		// Pending attacks are cancelled first. While GameScene.IsBossDead is set, the agent is not
		// stopped.
		StopAttack();
		_animator.SetFloat("eState", (float)eState.idle);
		if(!GameScene.IsBossDead)
			_navMeshAgent.Stop(true);
	}


	protected void aniToRun(Vector3 runPos)
	{
		// Repaths at most every 0.5 s. A call with the timer expired only sets the destination and
		// rearms the timer; calls in between set the run animation and count down.
		if( _runDuration <= 0 ) {
			_navMeshAgent.updatePosition = true;
			_navMeshAgent.SetDestination(runPos);

			_runDuration = 0.5f;
		} else {
			StopAttack();
			_animator.SetFloat("eState", (float)eState.run);
			_runDuration -= Time.deltaTime;
		}
	}


	private IEnumerator delayAttackAction(float attackDelay)
	{
		// A zero delay skips the idle pose and switches to attack in the same frame.
		if(attackDelay > 0) {
			_animator.SetFloat("eState", (float)eState.idle);
			yield return new WaitForSeconds(attackDelay);
		}
		_animator.SetFloat("eState", (float)eState.attack);
	}


	// 원거리 공격시
	private IEnumerator delayCallShot(float delayTime)
	{
		// Faces the target before and after the wait, so the projectile spawns aimed at the
		// target's current position.
		thisTransform.LookAt(_target.position);
		yield return new WaitForSeconds(delayTime);
		thisTransform.LookAt(_target.position);
		// 공격 대상
		float dmg = AttackDamage * (1f - GameScene.PlayerSkl.SpecialArmor);
		int _count = 1;
		float _fireDelay = 0f;
		//
		float posY = 1f;
		if( Type==Character.eEnemy.skelGunner ) {
			// Gunners fire two projectiles 0.25 s apart, each with half the damage.
			_count = 2;
			_fireDelay = 0.25f;
		}
		else if( Type==Character.eEnemy.skelShooter ) {
			posY = 0.8f;
		}
		else if( Type==Character.eEnemy.skelCannon ) {
			posY = 0.4f;
		}
		// 에너미 발사체
		for( int i=0; i<_count; i++ )
		{
			// Projectiles spawn at a fixed height per type rather than at the enemy's own y.
			GameObject arrowed = (GameObject)Instantiate(_baseBullet, new Vector3(thisTransform.position.x, posY, thisTransform.position.z), thisTransform.rotation);
			BallEnemy ball = arrowed.GetComponent<BallEnemy>();
			ball.Target = _target;
			ball.Damage = dmg / _count;
			if( i==1 ) {
				// The second projectile is muted, so the pair plays one sound.
				arrowed.GetComponent<AudioSource>().enabled = false;
			}
			if( _fireDelay > 0 ) yield return new WaitForSeconds( _fireDelay );
		}
	}


	// 근접 공격시
	private IEnumerator delayCallMelee(float delayTime)
	{
		GameSound.PlayWhenNone(Type);
		yield return new WaitForSeconds(delayTime);
		// Melee damage lands only if the target is still within AttackRange after the delay.
		if( AttackRange >= Vector3.Distance(_target.position, thisTransform.position) ) {
			// 공격 대상
			_targetControl.SetDamage(AttackDamage * (1f - GameScene.PlayerSkl.SpecialArmor), 0f, 0f, 0f);
		}
	}


	// 적 공격 리셋
	private void StopAttack()
	{
		// Cancels only when an attack is under way. Coroutines are stopped by the names they were
		// started with, since StopCoroutine(string) affects only string-started coroutines.
		if( _isAttackStart || _isAttacking )
		{
			StopCoroutine("delayAttackAction");

			if( _baseBullet != null )
				StopCoroutine("delayCallShot");
			else 
				StopCoroutine("delayCallMelee");

			_isAttackStart = _isAttackEnd = _isAttacking = false;
		}
	}


	// 현재 재생 중인지 체크
	protected bool IsPlaying(string name)
	{
		// Checks only the state of the base layer, index 0.
		if( _animator.GetCurrentAnimatorStateInfo(0).IsName(name) ) {
			return true;
		}
		return false;
	}


	// 슬로우 공격
	public void SetSlowMove(float slowSpeed, float duration, float addDmg=0)
	{
		// 보스몹은 슬로우 감소
		if( IsBoss ) {
			// Bosses resist strong slows: a factor between 0.01 and 0.45 is raised to 0.45, so 0.2
			// becomes 0.45. A factor of 0, and factors above 0.45 such as the 2 used by
			// discipline, pass through unchanged.
			if( slowSpeed > 0.01f && slowSpeed < 0.45f ) {
				slowSpeed = 0.45f;
			}
		}
		//
		if( _navMeshAgent ) {
			// Ends any running slow first, so the new factor replaces it and the duration restarts
			// rather than stacking.
			SlowMoveStop();
			_navMeshAgent.speed = ConstMoveSpeed*slowSpeed;
			_addDmgSlow = addDmg;
			StartCoroutine("slowMoveStart", duration);
		}
	}


	private IEnumerator slowMoveStart(float delayTime)
	{
		// Set before the first yield, so it is already true when StartCoroutine returns.
		IsSlowMove = true;
		yield return new WaitForSeconds(delayTime);
		SlowMoveStop();
	}


	public void SlowMoveStop()
	{
		// Also runs when the timer ends. Speed and the bonus are restored only if a slow is
		// active.
		StopCoroutine("slowMoveStart");
		if( IsSlowMove ) {
			_navMeshAgent.speed = ConstMoveSpeed;
			_addDmgSlow = 0;
			IsSlowMove = false;
		}
	}


	// 마비
	public virtual void SetCrowd(GameObject stopWithObj, float duration, float addDmg=0)
	{
		// Ignored while the enemy is destroyed or dead.
		if( thisTransform != null && !IsDead )
		{
			// A new paralysis replaces the previous one and destroys its effect object.
			CrowdStop();
			_addDmgCrowd = addDmg;
			
			// The effect object is parented to the enemy, and CrowdStop checks for its existence.
			_crowdObj = (GameObject)Instantiate(stopWithObj, thisTransform.position, thisTransform.rotation);
			_crowdObj.transform.parent = thisTransform;
			//
			StartCoroutine("crowdStart", duration);
		}
	}


	protected IEnumerator crowdStart(float delayTime)
	{
		IsCrowd = true;
		// Freezes the pose and physics; Update sees IsCrowd and keeps the enemy idle.
		_animator.enabled = false;
		thisTransform.rigidbody.isKinematic = true;
		StopAttack();
		yield return new WaitForSeconds(delayTime);
		CrowdStop();
	}


	///
	public void CrowdStop()
	{
		StopCoroutine("crowdStart");
		// Restores movement only when an effect object exists.
		if( _crowdObj ) {
			Destroy(_crowdObj);
			IsCrowd = false;
			_addDmgCrowd = 0;
			thisTransform.rigidbody.isKinematic = false;
			_animator.enabled = true;
		}
	}


	///
	public virtual void SetDamage(Character.ePlayer pType, float damage, float criticalDmg=0)
	{
		// 몹이 삭제중일 경우
		if( thisTransform==null || GameScene.PlayerCtr.IsDead )
			return;

		// 추가 공격을 연상 방지
		float _addDSpeshal = 0;
		// Dwarf attacks add Skill.SpecialDmgDwf to the multiplier.
		if( pType == Character.ePlayer.dwarf ) {	// 특기에 의한 추가 공격 연산제거 방지
			_addDSpeshal = Skill.SpecialDmgDwf;
		}
		// The multiplier starts at 1 plus the slow and paralysis bonuses: a 0.2 slow bonus and a
		// 0.3 paralysis bonus give 1.5.
		float _addD = _addDmgSlow + _addDmgCrowd + _addDSpeshal + 1f;
		if( Character.Map == Character.eMap.metal ) {
			// 오르쿠스가 들고있는 방패
			if( _protect || Type==Character.eEnemy.metalGolem ) {
				// On the metal map, shielded enemies and metalGolem take 40% and grunts 70% of the
				// multiplied damage.
				_addD *= 0.4f;
			}
			else if( Type == Character.eEnemy.skelGrunt ) {
				_addD *= 0.7f;
			}
		}
		
		if( criticalDmg > 0) {
		    // criticalDmg is a percentage: damage 100, multiplier 1.2 and critical 150 remove 180.
		    // Results are truncated to whole points.
		    _varHealth -= (int)(damage*_addD*(criticalDmg/100f));
		}
		else {
		    _varHealth -= (int)(damage*_addD);
		}
		
		// 체력 체크
		if( _varHealth > 0 ) {
			if( criticalDmg > 0 ){
				getScoreText().GetComponent<HUDText>().Add("CRITICAL", Color.red, 1.1f, 0f, 1f);
			}
			// 단결력 (65% 미만일경우) - 룰러스, 패지온, 오르쿠스)
			if( Character.Map == Character.eMap.metal && !_isDiscipline && ConstHealth*0.65f > _varHealth ) {
				discipline();
			}
		}
		// 체력이 0 이하일때 (한번만 호출됨) 
		else if( _varHealth <= 0 && !IsDead ) {
			// IsDead makes this branch run once. Later hits at zero health or below do nothing
			// here.
			_varHealth = 0;
			IsDead = true;
			// 방패는 같이 깨짐
			Destroy(_protect);
			
			// Rewards and cleanup happen before the death coroutine starts.
			deathReady(pType, criticalDmg);

			// Exact damage values identify these special attacks.
			if (damage == Character.HeadShotDmg) {
				WBUtil.FxLabel("HEAD SHOT", Color.red);
			}

			// 드링크 넉백
			if (damage == Character.DrinkDmg) {
				// The knockback tween lasts 0.2 s, matching the delay before death starts.
				deathByDrink();
				StartCoroutine("death", 0.2f);
			} else {
				StartCoroutine("death", 0);
			}
		}
	}


	private void discipline()
	{
		_isDiscipline = true;
		// Grunts double their speed for 1.5 s through SetSlowMove with factor 2.
		if(Type == Character.eEnemy.skelGrunt ) {
			SetSlowMove(2, 1.5f, 0);
			GameObject moveFx = (GameObject)Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_move), thisTransform.position, thisTransform.rotation);
			moveFx.transform.parent = thisTransform;
			Destroy(moveFx, 1.4f);
		}
		else if(Type == Character.eEnemy.skelWarrior) {
			_protect = (GameObject)Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_protect), thisTransform.position, thisTransform.rotation);
			_protect.transform.parent = thisTransform;
		}
		else if(Type==Character.eEnemy.metalGolem ) {
			// metalGolem fires a guided rocket from its Gun child for 70% of its armor-reduced
			// damage.
			Transform gun = thisTransform.Find("Gun").transform;
			GameObject gunShot = (GameObject)Instantiate(WBSource.GetBall(WBSource.eBall.enemyRocketGuid), gun.position, gun.rotation);
			BallEnemy ball = gunShot.GetComponent<BallEnemy>();
			ball.Target = _target;
			ball.Damage = (AttackDamage * (1f - GameScene.PlayerSkl.SpecialArmor)) * 0.7f;
		}
	}


	///
    private IEnumerator death(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
		// The enemy is removed from the scene's enemy list and stops colliding before any death
		// effect plays.
		GameScene.GameSc.RemoveEnemy(gameObject);
		iTween.Stop(thisTransform.gameObject);
		thisTransform.collider.enabled = false;
		thisTransform.rigidbody.isKinematic = true;
		GetComponent<NavMeshAgent>().enabled = false;
		// 흩날림
		Destroy(Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_breakBorn), thisTransform.position, thisTransform.rotation), 1f);
		// FadeSmog
		if( _fxFadeSmog )
		{
			// Fade-smoke types spin once over 0.75 s while the smoke plays, then are pooled just
			// after.
			iTween.RotateBy(thisTransform.gameObject, iTween.Hash("y",1, "time",0.75f));
			Destroy(Instantiate(_fxFadeSmog, thisTransform.position, thisTransform.rotation), 1f);
			StartCoroutine("destroyCheck", 0.76f);
		}
		// 시체형
		else if( _fxBlood )
		{
			// idle 연출
			_animator.enabled = true;
			_animator.SetFloat("eState", (float)eState.idle);
			_animator.SetBool("isDie", true);

			// Bosses hide their shadow, burn from the neck, show a larger blood splash and linger
			// 20 s. Normal corpses spin and are pooled after 1.8 s.
			if( IsBoss ) {
				thisTransform.Find("Shadow").gameObject.SetActive( false );
				Transform center = thisTransform.Find("Character1_Reference/Character1_Hips/Character1_Spine/Character1_Spine1/Character1_Neck/center").transform;
				GameObject fire = (GameObject)Instantiate((GameObject)Resources.Load("NoLoad/BossDeadFire"), center.position, center.rotation);
				fire.transform.parent = center;
				//
				GameObject blood = (GameObject)Instantiate(_fxBlood, thisTransform.position, thisTransform.rotation);
				blood.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
				Destroy(blood, 3.5f);
				StartCoroutine("destroyCheck", 20f);
			}
			else {
				iTween.RotateBy(thisTransform.gameObject, iTween.Hash("y",1, "time",0.75f));
				Destroy(Instantiate(_fxBlood, thisTransform.position, thisTransform.rotation), 3.5f);
				StartCoroutine("destroyCheck", 1.8f);
			}
		}
		// 분리형
		else {
			// Split-death types tilt the hips by the random angle, then scatter their limbs 0.3 s
			// later.
			iTween.RotateTo(_hips.gameObject, iTween.Hash("x",0, "y",0, "z",_randAngle, "time",0.25f));
			StartCoroutine(deathBySplit(0.3f));
		}
    }


	// 분리되면서 죽음
	private IEnumerator deathBySplit(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// The hips drop 0.1 below the body. Each limb lands at height 0.1, offset by up to 1.5
		// units on x and z using the offsets chosen in Start.
		_hips.transform.position = new Vector3(thisTransform.position.x, thisTransform.position.y-0.1f, thisTransform.position.z);
		_arm1.transform.position = new Vector3(thisTransform.position.x + _randBorn1, 0.1f, thisTransform.position.z + _randBorn2);
		_arm2.transform.position = new Vector3(thisTransform.position.x + _randBorn3, 0.1f, thisTransform.position.z + _randBorn1);
		_leg1.transform.position = new Vector3(thisTransform.position.x + _randBorn2, 0.1f, thisTransform.position.z + _randBorn3);
		_leg2.transform.position = new Vector3(thisTransform.position.x + _randBorn3, 0.1f, thisTransform.position.z + _randBorn2);
		StartCoroutine("destroyCheck", 0.5f);
	}


	private IEnumerator destroyCheck(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// Returns the instance to spawn state, so a pooled reuse starts with full health, base
		// speed and physics on.
		IsDead = false;
		IsTargeted = false;
		_isDiscipline = false;

		_animator.enabled = true;
		_runDuration = 0;
		_botCheckDuration = 0;
		_isStop = false;
		
		_varHealth = ConstHealth;
		_navMeshAgent.speed = ConstMoveSpeed;
		thisTransform.collider.enabled = true;
		thisTransform.rigidbody.isKinematic = false;
		// The dead enemy no longer counts against the bots' attacker limit.
		for(int i=0; i<2; i++) {
			if(GameScene.ArrBot[i])
				GameScene.ArrBot[i].GetComponent<BotControl>().TargetRemove(gameObject);
		}

		ObjectPoolEnemy.enemy.PoolObject(thisTransform.gameObject);
	}


	// 타겟 설정 (수호자가 많을수록 좋을게 없으니 갯수 체크)
	private void setTarget()
	{
		// Starts with the player as the candidate and switches to any bot that is closer and below
		// BotControl.TargetLimit. Ties keep the player.
		GameObject targetObj = GameScene.Player.gameObject;
		float dist = Vector3.Distance(thisTransform.position, targetObj.transform.position);

		// 타겟
		for(int i=0; i<2; i++) {
			if(GameScene.ArrBot[i]) {
				// 타겟의 사용인 갯수가 제곱일경우 스킵
				if( GameScene.ArrBot[i].GetComponent<BotControl>().TargetCount() >= BotControl.TargetLimit)
					continue;
				//
				float _dist	= Vector3.Distance(thisTransform.position, GameScene.ArrBot[i].transform.position);
				if(dist > _dist) {
					targetObj = GameScene.ArrBot[i];
					dist = _dist;
				}
			}
		}
		// 기존 타겟 설정되어 있는 경우 삭제
		for(int i=0; i<2; i++) {
			// This enemy is removed from both bots' lists before being added to the chosen bot, so
			// at most one bot counts it.
			if(GameScene.ArrBot[i])
				GameScene.ArrBot[i].GetComponent<BotControl>().TargetRemove(gameObject);
		}
		// 다시 추가
		if( targetObj != GameScene.Player.gameObject )
			targetObj.GetComponent<BotControl>().TargetAdd(gameObject);
		
		// 타겟 설정
		_target = targetObj.transform;
		_targetControl = _target.GetComponent<CharacterControl>();
	}


	// 주기적으로 봇을 체크
	protected void checkBot()
	{
		// 타겟체크
		if( _botCheckDuration <= 0 ) {
			_botCheckDuration = 0.5f;
		} else {
			_botCheckDuration -= Time.deltaTime;
			return;
		}
		// Only swaps away from the player; an enemy already targeting a bot keeps it.
		if( _target != GameScene.Player ) return;
		//
		GameObject bot = null;
		// A bot must be nearer than AttackRange, not just nearer than the player.
		float dist = AttackRange;
		
		// 타겟
		for(int i=0; i<2; i++) {
			if(GameScene.ArrBot[i]) {
				// 타겟의 사용인 갯수가 제곱일경우 스킵
				if( GameScene.ArrBot[i].GetComponent<BotControl>().TargetCount() >= BotControl.TargetLimit)
					continue;
				//
				float _dist	= Vector3.Distance(thisTransform.position, GameScene.ArrBot[i].transform.position);
				if(dist > _dist) {
					bot = GameScene.ArrBot[i];
					dist = _dist;
				}
			}
		}
		// 타겟을 찾았을경우 세팅
		if(bot) {
			for(int i=0; i<2; i++) {
				if(GameScene.ArrBot[i])
					GameScene.ArrBot[i].GetComponent<BotControl>().TargetRemove(gameObject);
			}
			bot.GetComponent<BotControl>().TargetAdd(gameObject);
			_target = bot.transform;
			_targetControl = _target.GetComponent<CharacterControl>();
		}
	}


    // 타겟 생존 체크
	protected bool targetLive()
    {
		// A target is alive only if it has a CharacterControl that is not dead. A sneaking player
		// also counts as not alive, which makes enemies retarget or idle.
		if(_targetControl) {
	        if( _targetControl.IsDead ) {
	            return false;
	        }
	        // 메인 타겟이 스텔스 상태일 경우
	        if( _target==GameScene.Player && GameScene.PlayerSkl.IsSneak == true ) {
	            return false;
	        }
	        return true;
		}
        return false;
    }


    // 드링크 공격
    protected void deathByDrink()
    {
		float _posX, _posZ;
		//
		if(GameScene.Player.position.x - thisTransform.position.x < 0.22f && GameScene.Player.position.x - thisTransform.position.x > -0.22f) {
			_posX = 0;
			_posZ = GameScene.Player.position.z < thisTransform.position.z ? 2.5f : -2.5f;
		}
		else if(GameScene.Player.position.z - thisTransform.position.z < 0.22f && GameScene.Player.position.z - thisTransform.position.z > -0.22f) {
			_posX = GameScene.Player.position.x < thisTransform.position.x ? 2.5f : -2.5f;
			_posZ = 0;
		} else {
			_posX = GameScene.Player.position.x < thisTransform.position.x ? 1.5f : -1.5f;
			_posZ = GameScene.Player.position.z < thisTransform.position.z ? 1.5f : -1.5f;
		}
				
		iTween.MoveTo(thisTransform.gameObject, iTween.Hash("x",thisTransform.position.x+_posX, "y",0f, "z",thisTransform.position.z+_posZ, 
															"time",0.2f, "easetype" ,iTween.EaseType.easeOutQuad));
        return;
    }


	///
	protected void deathReady(Character.ePlayer pType, float criticalDmg)
	{
		// Disabling the component stops Update for the dead enemy.
		this.enabled = false;

		GameSound.Play(GameSound.eType.enemyExplosion);
		// case : 로봇 - 기름
		if( pType == Character.ePlayer.robo && IsSlowMove ) {
			// A robo kill of a slowed enemy sets Skill.SpecialOilRob.
			Skill.SpecialOilRob = true;
		}
		// case : 다크 - 소울
		else if( pType == Character.ePlayer.dark && Skill.SpecialSoulDk > 0 ) {
			// Dark kills send a drain ball to the player, carrying Skill.SpecialSoulDk as its
			// damage value.
			GameObject drain = (GameObject)Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_drainBall), thisTransform.position, Quaternion.identity);
			BallEnemy ball = drain.GetComponent<BallEnemy>();
			ball.Target = GameScene.Player;
			ball.Damage = Skill.SpecialSoulDk;
		}
		// 마비 & 슬로우 & 이동정지 제거
		CrowdStop(); SlowMoveStop(); aniToIdle();
		// The animator stays off until death re-enables it for corpse types or destroyCheck resets
		// it.
		_animator.enabled = false;
		//
		int _score = AddScore;
		float _time = AddTime;
		int _bonusIdx = -1;
		// 보너스
		float dist = Vector3.Distance(thisTransform.position, GameScene.Player.position);
		// The first bonus ring whose range exceeds the distance wins. With ranges 2 and 4, a kill
		// 3 units away uses index 1, giving AddScore*(1+BonusScore[1]) and AddTime+BonusTime[1].
		for(int i=0; i<Character.BonusRange.Length; i++) {
			if(Character.BonusRange[i] > dist) {
				_score = (int)(AddScore + (AddScore * Character.BonusScore[i]));
				_time = AddTime + Character.BonusTime[i];
				_bonusIdx = i;
				GameScene.GameBonus[i]++;
				GameScene.GameBScore[i] += _score;
				break;
			}
		}
		//
		HUDText _st = getScoreText().GetComponent<HUDText>();
		float labelDelay = 0.08f;
		// Labels are staggered: time first, then the bonus name at 0.08 s, then CRITICAL at 0.08
		// or 0.18 s depending on whether a bonus showed.
		_st.Add("+"+_time+"sec", Color.white, 1.1f, 0, 1);
		if( _bonusIdx > -1 ) {
			_st.Add(" "+Character.BonusString[_bonusIdx], Character.BonusColor[_bonusIdx], 1.1f, labelDelay, 0.8f);
			labelDelay = 0.18f;
		}
		if( criticalDmg > 0 ){
			_st.Add("CRITICAL", Color.red, 1.1f, labelDelay, 1f);
		}
		//
		GameScene.PlayerCtr.SetHp(_time);
		if( Character.GameMode != Character.eGameMode.dungeon )
			GameScene.PlayerCtr.AddXp(Xp);
		GameScene.GameScore += _score;
	}


	///
	protected GameObject getScoreText()
	{
		// Each call spawns a new label under the NGUI center anchor that follows this enemy and is
		// destroyed after 1 s. SetDamage and deathReady add their text to it.
		GameObject go = (GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.score));
		go.transform.parent = CameraControl.NguiAnchorCenter;
		UIFollowTarget followTarget = go.GetComponent<UIFollowTarget>();
		followTarget.target = thisTransform;
		followTarget.targetPos = thisTransform.position;
		//
		Destroy(go, 1f);
		return go;
	}
}

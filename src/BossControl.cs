/*
 * Drives a boss enemy: each frame Update picks stop, chase or attack from the target distance and
 * the animator state, then starts delayed coroutines that either shoot, swing in melee or throw a
 * frisbee. A looping skill coroutine runs every nine seconds and either opens a five-second
 * frisbee phase or slows the player and hits them. SetDamage scales incoming hits by the slow,
 * crowd and dwarf bonuses, shrinks the boss health bar and, on the first lethal hit, ends the
 * dungeon. Successful melee hits restart the skill timer, and repeated misses briefly shorten the
 * chase range.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class BossControl : EnemyControl
{
    public Transform	Weapon;
	public GameObject	ThrowObj;

	/// <summary>
	/// Distance at which a chasing boss stops to attack; it is 2.0 except for the one second after
	/// delayChangeRng lowers it to 1.2.
	/// </summary>
	private float   _shortRng;
    /// <summary>
    /// Full-health x scale of the boss bar, read once in Start; SetDamage scales it by the
    /// remaining health share.
    /// </summary>
    private float   _hpBarX;
	/// <summary>
	/// Counts melee swings that landed with the target out of AttackRange; it resets to zero on the
	/// third miss.
	/// </summary>
	private int		noSwingCnt;
	/// <summary>
	/// True only during the five-second frisbee phase of skill; Update then stays put and attacks
	/// go to the throw path.
	/// </summary>
	private bool	_isFrisbee;

    void Awake()
    {
        IsBoss = true;
    }

    protected override void Start()
    {
        base.Start();
        _shortRng = 2.0f;
        // Started by name so delayCallMelee can stop and restart it by the same name, which resets
        // its nine-second wait.
        StartCoroutine("skill");

        // GameObject.Find returns null when this path is missing, and reading transform then
        // throws.
        _hpBarX = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss/IMG_BossTimeBar").transform.localScale.x;
    }

    public override void SetDamage(Character.ePlayer pType, float damage, float criticalDmg = 0)
    {
        if (thisTransform == null || GameScene.PlayerCtr.IsDead)
            return;

        float magicDmg = 0;
        if (pType == Character.ePlayer.dwarf)
        {
            // Only dwarf hits get this extra multiplier term.
            magicDmg = Skill.SpecialDmgDwf;
        }
        else if (pType == Character.ePlayer.dark && Skill.SpecialSoulDk > 0)
        {
            // Spawns at most one drain ball, aimed at the first party member named AlienDark.
            for (int i = 0; i < GameScene.MaxParty; i++)
            {
                if (GameScene.PartyMember[i].name == "AlienDark")
                {
                    GameObject soulBall = (GameObject)Instantiate(
                        WBSource.GetEnemyRes(WBSource.eEnemyRes.a_drainBall),
                        new Vector3(thisTransform.position.x, 1, thisTransform.position.z), Quaternion.identity);

                    BallEnemyGuid ball = soulBall.GetComponent<BallEnemyGuid>();
                    ball.Target = GameScene.PartyMember[i];
                    ball.Damage = Skill.SpecialSoulDk;
                    break;
                }
            }
        }

        // Bonuses add to a base of 1: slow 0.2, crowd 0 and magic 0.3 give 1.5, so 100 damage
        // removes 150, and criticalDmg 200 (a percentage) doubles that to 300.
        float sumDmgMana = _addDmgSlow + _addDmgCrowd + magicDmg + 1.0f;
		if (criticalDmg > 0)
		{
			_varHealth -= (int)((damage * sumDmgMana) * (criticalDmg / 100));
		}
		else
		{
			_varHealth -= (int)(damage * sumDmgMana);
		}

        if (_varHealth > 0)
		{
			if (criticalDmg > 0)
			{
				getScoreText().GetComponent<HUDText>().Add("CRITICAL", Color.red, 1.1f, 0, 1.0f);
			}
		}
        else if (_varHealth <= 0 && !IsDead)
        {
            _varHealth = 0;
            IsDead = true;

            deathReady(pType, criticalDmg);

			// The head shot and drink cases are detected by exact equality of damage with those
			// constants.
			if (damage == Character.HeadShotDmg)
			{
				WBUtil.FxLabel("HEAD SHOT", Color.red);
			}

            // A drink death waits 0.2 seconds before the death coroutine.
            if (damage == Character.DrinkDmg)
            {
                deathByDrink();
                StartCoroutine("death", 0.2f);
            }
            else
                StartCoroutine("death", 0);


            GameScene.IsBossDead = true;
            GameScene.GameSc.dungeonFinish(thisTransform);
        }

        // The bar width is scaled by the remaining share of ConstHealth; a hit after the death leaves it empty.
        Vector3 endScale = new Vector3((_hpBarX * (Mathf.Max(_varHealth, 0) / ConstHealth)), 26, 0);
        WBUtil.SetScaleTween(GameScene.BossHpBar, GameScene.BossHpBar.transform.localScale, endScale, 0, 0.01f);
    }

    public void killSevant()
    {
        foreach (GameObject enemy in GameScene.ArrEnemy)
        {
            // Looks up the component by its type name and skips objects where that lookup returns
            // nothing.
            EnemyControl e = (EnemyControl)enemy.GetComponent("EnemyControl");
            if (e)
            {
                e.SetDamage(Character.ePlayer.max, Character.OneKillDmg, 0);
            }
        }
    }

    protected override void Update()
    {
        // While crowd-controlled the boss idles and skips all targeting and attack logic.
        if (IsCrowd)
        {
            aniToIdle();
            return;
        }

        if (!targetLive())
        {
            // When the target is dead, the boss retargets the main player and holds still.
            _target = GameScene.Player;
            _targetControl = _target.GetComponent<CharacterControl>();
            _isStop = true;
        }
        else
        {
            // _isAttackEnd is set once the Attack state has been seen; the later return to Idle
            // clears all three flags so the next attack can start.
            if (_animator.GetFloat("eState") == (int)eState.attack)
            {
                if (!_isAttackEnd)
                {
                    if (IsPlaying("Root.Attack"))
                        _isAttackEnd = true;
                }

                if (_isAttackEnd && IsPlaying("Root.Idle"))
                    _isAttackStart = _isAttackEnd = _isAttacking = false;
            }

            float targetDist = Vector3.Distance(_target.position, thisTransform.position);

            if (_baseBullet)
            {	// Bullet
                if (targetDist <= AttackRange)
                    _isStop = true;
                else 
                    _isStop = false;
            }
            else
            {
                if (_isFrisbee)
                {
                    _isStop = true;
                }
                else
                {
                    // Hysteresis: a moving boss stops within _shortRng, but once stopped it stays
                    // until the target is beyond AttackRange. With AttackRange 3 and range 2 it
                    // closes to 2 and resumes the chase past 3, and never mid-attack.
                    float rng = _isStop ? AttackRange : _shortRng;
                    if (targetDist <= rng)
                    {
                        _isStop = true;
                    }
                    else if (!_isAttacking)
                    {
                        _isStop = false;
                    }
                }
            }
        }

        if (_isStop)
        {
            _navMeshAgent.Stop(true);

            if (targetLive())
            {
                if (!_isAttacking)
                {
                    _isAttacking = true;

                    // With eState run the first attack starts at once; otherwise it waits for the
                    // attack speed.
                    if(_animator.GetFloat("eState") == (int)eState.run)
                        StartCoroutine("delayAttackAction", 0f);
                    else
                        StartCoroutine("delayAttackAction", _varAttackSpeed);
                }
                else if (!_isAttackStart)
                {
                    // Damage is scheduled only once the animator has actually entered Attack, and
                    // the boss faces the target at that moment.
                    if (IsPlaying("Root.Attack"))
                    {
                        thisTransform.LookAt(_target.position);
                        _isAttackStart = true;

                        // The delay passed to delayCallMelee also picks the attack: 0 means a
                        // frisbee throw and 0.035 a melee swing.
                        if (_baseBullet)
                            StartCoroutine("delayCallShot", 2f);
                        else if (_isFrisbee)
                            StartCoroutine("delayCallMelee", 0);
                        else
                        {
                            StartCoroutine("delayCallMelee", 0.035f);
                            Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_swing),
                                thisTransform.position, thisTransform.rotation);
                        }
                    }
                }
            }
            else
            {
                aniToIdle();
            }
        }
        else
        {	// CHASE
            aniToRun(_target.position);
        }   
    }

	/// <summary>
	/// A delayTime of exactly 0 selects the frisbee throw; any other value runs a melee range check
	/// after the wait.
	/// </summary>
	private IEnumerator delayCallMelee(float delayTime) 
	{
        GameSound.PlayWhenNone(Type);
        yield return new WaitForSeconds(delayTime);

		if (delayTime == 0)
		{
			ThrowObj = (GameObject)Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_bossFrisbee),
				thisTransform.position, Quaternion.identity);
			BallEnemyFrisbee ball = ThrowObj.GetComponent<BallEnemyFrisbee>();
			ball.Master = thisTransform;
			ball.Target = _target;
            // Thrown damage is double the armor-reduced hit: AttackDamage 10 with SpecialArmor
            // 0.25 gives 10 × 0.75 × 2 = 15.
            ball.Damage = AttackDamage * (1f - GameScene.PlayerSkl.SpecialArmor) * 2f;
			// The held weapon is hidden for one second while the frisbee is out.
			Weapon.gameObject.SetActive(false);

			yield return new WaitForSeconds(1f);
			Weapon.gameObject.SetActive(true);
		}
		else
		{
			// Range is rechecked after the delay, so a target that stepped away takes no damage.
			if (AttackRange >= Vector3.Distance(_target.position, thisTransform.position))
			{
				_targetControl.SetDamage(AttackDamage *  (1f - GameScene.PlayerSkl.SpecialArmor), 0, 0, 0);
				// A landed hit restarts skill, pushing the next skill a full nine seconds away.
				StopCoroutine("skill");
				StartCoroutine("skill");
			}
			else
			{
				noSwingCnt++;
				if (noSwingCnt > 2)
				{
					noSwingCnt = 0;
					// After three misses the stop range drops to 1.2 for one second, so the boss
					// closes in before swinging again.
					StartCoroutine(delayChangeRng());
				}
			}
		}
	}

	private IEnumerator delayChangeRng()
	{
		_shortRng = 1.2f;
		yield return new WaitForSeconds(1.0f);
		_shortRng = 2.0f;
	}

    private IEnumerator skill()
    {
        while(true)
        {
            yield return new WaitForSeconds(9f);

			if (!IsCrowd && !IsDead && !_isFrisbee)
			{
				// Random.Range with ints excludes the upper bound, so rand is 0 or 1.
				int rand = Random.Range(0, 2);
				float tdist = Vector3.Distance(_target.position, thisTransform.position);

				// The frisbee phase needs the target between 3 and 7 units away and rand 0; its
				// five-second wait delays the next nine-second cycle.
				if (tdist < 7 && tdist > 3 && rand == 0)
				{
					_isFrisbee = true;
					yield return new WaitForSeconds(5f);
					_isFrisbee = false;
				}
				else
				{
					// The slow and its damage are skipped while already slowed, but the effect and
					// sound below still play every time this branch runs.
					if (!IsSlowMove)
					{
						// At 7.4 units or more the player takes 30 damage with 3.2 as the third
						// argument; closer targets take 50 with 2.
						if (tdist >= 7.4f)
						{
							SetSlowMove(1.5f, 1.6f, 0);
							GameScene.PlayerCtr.SetDamage(0, 30, 3.2f, 0);
						}
						else
						{
							SetSlowMove(1.2f, 0.7f, 0);
							GameScene.PlayerCtr.SetDamage(0, 50, 2, 0);
						}
					}
					Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_bossSlowAttack),
						GameScene.Player.position, Quaternion.identity);
					GameSound.Play(GameSound.eType.enemyThick);
				}
			}
        }
	}

    public override void SetCrowd(GameObject stopWithObj, float duration, float addDmg = 0)
    {
        if (thisTransform != null && !IsDead)
        {
            // Clears any previous crowd effect before the new one; addDmg then feeds the crowd
            // term of SetDamage's multiplier.
            CrowdStop();
            _addDmgCrowd = addDmg;
            _crowdObj = (GameObject)Instantiate(stopWithObj, thisTransform.position, thisTransform.rotation);
            // The effect is scaled to 2.1 and parented to the boss so it follows it.
            _crowdObj.transform.localScale = new Vector3(2.1f, 2.1f, 2.1f);
            _crowdObj.transform.parent = thisTransform;

            StartCoroutine("crowdStart", duration);
        }
    }
}

/*
 * Runs three player abilities picked by PlaySkill's slot number. The first is a three-strike
 * blast: the player is hidden, frozen and invincible while a separate body object jumps between
 * enemies. The second is a timed barrier that slows enemies and enemy missiles around a fixed
 * point. The third is a timed form that raises attack speed, adds armor and swaps the bullet. Each
 * ability has an entry method, a coroutine started by name that runs it over time, and a stop
 * method that undoes its changes. Entry methods call their own stop first, so a recast starts
 * over, and StopSkill calls all three stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/*
 * Elf
 * 
 * Arcane Blast, Barrier, Archon
 */
public class SkillAlienElf : Skill
{
    /// <summary>
    /// Ranges are world-space distances compared with Vector3.Distance; durations are seconds. The
    /// Dmg and Dur fields are rescaled in place by SetUpgrade.
    /// </summary>
    public	float ArcaneBlastRng;
    public	float ArcaneBlastDmg;
    public	float BarrierRng;
    public	float BarrierDur;
    public	float ArchonDur;

    GameObject E_AttackBoom;
    GameObject E_ArcaneBlast;
    GameObject E_ArcaneBlastBoom;
    GameObject E_Barrier;
    GameObject E_Archon;
    GameObject E_ArchonBubble;
    GameObject E_ArchonBeam; 

    public Transform PreBody1;
    public Transform PreBody2;
    public Transform PreShadow;

    /// <summary>
    /// Cast state shared between each entry method, its coroutine and its stop method. A new cast
    /// overwrites it.
    /// </summary>
    Transform	_arcaneBody;
    Transform   _archonBubble;
    Vector3		_barrierPos;
    GameObject	_barrier;
    /// <summary>
    /// Arcane Blast's cast point at fixed height -0.5. The body returns here whenever a strike
    /// finds no target.
    /// </summary>
    Vector3		_arcaneBlastPos;

    /*
     * init
     */
    void	Start()
    {
        Init();
        
        E_AttackBoom	= getResource("Ability/E_AttackBoom",		WBSource.eFxs.max);
        E_ArcaneBlast	= getResource("Ability/E_ArcaneBlast",		WBSource.eFxs.max);
        E_ArcaneBlastBoom = getResource("Ability/E_ArcaneBlastBoom",WBSource.eFxs.max);
        E_Barrier		= getResource("Ability/E_Barrier",			WBSource.eFxs.max);
        E_Archon		= getResource("Ability/E_Archon",			WBSource.eFxs.max);
        E_ArchonBubble	= getResource("Ability/E_ArchonBubble",		WBSource.eFxs.max);
        E_ArchonBeam	= getResource("Ability/E_ArchonBeam",		WBSource.eFxs.max);
    }

    /*
     * update after all updates
     */
    void LateUpdate()
    {
        // The bubble is not parented to the player, unlike the E_Archon effect. Copying only the
        // position after all Update calls keeps it centred on the player's final position for the
        // frame without inheriting the player's rotation.
        if (_archonBubble)	_archonBubble.position = _Player.position;
    }

    /*
     * play each skill
     */
    public override void PlaySkill(int num)
    {
        switch (num)
        {
	        case 1:		arcaneBlast();		break;
	        case 2:		barrier();			break;
	        case 3:		archon();			break;
        }
    }

    /*
     * set upgraded skill effect
     */
    public override void SetUpgrade(float dmgRate, float durRate)
    {
        // Each call applies the rates to the current values, so calling SetUpgrade twice compounds
        // them.
        ArcaneBlastDmg	= getUpgrade(ArcaneBlastDmg,	dmgRate, Skill.eUpType.dmg);
        BarrierDur		= getUpgrade(BarrierDur,		durRate, Skill.eUpType.dur);
        ArchonDur		= getUpgrade(ArchonDur,			durRate, Skill.eUpType.dur);
    }

    /*
     * stop skill when player dead
     */
    public override void StopSkill()
    {
        arcaneBlastStop();
        barrierStop();
        archonStop();
    }

    /*
     * Archon
	 * 	- Rate of fire x3
	 * 	- Protection +50%
     */
    void archon()
    {
        // Resets attack speed, armor, bullet and visuals, and removes any earlier Archon objects,
        // before the new ones are spawned.
        archonStop();

        GameObject archon = Instantiate(E_Archon, _Player.position, _Player.rotation) as GameObject;
        archon.transform.parent = _Player;
        _archonBubble = (Instantiate(E_ArchonBubble, _Player.position, _Player.rotation) as GameObject).transform;

        // The bubble grows over 0.25 s; archonStop shrinks it over the same 0.25 s before
        // destroying it.
        iTween.ScaleTo(_archonBubble.gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));

        // Started by name because the stop methods use StopCoroutine(string), which in Unity only
        // stops coroutines started with the string overload.
        StartCoroutine("archonStart", ArchonDur);
    }

    /*
     * archon start
     */
    IEnumerator archonStart(float delayTime)
    {
        _PlayerCtr.SetCoolDownNone(true, gameObject.name, 0, -1);

        _PlayerCtr.SetAttackSpeed(0.33f);		// 3배
        SpecialArmor = 0.5f;					// 보호 > 방탄
        // Beam damage follows the player's damage when the form starts. For example, a current
        // damage of 30 gives a beam damage of 20.1. It is not updated while the form lasts.
        E_ArchonBeam.GetComponent<BallPlayer>().Damage = (_PlayerCtr.GetCurrentDamage() * 0.67f);
        BaseBullet = E_ArchonBeam;				// 레일건 장착
        PreBody1.gameObject.SetActive(false);
        PreBody2.gameObject.SetActive(false);

        yield return new WaitForSeconds(delayTime);

        archonStop();
    }

    /*
     * archon stop
     */
    void archonStop()
    {
        // Also runs at every cast and from StopSkill when the form is inactive, so each reset
        // below must tolerate repetition.
        StopCoroutine("archonStart");

        _PlayerCtr.SetCoolDownNone(false, string.Empty, -1, -1);

        _PlayerCtr.SetAttackSpeed(1f);
        SpecialArmor = 0f;
        // Restores the character's normal bullet and its damage from the current value, undoing
        // the beam assignment in archonStart.
        Character.GetBallType(Type).GetComponent<BallPlayer>().Damage = _PlayerCtr.GetCurrentDamage();
        BaseBullet = Character.GetBallType(Type);
        PreBody1.gameObject.SetActive(true);
        PreBody2.gameObject.SetActive(true);
        if (_archonBubble)
        {
            iTween.ScaleTo(_archonBubble.gameObject, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.25f, "easetype", iTween.EaseType.easeInBack));
            Destroy(_archonBubble.gameObject, 0.25f);
        }

        // The effect is found by its instantiated clone name. If the prefab or instance name
        // changes, it is no longer removed.
        GameObject archon = GameObject.Find ("E_Archon(Clone)");
        if (archon) Destroy(archon);
    }

    /*
     * Barrier
     * 장벽을 설치합니다. 근처의 적을 느리게 하거나 밖으로 밀어냅니다.
	 * 	- 방벽 밖으로 몸이 밀려남.
     */
    void barrier()
    {
        // A recast removes the previous barrier and restarts the tick loop at the new position.
        barrierStop();

        _barrierPos = _Player.position;
        _barrier = Instantiate(E_Barrier, _barrierPos, Quaternion.identity) as GameObject;

        // Assumes PartyMember holds at least MaxParty entries, each with a collider.
        for (int i = 0; i < GameScene.MaxParty; i++)	// 파티멤버와 충돌 방지
            Physics.IgnoreCollision(_barrier.collider, GameScene.PartyMember[i].collider);

        StartCoroutine("barrierStart", 0.2f);
    }

    /*
     * barrier start
     */
    IEnumerator barrierStart(float delayTime)
    {
        // The barrier ticks every 0.2 s. For example, BarrierDur 3 gives 15 ticks. A BarrierDur
        // under 0.2 gives 0 ticks, and the barrier is removed immediately.
        int count = (int)(BarrierDur / delayTime);

        for (int n = 0; n < count; n++)
        {
            foreach (GameObject enemy in GameScene.ArrEnemy)
            {
                EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                // The 1 s slow is reapplied every 0.2 s tick, so enemies stay slowed while inside
                // the range and for up to 1 s after leaving.
                if ((enemyCtl) && (Vector3.Distance(_barrierPos, enemy.transform.position) < BarrierRng))
                    enemyCtl.SetSlowMove(0.1f, 1f);		// 0.1배속 1초 느리게
            }

            GameObject[] enemyMissile = GameObject.FindGameObjectsWithTag("enemyMissile");
            foreach (GameObject eMissile in enemyMissile)
            {
                // On the first tick every enemy missile is destroyed, with no range check. Later
                // ticks only slow missiles within BarrierRng.
                if (n == 0)
                {
                    Destroy(eMissile);
                }
                else
                {
                    BallEnemy ballEnm = eMissile.GetComponent<BallEnemy>();
                    if ((ballEnm) && (Vector3.Distance(_barrierPos, eMissile.transform.position) < BarrierRng))
                        eMissile.GetComponent<BallEnemy>().SetSlowMove(0.07f, 1f);	// 0.07배속 1초간 느리게
                }
            }

            yield return new WaitForSeconds(delayTime);
            
            // The solid collider is active only during the first 0.2 s. After that the barrier
            // works only through the slows.
            if (n == 0)
            {
                _barrier.collider.enabled = false;
            }
        }

        barrierStop();
    }

    /*
     * stop barrier
     */
    void barrierStop()
    {
        StopCoroutine("barrierStart");

        // The shrink animation and the delayed destroy both take 0.25 s, so the object disappears
        // when it reaches zero scale.
        if (_barrier)
        {
            iTween.ScaleTo(_barrier, iTween.Hash("x", 0, "y", 0, "z", 0, "time", 0.25f, "easetype", iTween.EaseType.easeInBack));
            Destroy(_barrier, 0.25f);
        }
    }

    /*
     * Arcane Blast
     * 무적, 적 위치에 랜덤으로 3회 폭발
     */
    void arcaneBlast()
    {
        arcaneBlastStop();

        // The blast body is placed at the player's ground position. The camera follows it until
        // arcaneBlastStop hands the camera back to the player.
        _arcaneBlastPos = new Vector3(_Player.position.x, -0.5f, _Player.position.z);
        _arcaneBody = (Instantiate(E_ArcaneBlast, _arcaneBlastPos, _Player.rotation) as GameObject).transform;
        CameraControl cam = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
        cam.FollowTarget = _arcaneBody;
        
        // Three strikes 0.5 s apart and one final hit, so the player stays disabled for about 1.5
        // s.
        StartCoroutine("arcaneBlastStart", 0.5f);
    }
    
    /*
     * arcane blast start
     */
    IEnumerator arcaneBlastStart(float delayTime)
    {
        Invincible = true;		// 무적
        _PlayerCtr.SetSpeed(-100);		// 정지
        IsAttackStop = true;	// 자동 공격 못함.
        IsSneak = true;			// 은폐

        _PlayerCtr.SetCoolDownNone(true, gameObject.name, 1, 2);

        PreBody1.gameObject.SetActive(false);
        PreBody2.gameObject.SetActive(false);
        PreShadow.gameObject.SetActive(false);

        // 3번 폭발
        for (int i = 0; i < 3; i++)
        {
            // checkEnemy is true only if some enemy with an EnemyControl is below height 5. That
            // guarantees checkArcaneBlast finds a target and that the enemy list is not empty
            // before it is indexed.
            if (checkEnemy())				// enemy exist ?
            {
                // If no target is found, the body falls back to the cast point and only the effect
                // plays; no damage is dealt that round.
                if (!checkArcaneBlast())
                {
                    _arcaneBody.position = _arcaneBlastPos;
                    Instantiate(E_ArcaneBlastBoom, _arcaneBlastPos, Quaternion.identity);
                }
            }
            else
            {
                _arcaneBody.position = _arcaneBlastPos;
                Instantiate(E_ArcaneBlastBoom, _arcaneBlastPos, Quaternion.identity);
            }

            yield return new WaitForSeconds(delayTime);
        }

        // The final hit always happens at the cast point, after the three strikes. An enemy hit by
        // every strike and the final hit takes 4 × ArcaneBlastDmg / 4, the full ArcaneBlastDmg.
        _arcaneBody.position = _arcaneBlastPos;
        arcaneBlastDmg();

        arcaneBlastStop();
    }

    /*
     * arcane blast stop
     */
    void arcaneBlastStop()
    {
        // Runs at every cast, on completion and from StopSkill, and clears all the states set in
        // arcaneBlastStart. SetSpeed(0) undoes the SetSpeed(-100) freeze.
        StopCoroutine("arcaneBlastStart");

        Invincible = false;
        _PlayerCtr.SetSpeed(0);
        IsAttackStop = false;
        IsSneak = false;

        _PlayerCtr.SetCoolDownNone(false, string.Empty, -1, -1);

        PreBody1.gameObject.SetActive(true);
        PreBody2.gameObject.SetActive(true);
        PreShadow.gameObject.SetActive(true);

        CameraControl cam = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
        cam.FollowTarget = _Player;

        if (_arcaneBody) Destroy(_arcaneBody.gameObject);
    }

    /*
     * set arcane blast damage
     */
    void arcaneBlastDmg()
    {
        // Damages every enemy within ArcaneBlastRng of the body's current position. Each call
        // deals a quarter of ArcaneBlastDmg.
        Instantiate(E_ArcaneBlastBoom, _arcaneBody.position, Quaternion.identity);

        foreach (GameObject enemy in GameScene.ArrEnemy)
        {
            EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
            if (enemyCtl && Vector3.Distance(_arcaneBody.position, enemy.transform.position) < ArcaneBlastRng)
            {
                enemyCtl.SetDamage(Type, ArcaneBlastDmg / 4);
                Instantiate(E_AttackBoom, enemy.transform.position, Quaternion.identity);
            }
        }
    }

    /*
     * check enemy exist
     */
    bool checkEnemy()
    {
        if (GameScene.ArrEnemy.Count == 0) return false;

        foreach (GameObject enemy in GameScene.ArrEnemy)
        {
            EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
            if (enemyCtl)
            {
                Vector3 position = enemy.transform.position;
                // Enemies at height 5 or above never count as targets, here or in
                // checkArcaneBlast.
                if (position.y < 5f) return true;
            }
        }

        return false;
    }

    /*
     * check arcane blast for Enemy
     */
    bool checkArcaneBlast()
    {
        // Random.Range with int arguments excludes the upper bound, so start is a valid index. The
        // search then walks the list circularly from there.
        int start = Random.Range(0, GameScene.ArrEnemy.Count);
        int index = start;
        // The strike lands 0.55 off the enemy on each axis. The x sign comes from the start
        // index's parity and the z sign from the hit index's parity. For example, start 3 → x
        // -0.55; if index 4 is hit → z +0.55.
        float offsetX = (start % 2 == 0) ? 0.55f : -0.55f;

        while (true)
        {
            // 무작위 타겟 선정
            GameObject enemy = GameScene.ArrEnemy[index];
            EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
            if (enemyCtl)
            {
                Vector3 position = enemy.transform.position;
                if (position.y < 5f)
                {
                    float offsetZ = (index % 2 == 0) ? 0.55f : -0.55f;
                    _arcaneBody.position = new Vector3(position.x + offsetX, -0.5f, position.z + offsetZ);
                    arcaneBlastDmg();
                    return true;
                }
            }

            index++;
            // The index wraps to 0 at the end of the list. Returning to start means every enemy
            // has been checked.
            if (index == GameScene.ArrEnemy.Count) index = 0;

            // 전체 적을 다 체크함. checkEnemy()가 true이기 때문에, checkArcaneBlast() == false는 발생할 수 없음.
            if (start == index)
            {
                print("checkEnemy() must be true! but is it no target? then this is bug! check again here!");
                return false;
            }
        }
    }
}

/*
 * Runs three skills for one character: a cross of five mines, a firework that stuns enemies near
 * where it was cast, and a time bomb that beeps twice and then damages enemies around it. Start
 * loads the prefabs after Init. Each stop method finds its effect by the (Clone) name Unity gives
 * instantiated objects and destroys it, and the time bomb and firework also stop their named
 * coroutine. Recasting any skill first stops the previous one.
 */
using System.Collections;
using UnityEngine;

public class SkillAlienOrc : Skill
{
    public float MineRng;
    public float MineDur;
    public float MineDmg;

    public float TimeBombRng;
    public float TimeBombDmg;

    public float FireWorkRng;
    public float FireWorkDur;
    public float FireWorkAddDmg;

    private GameObject O_Mine;
    private GameObject O_MineBase;
    private GameObject O_TimeBomb;
    private GameObject O_TimeBombBoom;
    private GameObject O_FireWork;
    private GameObject O_FireWorkStun;

    private Vector3 _timeBombPos;
    private Vector3 _fireWorkPos;

    private void Start()
    {
        Init();

        O_Mine = getResource("Ability/O_Mine", WBSource.eFxs.max);
        O_MineBase = getResource("Ability/O_MineBase", WBSource.eFxs.max);
        O_TimeBomb = getResource("Ability/O_TimeBomb", WBSource.eFxs.max);
        O_TimeBombBoom = getResource("Ability/O_TimeBombBoom", WBSource.eFxs.max);
        O_FireWork = getResource("Ability/O_FireWork", WBSource.eFxs.max);
        O_FireWorkStun = getResource(string.Empty, WBSource.eFxs.stun);
    }

    public override void PlaySkill(int num)
    {
        switch (num)
        {
            case 1:
                mine();
                break;
            case 2:
                fireWork();
                break;
            case 3:
                timeBomb();
                break;
            default:
                break;
        }
    }
    
    public override void SetUpgrade(float dmgRate, float durRate)
    {
        MineDmg = getUpgrade(MineDmg, dmgRate, eUpType.dmg);
        FireWorkDur = getUpgrade(FireWorkDur, durRate, eUpType.dur);
        TimeBombDmg = getUpgrade(TimeBombDmg, dmgRate, eUpType.dmg);
    }

    public override void StopSkill()
    {
        mineStop();
        timeBombStop();
        fireWorkStop();
    }

    #region mine

    private void mine()
    {
        mineStop();
        mineStart();
    }

    private void mineStart()
    {
        // The five offsets form a plus: the centre, plus 2.3 units along +x, +z, -x and -z from
        // the base.
        float[] arrX = new float[5] { 0f, 2.3f, 0f, -2.3f, 0f };
        float[] arrZ = new float[5] { 0f, 0f, 2.3f, 0f, -2.3f };

        GameObject parentObj = (GameObject)Instantiate(O_MineBase, _Player.position, Quaternion.identity);

        for (int i = 0; i < 5; i++)
        {
            GameObject mine = (GameObject)Instantiate(O_Mine);

            mine.transform.parent = parentObj.transform;
            mine.transform.localPosition = new Vector3(arrX[i], 0f, arrZ[i]);
            // Each mine is turned a further 70 degrees about y: 0, 70, 140, 210 and 280.
            mine.transform.localRotation = Quaternion.Euler(0f, i * 70, 0f);

            BallPlayer ballCtr = mine.GetComponent<BallPlayer>();
            ballCtr.Range = MineRng;
            ballCtr.Duration = MineDur;
            ballCtr.Damage = MineDmg;
        }
    }

    private void mineStop()
    {
        // Destroying the base also destroys the five mines parented to it.
        GameObject env = GameObject.Find("O_MineBase(Clone)");
        if (env)
        {
            Destroy(env);
        }
    }

    #endregion

    #region timeBomb

    private void timeBomb()
    {
        // The bomb position is fixed at cast time, so the blast happens there even if the player
        // moves.
        _timeBombPos = _Player.position;
        timeBombStop();

        StartCoroutine("timeBombStart", 0.8f);
    }

    private IEnumerator timeBombStart(float delayTime)
    {
        Instantiate(O_TimeBomb, _timeBombPos, Quaternion.identity);

        // Two beeps 0.8 seconds apart, so the blast comes 1.6 seconds after the cast.
        for (int i = 0; i < 2; i++)
        {
            GameSound.Play(GameSound.eType.gameBeep);
            yield return new WaitForSeconds(delayTime);
        }

        foreach (GameObject enemy in GameScene.ArrEnemy)
        {
            EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
            // Every enemy within TimeBombRng of the bomb takes the full TimeBombDmg once.
            if ((enemyCtl) && (Vector3.Distance(_timeBombPos, enemy.transform.position) < TimeBombRng))
            {
                enemyCtl.SetDamage(Type, TimeBombDmg, 0f);
            }
        }
        _PlayerCtr.CameraWavePlay(0.35f);

        Instantiate(O_TimeBombBoom, _timeBombPos, Quaternion.identity);
        // Removes the bomb model; the boom effect just spawned is left in place.
        timeBombStop();
    }

    private void timeBombStop()
    {
        StopCoroutine("timeBombStart");

        GameObject env = GameObject.Find("O_TimeBomb(Clone)");
        if (env)
        {
            Destroy(env);
        }
    }

    #endregion

    #region fireWork

    private void fireWork()
    {
        _fireWorkPos = _Player.position;
        fireWorkStop();

        Instantiate(O_FireWork, _Player.position, Quaternion.identity);

        StartCoroutine("fireWorkStart", 0.5f);
    }

    private IEnumerator fireWorkStart(float delayTime)
    {
        // The bound is a float, so a last partial tick still counts: FireWorkDur 2 gives ticks 0
        // to 3, while FireWorkDur 2.2 gives ticks 0 to 4. Sound plays on even ticks, once a
        // second.
        for (int i = 0; i < FireWorkDur / delayTime; i++)
        {
            if (i % 2 == 0)
            {
                GameSound.Play(GameSound.eType.fireWork);
            }

            foreach (GameObject enemy in GameScene.ArrEnemy)
            {
                EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                // An enemy whose IsCrowd is already true is skipped, so it is not stunned again
                // while that holds, and enemies that walk in later are caught on the next tick.
                // Every stun is given the full FireWorkDur and FireWorkAddDmg.
                if ((enemyCtl) && !(enemyCtl.IsCrowd) && (Vector3.Distance(_fireWorkPos, enemy.transform.position) < FireWorkRng))
                {
                    enemyCtl.SetCrowd(O_FireWorkStun, FireWorkDur, FireWorkAddDmg);
                }
            }
            yield return new WaitForSeconds(delayTime);
        }

        fireWorkStop();
    }

    private void fireWorkStop()
    {
        StopCoroutine("fireWorkStart");

        GameObject env = GameObject.Find("O_FireWork(Clone)");
        if (env)
        {
            Destroy(env);
        }

        // CrowdStop runs on every enemy, so ending the firework also ends crowd effects from other
        // sources.
        foreach (GameObject enemy in GameScene.ArrEnemy)
        {
            EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
            if (enemyCtl)
            {
                enemyCtl.CrowdStop();
            }
        }
    }
    #endregion
}

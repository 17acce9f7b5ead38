/*
 * Runs three skills for one character: dropping a mine, a sneak that swaps the character's
 * materials and sets IsSneak for SneakDur, and an entangle that roots nearby enemies and damages
 * them over time. Start records the original materials after Init so sneakStop can put them back,
 * then loads the effect prefabs. Recasting sneak or entangle first stops the running one, and
 * StopSkill ends all three.
 */
using System.Collections;
using UnityEngine;

public class SkillAlienNature : Skill
{
    public float MineRng;
    public float MineDur;
    public float MineDmg;

    public float SneakDur;

    public float EntangleDmg;
    public float EntangleRng;
    public float EntangleDur;

    private GameObject N_Mine;
    private GameObject N_Sneak;
    private GameObject N_Entangle;
    private GameObject N_EntangleFloor;
    public Material NewMat;
    private Material _oriMat1;
    private Material _oriMat2;
    private Material _oriMat3;

    public Transform MyBody;
    public Transform MySkirt;
    public Transform MyWeapon;
    public Transform MyWeaponHole;

    private void Start()
    {
        Init();

        _oriMat1 = MyBody.renderer.material;
        _oriMat2 = MyWeapon.renderer.material;
        _oriMat3 = MyWeaponHole.renderer.material;

        N_Mine = getResource("Ability/N_Mine", WBSource.eFxs.max);
        N_Sneak = getResource("Ability/N_Sneak", WBSource.eFxs.max);
        N_Entangle = getResource("Ability/N_Entangle", WBSource.eFxs.max);
        N_EntangleFloor = getResource("Ability/N_EntangleFloor", WBSource.eFxs.max);
    }

    public override void PlaySkill(int num)
    {
        switch (num)
        {
            case 1:
                mine();
                break;
            case 2:
                sneak();
                break;
            case 3:
                entangle();
                break;
            default:
                break;
        }
    }

    public override void SetUpgrade(float dmgRate, float durRate)
    {
        MineDmg = getUpgrade(MineDmg, dmgRate, eUpType.dmg);
        SneakDur = getUpgrade(SneakDur, durRate, eUpType.dur);
        EntangleDmg = getUpgrade(EntangleDmg, dmgRate, eUpType.dmg);
    }

    public override void StopSkill()
    {
        sneakStop();
        entangleStop();
        mineStop();
    }

    #region mine

    /// <summary>
    /// Earlier mines are not cleared on a new cast, so several can be on the field at once.
    /// </summary>
    private void mine()
    {
        mineStart();
    }

    private void mineStart()
    {
        GameObject mine = (GameObject)Instantiate(N_Mine, _Player.position, _Player.rotation);
        BallPlayer ballCtr = mine.GetComponent<BallPlayer>();
        ballCtr.Range = MineRng;
        ballCtr.Duration = MineDur;
        ballCtr.Damage = MineDmg;
    }

    private void mineStop()
    {
        // Removes every object tagged mine in the scene, not only the mines spawned by this
        // component.
        GameObject[] mines = GameObject.FindGameObjectsWithTag("mine");
        foreach (GameObject mine in mines)
        {
            Destroy(mine);
        }
    }

    #endregion

    #region sneak

    private void sneak()
    {
        sneakStop();

        GameObject env = (GameObject)Instantiate(N_Sneak, _Player.position, Quaternion.identity);
        env.transform.parent = _Player;

        // Started by name so sneakStop can cancel it with the string form of StopCoroutine.
        StartCoroutine("sneakStart", SneakDur);
    }

    private IEnumerator sneakStart(float delayTime)
    {
        IsSneak = true;

        MyBody.renderer.material = NewMat;
        MySkirt.renderer.material = NewMat;
        MyWeapon.renderer.material = NewMat;
        MyWeaponHole.renderer.material = NewMat;

        yield return new WaitForSeconds(delayTime);

        sneakStop();
    }

    private void sneakStop()
    {
        StopCoroutine("sneakStart");

        // sneakStop runs on every cast as well as at expiry, so IsSneak is cleared and the
        // materials recorded in Start are put back even when no sneak was active.
        IsSneak = false;

        MyBody.renderer.material = _oriMat1;
        MySkirt.renderer.material = _oriMat1;
        MyWeapon.renderer.material = _oriMat2;
        MyWeaponHole.renderer.material = _oriMat3;

        // Transform.Find looks among the player's direct children for the name Unity gives an
        // instantiated copy.
        Transform env = _Player.Find("N_Sneak(Clone)");
        if (env)
        {
            Destroy(env.gameObject);
        }
    }    

    #endregion

    #region entangle

    private void entangle()
    {
        entangleStop();

        Instantiate(N_EntangleFloor, _Player.position, Quaternion.identity);

        StartCoroutine("entangleStart", 1f);
    }

    private IEnumerator entangleStart(float delayTime)
    {
        // One tick per second: count is the whole seconds in EntangleDur, so EntangleDur 3.5 gives
        // 3 ticks of EntangleDmg / 3. Below 1 second, count is 0 and no enemy is rooted.
        int count = (int)(EntangleDur / delayTime);
        float dmg = EntangleDmg / count;

        for (int i = 0; i < count; i++)
        {
            foreach (GameObject enemy in GameScene.ArrEnemy)
            {
                EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                if (enemyCtl)
                {
                    // Only the first tick roots enemies, those within EntangleRng of the player at
                    // that moment; later ticks damage any enemy whose IsCrowd is true, whatever
                    // set it.
                    if (i == 0 && Vector3.Distance(_Player.position, enemy.transform.position) < EntangleRng)
                    {
                        enemyCtl.SetCrowd(N_Entangle, EntangleDur, 0);
                    }
                    if (enemyCtl.IsCrowd)
                    {
                        enemyCtl.SetDamage(Type, dmg, 0f);
                    }
                }
            }
            yield return new WaitForSeconds(delayTime);
        }

        entangleStop();
    }

    private void entangleStop()
    {
        StopCoroutine("entangleStart");

        // GameObject.Find returns a single object, so each call removes one floor effect.
        GameObject env = GameObject.Find("N_EntangleFloor(Clone)");
        if (env)
        {
            Destroy(env);
        }

        // CrowdStop is called on every enemy, which ends crowd effects on all of them, not only on
        // those this skill rooted.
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

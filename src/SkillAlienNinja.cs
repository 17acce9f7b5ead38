/*
 * Runs three skills for one character: a wind blast that gives the player extra shots and a speed
 * value for WindBlastDur, a smoke cover that hides the player while they stay near where it was
 * cast, and a shuriken rain that hits enemies around the player twice. Start records the body's
 * original material so hiding can be undone. Stop methods find their effect by the (Clone) name
 * Unity gives instantiated objects, and StopSkill ends all three.
 */
using System.Collections;
using UnityEngine;

public class SkillAlienNinja : Skill
{
    public float SmokeCoverDur;
    public float SmokeCoverRng;

    public float RainShurikenRng;
    public float RainShurikenDmg;

    public float WindBlastDur;

    private GameObject J_AttackBoom;
    private GameObject J_SmokeCover;
    private GameObject J_RainShuriken;
    private GameObject J_WindBlast;

    public Transform MyBody;
    public Material NewMat;
    private Material _oriMat;

    private bool _smokeCovering;
    private Vector3 _smokeCoverPos;

    private void Start()
    {
        Init();

        _oriMat = MyBody.renderer.material;

        J_AttackBoom = getResource("Ability/J_AttackBoom", WBSource.eFxs.max);
        J_SmokeCover = getResource("Ability/J_SmokeCover", WBSource.eFxs.max);
        J_RainShuriken = getResource("Ability/J_RainShuriken", WBSource.eFxs.max);
        J_WindBlast = getResource("Ability/J_WindBlast", WBSource.eFxs.max);
    }

    public override void PlaySkill(int num)
    {
        switch (num)
        {
            case 1:
                windBlast();
                break;
            case 2:
                smokeCover();
                break;
            case 3:
                rainShuriken();
                break;
            default:
                break;
        }
    }

    public override void SetUpgrade(float dmgRate, float durRate)
    {
        WindBlastDur = getUpgrade(WindBlastDur, durRate, eUpType.dur);
        SmokeCoverDur = getUpgrade(SmokeCoverDur, durRate, eUpType.dur);
        RainShurikenDmg = getUpgrade(RainShurikenDmg, dmgRate, eUpType.dmg);
    }

    public override void StopSkill()
    {
        smokeCoverStop();
        windBlastStop();
        rainShurikenStop();
    }

    #region smokeCover

    private void smokeCover()
    {
        // The cast point is kept so smokeCoverUpdate can measure how far the player has moved from
        // it.
        _smokeCoverPos = _Player.position;
        smokeCoverStop();

        Instantiate(J_SmokeCover, _Player.position, Quaternion.identity);

        StartCoroutine("smokeCoverStart", SmokeCoverDur);
    }

    /// <summary>
    /// Sets the flag, starts the polling loop, then after SmokeCoverDur calls smokeCoverStop, whose
    /// cleared flag lets the loop end.
    /// </summary>
    private IEnumerator smokeCoverStart(float delayTime)
    {
        _smokeCovering = true;
        StartCoroutine("smokeCoverUpdate");
        yield return new WaitForSeconds(delayTime);
        smokeCoverStop();
    }

    /// <summary>
    /// Checks every 0.3 seconds: inside SmokeCoverRng of the cast point the player is hidden,
    /// outside they are visible, so leaving and re-entering the cloud toggles IsSneak. Once the
    /// flag is cleared, the loop exits on its next check and leaves the player visible.
    /// </summary>
    private IEnumerator smokeCoverUpdate()
    {
        while (_smokeCovering)
        {
            if (Vector3.Distance(_Player.position, _smokeCoverPos) < SmokeCoverRng)
            {
                IsSneak = true;
                MyBody.renderer.material = NewMat;
            }
            else
            {
                IsSneak = false;
                MyBody.renderer.material = _oriMat;
            }
            yield return new WaitForSeconds(0.3f);
        }
        IsSneak = false;
        MyBody.renderer.material = _oriMat;
    }
    
    private void smokeCoverStop()
    {
        _smokeCovering = false;

        GameObject snk = GameObject.Find("J_SmokeCover(Clone)");
        if (snk)
        {
            Destroy(snk);
        }
        // smokeCoverUpdate is not stopped here; it ends through the cleared flag.
        StopCoroutine("smokeCoverStart");
    }

    #endregion

    #region rainShuriken

    private void rainShuriken()
    {
        // Two coroutines run side by side: one spawns the visuals, the other deals the damage.
        StartCoroutine("rainShurikenStart", 0.05f);
        StartCoroutine("rainShurikenDmg", 0.25f);
    }

    /// <summary>
    /// Two hits, the first 0.25 seconds after the cast, each dealing RainShurikenDmg / 2 to enemies
    /// within RainShurikenRng of the player's position at that moment.
    /// </summary>
    private IEnumerator rainShurikenDmg(float delayTime)
    {
        for (int i = 0; i < 2; i++)
        {
            yield return new WaitForSeconds(delayTime);

            foreach (GameObject enemy in GameScene.ArrEnemy)
            {
                EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                if ((enemyCtl) && (Vector3.Distance(_Player.position, enemy.transform.position) < RainShurikenRng))
                {
                    enemyCtl.SetDamage(Type, RainShurikenDmg / 2f, 0f);
                    Instantiate(J_AttackBoom, new Vector3(enemy.transform.position.x, 2f, enemy.transform.position.z), enemy.transform.rotation);
                }
            }
        }
    }

    private IEnumerator rainShurikenStart(float delayTime)
    {
        // Each shuriken turns 135 degrees from the last: 180, 315, 90, 225, 0, 135, 270, 45, then
        // 180 again, so nine spawns cover all eight 45-degree headings. Sound plays on the first,
        // middle and last spawns.
        int rotY = 45;
        for (int i = 0; i < 9; i++)
        {
            if (i == 0 || i == 4 || i == 8)
            {
                GameSound.Play(GameSound.eType.arrow);
            }

            rotY += 135;

            Instantiate(J_RainShuriken, new Vector3(_Player.position.x, 1f, _Player.position.z), Quaternion.AngleAxis(rotY, Vector3.up));

            yield return new WaitForSeconds(delayTime);
        }
    }

    private void rainShurikenStop()
    {
        StopCoroutine("rainShurikenDmg");
        StopCoroutine("rainShurikenStart");
    }

    #endregion

    #region windBlast

    private void windBlast()
    {
        windBlastStop();

        // The effect follows the player as a child and is also scheduled to destroy itself after
        // WindBlastDur.
        GameObject env = (GameObject)Instantiate(J_WindBlast, _Player.position, Quaternion.identity);
        env.transform.parent = _Player;
        Destroy(env, WindBlastDur);

        StartCoroutine("windBlastStart", WindBlastDur);
    }

    private IEnumerator windBlastStart(float delayTime)
    {
        // windBlastStop hands back false and 0 to SetAddShot and SetSpeed; it also runs on each
        // new cast and from StopSkill.
        _PlayerCtr.SetAddShot(true);
        _PlayerCtr.SetSpeed(40);
        yield return new WaitForSeconds(delayTime);

        windBlastStop();
    }

    private void windBlastStop()
    {
        StopCoroutine("windBlastStart");

        GameObject env = GameObject.Find("J_WindBlast(Clone)");
        if (env)
        {
            Destroy(env);
        }

        _PlayerCtr.SetAddShot(false);
        _PlayerCtr.SetSpeed(0f);
    }

    #endregion
}

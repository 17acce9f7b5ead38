/*
 * Runs three skills for one character, picked by PlaySkill slot 1 to 3: a ring of marbles that
 * follows the player, an eye bot whose laser damages enemies in a narrow cone, and a frisbee that
 * flies a star around its throw point. LateUpdate keeps the eye bot aimed and the marble ring on
 * the player every frame. Each skill has a stop method that destroys its objects, and casting a
 * skill calls its stop method first, so a recast replaces the running one; StopSkill calls all
 * three.
 */
using System.Collections;
using UnityEngine;

public class SkillAlienMono : Skill
{
    public float EyeBotDur;
    public float EyeBotRng;
    public float EyeBotDmg;

    public float MarbleRng;
    public int MarbleCnt;
    public float MarbleDmg;

    public float FrisbeeRng;
    public float FrisbeeDmg;

    private GameObject M_EyeBot;
    private GameObject M_EyeBotLaser;
    private GameObject M_MarbleBase;
    private GameObject M_Marble;
    private GameObject M_Frisbee;
    private GameObject M_FrisbeeBoom;
    private GameObject M_BaseBoom;

    private Transform _fxMarbleBase;
    private Transform _eyeBot;
    private Transform _frisbee;
    private Vector3 _frisbeePos;

    private void Start()
    {
        Init();

        M_EyeBot = getResource("Ability/M_EyeBot", WBSource.eFxs.max);
        M_EyeBotLaser = getResource("Ability/M_EyeBotLaser", WBSource.eFxs.max);
        M_MarbleBase = getResource("Ability/M_MarbleBase", WBSource.eFxs.max);
        M_Marble = getResource("Ability/M_Marble", WBSource.eFxs.max);
        M_Frisbee = getResource("Ability/M_Frisbee", WBSource.eFxs.max);
        M_FrisbeeBoom = getResource("Ability/M_FrisbeeBoom", WBSource.eFxs.max);
        M_BaseBoom = getResource("Ability/M_BaseBoom", WBSource.eFxs.max);
    }

    /// <summary>
    /// The eye bot is a child of the player, so only its facing is set here. The marble base has no
    /// parent, so copying the position each frame moves it with the player without taking on the
    /// player's rotation.
    /// </summary>
    private void LateUpdate()
    {
        if (_eyeBot)
        {
            Transform enemyTrans = GetEnemy(_Player, EyeBotRng);
            _eyeBot.LookAt(enemyTrans);
        }
        if (_fxMarbleBase)
        {
            _fxMarbleBase.position = _Player.position;
        }
    }

    public override void PlaySkill(int num)
    {
        switch (num)
        {
            case 1:
                marble();
                break;
            case 2:
                eyeBot();
                break;
            case 3:
                frisbee();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only the three damage values are scaled; durations and ranges keep their set values.
    /// </summary>
    public override void SetUpgrade(float dmgRate, float durRate)
    {
        MarbleDmg = getUpgrade(MarbleDmg, dmgRate, eUpType.dmg);
        EyeBotDmg = getUpgrade(EyeBotDmg, dmgRate, eUpType.dmg);
        FrisbeeDmg = getUpgrade(FrisbeeDmg, dmgRate, eUpType.dmg);
    }

    public override void StopSkill()
    {
        eyeBotStop();
        marbleStop();
        frisbeeStop();
    }

    private void eyeBot()
    {
        eyeBotStop();

        Transform flare = ((GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.flare), _Player.position, Quaternion.identity)).transform;
        flare.parent = _Player;

        _eyeBot = ((GameObject)Instantiate(M_EyeBot, _Player.position, _Player.rotation)).transform;
        _eyeBot.parent = _Player;

        // The laser is a child of the eye bot, so destroying the eye bot in eyeBotStop removes the
        // laser too; the flare is parented to the player instead and eyeBotStop leaves it.
        Transform laser = ((GameObject)Instantiate(M_EyeBotLaser, _Player.position, _Player.rotation)).transform;
        laser.parent = _eyeBot;

        // Started by name because StopCoroutine with a string only stops coroutines that were
        // started with a string.
        StartCoroutine("eyeBotStart", 0.5f);
    }

    private IEnumerator eyeBotStart(float delayTime)
    {
        // One tick every delayTime seconds: count is the whole number of ticks that fit in
        // EyeBotDur and each tick deals an equal share, so EyeBotDur 3 at 0.5 gives 6 ticks of
        // EyeBotDmg / 6. Below delayTime, count is 0 and no tick runs.
        int count = (int)(EyeBotDur / delayTime);
        float dmg = EyeBotDmg / count;

        for (int i = 0; i < count; i++)
        {
            foreach (GameObject enemy in GameScene.ArrEnemy)
            {
                EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                // A hit needs the enemy within EyeBotRng of the eye bot and GetAngle under 10, a
                // narrow cone along the facing that LateUpdate gives the eye bot.
                if ((enemyCtl) && (Vector3.Distance(_eyeBot.position, enemy.transform.position) < EyeBotRng) && (GetAngle(_eyeBot, enemy.transform) < 10f))
                {
                    enemyCtl.SetDamage(Type, dmg, 0f);
                    Instantiate(M_BaseBoom, new Vector3(enemy.transform.position.x, 1.8f, enemy.transform.position.z), enemy.transform.rotation);
                }
            }
            yield return new WaitForSeconds(delayTime);
        }

        eyeBotStop();
    }

    private void eyeBotStop()
    {
        StopCoroutine("eyeBotStart");

        if (_eyeBot)
        {
            Destroy(_eyeBot.gameObject);
            _eyeBot = null;
        }
    }

    private void marble()
    {
        marbleStop();

        _fxMarbleBase = ((GameObject)Instantiate(M_MarbleBase, _Player.position, _Player.rotation)).transform;

        marbleStart();
    }

    private void marbleStart()
    {
        for (int i = 0; i < MarbleCnt; i++)
        {
            // Marbles sit on a circle of radius 1.8 at height 1. The step uses integer division,
            // so MarbleCnt 4 gives 0, 90, 180 and 270, but MarbleCnt 7 gives a 51-degree step and
            // a 54-degree gap before the first marble. With MarbleCnt 0 or less the loop never
            // runs.
            float angle = 360 / MarbleCnt * i;
            float rad = angle * Mathf.Deg2Rad;

            GameObject newObj = (GameObject)Instantiate(M_Marble);

            newObj.transform.parent = _fxMarbleBase;
            newObj.transform.localPosition = new Vector3(Mathf.Sin(rad) * 1.8f, 1f, Mathf.Cos(rad) * 1.8f);

            BallPlayer ballCtr = newObj.GetComponent<BallPlayer>();
            ballCtr.Range = MarbleRng;
            ballCtr.Damage = MarbleDmg;
        }
    }

    private void marbleStop()
    {
        if (_fxMarbleBase)
        {
            Destroy(_fxMarbleBase.gameObject);
            _fxMarbleBase = null;
        }
    }

    private void frisbee()
    {
        _frisbeePos = _Player.position;
        frisbeeStop();

        _frisbee = ((GameObject)Instantiate(M_Frisbee, _frisbeePos, _Player.rotation)).transform;

        StartCoroutine("frisbeeStart", 0.2f);
    }

    private IEnumerator frisbeeStart(float delayTime)
    {
        // Slots 0 to 4 get five points 72 degrees apart on a circle of radius 4.5 around the throw
        // point; slot 5 is the return point.
        Vector3[] movePos = new Vector3[6];
        movePos[5] = _frisbeePos;

        for (int i = 0; i < 5; i++)
        {
            float deg = 360 / 5 * i;
            float rad = deg * Mathf.Deg2Rad;

            int slot = 0;
            // The switch stores the angles 72, 288, 144, 0 and 216 in slots 0 to 4, so each move
            // steps 144 degrees and skips a point, drawing a five-pointed star.
            switch (i)
            {
                case 0:
                    slot = 3;
                    break;
                case 1:
                    slot = 0;
                    break;
                case 2:
                    slot = 2;
                    break;
                case 3:
                    slot = 4;
                    break;
                case 4:
                    slot = 1;
                    break;
            }
            movePos[slot] = new Vector3(Mathf.Sin(rad) * 4.5f + _frisbeePos.x, _frisbeePos.y, Mathf.Cos(rad) * 4.5f + _frisbeePos.z);
        }

        // Seven 0.17-second moves started 0.2 seconds apart: slots 0 to 4, then slot 0 again to
        // close the star, then slot 5, reset here to the player's current position so the frisbee
        // comes back.
        for (int i = 0; i < 7; i++)
        {
            int slot = i;
            if (i == 5)
            {
                slot = 0;
            }
            else if (i == 6)
            {
                slot = 5;
                movePos[5] = _Player.position;
            }
            if (_frisbee)
            {
                iTween.MoveTo(_frisbee.gameObject, iTween.Hash("position", movePos[slot], "time", 0.17f, "isLocal", true, "easetype", iTween.EaseType.easeOutCirc));
            }

            // Damage lands on moves 0, 2, 4 and 6 at FrisbeeDmg / 4 each, so an enemy in range
            // throughout takes FrisbeeDmg in total; range is measured from the player, not the
            // frisbee.
            if (i % 2 == 0)
            {
                foreach (GameObject enemy in GameScene.ArrEnemy)
                {
                    if (Vector3.Distance(_Player.position, enemy.transform.position) < FrisbeeRng)
                    {
                        EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
                        if (enemyCtl)
                        {
                            enemyCtl.SetDamage(Type, FrisbeeDmg / 4f, 0f);
                            Instantiate(M_FrisbeeBoom, new Vector3(enemy.transform.position.x, 1.8f, enemy.transform.position.z), enemy.transform.rotation);
                        }
                    }
                }
                GameSound.Play(GameSound.eType.arrow);
            }
            yield return new WaitForSeconds(delayTime);
        }
        frisbeeStop();
    }

    private void frisbeeStop()
    {
        StopCoroutine("frisbeeStart");

        if (_frisbee)
        {
            Destroy(_frisbee.gameObject);
            _frisbee = null;
        }
    }
}

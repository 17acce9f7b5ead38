/*
 * Runs three thunder skills chosen by PlaySkill: a five-strike bolt, a ring around the player that
 * slows enemies and their missiles, and two timed bots. Each runs as a coroutine started by name,
 * so its Stop method, also called by StopSkill, can cancel it. The bots go into GameScene.ArrBot,
 * the two slots that enemy bombs check for splash damage. SetUpgrade scales the bot and ring
 * durations and the bolt damage.
 */
using UnityEngine;
using System.Collections;

public class SkillAlienThunder : Skill {

	public float LightningRingRng;
	public float LightningRingDur;
	public float ThunderBoltRng;
	public float ThunderBoltDmg;
	public float ThunderBotDur;

	GameObject T_LightningRing;
	GameObject T_ThunderBolt;
	GameObject T_ThunderBoltBoom;
	GameObject T_ThunderBot;
	GameObject T_ThunderBotBoom;

	Vector3 _thunderBoltPos;
	Vector3 _thunderBotPos;

	void Start()
	{ 
		Init();

		T_LightningRing = getResource("Ability/T_LightningRing", WBSource.eFxs.max);
		T_ThunderBolt = getResource("Ability/T_ThunderBolt", WBSource.eFxs.max);
		T_ThunderBoltBoom = getResource("BaseAttack/T_LightningBoltBoom", WBSource.eFxs.max);
		T_ThunderBot = getResource("Ability/T_ThunderBot", WBSource.eFxs.max);
		T_ThunderBotBoom = getResource("Ability/C_BotBoomBlue", WBSource.eFxs.max);
	}

	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:
			thunderBot();
			break;
			
		case 2:
			lightningRing();
			break;
			
		case 3:
			thunderBolt();
			break;
		}		
	}

	public override void SetUpgrade(float dmgRate, float durRate)
	{		
		ThunderBotDur = getUpgrade(ThunderBotDur, durRate, eUpType.dur);
		LightningRingDur = getUpgrade(LightningRingDur, durRate, eUpType.dur);
		ThunderBoltDmg = getUpgrade(ThunderBoltDmg, dmgRate, eUpType.dmg);
	}

	public override void StopSkill()
	{
		thunderBoltStop();
		lightningRingStop();
		thunderBotStop();
	}

	void thunderBolt()
	{		
		_thunderBoltPos = _Player.position;
		thunderBoltStop();
		// The position is fixed before the delay, so strikes land where the player stood when the
		// skill was cast.
		StartCoroutine("thunderBoltStart", 0.2f);
	}
	IEnumerator thunderBoltStart(float delayTime)
	{		
		float[] posx = {0, 4, 0, -4, 0};
		float[] posz = {0, 0, 4, 0, -4};

		_PlayerCtr.CameraWavePlay(1f);
		
		// Damage is split across five strikes placed 0.2 seconds apart.
		float dmg = ThunderBoltDmg / 5;
		
		for(int i=0; i<5; i++)
		{
			Instantiate(T_ThunderBolt, new Vector3(_thunderBoltPos.x + posx[i], 0, _thunderBoltPos.z + posz[i]), Quaternion.identity);
			
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				// Range is measured from the cast point for all five strikes.
				if(enemyCtl && Vector3.Distance(_thunderBoltPos, enemy.transform.position) < ThunderBoltRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0);
					Instantiate(T_ThunderBoltBoom, new Vector3(enemy.transform.position.x, 2, enemy.transform.position.z),
						enemy.transform.rotation);
				}
			}			
			yield return new WaitForSeconds(delayTime);
		}
	}
	void thunderBoltStop()
	{
		StopCoroutine("thunderBoltStart");
	}

	void lightningRing()
	{
		lightningRingStop();
		GameObject ring = (GameObject)Instantiate(T_LightningRing, _Player.position, Quaternion.identity);
		ring.transform.parent = _Player;
		
		StartCoroutine("lightningRingStart", 0.2f);
	}
	IEnumerator lightningRingStart(float delayTime)
	{
		// Number of 0.2-second ticks; for example, 3 seconds gives 15, truncated toward zero.
		int count = (int)(LightningRingDur / delayTime);
		for(int i=0; i<count; i++)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if(enemyCtl && Vector3.Distance(_Player.position, enemy.transform.position) < LightningRingRng)
				{
					enemyCtl.SetSlowMove(0.2f, 1f, 0f);
				}
			}
			
			GameObject[] enemyMissile = GameObject.FindGameObjectsWithTag("enemyMissile");
			foreach(GameObject eMissile in enemyMissile)
			{
				// On the first tick, every enemy missile in the scene is destroyed regardless of
				// range; later ticks only slow missiles within LightningRingRng.
				if(i == 0)
				{
					Destroy(eMissile);
				}
				else
				{
					BallEnemy ballEnm = eMissile.GetComponent<BallEnemy>();
					if (ballEnm && Vector3.Distance(_Player.position, eMissile.transform.position) < LightningRingRng)
					{
						eMissile.GetComponent<BallEnemy>().SetSlowMove(0.15f, 1f);
					}
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
		
		lightningRingStop();
	}
	void lightningRingStop()
	{
		StopCoroutine("lightningRingStart");
		// The ring is found by its clone name as a child of the player.
		Transform ring = _Player.Find("T_LightningRing(Clone)");
		if(ring)
		{
			Destroy(ring.gameObject);
		}
	}
	
	void thunderBot()
	{
		_thunderBotPos = _Player.position;
		thunderBotStop();
		StartCoroutine("thunderBotStart", 0.3f);
	}
	IEnumerator thunderBotStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		// Bots spawn one unit to either side of the cast point along the x axis.
		Vector3[] botPos = {new Vector3(_thunderBotPos.x-1, 0, _thunderBotPos.z), new Vector3(_thunderBotPos.x+1, 0, _thunderBotPos.z)};

		for(int i=0; i<2; i++)
		{
			Instantiate(WBSource.GetFx(WBSource.eFxs.flare), botPos[i], Quaternion.identity);
			GameObject bot = (GameObject)Instantiate(T_ThunderBot, botPos[i], T_ThunderBot.transform.rotation);
			// Bot damage is the player's current damage divided by the attack speed stat; for
			// example, 30 with a speed of 1.5 gives 20.
			bot.GetComponent<BotControl>().AttackDamage = _PlayerCtr.GetCurrentDamage()
				/ Character.GetPlayerStat(Type, Character.ePlayerStats.attackSpeed);
			GameScene.ArrBot[i] = bot;
		}
		
		yield return new WaitForSeconds(ThunderBotDur);
		
		thunderBotStop();
	}
	void thunderBotStop()
	{
		StopCoroutine("thunderBotStart");
		for(int i=0; i<2; i++)
		{
			if(GameScene.ArrBot[i])
			{
				Instantiate(T_ThunderBotBoom, GameScene.ArrBot[i].transform.position, GameScene.ArrBot[i].transform.rotation);
				// Each live bot is ended with a OneKillDmg hit plus an explosion effect, not with
				// Destroy.
				GameScene.ArrBot[i].GetComponent<BotControl>().SetDamage(Character.OneKillDmg, 0, 0, 0);
			}
		}
	}

}

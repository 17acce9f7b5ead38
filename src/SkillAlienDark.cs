/*
 * Runs the alien dark skills: numbered skills 1 to 3 (dark zone, drain soul, infernal) plus a
 * separate Imp summon. Start loads every effect prefab, so it must run before any skill plays.
 * Each skill first calls its own stop method, then spawns prefabs and runs a coroutine started by
 * string name. Each stop method halts that coroutine by name and removes what was spawned, finding
 * it by its "(Clone)" object name or through shared slot GameScene.ArrBot[0]. Drain soul works
 * only through the static Skill.SpecialSoulDk, which holds DrainSoulDmg while active and is reset
 * to 0 afterwards.
 */
using UnityEngine;
using System.Collections;

public class SkillAlienDark : Skill
{
	#region Value
	public float DarkZoneRng;
	public float DarkZoneDur;
	public float DarkZoneDmg;
	
	public float DrainSoulDur;
	public float DrainSoulDmg;
	
	public float InfernalDur;
	public float InfernalStunRng;
	public float InfernalStunDur;
	public float InfernalStunAddDmg;
	#endregion
	
	#region GameObject
	private GameObject K_Imp;
	private GameObject K_ImpBoom;
	private GameObject K_ShadowBoom;
	private GameObject K_DarkZone;
	public static GameObject K_DrainSoul;
	private GameObject K_Infernal;
	public static GameObject K_InfernalBoom;
	private GameObject K_InfernalDrop;
	private GameObject K_InfernalDropBoom;
	private GameObject K_InfernalDropStun;	
	#endregion
	
	#region Transform	
	public Transform PreBody1;
	#endregion
	
	#region Vector
	private Vector3 _impPos;
	private Vector3 _infernalPos;
	private Vector3 _darkZonePos;
	#endregion
	
	#region Init	
	void Start()
	{
		Init();		
		K_Imp = getResource("Ability/K_Imp", WBSource.eFxs.max);
		K_ImpBoom = getResource("Ability/C_BotBoomRed", WBSource.eFxs.max);
		K_ShadowBoom = getResource("Ability/K_ShadowBoom", WBSource.eFxs.max);
		K_DarkZone = getResource("Ability/K_DarkZone", WBSource.eFxs.max);
		K_DrainSoul = getResource("Ability/K_DrainSoul", WBSource.eFxs.max);
		K_Infernal = getResource("Ability/K_Infernal", WBSource.eFxs.max);
		K_InfernalBoom = getResource("Ability/C_BotBoomGreen", WBSource.eFxs.max);
		K_InfernalDrop = getResource("Ability/K_InfernalDrop", WBSource.eFxs.max);
		K_InfernalDropBoom = getResource("Ability/K_InfernalDropBoom", WBSource.eFxs.max);
		K_InfernalDropStun = getResource("", WBSource.eFxs.stun);	
	}
	#endregion
	
	#region Skill
	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:
			darkZone();
			break;
		case 2:
			drainSoul();
			break;
		case 3:
			infernal();
			break;
		}
	}
	/// <summary>
	/// Each field is overwritten with its upgraded value, so a repeated call starts from the
	/// already-upgraded number.
	/// </summary>
	public override void SetUpgrade(float dmgRate, float durRate)
	{
		DarkZoneDmg = getUpgrade(DarkZoneDmg, dmgRate, eUpType.dmg);
		DrainSoulDmg = getUpgrade(DrainSoulDmg, dmgRate, eUpType.heal);
		
		InfernalDur = getUpgrade(InfernalDur, durRate, eUpType.dur);
	}
	public override void StopSkill()
	{
		darkZoneStop();
		drainSoulStop();
		infernalStop();
	}
	/// <summary>
	/// Unlike StopSkill, this also removes the Imp.
	/// </summary>
	public override void StopSkillAll()
	{
		StopSkill();
		impStop();
	}
	#endregion
	
	public void Imp()
	{
		StartCoroutine("impStart", 0.4f);
	}
	/// <summary>
	/// Stops any earlier Imp first, then spawns the new one 1 unit along x from the player,
	/// carrying the player's current damage.
	/// </summary>
	IEnumerator impStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		impStop();
		_impPos = new Vector3(_Player.position.x + 1.0f,
							_Player.position.y,
							_Player.position.z);
		GameObject bot = Instantiate(K_Imp, _impPos, K_Imp.transform.rotation) as GameObject;
		BotControl ctrl = bot.GetComponent<BotControl>();
		ctrl.AttackDamage = _PlayerCtr.GetCurrentDamage();
	}
	void impStop()
	{
		StopCoroutine("impStart");
		GameObject bot = GameObject.Find("K_Imp(Clone)");
		if(bot)
		{
			Instantiate(K_ImpBoom, bot.transform.position, bot.transform.rotation);
			Destroy(bot);
		}
	}
	
	/// <summary>
	/// The drop effect spawns at height 12 above the player's spot. The stop call comes before the
	/// coroutine starts, because a stop by name afterwards would also cancel the new run. It also
	/// blows up any earlier infernal still in ArrBot[0].
	/// </summary>
	void infernal()
	{
		_infernalPos = _Player.position;
		Instantiate(K_InfernalDrop, 
						new Vector3(_infernalPos.x, 12.0f, _infernalPos.z), 
						K_InfernalDrop.transform.rotation);
		
		infernalStop();
		
		StartCoroutine("infernalStart");
	}
	IEnumerator infernalStart()
	{
		yield return new WaitForSeconds(0.5f);
		Instantiate(K_InfernalDropBoom, _infernalPos, Quaternion.identity);
		_PlayerCtr.CameraWavePlay(0.7f);
		
		// Only enemies strictly closer than InfernalStunRng to the landing point are stunned.
		foreach(GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if(enemyCtl)
			{
				float rng = Vector3.Distance(_infernalPos, enemy.transform.position);
				if(rng < InfernalStunRng)
					enemyCtl.SetCrowd(K_InfernalDropStun, InfernalStunDur, InfernalStunAddDmg);
			}
		}
		
		GameObject bot = Instantiate(K_Infernal, _infernalPos, K_Infernal.transform.rotation) as GameObject;
		BotControl ctrl = bot.GetComponent<BotControl>();
		// The damage is scaled down by attack speed. For example, damage 100 with attack speed 2
		// gives the bot 50.
		ctrl.AttackDamage = _PlayerCtr.GetCurrentDamage()
								/ Character.GetPlayerStat(Type, Character.ePlayerStats.attackSpeed);
		
		GameScene.ArrBot[0] = bot;
		yield return new WaitForSeconds(InfernalDur);
		infernalStop();
	}
	void infernalStop()
	{
		StopCoroutine("infernalStart");
		if(GameScene.ArrBot[0])
		{
			Instantiate(K_InfernalBoom,
						GameScene.ArrBot[0].transform.position, 
						GameScene.ArrBot[0].transform.rotation);			
			// The bot is removed by dealing it the one-kill damage amount, not by Destroy.
			GameScene.ArrBot[0].GetComponent<BotControl>().SetDamage(Character.OneKillDmg, 0.0f, 0.0f, 0.0f);
			
		}
	}
	
	void darkZone()
	{
		// The centre is saved first. Damage ticks use this stored point even if the player moves
		// away.
		_darkZonePos = _Player.position;
		darkZoneStop();
		Instantiate(K_DarkZone, _Player.position, Quaternion.identity);
		StartCoroutine("darkZoneStart", 0.5f);
	}
	IEnumerator darkZoneStart(float delayTime)
	{
		// The number of ticks is the duration divided by the interval. With a duration of 3 and a
		// 0.5 interval there are 6 ticks, each dealing DarkZoneDmg/6. A duration below 0.5 gives 0
		// ticks.
		int count = (int)(DarkZoneDur / delayTime);
		float dmg = DarkZoneDmg/count;
		for(int i=0; i < count; i++)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if(enemyCtl)
				{
					float rng = Vector3.Distance(_darkZonePos, enemy.transform.position);
					if(rng < DarkZoneRng)
					{
						enemyCtl.SetDamage(Character.ePlayer.max, dmg, 0.0f);
						// The slow is applied again on every tick while the enemy stays in range.
						enemyCtl.SetSlowMove(0.6f, DarkZoneDur, 0.0f);
						
						Instantiate(K_ShadowBoom, enemy.transform.position, Quaternion.identity);
					}
				}
			}
			yield return new WaitForSeconds(delayTime);
		}

		darkZoneStop();
	}
	void darkZoneStop()
	{
		StopCoroutine("darkZoneStart");
		GameObject darkZone = GameObject.Find("K_DarkZone(Clone)");
		if(darkZone)
			Destroy(darkZone);
		EnemySlowStop();
	}
	
	public void drainSoul()
	{
		drainSoulStop();
		Transform drain = (Instantiate(K_DrainSoul, _Player.position, Quaternion.identity) as GameObject).transform;
		// Parenting the effect to the player makes it follow them.
		drain.parent = _Player;
		StartCoroutine("drainSoulStart", DrainSoulDur);
	}
	IEnumerator drainSoulStart(float delayTime)
	{
		Skill.SpecialSoulDk = DrainSoulDmg;
		yield return new WaitForSeconds(delayTime);
		drainSoulStop();
	}
	void drainSoulStop()
	{
		StopCoroutine("drainSoulStart");
		// This reset runs even when the coroutine is cut short, so the drain never stays active
		// after a stop.
		Skill.SpecialSoulDk = 0;
		GameObject drain = GameObject.Find("K_DrainSoul(Clone)");
		if(drain)
			Destroy(drain);
	}
}

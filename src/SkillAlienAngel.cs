/*
 * Implements three player skills chosen by number in PlaySkill: a rain of damaging, slowing balls
 * at the cast point, a six-pulse strike around the player, and an instant heal. Effect prefabs are
 * loaded in Start, which must run before any skill plays. Each timed skill runs as a named
 * coroutine that its stop method cancels, and each cast stops the previous run first, so recasting
 * restarts the skill rather than stacking it. A timed skill's total damage is spread evenly across
 * its ticks.
 */
using System;
using System.Collections;
using UnityEngine;

public class SkillAlienAngel : Skill
{
	public float HolyRainRng;
	public float HolyRainDur;
	public float HolyRainDmg;
	public float HolyStrikeRng;
	public float HolyStrikeDmg;
	public float DivineHealDmg;
	GameObject A_HolyBoom;
	GameObject A_HolyRain;
	GameObject A_HolyRainBall;
	GameObject A_HolyStrike;
	GameObject A_DivineHeal;

	Vector3 _holyRainPos;
	#region SYSTEM METHOD
	void Start()
	{
		Init();
		A_HolyBoom = getResource("Ability/A_HolyBoom", WBSource.eFxs.max);
		A_HolyRain = getResource("Ability/A_HolyRain", WBSource.eFxs.max);
		A_HolyRainBall = getResource("Ability/A_HolyRainBall", WBSource.eFxs.max);
		A_HolyStrike = getResource("Ability/A_HolyStrike", WBSource.eFxs.max);
		A_DivineHeal = getResource("Ability/A_DivineHeal", WBSource.eFxs.max);
	}
	#endregion

	#region PLAY
	public override void PlaySkill(int num)
	{
		switch (num)
		{
			case 1:
				holyRain();
				break;
			case 2:
				divineHeal();
				break;
			case 3:
				holyStrike();
				break;
			default:
				break;
		}
	}

	public override void SetUpgrade(float dmgRate, float durRate)
	{
		// Both damage values scale as eUpType.dmg and the heal as eUpType.heal, all by dmgRate.
		HolyRainDmg = getUpgrade(HolyRainDmg, dmgRate, eUpType.dmg);
		DivineHealDmg = getUpgrade(DivineHealDmg, dmgRate, eUpType.heal);
		HolyStrikeDmg = getUpgrade(HolyStrikeDmg, dmgRate, eUpType.dmg);
	}

	public override void StopSkill()
	{
		holyRainStop();
		holyStrikeStop();
	}
	#endregion



	#region 신성한단비(대쿰)
	void holyRain()
	{
		// The position is fixed at cast time, so the rain stays where it started even if the
		// player moves away.
		_holyRainPos = _Player.position;
		holyRainStop();
		Instantiate(A_HolyRain, _Player.position, Quaternion.identity);
		StartCoroutine("holyRainStart", 0.4f);
	}

	IEnumerator holyRainStart(float delayTime)
	{
		// e.g. HolyRainDur 4 with a delay of 0.4 gives 10 ticks, each dealing a tenth of
		// HolyRainDmg; if HolyRainDur is below delayTime, count is 0 and the loop deals nothing.
		int count = (int)(HolyRainDur / delayTime);
		float dmg = HolyRainDmg / count;
		for (int i = 0; i < count; i++)
		{
			// No ball is spawned on the final tick, but the damage pass after the wait still runs.
			if (i < count - 1)
			{
				// Offsets on x and z of their own, so balls fall across the square within rng minus
				// 1.5 of the center.
				float posX = UnityEngine.Random.Range(0f, (HolyRainRng - 1.5f) * 2f) - (HolyRainRng - 1.5f);
				float posZ = UnityEngine.Random.Range(0f, (HolyRainRng - 1.5f) * 2f) - (HolyRainRng - 1.5f);
				Instantiate(A_HolyRainBall, new Vector3(_holyRainPos.x + posX, 12f, _holyRainPos.z + posZ), A_HolyRainBall.transform.rotation);
			}
			yield return new WaitForSeconds(delayTime);
			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if (enemyCtl && Vector3.Distance(_holyRainPos, enemy.transform.position) < HolyRainRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0f);
					// The 0.6 slow is reapplied on every tick that an enemy is inside the radius.
					enemyCtl.SetSlowMove(0.6f, HolyRainDur, 0f);
					Instantiate(A_HolyBoom, new Vector3(enemy.transform.position.x, 2f, enemy.transform.position.z), enemy.transform.rotation);
				}
			}
		}
		holyRainStop();
	}

	void holyRainStop()
	{
		StopCoroutine("holyRainStart");
		// Removes one active rain effect, found in the scene by its clone name.
		GameObject fx = GameObject.Find("A_HolyRain(Clone)");
		if (fx)
			Destroy(fx);
		EnemySlowStop();
	}
	#endregion

	#region 신성한일격(대십자)
	void holyStrike()
	{
		holyStrikeStop();
		StartCoroutine("startHolyStrike", 1f);
	}

	IEnumerator startHolyStrike(float delayTime)
	{
		int count = 6;
		// Six pulses, one second apart, each deal a sixth of HolyStrikeDmg; each pulse is centred
		// on the player's position at that moment, so the area moves with them.
		float dmg = HolyStrikeDmg / count;
		for (int i = 0; i < count; i++)
		{
			_PlayerCtr.CameraWavePlay(0.35f);
			Instantiate(A_HolyStrike, _Player.position, Quaternion.identity);
			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if (enemyCtl && Vector3.Distance(_Player.position, enemy.transform.position) < HolyStrikeRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0f);
					Instantiate(A_HolyBoom, new Vector3(enemy.transform.position.x, 2f, enemy.transform.position.z), enemy.transform.rotation);
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
	}

	void holyStrikeStop()
	{
		StopCoroutine("startHolyStrike");
	}
	#endregion

	#region 신의가호
	void divineHeal()
	{
		// Any heal effect still attached to the player is removed first, so only one stays
		// parented.
		Transform fx = _Player.Find("A_DivineHeal(Clone)");
		if (fx)
			Destroy(fx.gameObject);
		GameObject heal = (GameObject)Instantiate(A_DivineHeal, _Player.position, _Player.rotation);
		heal.transform.parent = _Player;
		_PlayerCtr.SetHeal(DivineHealDmg);
	}
	#endregion
}

/*
 * Implements three melee skills chosen by PlaySkill: a leap that stuns and damages enemies where
 * it lands, a timed avatar form that enlarges the player and sets damage and armour bonuses, and a
 * spinning wheel that repeatedly hits nearby enemies. The leap and the wheel each spawn a body
 * effect that LateUpdate keeps on the player. While either one runs, the player is invincible,
 * cannot attack, has its PreBody parts hidden and moves at a changed speed. Each skill has a stop
 * method that restores these settings, and StopSkill calls all three.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillAlienDwarf : Skill
{
	public float AvatarDmg;
	public float AvatarDfs;
	public float AvatarDur;
	public float WheelWindRng;
	public float WheelWindDur;
	public float LeapStunRng;
	public float LeapStunDur;
	public float LeapStunDmg;
	GameObject D_AttackBoom;
	GameObject D_AvatarBam;
	GameObject D_AvatarBoom;
	GameObject D_Wheelwind;
	GameObject D_LeapStun;
	GameObject D_LeapStunObj;
	GameObject D_LeapStunBoom;

	public Transform PreBody1;
	public Transform PreBody2;
	public Transform PreShadow;
	public Material PreMat;
	public Texture PreTexture;
	public Texture NewTexture;
	Transform _wheelBody;
	Transform _leapBody;
	#region SYSTEM METHOD
	void Start()
	{
		Init();
		D_AttackBoom = getResource("Ability/D_AttackBoom", WBSource.eFxs.max);
		D_AvatarBam = getResource("Ability/D_AvatarBam", WBSource.eFxs.max);
		D_AvatarBoom = getResource("Ability/D_AvatarBoom", WBSource.eFxs.max);
		D_Wheelwind = getResource("Ability/D_Wheelwind", WBSource.eFxs.max);
		D_LeapStun = getResource("Ability/D_LeapStun", WBSource.eFxs.max);
		D_LeapStunObj = getResource(string.Empty, WBSource.eFxs.stun);
		D_LeapStunBoom = getResource("Ability/D_LeapStunBoom", WBSource.eFxs.max);
	}

	/// <summary>
	/// LateUpdate runs after every Update, so the spawned body matches the player's final position
	/// for the frame; if both bodies exist, only the wheel body is moved.
	/// </summary>
	void LateUpdate()
	{
		if (_wheelBody)
		{
			_wheelBody.position = _Player.position;
			if (_wheelBody.localScale != _Player.localScale)
				_wheelBody.localScale = _Player.localScale;
		}
		else if (_leapBody)
		{
			_leapBody.position = _Player.position;
			_leapBody.rotation = _Player.rotation;
			if (_leapBody.localScale != _Player.localScale)
				_leapBody.localScale = _Player.localScale;
		}
	}

	void OnDestroy()
	{
		// Puts the original texture back on PreMat, so the avatar texture does not remain after
		// this component is gone.
		PreMat.mainTexture = PreTexture;
	}
	#endregion

	#region PLAY
	public override void PlaySkill(int num)
	{
		switch (num)
		{
			case 1:
				leapStun();
				break;
			case 2:
				avatar();
				break;
			case 3:
				wheelWind();
				break;
			default:
				break;
		}
	}

	public override void SetUpgrade(float dmgRate, float durRate)
	{
		LeapStunDmg = getUpgrade(LeapStunDmg, dmgRate, eUpType.dmg);
		AvatarDur = getUpgrade(AvatarDur, durRate, eUpType.dur);
		WheelWindDur = getUpgrade(WheelWindDur, durRate, eUpType.dur);
	}

	public override void StopSkill()
	{
		wheelWindStop();
		leapStunStop();
		avatarStop();
	}
	#endregion



	#region  아바타
	void avatar()
	{
		GameObject bam = (GameObject)Instantiate(D_AvatarBam, _Player.position, Quaternion.identity);
		bam.transform.parent = _Player;
		// Restarting the coroutine resets the avatar timer on recast instead of running two timers
		// side by side.
		StopCoroutine("avatarStart");
		StartCoroutine("avatarStart", AvatarDur);
	}

	IEnumerator avatarStart(float delayTime)
	{
		_Player.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		PreMat.mainTexture = NewTexture;
		// This is a static on Skill, so the bonus is visible through the type and not only through
		// this instance.
		Skill.SpecialDmgDwf = 0.5f;
		SpecialArmor = 0.5f;
		yield return new WaitForSeconds(delayTime);
		Instantiate(D_AvatarBoom, _Player.position, Quaternion.identity);
		avatarStop();
	}

	void avatarStop()
	{
		StopCoroutine("avatarStart");
		_Player.localScale = new Vector3(1f, 1f, 1f);
		PreMat.mainTexture = PreTexture;
		Skill.SpecialDmgDwf = 0f;
		SpecialArmor = 0f;
	}
	#endregion

	#region 창문베기
	void wheelWind()
	{
		wheelWindStop();
		_wheelBody = ((GameObject)Instantiate(D_Wheelwind, _Player.position, Quaternion.identity)).transform;
		StartCoroutine("wheelWindStart", 0.5f);
	}

	IEnumerator wheelWindStart(float delayTime)
	{
		_PlayerCtr.SetCoolDownNone(true, gameObject.name, 0, -1);
		Invincible = true;
		IsAttackStop = true;
		PreBody1.gameObject.SetActive(false);
		PreBody2.gameObject.SetActive(false);
		_PlayerCtr.SetSpeed(40f);

		// e.g. WheelWindDur 3 with a delay of 0.5 gives 6 ticks, each dealing half of the player's
		// current damage to every enemy within WheelWindRng.
		int count = (int)(WheelWindDur / delayTime);
		for (int i = 0; i < count; i++)
		{
			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if (enemyCtl && Vector3.Distance(_Player.position, enemy.transform.position) < WheelWindRng)
				{
					enemyCtl.SetDamage(Type, _PlayerCtr.GetCurrentDamage() * 0.5f, 0f);
					Instantiate(D_AttackBoom, enemy.transform.position, Quaternion.identity);
				}
			}
			// The trail child is removed on the second-to-last tick, one tick before the body
			// itself is destroyed; with fewer than two ticks this never happens.
			if (i == count - 2)
				Destroy(_wheelBody.Find("ObjTrail").gameObject);
			yield return new WaitForSeconds(delayTime);
		}
		wheelWindStop();
	}

	void wheelWindStop()
	{
		_PlayerCtr.SetCoolDownNone(false, string.Empty, -1, -1);
		Invincible = false;
		IsAttackStop = false;
		PreBody1.gameObject.SetActive(true);
		PreBody2.gameObject.SetActive(true);
		_PlayerCtr.SetSpeed(0f);
		StopCoroutine("wheelWindStart");
		if (_wheelBody)
			Destroy(_wheelBody.gameObject);
	}
	#endregion

	#region 철퇴못질(낙하스턴)
	void leapStun()
	{
		leapStunStop();
		_leapBody = ((GameObject)Instantiate(D_LeapStun, _Player.position, _Player.rotation)).transform;
		StartCoroutine("leapStunStart");
	}

	IEnumerator leapStunStart()
	{
		_PlayerCtr.SetCoolDownNone(true, gameObject.name, 2, -1);
		Invincible = true;
		IsAttackStop = true;
		PreBody1.gameObject.SetActive(false);
		PreBody2.gameObject.SetActive(false);
		_PlayerCtr.SetSpeed(120f);
		// The shadow shrinks to 0.8 and grows back every 0.25 s during the 0.5 s leap.
		iTween.ScaleTo(PreShadow.gameObject, iTween.Hash("x", 0.8f, "z", 0.8f, "time", 0.25f, "looptype", iTween.LoopType.pingPong));
		yield return new WaitForSeconds(0.5f);
		iTween.Stop(PreShadow.gameObject);
		// At landing the speed switches to -100; enemies within LeapStunRng are then stunned
		// before they take damage.
		_PlayerCtr.SetSpeed(-100f);
		_PlayerCtr.CameraWavePlay(0.7f);
		Instantiate(D_LeapStunBoom, _Player.position, Quaternion.identity);
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if (enemyCtl && Vector3.Distance(_Player.position, enemy.transform.position) < LeapStunRng)
			{
				enemyCtl.SetCrowd(D_LeapStunObj, LeapStunDur, 0f);
				enemyCtl.SetDamage(Type, LeapStunDmg, 0f);
			}
		}
		yield return new WaitForSeconds(0.5f);
		leapStunEnd();
	}

	void leapStunEnd()
	{
		_PlayerCtr.SetCoolDownNone(false, string.Empty, -1, -1);
		Invincible = false;
		IsAttackStop = false;
		PreBody1.gameObject.SetActive(true);
		PreBody2.gameObject.SetActive(true);
		_PlayerCtr.SetSpeed(0f);
		iTween.Stop(PreShadow.gameObject);
		// The shadow is set back to 1.3 after iTween is halted, since the ping-pong may stop
		// partway through a scale change.
		PreShadow.localScale = new Vector3(1.3f, 1.3f, 1.3f);
		StopCoroutine("leapStunStart");
		if (_leapBody)
			Destroy(_leapBody.gameObject);
	}

	void leapStunStop()
	{
		leapStunEnd();
		// Unlike leapStunEnd, this also calls CrowdStop on every enemy, so recasting the leap or
		// calling StopSkill clears their crowd states.
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if (enemyCtl)
				enemyCtl.CrowdStop();
		}
	}
	#endregion
}

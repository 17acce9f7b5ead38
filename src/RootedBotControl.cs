/*
 * A stationary turret picks the nearest enemy from GameScene.ArrEnemy within a sight radius, turns
 * toward it on the horizontal plane, and fires fireball prefabs while the enemy stays within
 * AttackRng. Update handles targeting. Each attack is split into two coroutines: a shot delayed by
 * 0.5 s, and a 1.2 s cooldown that clears _isAttacking. A nonzero AttackDur gives the bot a
 * lifetime, after which it is destroyed and leaves an explosion effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RootedBotControl : MonoBehaviour
{
	public float AttackDur;
	public float AttackRng;
	public float AttackDmg;
	/// <summary>
	/// Shared by every bot: the first Start that loads it writes its own AttackDmg into the prefab,
	/// and later bots reuse that prefab as it is.
	/// </summary>
	public static GameObject BaseBullet;
	public static GameObject C_BotBoomRed;

	private Transform _target;
	private EnemyControl _targetCtr;
	private bool _isStop;
	private bool _isAttackStart;
	private bool _isAttacking;
	private bool _isAttackEnd;
	public AnimationClip TakeAnim;

	private Transform thisTransform;
	private bool _init;
	private float _attackSeeRng = 12f;
	private float _attackSpeed = 1.2f;

	void Start()
	{
		thisTransform = GetComponent<Transform>();
		if (!BaseBullet)
		{
			BaseBullet = (GameObject)Resources.Load("BaseAttack/F_FireBall");
			BallPlayer ball = BaseBullet.GetComponent<BallPlayer>();
			ball.IgnoreMap = true;
			ball.Type = Character.ePlayer.max;
			ball.Damage = AttackDmg;
		}
		// Sight range never falls below AttackRng, so a target in attack range is always also in
		// sight; e.g. AttackRng 15 raises it from 12 to 15.
		if (AttackRng > _attackSeeRng)
			_attackSeeRng = AttackRng;
		if (AttackDur != 0)
		{
			if (!C_BotBoomRed)
				C_BotBoomRed = (GameObject)Resources.Load("Ability/C_BotBoomRed");
			StartCoroutine("thisDestroy", AttackDur);
		}
	}

	IEnumerator thisDestroy(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// Destroy takes effect at the end of the frame, so thisTransform can still be read when
		// placing the explosion.
		Destroy(gameObject);
		Instantiate(C_BotBoomRed, thisTransform.position, thisTransform.rotation);
	}

	void Update()
	{
		if (!_target || _targetCtr.IsDead)
			GetEnemy();
		if (_target &&  Vector3.Distance(_target.position, thisTransform.position) <= _attackSeeRng)
		{
			thisTransform.rotation = Quaternion.Slerp(thisTransform.rotation, Quaternion.LookRotation(_target.position - thisTransform.position), 20f * Time.deltaTime);
			// Keeps only the yaw, so the bot never tilts toward targets above or below it.
			thisTransform.eulerAngles = new Vector3(0f, thisTransform.eulerAngles.y, 0f);
			if (Vector3.Distance(_target.position, thisTransform.position) <= AttackRng && !_isAttacking)
			{
				_isAttacking = true;
				StartCoroutine("delayCallShot", 0.5f);
				StartCoroutine("attackReady", _attackSpeed);
			}
		}

		if (!thisTransform.animation.isPlaying)
			thisTransform.animation.CrossFade(TakeAnim.name);
	}

	IEnumerator attackReady(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_isAttacking = false;
	}

	IEnumerator delayCallShot(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		thisTransform.LookAt(_target);
		Instantiate(BaseBullet, new Vector3(thisTransform.position.x, 1.4f, thisTransform.position.z), thisTransform.rotation);
		GameSound.PlayWhenNone(GameSound.eType.firebolt);
	}

	public void GetEnemy()
	{
		GameObject closest = null;
		float nearestDist = _attackSeeRng;
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			float dist = Vector3.Distance(thisTransform.position, enemy.transform.position);
			// The strict comparison starts from the sight range, so an enemy exactly at
			// _attackSeeRng is not picked; if none is found, both target fields are cleared.
			if (nearestDist > dist)
			{
				closest = enemy;
				nearestDist = dist;
			}
		}

		if (closest)
		{
			_target = closest.transform;
			_targetCtr = (EnemyControl)_target.GetComponent("EnemyControl");
		}
		else
		{
			_target = null;
			_targetCtr = null;
		}
	}
}

/*
 * Runs a tower that shoots arrows at the player or one of two bots. Update looks the player up by
 * name, picks a new target when idle and the current one is gone, dead or beyond AttackRng, and
 * attacks unless that target is the sneaking player. Each attack spawns an arrow carrying
 * AttackDmg after 0.5 s and picks a target again after _attackSpeed seconds. BaseBullet is loaded
 * once and shared by all towers.
 */
using UnityEngine;
using System.Collections;

public class TowerControl : MonoBehaviour
{
	public float AttackRng;
	public float AttackDmg;

	public static GameObject BaseBullet;

	float _attackSeeRng = 12;

	Transform _target;
	GameObject _player;
	CharacterControl _targetCtr;

	bool _isStop;
	float _attackSpeed = 1.2f;

	bool _isAttackStart;
	bool _isAttacking;
	bool _isAttackEnd;

	Transform thisTransform;

	void Start()
	{
		if (BaseBullet == null) {
			BaseBullet = (GameObject)Resources.Load("BaseAttack/E_Arrow");
		}

		// 타겟잡기전에 AttackRng값 설정해줘야함

		if (AttackRng > _attackSeeRng) {
			_attackSeeRng = AttackRng;
		}

		thisTransform = GetComponent<Transform>(); 

		_player = GameObject.Find(Character.GetPlayerName()); 
	}

	void Update()
	{
		// 플레이어 찾아줌

		if (_player == null) {
			_player = GameObject.Find(Character.GetPlayerName());
			// Returning waits a frame, since setTarget reads _player.transform.
			return;
		} 

		// 타겟설정

		// A target out of reach is chosen again, so the player who comes within reach is taken.
		if (_isAttacking == false && ((_target == false || _targetCtr.IsDead || Vector3.Distance(_target.position, thisTransform.position) > AttackRng))) {
			setTarget(); 
		}

		// 공격준비

		if (_isAttacking == false && 
			_target && _targetCtr.IsDead == false && !(_target == GameScene.Player && GameScene.PlayerSkl.IsSneak) &&
			Vector3.Distance(_target.position, thisTransform.position) <= AttackRng) {
				
			// Set before both coroutines start, so Update begins no second attack until
			// attackReady clears it.
			_isAttacking = true;

			StartCoroutine("delayCallShot",0.5f);
			StartCoroutine("attackReady",_attackSpeed); 
		}
	}

	//3 Attack 후 AttackSpeed 만큼만 딜레이 주고 setTarget 
	IEnumerator attackReady(float delayTime){
		yield return new WaitForSeconds (delayTime);
		_isAttacking = false;
		setTarget(); 
	}

	IEnumerator delayCallShot(float delayTime)
	{
		yield return new WaitForSeconds (delayTime);

		GameObject arrowed = (GameObject)Instantiate (BaseBullet,
			new Vector3(thisTransform.position.x	, 6.4f, thisTransform.position.z),
			thisTransform.rotation); // Arrow생성
		// Aims at whatever _target holds when the delay ends.
		arrowed.transform.LookAt (_target); 

 
		BallEnemy ball = arrowed.GetComponent<BallEnemy> (); 				//아처 친구 데미지에 적용
		ball.Damage = AttackDmg; 

		GameSound.PlayWhenNone (GameSound.eType.firebolt); 
	}

	void setTarget()
	{
		// temporary null initialize
		GameObject tmpTarget = null; 
		// Bots are compared against the player's distance even when the player is out of reach:
		// with AttackRng 10, the player at 20 and a bot at 15, the bot is chosen.
		float distance = Vector3.Distance(thisTransform.position, _player.transform.position); 
		if(distance < AttackRng) {
			tmpTarget = _player; 
		} 

		// Find target
		for (int i = 0; i < 2; ++i) {
			if (GameScene.ArrBot[i]) {
				
				float botDist =  Vector3.Distance(thisTransform.position, GameScene.ArrBot[i].transform.position);
				if(distance > botDist) {
					tmpTarget = GameScene.ArrBot[i];
					distance = botDist; 
				}
			}
		}
		if (tmpTarget == null) {
			_target = null;
			_targetCtr = null; 
		} else {
			_target = tmpTarget.transform;
			_targetCtr = _target.GetComponent<CharacterControl> (); 
		}
	}



}

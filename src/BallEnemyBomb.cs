/*
 * Moves an enemy bomb along a half-sine arc timed from the ground distance to its target, then
 * damages the player and any bot within BombRang, destroys itself and, on two maps, leaves a dust
 * object. Update drives the arc from accumulated time, while SetSlowMove and returnSpeed rescale
 * that time so a slowdown stretches the arc without a jump in height. OnDestroy plays the
 * explosion.
 */
using UnityEngine;
using System.Collections;

public class BallEnemyBomb : BallEnemy {

	public float BombRang;

	private Vector3 _thisPos;
	private Transform _thisTransform;
	private float _yUp, _yDown, _yPos;
	private float _distance;
	private float _moveTime;

	private float _deltaTime;

	protected override void Start()
	{
		base.Start();

		_thisTransform = transform;
		_thisPos = _thisTransform.position;
		_distance = Vector2.Distance(new Vector2(_thisPos.x, _thisPos.z), 
			new Vector2(Target.position.x, Target.position.z));
		// Flight time comes from horizontal distance only; for example, 6 units at MoveSpeed 3
		// gives 2 seconds.
		_moveTime = _distance / MoveSpeed;
		// The peak is at world height 2, stored as the rise above the start.
		_yUp = 2 - _thisPos.y;
	}
	
	protected override void Update()
	{
		if(Time.timeScale == 0)
		{
			return;
		}

		_deltaTime += Time.deltaTime;

		// Maps elapsed time onto 0 to 180 degrees; with a 2-second flight, 1 second gives 90, the
		// top of the arc.
		float angle = 180.0f * (_deltaTime / _moveTime);
		if(angle <= 90)
		{
			_yPos = Mathf.Sin(angle * Mathf.Deg2Rad) * _yUp;
			_thisTransform.position = new Vector3(_thisTransform.position.x, 
				_thisPos.y + _yPos, _thisTransform.position.z);

			// Keeps the height reached on the last rising frame, so the fall scales from there
			// down to 0 at 180 degrees.
			_yDown = _thisTransform.localPosition.y;
		}
		else
		{
			_yPos = Mathf.Sin(angle * Mathf.Deg2Rad) * _yDown;
			_thisTransform.position = new Vector3(_thisTransform.position.x, 
				_yPos, _thisTransform.position.z);
		}

		if(angle > 180)
		{
			GameObject player = GameObject.Find(Character.GetPlayerName());
			if(BombRang > Vector3.Distance(_thisTransform.position, player.transform.position))
			{
				bombDamage(player);
			}
			// Checks both bot slots filled by the thunder skill; empty slots are skipped.
			for(int i=0; i<2; i++)
			{
				if(GameScene.ArrBot[i])
				{
					if(BombRang > Vector3.Distance(_thisTransform.position, 
						GameScene.ArrBot[i].transform.position))
					{
						bombDamage(GameScene.ArrBot[i]);
					}
				}
			}
			
		   	// Destroy takes effect after this frame, so the transform can still be read below.
		   	Destroy(gameObject);

			if(Character.Map == Character.eMap.ceme || Character.Map == Character.eMap.fire)
			{
				GameObject dust = (GameObject)Instantiate(WBSource.GetEnemyRes(
					WBSource.eEnemyRes.a_bombDust), 
					new Vector3(_thisTransform.position.x, 0.1f, _thisTransform.position.z), 
					Quaternion.identity);	
				dust.name = WBSource.GetEnemyRes(WBSource.eEnemyRes.a_bombDust).name;
				dust.GetComponent<BallEnemyBombDust>().setSlowSpeed(50, 0.76f, 3);
				GameScene.ArrDrop.Add(dust);
			}
		}
		
		base.Update();
	}

	public override void SetSlowMove(float slowSpeed, float duration)
	{				
		// The time flown is rescaled with the speed, so the bomb goes on from the same point of
		// its arc.
		_deltaTime *= _VarSpeed / (MoveSpeed * slowSpeed);
	 	_VarSpeed = MoveSpeed * slowSpeed;
		_moveTime = _distance / _VarSpeed;
		
		StopCoroutine("returnSpeed");
		StartCoroutine("returnSpeed", duration);
	}
	protected override IEnumerator returnSpeed(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		// Reverses the scaling from SetSlowMove; for example, 1 second flown at half speed becomes
		// 0.5 seconds at full speed.
		_deltaTime *= _VarSpeed / MoveSpeed;
		_VarSpeed = MoveSpeed;
		_moveTime = _distance / MoveSpeed;	
	}

	void bombDamage(GameObject charac)
	{
		CharacterControl ctl = charac.GetComponent<CharacterControl>();
		if(ctl)
		{
			ctl.SetDamage(Damage, slowSpeed, slowDuration, slowImmuneDur);
		}
	}

	void OnDestroy()
	{		
		if(!GameScene.IsQuitting)
			playBoom(true);
	}

}

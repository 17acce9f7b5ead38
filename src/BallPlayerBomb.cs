/*
 * Moves a player bomb on the same half-sine arc as the enemy bomb, timed from the ground distance
 * to Target. On landing it damages every enemy within BombRang: the target at full Damage with
 * CriticalDmg, and the others at _SplashDmg. Touching an object whose tag contains "map" ends it
 * early with no damage.
 */
using UnityEngine;

public class BallPlayerBomb : BallPlayer {

	public float BombRang;

	private Vector3 _thisPos;
	private float _yUp, _yDown, _yPos;
	private float _moveTime;

	private float _deltaTime;

	protected override void Start()
	{
		base.Start();

		_thisPos = _ThisTransform.position;

		float len;
		if(Target)
		{
			len = Vector2.Distance(new Vector2(_thisPos.x, _thisPos.z), 
			                        new Vector2(Target.position.x, Target.position.z));

			EnemyControl ctl = Target.GetComponent<EnemyControl>();
			if(ctl.AttackRange < 5 && !ctl.IsCrowd)
			{
				float seeRange = Character.PlayerSeeRange;
				float subRange = ctl.ConstMoveSpeed - 1;

				float slowRate = seeRange / len;
				// Shortens the flight for a close-range, non-crowd target: addDist equals len
				// times (ConstMoveSpeed − 1) over PlayerSeeRange. For example, len 5, see range 10
				// and speed 3 give 1, so len becomes 4.
				float addDist = subRange / slowRate;

				len -= addDist;
			}
		}
		else
		{
			// Without a target, the flight length is fixed at 4.5 units.
			len = 4.5f;
		}

		_moveTime = len / MoveSpeed;
		_yUp = 2 - _thisPos.y;
	}
	
	protected override void Update()
	{
		if(Time.timeScale == 0)
		{
			return;
		}

		_deltaTime += Time.deltaTime;

		float angle = 180.0f * (_deltaTime / _moveTime);
		if(angle <= 90)
		{
			_yPos = Mathf.Sin(angle * Mathf.Deg2Rad) * _yUp;
			_ThisTransform.position = new Vector3(_ThisTransform.position.x, 
			                                 _thisPos.y + _yPos, _ThisTransform.position.z);
			_yDown = _ThisTransform.localPosition.y;
		}
		else
		{
			_yPos = Mathf.Sin(angle * Mathf.Deg2Rad) * _yDown;
			_ThisTransform.position = new Vector3(_ThisTransform.position.x, 
				_yPos, _ThisTransform.position.z);
		}

		if(angle > 180)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if(enemyCtl && Vector3.Distance(_ThisTransform.position, enemy.transform.position) < BombRang)
				{
					if(enemy.transform == Target)
					{
						enemyCtl.SetDamage(Type, Damage, CriticalDmg);
					}
					else
					{
						enemyCtl.SetDamage(Type, _SplashDmg, 0);
					}
				}
			}

			playBoom();

		   	Destroy(gameObject);
		}
		
		base.Update();
	}

	protected override void OnTriggerEnter(Collider col)
	{
		if(col.tag.Contains("map"))
		{
			playBoom();
			
			Destroy(gameObject);
		}
	}
}

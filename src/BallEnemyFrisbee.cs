/*
 * Enemy frisbee that flies at a fixed height toward Target, turns back toward Master after 200
 * updated frames and is destroyed within 2.5 units of it, hitting a LeaderControl at most once per
 * leg without being destroyed by the hit.
 */
using UnityEngine;

public class BallEnemyFrisbee : BallEnemy
{
	public float _thisYPos = 0;
	[HideInInspector]
	public Transform Master;

	private int _cnt = 0;
	private bool _isDamaged = false;

	protected override void Start() 
	{
		base.Start();
		// Zero means keep the spawn height.
		if(_thisYPos == 0)
			_thisYPos = _ThisTransform.position.y;
		_ThisTransform.LookAt(Target);
	}

	protected override void Update()
	{
		if(Time.timeScale == 0f)
			return;
		++_cnt;

		// Counts frames while the game is not paused, not seconds.
		if(_cnt > 200)
		{
			// Clears the hit flag once, so the return leg can hit again.
			if(_cnt == 201)
				_isDamaged = false;
			if(Master)
			{
				_ThisTransform.LookAt(Master);
				if(2.5f >= Vector3.Distance(_ThisTransform.position, Master.position))
					Destroy(gameObject);
			}
		}
		// A missing Master or a Target without a collider ends the frisbee.
		if((Target && !Target.collider) || !Master)
		{
			Destroy(gameObject);
			return;
		}
		_ThisTransform.position = new Vector3(_ThisTransform.position.x, _thisYPos, _ThisTransform.position.z);

		base.Update();
	}

	protected override void OnTriggerEnter(Collider col)
	{
		if(!_isDamaged)
		{
			var character = col.transform.GetComponent<LeaderControl>();
			if(character)
			{
				_isDamaged = true;
				character.SetDamage(Damage, 0, 0, 0);
				playBoom(false);
			}
		}
	}

	void OnDestroy()
	{
	}
}

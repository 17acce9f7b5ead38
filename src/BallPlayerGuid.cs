/*
 * Homing projectile: while it has a target it faces it each frame and bobs vertically, and without
 * one it pitches over ever faster. It damages the first enemy it touches, destroys itself, and
 * explodes on destroy unless the game is quitting.
 */
using UnityEngine;

public class BallPlayerGuid : BallPlayer
{
	private bool _isPosY;
	private float _rot;
	private float _thisYPos = 1f;
	
	protected override void Start()
	{
		base.Start();
		// Picks a random starting direction for the bob.
		_isPosY = (Random.Range(0, 2) == 0) ? false : true;
	}
	
	protected override void Update()
	{
		if (Time.timeScale == 0f)
		{
			return;
		}
		if (Target)
		{
			_ThisTransform.LookAt(Target);
			if (!_isPosY)
			{
				// At 0.05 per frame from 1, the height passes 1.5 after 11 frames (1.55) and then
				// falls to about 0.45 before turning back.
				_thisYPos += 0.05f;
				if (_thisYPos > 1.5f)
				{
					_isPosY = true;
				}
			}
			else
			{
				_thisYPos -= 0.05f;
				if (_thisYPos < 0.5f)
				{
					_isPosY = false;
				}
			}
			_ThisTransform.position = new Vector3(_ThisTransform.position.x, _thisYPos, _ThisTransform.position.z);
			if (!Target.collider)
			{
				Destroy(gameObject);
				return;
			}
		}
		else
		{
			// Rotate is relative, so the pitch added each frame grows by 0.5 degrees until _rot
			// reaches -90.
			if (-90f < _rot)
			{
				_rot -= 0.5f;
			}
			_ThisTransform.Rotate(new Vector3(_rot, 0f, 0f));
		}
		base.Update();		
	}
	
	protected override void OnTriggerEnter(Collider col)
	{
		EnemyControl enemy = col.transform.GetComponent<EnemyControl>();
		if (enemy != null)
		{
			enemy.SetDamage(Type, Damage, CriticalDmg);
			Destroy(gameObject);
		}
	}
	
	private void OnDestroy()
	{
		if (!GameScene.IsQuitting)
		{
			playBoom();
		}
	}
}

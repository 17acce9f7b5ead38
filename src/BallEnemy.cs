/*
 * Enemy projectile that spawns a launch effect when it starts and, on touching a CharacterControl,
 * plays an explosion effect and sound chosen by its ball kind, hands its damage and slow values to
 * that player, then destroys itself. SetSlowMove slows the projectile itself, and a named
 * coroutine restores its speed later.
 */
using UnityEngine;
using System.Collections;

public class BallEnemy : Ball
{ 
	/// <summary>
	/// Selects the launch and explosion prefabs and which explosion sound plays.
	/// </summary>
	public WBSource.eBall ball;

	[HideInInspector]
	public Transform Target;
	[HideInInspector]
	public float Damage;

	[HideInInspector]
	public float slowSpeed = 0;
	[HideInInspector]
	public float slowDuration = 0;
	[HideInInspector]
	public float slowImmuneDur = 0;

	protected override void Start()
	{
		base.Start();
		var objectFront = WBSource.GetBallBam(ball);
		if(objectFront)
			Instantiate(objectFront, _ThisTransform.position, _ThisTransform.rotation);
	}

	/// <summary>
	/// These values are only stored here and passed unchanged to SetDamage on a hit, so they must
	/// be set before the collision.
	/// </summary>
	public void setSlowSpeed(float spd, float dur, float immuneDur)
	{
		slowSpeed = spd;
		slowDuration = dur;
		slowImmuneDur = immuneDur;
	}

	public virtual void SetSlowMove(float slowSpeed, float duration)
	{
		// slowSpeed is a multiplier, so MoveSpeed 10 with slowSpeed 0.3 gives 3.
		_VarSpeed = MoveSpeed * slowSpeed;
		// Cancels any pending restore so a new slow restarts the timer instead of an earlier one
		// ending it early; string-based start is what lets it be stopped by name.
		StopCoroutine("returnSpeed");
		StartCoroutine("returnSpeed",duration);
	}

	protected virtual IEnumerator returnSpeed(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_VarSpeed = MoveSpeed;
	}

	protected virtual void OnTriggerEnter(Collider col)
	{
		var player = col.transform.GetComponent<CharacterControl>();
		if(player)
		{
			playBoom(true);
			player.SetDamage(Damage, slowSpeed, slowDuration, slowImmuneDur);
			Destroy(gameObject);
		}
	}

	protected void playBoom(bool sound = true)
	{
		var objectBoom = WBSource.GetBallBoom(ball);
		if(objectBoom)
			Instantiate(objectBoom, _ThisTransform.position, _ThisTransform.rotation);
		// Ball kinds not listed in the switch play no sound.
		if(sound)
		{
			switch(ball)
			{
			case WBSource.eBall.enemyNoxBomb:
				GameSound.PlayWhenNone(GameSound.eType.explosionGlass);
				break;
			case WBSource.eBall.enemyBomb:
			case WBSource.eBall.enemyRocket:
				GameSound.PlayWhenNone(GameSound.eType.explosionHuge);
				break;
			case WBSource.eBall.enemyIceBolt:
			case WBSource.eBall.enemyShadowArrow:
				GameSound.PlayWhenNone(GameSound.eType.smog);
				break;
			}
		}
	}
}

/*
 * Holds a dust object that damages a character through BombDustDamage, then leaves
 * GameScene.ArrDrop and is destroyed half a second later, either after DestroyTime or right after
 * a hit.
 */
using UnityEngine;
using System.Collections;

public class BallEnemyBombDust : BallEnemy {

	public float DestroyTime;

	protected override void Start()
	{
		base.Start();

		StartCoroutine("dropToPool", DestroyTime);
	}

	/// <summary>
	/// Left empty so the base movement does not run for dust.
	/// </summary>
	protected override void Update()
	{

	}

	public void BombDustDamage(GameObject charac)
	{
		CharacterControl ctl = charac.GetComponent<CharacterControl>();
		if(ctl)
		{
			ctl.SetDamage(Damage, slowSpeed, slowDuration, slowImmuneDur);
		}	
		
		StopCoroutine("dropToPool");
		if(gameObject.activeSelf)
		{
			StartCoroutine("dropToPool", 0);
		}
	}

	IEnumerator dropToPool(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);

		GameScene.ArrDrop.Remove(gameObject);
		Destroy(gameObject, 0.5f);
	}

	void OnDestroy()
	{
		GameScene.ArrDrop.Remove(gameObject);

		if(!GameScene.IsQuitting)
			playBoom(true);
	}
}

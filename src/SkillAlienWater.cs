/*
 * Runs three water skills chosen by PlaySkill, each a coroutine started by name and cancelled by
 * its Stop method, which StopSkill calls for all three. The spear buff swaps BaseBullet to a spear
 * prefab at double damage. The force field sets Invincible while a sphere follows the player in
 * LateUpdate, and the whale strikes its cast point twice. PlaySpecial plays the force field hit
 * effect; SetUpgrade scales both durations and the whale damage.
 */
using UnityEngine;
using System.Collections;

public class SkillAlienWater : Skill {
	
	public float DeepSeaSpearDur;
	public float ForceFieldDur;
	
	public float WhaleAttackRng;
	public float WhaleAttackDmg;
	
	GameObject W_WaterBoom;
	GameObject W_DeepSeaSpear;
	GameObject W_DeepSeaSpearBuff;
	GameObject W_ForceField;
	GameObject W_ForceFieldBoom;
	GameObject W_WhaleAttack;
	GameObject W_WhaleAttackBoom;
	GameObject W_WhaleAttackBubble;
	
	Transform _forceField;
	
	Vector3 _whaleAttackPos;
	
	void Start()
	{
		Init();
		
		W_WaterBoom = getResource("Ability/W_WaterBoom", WBSource.eFxs.max);
		W_DeepSeaSpear = getResource("Ability/W_DeepSeaSpear", WBSource.eFxs.max);
		W_DeepSeaSpearBuff = getResource("Ability/W_DeepSeaSpearBuff", WBSource.eFxs.max);
		W_ForceField = getResource("Ability/W_ForceField", WBSource.eFxs.max);
		W_ForceFieldBoom = getResource("Ability/W_ForceFieldBoom", WBSource.eFxs.max);
		W_WhaleAttack = getResource("Ability/W_WhaleAttack", WBSource.eFxs.max);
		W_WhaleAttackBoom = getResource("Ability/W_WhaleAttackBoom", WBSource.eFxs.max);
		W_WhaleAttackBubble = getResource("Ability/W_WhaleAttackBubble", WBSource.eFxs.max);
	}
	
	void LateUpdate()
	{
		if(_forceField)
		{
			// LateUpdate runs after every Update, so the field takes the player's position for
			// this frame.
			_forceField.position = _Player.position;
		}
	}
	
	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:
			deepSeaSpear();
			break;
			
		case 2:
			forceField();
			break;
			
		case 3:
			whaleAttack();
			break;
		}		
	}

	public override void SetUpgrade(float dmgRate, float durRate)
	{		
		DeepSeaSpearDur = getUpgrade(DeepSeaSpearDur, durRate, eUpType.dur);
		ForceFieldDur = getUpgrade(ForceFieldDur, durRate, eUpType.dur);
		WhaleAttackDmg = getUpgrade(WhaleAttackDmg, dmgRate, eUpType.dmg);
	}
	
	public override void StopSkill()
	{
		deepSeaSpearStop();
		forceFieldStop();
		whaleAttackStop();
	}
	
	void deepSeaSpear()
	{
		deepSeaSpearStop();
		StartCoroutine("deepSeaSpearStart", DeepSeaSpearDur);
	}
	IEnumerator deepSeaSpearStart(float delayTime)
	{
		Transform buff = ((GameObject)Instantiate(W_DeepSeaSpearBuff, _Player.position, Quaternion.identity)).transform;
		buff.parent = _Player;
		// Sets the spear's Damage to twice the current damage before it becomes BaseBullet.
		W_DeepSeaSpear.GetComponent<BallPlayer>().Damage
			= _PlayerCtr.GetCurrentDamage() * 2;
		BaseBullet = W_DeepSeaSpear;
		yield return new WaitForSeconds(delayTime);
		deepSeaSpearStop();
	}
	void deepSeaSpearStop()
	{
		StopCoroutine("deepSeaSpearStart");
		
		Transform buff = _Player.Find("W_DeepSeaSpearBuff(Clone)");
		if(buff)
		{
			Destroy(buff.gameObject);
		}
		// Restores the character's own ball type and its Damage; this also runs on every new cast
		// and in StopSkill, even when no buff was active.
		Character.GetBallType(Type).GetComponent<BallPlayer>().Damage
			= _PlayerCtr.GetCurrentDamage();
		BaseBullet = Character.GetBallType(Type);
	}
	
	void forceField()
	{
		forceFieldStop();
		StartCoroutine("forceFieldStart", ForceFieldDur);
	}		
	IEnumerator forceFieldStart(float delayTime)
	{		
		_forceField = ((GameObject)Instantiate(W_ForceField, _Player.position, Quaternion.identity)).transform;
		// Invincible stays true until forceFieldStop runs, either at the end of the duration or
		// when the skill is recast or stopped.
		Invincible = true;
		
		yield return new WaitForSeconds(delayTime);
		
		forceFieldStop();
	}
	void forceFieldStop()
	{
		StopCoroutine("forceFieldStart");
		Invincible = false;
		if(_forceField)
		{
			// Shrinks to zero over 0.25 seconds, matching the delayed Destroy below.
			iTween.ScaleTo(_forceField.gameObject, iTween.Hash(
				"x", 0, "y", 0, "z", 0, "time", 0.25f,
				"easetype", iTween.EaseType.easeInBack));
			Destroy(_forceField.gameObject, 0.25f);
		}
	}
	
	void forceFieldHit()
	{		
		GameObject fieldHit = (GameObject)Instantiate(W_ForceFieldBoom, _Player.position, _Player.rotation);
		fieldHit.transform.parent = _Player;
		Transform sphere = fieldHit.transform.Find("sphere");
		
		// The fade and the growth to 2.5 times both last 0.5 seconds, the same delay used to
		// destroy the effect.
		iTween.FadeTo(sphere.gameObject, iTween.Hash("alpha", 0f, "time", 0.5f));
		iTween.ScaleTo(sphere.gameObject, iTween.Hash("scale", new Vector3(2.5f, 2.5f, 2.5f), "time", 0.5f));
		Destroy(fieldHit, 0.5f);
	}
	
	public override void PlaySpecial()
	{
		forceFieldHit();
	}
	
	void whaleAttack()
	{
		whaleAttackStop();
		_whaleAttackPos = _Player.position;
		StartCoroutine("whaleAttackStart", 4.0f);
	}
	IEnumerator whaleAttackStart(float delayTime)
	{
		Instantiate(W_WhaleAttackBubble, _Player.position, Quaternion.identity);
		
		GameObject whale = (GameObject)Instantiate(W_WhaleAttack, 
			new Vector3(_Player.position.x, 1, _Player.position.z), Quaternion.identity);
		iTween.MoveTo(whale, iTween.Hash("y", 2, "time", 0.5f));
		
		_PlayerCtr.CameraWavePlay(0.4f);

		// Two hits 4 seconds apart share the damage; for example, 100 gives 50 per hit.
		float dmg = WhaleAttackDmg / 2;
		
		for(int i=0; i<2; i++)
		{						
			Instantiate(W_WhaleAttackBoom, _whaleAttackPos, Quaternion.identity);

			_PlayerCtr.CameraWavePlay(0.5f);
			
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				// Hits land on the stored cast point even if the player moves.
				if(enemyCtl && Vector3.Distance(_whaleAttackPos, enemy.transform.position) < WhaleAttackRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0);
					Instantiate(W_WaterBoom, new Vector3(enemy.transform.position.x, 2, enemy.transform.position.z),
						enemy.transform.rotation);
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
	}
	void whaleAttackStop()
	{
		StopCoroutine("whaleAttackStart");
		// The whale and bubble are found by clone name anywhere in the scene.
		GameObject whale = GameObject.Find("W_WhaleAttack(Clone)");
		if(whale)
		{
			Destroy(whale);
		}
		GameObject bubble = GameObject.Find("W_WhaleAttackBubble(Clone)");
		if(bubble)
		{
			Destroy(bubble);
		}
	}

}

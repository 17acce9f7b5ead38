/*
 * Runs three player abilities picked by PlaySkill's slot number. Fire Dragon spawns a timed turret
 * given the player's damage and a range. Immolation is a timed aura parented to the player that
 * raises move speed and splits its damage over ticks. Meteor is a single delayed area hit at the
 * cast point. Coroutines are started by name so the stop methods can end them, and the Dragon and
 * Immolation objects are found again by their clone names when stopped. StopSkill ends Dragon and
 * Immolation only; a meteor already cast still lands 0.5 s later.
 */
using UnityEngine;
using System.Collections;
/*
 * Fire
 * 
 * Fire Dragon, Immolation, Meteor
 */
public class SkillAlienFire : Skill {
	
	public	float MeteorRng;
	public	float MeteorDmg;
	public	float FireDragonRng;
	public	float FireDragonDur;
	public	float ImmolationRng;
	public	float ImmolationDur;
	public	float ImmolationDmg;
	
	GameObject C_BotBoomRed;
	GameObject F_Meteor;
	GameObject F_MeteorBoom;
	GameObject F_FireDragon;
	GameObject F_Immolation;
	GameObject F_ImmolationBoom;
	
	Vector3		_meteorPos;
	
	/*
	 * init
	 */
	void	Start()
	{
		Init();
		
		C_BotBoomRed	=getResource("Ability/C_BotBoomRed",	WBSource.eFxs.max);
		F_Meteor		=getResource("Ability/F_Meteor",		WBSource.eFxs.max);
		F_MeteorBoom	=getResource("Ability/F_MeteorBoom",	WBSource.eFxs.max);
		F_FireDragon	=getResource("Ability/F_FireDragon",	WBSource.eFxs.max);
		F_Immolation	=getResource("Ability/F_Immolation",	WBSource.eFxs.max);
		F_ImmolationBoom=getResource("Ability/F_ImmolationBoom",WBSource.eFxs.max);
	}

	/*
	 * play each skill
	 */
	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:		fireDragon();			break;
		case 2:		immolation();			break;
		case 3:		meteor();				break;
		}
	}
	
	/*
	 * set upgraded skill effect
	 */
	public override void SetUpgrade(float dmgRate, float durRate)
	{
		// Each call applies the rates to the current values, so calling SetUpgrade twice compounds
		// them.
		FireDragonDur	= getUpgrade(FireDragonDur, 	durRate, eUpType.dur);
		ImmolationDmg	= getUpgrade(ImmolationDmg,		dmgRate, eUpType.dmg);
		MeteorDmg		= getUpgrade(MeteorDmg,			dmgRate, eUpType.dmg);
	}
	
	/*
	 * stop skill when player dead
	 */
	public override void StopSkill()
	{
		immolationStop();
		fireDragonStop();
	}
	
	/*
	 * Fire Dragon
	 */
	void fireDragon()
	{
		// A recast first removes the current dragon, so only one dragon exists at a time.
		fireDragonStop();

		Instantiate(WBSource.GetFx(WBSource.eFxs.flare), _Player.position, Quaternion.identity);
		
		StartCoroutine("fireDragonStart", FireDragonDur);
	}
	
	/*
	 * fire dragon start
	 */
	IEnumerator fireDragonStart(float delayTime) 
	{
		// The dragon's damage is copied from the player's damage at spawn time. Later changes to
		// the player's damage don't reach it.
		GameObject dragon = Instantiate(F_FireDragon, new Vector3(_Player.position.x, 1.4f, _Player.position.z), _Player.rotation) as GameObject;

		RootedBotControl control = dragon.GetComponent<RootedBotControl>();
		control.AttackDmg = _PlayerCtr.GetCurrentDamage();
		control.AttackRng = FireDragonRng;
		
		yield return new WaitForSeconds(delayTime);
		
		fireDragonStop();
	}
	
	/*
	 * stop fire dragon
	 */
	void fireDragonStop() 
	{
		StopCoroutine("fireDragonStart");
		
		// The dragon is found by its clone name, so renaming the prefab breaks removal.
		GameObject dragon = GameObject.Find("F_FireDragon(Clone)");
		if (dragon)
		{
			Instantiate(C_BotBoomRed, dragon.transform.position, dragon.transform.rotation);
			Destroy(dragon);
		}
	}
	
	/*
	 * Immolation.
	 */
	void immolation()
	{
		immolationStop();
		
		GameObject immolation = Instantiate(F_Immolation, _Player.position, _Player.rotation) as GameObject;
		immolation.transform.parent = _Player;
		
		// Ticks every 0.5 s; immolationStop ends the coroutine early and resets speed.
		StartCoroutine("immolationStart", 0.5f);
	}
	
	IEnumerator immolationStart(float delayTime) 
	{
		_PlayerCtr.SetSpeed(40);		// 이동 속도 증가
		
		// Total damage is split across the ticks. For example, ImmolationDur 5 and ImmolationDmg
		// 100 give 10 ticks of 10. A duration under 0.5 gives 0 ticks, so no damage is dealt and
		// the aura is removed at once.
		int		count	= (int)(ImmolationDur / delayTime);
		float	dmg		= ImmolationDmg / count;
		for (int i = 0; i < count; i++)
		{
			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				// The range is measured from the player's live position, so the aura moves with
				// the player.
				if ((enemyCtl) && (Vector3.Distance(_Player.position, enemy.transform.position) < ImmolationRng))
				{
					enemyCtl.SetDamage(Type, dmg);
					Instantiate(F_ImmolationBoom, enemy.transform.position, Quaternion.identity);
				}
			}
			
			yield return new WaitForSeconds(delayTime);
		}
		
		immolationStop();
	}
	
	void immolationStop() 
	{
		StopCoroutine("immolationStart");
		
		_PlayerCtr.SetSpeed(0);
		
		// Transform.Find searches only the player's children, which works because immolation()
		// parents the aura to the player.
		Transform imm = _Player.Find("F_Immolation(Clone)");
		if (imm) Destroy(imm.gameObject);
	}
	
	/*
	 * 지옥의 불꽃 (Meteor)
	 * 광역공격
	 */
	private void meteor()
	{
		_meteorPos = _Player.position;
		// The falling visual spawns 12 units above the cast point. The hit below lands after a 0.5
		// s delay.
		Instantiate(F_Meteor, new Vector3(_meteorPos.x, 12f, _meteorPos.z), F_Meteor.transform.rotation);
		
		StartCoroutine("meteorStart", 0.5f);
	}
	
	IEnumerator meteorStart(float delayTime) 
	{
		yield return new WaitForSeconds(delayTime);
		
		Instantiate(F_MeteorBoom, _meteorPos, Quaternion.identity);
		_PlayerCtr.CameraWavePlay(0.7f);
		
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			// Damage lands at the stored cast point, not the player's position when the strike
			// lands.
			if ((enemyCtl) && (Vector3.Distance(_meteorPos, enemy.transform.position) < MeteorRng))
			{
				enemyCtl.SetDamage(Type, MeteorDmg);
                Instantiate(F_ImmolationBoom, enemy.transform.position, enemy.transform.rotation);
			}
		}
	}
}

/*
 * Runs three player abilities picked by PlaySkill's slot number. Cold Wave applies an instant
 * crowd effect to enemies in range. Blizzard runs two coroutines started by name: one drops visual
 * balls every 0.1 s and the other deals split damage and a slow every 0.5 s around the cast point.
 * Ice Block drops five blocks in a plus shape, 0.2 s apart, each hitting nearby enemies. The stop
 * methods end these coroutines by name and clear crowd effects on every enemy.
 */
using UnityEngine;
using System.Collections;
/*
 * Ice
 * 
 * Blizzard, Cold Wave, Ice Block
 */
public class SkillAlienIce : Skill {
	
	public	float ColdWaveRng;
	public	float ColdWaveDur;
	public	float ColdWaveAddDmg;
	public	float BlizzardRng;
	public	float BlizzardDur;
	public	float BlizzardDmg;
	public	float IceBlockRng;
	public	float IceBlockDmg;
	
	GameObject I_IceBoom;
	GameObject I_ColdWave;
	GameObject I_ColdWaveIce;
	GameObject I_Blizzard;
	GameObject I_BlizzardBall;
	GameObject I_IceBlock;

	Vector3		_blizzardPos;
	Vector3		_iceblockPos;
	
	/*
	 * init
	 */
	void	Start()
	{
		Init();
		
		I_IceBoom		= getResource("Ability/I_IceBoom",		WBSource.eFxs.max);
		I_ColdWave		= getResource("Ability/I_ColdWave",		WBSource.eFxs.max);
		I_ColdWaveIce	= getResource("Ability/I_ColdWaveIce",	WBSource.eFxs.max);
		I_Blizzard		= getResource("Ability/I_Blizzard",		WBSource.eFxs.max);
		I_BlizzardBall	= getResource("Ability/I_BlizzardBall",	WBSource.eFxs.max);
		I_IceBlock		= getResource("Ability/I_IceBlock",		WBSource.eFxs.max);
	}
	
	/*
	 * play each skill
	 */
	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:		blizzard();				break;
		case 2:		coldWave();				break;
		case 3:		iceBlock();				break;
		}
	}
	
	/*
	 * set upgraded skill effect
	 */
	public override void SetUpgrade(float dmgRate, float durRate)
	{
		// Each call applies the rates to the current values, so calling SetUpgrade twice compounds
		// them.
		BlizzardDmg	= getUpgrade(BlizzardDmg,	dmgRate, eUpType.dmg);
		ColdWaveDur	= getUpgrade(ColdWaveDur,	durRate, eUpType.dur);
		IceBlockDmg	= getUpgrade(IceBlockDmg,	dmgRate, eUpType.dmg);
	}
	
	/*
	 * stop skill when player dead
	 */
	public override void StopSkill()
	{
		blizzardStop();
		iceBlockStop();
		coldWaveStop();
	}
	
	/*
	 * Cold Wave
	 * 냉기의 파동, 적들 둔화
	 */
	void coldWave() 
	{
		Instantiate(I_ColdWave, _Player.position, Quaternion.identity);
		
		coldWaveStart();
	}
	
	void coldWaveStart() 
	{
		bool anyHit = false;
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if ((enemyCtl) && (Vector3.Distance(_Player.position, enemy.transform.position) < ColdWaveRng))
			{
				anyHit = true;
				enemyCtl.SetCrowd(I_ColdWaveIce, ColdWaveDur, ColdWaveAddDmg);
			}
		}
		
		// The sound plays once per cast, and only if at least one enemy was affected.
		if (anyHit) GameSound.Play(GameSound.eType.freezing);
	}
	
	void coldWaveStop() 
	{
		// Clears crowd effects on every enemy regardless of range, including effects that didn't
		// come from Cold Wave.
		foreach (GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if (enemyCtl)
				enemyCtl.CrowdStop();
		}
	}
	
	/*
	 * Freezing Storm
	 * 광역공격, 둔화
	 */
	public void blizzard()
	{
		 // The position is stored before blizzardStop so that both new coroutines use the new cast
		 // point.
		 _blizzardPos = _Player.position;
		
		blizzardStop();
		
		Instantiate(I_Blizzard, _Player.position, _Player.rotation);
		
		StartCoroutine("blizzardStart", 0.1f);
		StartCoroutine("blizzardDmgStart", 0.5f);
	}
	
	IEnumerator blizzardStart(float delayTime) 
	{ 
		int count = (int)(BlizzardDur / delayTime);
		// Balls stop eight intervals before the end. For example, BlizzardDur 3 gives 30
		// intervals, so 22 balls fall over 2.2 s.
		for (int n = 0; n < (count - 8); n++)	// 여덟개는 날리지 않음
		{
			// The offset falls in [-(R-1), R-1]. For example, BlizzardRng 5 gives an offset
			// between -4 and 4.
			float offset = Random.Range(0f, (BlizzardRng - 1) * 2) - (BlizzardRng - 1);
			Instantiate(I_BlizzardBall, new Vector3(_blizzardPos.x + offset, 12f, _blizzardPos.z + offset), I_BlizzardBall.transform.rotation);
			yield return new WaitForSeconds(delayTime);
		}
	}
	
	IEnumerator blizzardDmgStart(float delayTime) 
	{ 
		int count = (int)(BlizzardDur / delayTime);
		// For example, BlizzardDur 3 gives 6 ticks of BlizzardDmg / 6. Each tick waits first, so
		// the first hit lands 0.5 s after the cast.
		float dmg = BlizzardDmg / count;
		
		for (int n = 0; n < count; n++)
		{
			yield return new WaitForSeconds(delayTime);
			
			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if ((enemyCtl) && (Vector3.Distance(_blizzardPos, enemy.transform.position) < BlizzardRng))
				{
					enemyCtl.SetDamage(Type, dmg);
					// Each hit also renews a 0.3 slow lasting the full BlizzardDur.
					enemyCtl.SetSlowMove(0.3f, BlizzardDur);
					Instantiate(I_IceBoom, new Vector3(enemy.transform.position.x, 1.8f, enemy.transform.position.z), enemy.transform.rotation);
				}
			}
		}
		
		blizzardStop(); 
	}
	
	void blizzardStop() 
	{
		GameObject blizzard = GameObject.Find("I_Blizzard(Clone)");
		if (blizzard) Destroy(blizzard);
		StopCoroutine("blizzardStart");
		StopCoroutine("blizzardDmgStart");
			
		EnemySlowStop();
	}
	
	/*
	 * Iceberg
	 * 광역공격
	 */
	private void iceBlock()
	{
		_iceblockPos = _Player.position;
		
		CameraControl cam = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
		cam.PlayWave(1.4f);
		
		StartCoroutine("iceBlockStart", 0.2f);
	}
	
	IEnumerator iceBlockStart(float delayTime)
	{ 
		float[] posx = {0f, 6f, 0f, -6f, 0f};
		float[] posz = {0f, 0f, 6f, 0f, -6f};

		// Each block deals a fifth of IceBlockDmg. An enemy within IceBlockRng of several blocks
		// is hit once per block.
		float dmg = IceBlockDmg / 5;
		for (int n = 0; n < 5; n++)
		{
			// Block order: the centre, then 6 units toward +x, +z, -x and -z from the cast point.
			GameObject ice= Instantiate(I_IceBlock, new Vector3(_iceblockPos.x + posx[n], 0, _iceblockPos.z + posz[n]), Quaternion.identity) as GameObject;

			foreach (GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = (EnemyControl)enemy.GetComponent("EnemyControl");
				if ((enemyCtl) && (Vector3.Distance(ice.transform.position, enemy.transform.position) < IceBlockRng))
				{
					enemyCtl.SetDamage(Type, dmg);
					Instantiate(I_IceBoom, new Vector3(enemy.transform.position.x, 1.8f, enemy.transform.position.z), enemy.transform.rotation);
				}
			}
			
			yield return new WaitForSeconds(delayTime);
		}
	}
		
	void iceBlockStop() 
	{
		// Only ends the spawning loop; blocks already placed stay in the scene.
		StopCoroutine("iceBlockStart");
	}
}

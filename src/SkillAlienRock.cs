/*
 * Runs the three abilities of one character: a ground quake that stuns enemies near the cast
 * point, a shock wave that expands in four rings and damages enemies in range, and a ring of
 * shields that makes the player invincible. Each ability is a coroutine started by name after its
 * stop method runs, and StopSkill calls all three stops. Hits passed in through PlaySpecial break
 * one shield at a time, and the effect ends early when none are left.
 */
using UnityEngine;
using System.Collections;

public class SkillAlienRock : Skill
{
	public float EarthQuakeRng;
	public float EarthQuakeDur;
	public float EarthQuakeAddDmg;
	public float ShockWaveRng;
	public float ShockWaveDmg;
	public float shieldDur;
	public int ShieldCnt;
	private GameObject R_EarthQuake;
	private GameObject R_EarthQuakeStun;
	private GameObject R_ShockWave;
	private GameObject R_ShockWaveBoom;
	private GameObject R_Shield;
	private GameObject R_ShieldBase;
	private GameObject R_ShieldBreak;
	private Transform _shieldBase;
	private Vector3 _earthQuakePos = new Vector3();
	private Vector3 _shockWavePos = new Vector3();
	private int _shieldCnt = 0;
	
	private void Start()
	{
		Init();
		
		// alienrock
		R_EarthQuake = getResource("Ability/R_EarthQuake", WBSource.eFxs.max);
		R_EarthQuakeStun = getResource(string.Empty, WBSource.eFxs.stun);
		R_ShockWave = getResource("Ability/R_ShockWave", WBSource.eFxs.max);
		R_ShockWaveBoom = getResource("Ability/R_ShockWaveBoom", WBSource.eFxs.max);
		R_ShieldBase = getResource("Ability/R_ShieldBase", WBSource.eFxs.max);
		R_Shield = getResource("Ability/R_Shield", WBSource.eFxs.max);
		R_ShieldBreak = getResource("Ability/R_ShieldBreak", WBSource.eFxs.max);
	}
	
	private void LateUpdate()
	{

		if (_shieldBase)
		{
			// The shield ring follows the player's position only. It keeps the rotation it had
			// when spawned.
			_shieldBase.position = _Player.position;
		}
	}
	
	public override void PlaySkill(int num)
	{
		switch(num)
		{
		case 1:
			earthQuake();
			break;
		case 2:
			shield();
			break;
		case 3:
			shockWave();
			break;
		}
	}
	
	public override void SetUpgrade(float dmgRate, float durRate)
	{
		EarthQuakeDur = getUpgrade(EarthQuakeDur, durRate, eUpType.dur);
		ShieldCnt = (int)getUpgrade(ShieldCnt, 0f, eUpType.cnt);
		ShockWaveDmg = getUpgrade(ShockWaveDmg, dmgRate, eUpType.dmg);
	}
	
	public override void StopSkill()
	{
		earthQuakeStop();
		shockWaveStop();
		shieldStop();
	}
	
	/****************************** EarthQuake *******************************/
	
	private void earthQuake()
	{
		// Captured before earthQuakeStop, which clears the crowd state on every enemy.
		_earthQuakePos = _Player.position;
		earthQuakeStop();
		StartCoroutine("earthQuakeStart", 0.5f);
		StartCoroutine("earthQuakeEffect", 0.25f);
	}
	
	private IEnumerator earthQuakeStart(float delayTime)
	{
		// The camera shake ends 0.3 s before the quake.
		_PlayerCtr.CameraWavePlay(EarthQuakeDur - 0.3f);
		// The float bound rounds up the tick count: duration 2 gives 4 ticks, and 2.2 gives 5.
		for (int i=0; i<EarthQuakeDur/delayTime; i++)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = enemy.GetComponent("EnemyControl") as EnemyControl;
				// Already-stunned enemies and those below y -5 are skipped.
				if (enemyCtl && !enemyCtl.IsCrowd && Vector3.Distance(_earthQuakePos, enemy.transform.position) < EarthQuakeRng)
				{
					if (enemy.transform.position.y > -5f)
					{
						enemyCtl.SetCrowd(R_EarthQuakeStun, EarthQuakeDur, EarthQuakeAddDmg);
					}
				}
			}
			yield return new WaitForSeconds (delayTime);
		}
		earthQuakeStop();
	}
	
	private IEnumerator earthQuakeEffect(float delayTime)
	{
		// Effects appear at the centre, then 8 units along +x, +z, -x and -z, 0.25 s apart.
		float[] posx = new float[]{0f, 8f, 0f, -8f, 0f};
		float[] posz = new float[]{0f, 0f, 8f, 0f, -8f};
		for (int i=0; i<5; i++)
		{
			Instantiate(R_EarthQuake, new Vector3(_earthQuakePos.x + posx[i], 0f, _earthQuakePos.z + posz[i]), Quaternion.identity);
			yield return new WaitForSeconds(delayTime);
		}
	}
	
	private void earthQuakeStop()
	{
		StopCoroutine("earthQuakeStart");
		StopCoroutine("earthQuakeEffect");
		foreach(GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl ctrl = enemy.GetComponent("EnemyControl") as EnemyControl;
			if (ctrl)
			{
				ctrl.CrowdStop();
			}
		}
	}
	
	/****************************** ShockWave *******************************/
	
	private void shockWave()
	{
		_shockWavePos = _Player.position;
		shockWaveStop();
		StartCoroutine("shockWaveStart", 0.2f);
	}
	
	private IEnumerator shockWaveStart(float delayTime)
	{
		float[] posx = new float[]{2f, 0f, -2f, 0f};
		float[] posz = new float[]{0f, 2f, 0f, -2f};
		_PlayerCtr.CameraWavePlay(0.8f);
		// Each of the four ticks deals a quarter of the damage. An enemy within ShockWaveRng on
		// every tick takes the full ShockWaveDmg.
		float dmg = ShockWaveDmg / 4f;
		for (int i=0; i<4; i++)
		{
			for (int j=0; j<4; j++)
			{
				// Ring i is drawn 2*(i+1) units out, so the rings sit at 2, 4, 6 and 8 units.
				Instantiate(R_ShockWave, new Vector3(_shockWavePos.x + (posx[j] * (i + 1)), 0f, _shockWavePos.z + (posz[j] * (i + 1))), Quaternion.identity);
			}
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = enemy.GetComponent("EnemyControl") as EnemyControl;
				if (enemyCtl && Vector3.Distance(_shockWavePos, enemy.transform.position) < ShockWaveRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0f);
					Instantiate(R_ShockWaveBoom, enemy.transform.position, enemy.transform.rotation);
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
	}
	
	private void shockWaveStop()
	{
		// Only the coroutine stops. Effects already spawned remain.
		StopCoroutine("shockWaveStart");
	}
	
	/***************************** Shield ******************************/
	
	private void shield()
	{
		shieldStop();
		StartCoroutine("shieldStart", shieldDur);
	}
	
	private IEnumerator shieldStart(float delayTime)
	{
		// Stays true until shieldStop, whether the duration ends or the last shield breaks.
		Invincible = true;
		_shieldBase = ((GameObject)Instantiate(R_ShieldBase, _Player.position, _Player.rotation)).transform;
		// Counter of remaining shields, decremented by shieldHit.
		_shieldCnt = ShieldCnt;
		for (int i=0; i<ShieldCnt; i++)
		{
			// Even steps round the ring: with 3 shields deg is 0, 120, 240, and with 7 the step is
			// 51.4.
			float deg = 360f/ShieldCnt * i;
			float rad = deg * Mathf.Deg2Rad;
			Transform shield = ((GameObject)Instantiate(R_Shield)).transform;
			shield.parent = _shieldBase;
			// Shields sit on a circle of radius 1, one unit above the base.
			shield.localPosition = new Vector3(Mathf.Cos(rad), 1f, Mathf.Sin(rad));
			shield.localRotation = Quaternion.Euler(-90f, 270f - deg, 0f); 
		}
		yield return new WaitForSeconds(delayTime);
		shieldStop();
	}
	
	private void shieldStop()
	{
		StopCoroutine("shieldStart");
		Invincible = false;
		if (_shieldBase)
		{
			iTween.ScaleTo (_shieldBase.gameObject, iTween.Hash ("x", 0, "y", 0, "z", 0, "time", 0.25f, "easetype", iTween.EaseType.easeInBack));
			// The base shrinks over 0.25 s and is destroyed after the same delay.
			Destroy(_shieldBase.gameObject, 0.25f);
		}
	}
	
	private void shieldHit()
	{
		// Each hit removes the first shield clone found under the base. The whole ring ends when
		// the count reaches 0.
		_shieldCnt--;
		Transform shield = _shieldBase.Find("R_Shield(Clone)");
		if (shield)
		{
			Instantiate(R_ShieldBreak, shield.position, shield.rotation);
			Destroy(shield.gameObject);
		}
		if (_shieldCnt == 0 && _shieldBase)
		{
			shieldStop();
		}
	}
	
	public override void PlaySpecial()
	{
		shieldHit();
	}
}

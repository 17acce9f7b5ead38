/*
 * Runs the three abilities of one character: an oil puddle that slows enemies and can ignite, a
 * volley of homing rockets, and a timed transformation into a separate body and gun model.
 * PlaySkill starts each ability as a coroutine started by name, so the matching stop method can
 * cancel it with StopCoroutine. Each start first calls its stop, and StopSkill calls every stop.
 * During the transformation, LateUpdate keeps the spawned body and gun on the player each frame.
 */
using UnityEngine;
using System.Collections;

public class SkillAlienRobo : Skill
{
	public float FormerDur;
	public float FormerSpd;
	public float OilBreathDur;
	public float OilBreathDmg;
	public float OilBreathRng;
	public float OilBreathAddDmg;
	public float RocketDmg;
	public float RocketRng;
	public int RocketCnt;
	private GameObject B_FireBoom;
	private GameObject B_Former;
	private GameObject B_FormerGun;
	private GameObject B_FormerBoom;
	private GameObject B_OilBreath;
	private GameObject B_OilBreathFloor;
	private GameObject B_OilBreathFire;
	private GameObject B_Rocket;
	private Transform _gunCenter;
	public Transform B_Body;
	public Transform B_Head;
	public Transform B_RArm;
	public Transform B_LArm;
	public Transform B_RLeg;
	public Transform B_LLeg;
	public Transform B_RArm_;
	public Transform B_V1;
	public Transform B_V2;
	public Transform B_V3;
	public Transform B_V4;
	private Transform moveJoystick;
	private Transform _newBody;
	private Transform _newGuns;
	/// <summary>
	/// Cast position of the oil breath. The puddle, the range checks and the fire all use it, so
	/// they stay where the skill was cast while the player moves.
	/// </summary>
	private Vector3 _oilBreathPos = new Vector3();
	private bool _isOilFire = false;
	/// <summary>
	/// Parallel arrays of seven entries: formerStart tweens _bodyTrn[i] to the local position
	/// _bodyPos[i].
	/// </summary>
	private Transform[] _bodyTrn = new Transform[7];
	private Vector3[] _bodyPos = new Vector3[7];
	
	private void Start()
	{
		Init();
		
		_gunCenter = _Player.Find("GunPosCenter");
		
		_bodyTrn[0] = B_Body;
		_bodyTrn[1] = B_Head;
		_bodyTrn[2] = B_RArm;
		_bodyTrn[3] = B_LArm;
		_bodyTrn[4] = B_RLeg;
		_bodyTrn[5] = B_LLeg;
		_bodyTrn[6] = B_RArm_;
		_bodyPos[0] = new Vector3(0f, 0.005937461f, 0f);
		_bodyPos[1] = new Vector3(0.01350163f, -0.01311156f, 0.02308472f);
		_bodyPos[2] = new Vector3(0.01003099f, 0.008289365f, 0.005799232f);
		_bodyPos[3] = new Vector3(-0.007724105f, -0.009953047f, 0.00612542f);
		_bodyPos[4] = new Vector3(0.006155426f, 0.01130146f, -0.02222158f);
		_bodyPos[5] = new Vector3(-0.006155425f, 0.01130146f, -0.02222158f);
		_bodyPos[6] = new Vector3(0f, 0f, 0f);
		
		// alienrobo
		B_FireBoom = getResource("Ability/F_ImmolationBoom", WBSource.eFxs.max);
		B_Former = getResource("Ability/B_Former", WBSource.eFxs.max);
		B_FormerGun = getResource("Ability/B_FormerGun", WBSource.eFxs.max);
		B_FormerBoom = getResource("Ability/B_FormerBoom", WBSource.eFxs.max);
		B_OilBreath = getResource("Ability/B_OilBreath", WBSource.eFxs.max);
		B_OilBreathFloor = getResource("Ability/B_OilBreathFloor", WBSource.eFxs.max);
		B_OilBreathFire = getResource("Ability/B_OilBreathFire", WBSource.eFxs.max);
		B_Rocket = getResource("Ability/B_Rocket", WBSource.eFxs.max);
	}
	
	private void LateUpdate()
	{
		// The body, gun and joystick exist only after formerStart has built them, so this does
		// nothing outside the transformed state.
		if (_newBody && _newGuns && Time.timeScale > 0f)
		{
			float x = moveJoystick.localPosition.x;
			// The joystick sprite moves in its own x/y plane, which maps to world x/z.
			float z = moveJoystick.localPosition.y;
			if (_PlayerCtr.IsLeader)
			{
				Vector3 direction = new Vector3(x, 0f, z);
				// A dead zone: below 0.1 the body keeps its last facing instead of snapping to a
				// tiny stick offset.
				if (direction.magnitude > 0.1f)
				{
					_newBody.rotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
				}
			}
			else
			{
				// A player that is not the leader has no joystick to follow, so the body copies
				// the player's rotation.
				_newBody.rotation = _Player.rotation;
			}
			_newBody.position = _Player.position;
			_newGuns.position = _Player.position;
			_newGuns.rotation = _Player.rotation;
		}
	}
	
	public override void PlaySkill(int num)
	{
		switch (num)
		{
		case 1:
			oilBreath();
			break;
		case 2:
			former();
			break;
		case 3:
			rocket();
			break;
		}
	}
	
	public override void SetUpgrade(float dmgRate, float durRate)
	{
		OilBreathDmg = getUpgrade(OilBreathDmg, dmgRate, eUpType.dmg);
		FormerDur = getUpgrade(FormerDur, durRate, eUpType.dur);
		// The count upgrade takes rate 0 and is cast back to int.
		RocketCnt = (int)getUpgrade(RocketCnt, 0f, eUpType.cnt);
	}
	
	public override void StopSkill()
	{
		oilBreathStopAll();
		rocketStop();
		formerStop();
	}
	
	/***************************** OilBreath *******************************/
	
	private void oilBreath()
	{
		// Restarting cancels a running breath and removes its effect and puddle, so a recast
		// begins a fresh 0.5 s delay and duration.
		oilBreathStop();
		// The effect is parented to the player and follows them, but the puddle is placed at this
		// stored position.
		_oilBreathPos = _Player.position;
		GameObject fx = (GameObject)Instantiate(B_OilBreath, _Player.position, Quaternion.identity);
		fx.transform.parent = _Player;
		
		// The argument is both the wait before the puddle appears and the tick length of the loop.
		StartCoroutine("oilBreathStart", 0.5f);
	}
	
	private IEnumerator oilBreathStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		Instantiate(B_OilBreathFloor, _oilBreathPos, Quaternion.identity);
		// Reset at each cast. Fire can only start on a tick after Skill.SpecialOilRob has become
		// true again.
		Skill.SpecialOilRob = false;
		// With OilBreathDur 3 and delay 0.5, count is 6: six ticks over 3 s, after the first 0.5 s
		// wait.
		int count = (int)(OilBreathDur / delayTime);
		for (int i=0; i<count; i++)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl ctrl = enemy.GetComponent("EnemyControl") as EnemyControl;
				if (ctrl && Vector3.Distance(_oilBreathPos, enemy.transform.position) < OilBreathRng)
				{
					// Only enemies not already slowed get the slow, at factor 0.3 for the full
					// duration.
					if (!ctrl.IsSlowMove)
					{
						ctrl.SetSlowMove(0.3f, OilBreathDur, OilBreathAddDmg);
					}
					// _isOilFire blocks a restart while fire burns. Stopping first keeps a single
					// fire coroutine.
					if (!_isOilFire && Skill.SpecialOilRob)
					{
						StopCoroutine("oilBreathFireStart");
						StartCoroutine("oilBreathFireStart", delayTime);
					}
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
		oilBreathStop();
	}
	
	private void oilBreathStop()
	{
		StopCoroutine("oilBreathStart");
		// Lookups by clone name remove only the first match of each.
		Transform oil = _Player.Find("B_OilBreath(Clone)");
		if (oil)
		{
			Destroy(oil.gameObject);
		}
		GameObject oilFloor = GameObject.Find("B_OilBreathFloor(Clone)");
		if (oilFloor)
		{
			Destroy(oilFloor);
		}
		// Clears the slow on every enemy, not just those in range, so a recast resets all slows.
		foreach(GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl ctrl = enemy.GetComponent("EnemyControl") as EnemyControl;
			if (ctrl)
			{
				ctrl.SlowMoveStop();
			}
		}
	}
	
	private IEnumerator oilBreathFireStart(float delayTime)
	{
		_isOilFire = true;
		Instantiate(B_OilBreathFire, _oilBreathPos, Quaternion.identity);
		int count = (int)(OilBreathDur / delayTime);
		// Splits the total over the ticks. With OilBreathDmg 120, duration 3 and delay 0.5, that
		// is 6 ticks of 20. If the duration is shorter than one tick, count is 0 and no damage is
		// dealt.
		float dmg = OilBreathDmg / count;
		for (int i=0; i<count; i++)
		{
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = enemy.GetComponent("EnemyControl") as EnemyControl;
				if (enemyCtl && Vector3.Distance(_oilBreathPos, enemy.transform.position) < OilBreathRng)
				{
					enemyCtl.SetDamage(Type, dmg, 0f);
					Instantiate(B_FireBoom, enemy.transform.position, enemy.transform.rotation);
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
		oilBreathFireStop();
	}
	
	private void oilBreathFireStop()
	{
		_isOilFire = false;
		StopCoroutine("oilBreathFireStart");
		GameObject fire = GameObject.Find("B_OilBreathFire(Clone)");
		if (fire)
		{
			Destroy(fire);
		}
	}
	
	private void oilBreathStopAll()
	{
		oilBreathStop();
		oilBreathFireStop();
	}
	
	/******************************** Rocket *********************************/
	
	private void rocket()
	{
		StartCoroutine("rocketStart", 0.2f);
	}
	
	private IEnumerator rocketStart(float delayTime)
	{
		// Fires one rocket every 0.2 s. Each picks the first enemy in the list that is in range,
		// not yet targeted and above y -5.
		for (int i=0; i<RocketCnt; i++)
		{
			bool isTarget = false;
			foreach(GameObject enemy in GameScene.ArrEnemy)
			{
				EnemyControl enemyCtl = enemy.GetComponent("EnemyControl") as EnemyControl;
				if (enemyCtl && !enemyCtl.IsTargeted && Vector3.Distance(_Player.position, enemy.transform.position) < RocketRng)
				{
					if (enemy.transform.position.y > -5f)
					{
						isTarget = true;
						GameObject rocket = (GameObject)Instantiate(B_Rocket, new Vector3(_gunCenter.position.x, 1f, _gunCenter.position.z), _gunCenter.rotation);
						BallPlayerGuid ball = rocket.GetComponent<BallPlayerGuid>();
						ball.Duration = 2f;
						// In dungeon mode damage is a flat 50 and the enemy is not marked, so
						// several rockets can chase the same enemy.
						if (Character.GameMode == Character.eGameMode.dungeon)
						{
							ball.Damage = 50f;
						}
						else
						{
							ball.Damage = RocketDmg;
							enemyCtl.IsTargeted = true;
						}
						ball.Target = enemy.transform;
						break;
					}
				}
			}
			// With no valid target, a rocket still fires but lives only 0.4 s instead of 2 s.
			if (isTarget == false)
			{
				GameObject rocket = (GameObject)Instantiate(B_Rocket, new Vector3(_gunCenter.position.x, 1f, _gunCenter.position.z), _gunCenter.rotation);
				BallPlayerGuid ball = rocket.GetComponent<BallPlayerGuid>();
				ball.Duration = 0.4f;
				if (Character.GameMode == Character.eGameMode.dungeon)
				{
					ball.Damage = 50f;
				}
				else
				{
					ball.Damage = RocketDmg;
				}
			}
			yield return new WaitForSeconds(delayTime);
		}
		rocketStop();
	}
	
	private void rocketStop()
	{
		// Unmarks every enemy so the next volley can target them again.
		StopCoroutine("rocketStart");
		foreach(GameObject enemy in GameScene.ArrEnemy)
		{
			EnemyControl ctrl = enemy.GetComponent("EnemyControl") as EnemyControl;
			ctrl.IsTargeted = false;
		}
	}
	
	/******************************** Former *******************************/
	
	private void former()
	{
		formerStop();
		StartCoroutine("formerStart", 0.1f);
	}
	
	private IEnumerator formerStart(float delayTime)
	{
		// The animator is off while the body parts tween, so it cannot override their positions.
		_PlayerCtr._animator.enabled = false;
		GameObject spark = (GameObject)Instantiate(B_FormerBoom, new Vector3(_Player.position.x, 0.6f, _Player.position.z), Quaternion.identity);
		spark.transform.parent = _Player;
		
		// Seven parts start 0.1 s apart, each taking 0.25 s, so assembly lasts about 0.95 s.
		for (int i=0; i<7; i++)
		{
			iTween.MoveTo (_bodyTrn[i].gameObject, iTween.Hash ("position", _bodyPos[i], "time", 0.25f, "isLocal", true, "easetype", iTween.EaseType.easeOutCubic));
			yield return new WaitForSeconds(delayTime);
		}
		// Transformed values. formerStop restores 0 and 1.
		_PlayerCtr.SetSpeed(40f);
		_PlayerCtr.SetAttackSpeed (0.5f);
		B_V1.gameObject.SetActive (false);
		B_V2.gameObject.SetActive (false);
		B_V3.gameObject.SetActive (false);
		B_V4.gameObject.SetActive (false);
		
		// LateUpdate reads this joystick transform to turn the new body.
		moveJoystick = GameObject.Find ("UI Root (2D)/Camera/Panel/AnchorBottomLeft/JoystickGroupLeft/Joystick/JoyStickBase/joystickSprite").transform;
		_newBody = ((GameObject)Instantiate(B_Former, _Player.position, _Player.rotation)).transform;
		_newGuns = ((GameObject)Instantiate(B_FormerGun, _Player.position, _Player.rotation)).transform;
		// The transformation lasts FormerDur after assembly, then ends with a burst at height 1.8.
		yield return new WaitForSeconds(FormerDur);
		Transform boom = ((GameObject)Instantiate(B_FormerBoom, new Vector3(_Player.position.x, 1.8f, _Player.position.z), Quaternion.identity)).transform;
		boom.parent = _Player;
		formerStop();
	}
	
	private void formerStop()
	{
		StopCoroutine("formerStart");
		StopCoroutine("formerRotation");
		
		// Destroying the clones makes the LateUpdate check fail, so following stops.
		if (_newBody) Destroy(_newBody.gameObject);
		if (_newGuns) Destroy(_newGuns.gameObject);
		
		_PlayerCtr.SetSpeed(0f);
		_PlayerCtr.SetAttackSpeed(1f);
		B_V1.gameObject.SetActive(true);
		B_V2.gameObject.SetActive(true);
		B_V3.gameObject.SetActive(true);
		B_V4.gameObject.SetActive(true);
		_PlayerCtr._animator.enabled = true;
	}
}

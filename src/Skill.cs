/*
 * Base for player skills: Init finds the player, and in the game scene loads bullet, blood and
 * upgrade UI data. Subclasses override PlaySkill, StopSkill, SetUpgrade and PlaySpecial, using
 * getUpgrade to register up to three upgradable values and later rescale them. getSkillStat
 * reports a slot's value, optionally at extra grades.
 */
using UnityEngine;

public class Skill : MonoBehaviour 
{
	public GameObject BaseBullet = null;
	public GameObject Blood = null;
	public BallPlayer BallScript;

	public float BaseBulletVol = 0f;
	public float SpecialArmor = 0f;

	public static bool SpecialOilRob = false;
	public static float SpecialSoulDk = 0f;
	public static float SpecialDmgDwf = 0f;

	public Transform ThrowObj;
	public bool Invincible = false;
	public bool IsAttackStop = false;
	public bool IsSneak = false;

	public enum eUpType {
		dmg=0,
		dur,
		cnt,
		heal,
		max
	}

	protected Transform _Player = null;
	protected PlayerControl _PlayerCtr = null;

	private int _skIndex = 0;
	/// <summary>
	/// Per slot: _skillValue is the raw base, _constUp the base after bonus and level scaling,
	/// _valUp the current value after a rate.
	/// </summary>
	private float[] _skillValue = new float[3];
	private float[] _constUp = new float[3];
	private float[] _valUp = new float[3];
	private eUpType[] _skillType = new eUpType[3];
	private int _moreDamage = 0;
	private int _moreDuration = 0;

	private bool _isGameScene = false;

	public int[] SkillLevel;

	protected Character.ePlayer Type;

	void Awake()
	{
		SkillLevel = new int[3];
	}

	protected void Init()
	{
		// Takes the player from the scene object with this object's name.
		_Player = GameObject.Find(gameObject.name).transform;
		_PlayerCtr = _Player.GetComponent<PlayerControl>();
		if(_PlayerCtr)
			_PlayerCtr.LoadOwnData();
		// Runs while _skIndex is still 0, so getUpgrade calls made by an override register slots
		// 0..2; setting -1 afterwards sends later calls to the rescale branch.
		SetUpgrade(0, 0);

		_skIndex = -1;
		var gameScene = GameObject.Find("GameScene");
		if(gameScene)
		{
			_isGameScene = true;
			Type = _PlayerCtr.Type;
			BaseBullet = Character.GetBallType(Type);
			if(Type == Character.ePlayer.orc)
				BallScript = BaseBullet.GetComponent<BallPlayer>();
			_PlayerCtr.levelUpStats();
			Blood = Character.GetBloodType(Type);
			gameScene.GetComponent<SkillUpgrade>().SetSkillGameItem(_PlayerCtr, true);
		}
	}
	
	public virtual void PlaySkill(int num)
	{
		print("HAVE TO OVERRIDE");
	}

	public virtual void StopSkill()
	{
		print("HAVE TO OVERRIDE");
	}

	public virtual void StopSkillAll()
	{
		StopSkill();
	}

	public virtual void SetUpgrade(float dmgRate, float durRate)		// 갱신
	{
		print("HAVE TO OVERRIDE");
	}

	public virtual void PlaySpecial() 										// 갱신
	{
		print("HAVE TO OVERRIDE");
	}

	// OUT
	protected Transform GetEnemy(Transform thisTransform, float miniumDistance)
	{
		GameObject nearest = null;
		// Returns the nearest enemy closer than miniumDistance, or null; with limit 10 and enemies
		// at 12 and 7, the one at 7 wins.
		foreach(var enemy in GameScene.ArrEnemy)
		{
			var distance = Vector3.Distance(thisTransform.position, enemy.transform.position);
			if(miniumDistance > distance)
			{
				nearest = enemy;
				miniumDistance = distance;
			}
		}
		if(nearest)
			return nearest.transform;
		return null;
	}

	protected void EnemySlowStop()
	{
		foreach(var enemy in GameScene.ArrEnemy)
		{
			var enemyControl = (EnemyControl)enemy.GetComponent("EnemyControl");
			if(enemyControl)
				enemyControl.SlowMoveStop();
		}
	}

	protected float GetAngle(Transform thisTransform, Transform target) 
	{
		// Unsigned angle in degrees, 0 to 180, from forward to the target.
		return Vector3.Angle(target.position-thisTransform.position, thisTransform.forward);
	}

	// IN
	protected float getUpgrade(float skValue, float rate, eUpType skUpType)
	{
		if(_skIndex >= 0 && _skIndex < 3)
		{
			_skillValue[_skIndex] = skValue;
			_skillType[_skIndex] = skUpType;

			// Example: base 100 with _moreDamage 20 becomes 120 before level scaling.
			if(skUpType == eUpType.dmg) 
				skValue += skValue * _moreDamage / 100f;
			else if(skUpType == eUpType.dur)
				skValue += skValue * _moreDuration / 100f;

			skValue = _valUp[_skIndex] = _constUp[_skIndex] = getSkillValue(_skIndex, skValue, skUpType, 0);
			_skIndex++;
		}
		else
		{
			// Callers pass the value last returned for that slot, so the slot is matched by exact
			// equality with _valUp and the same type.
			int i = 0;
			for(; i < 3; i++)
				if(_valUp[i] == skValue && _skillType[i] == skUpType)
					break;
			// Rate is a percent of the constant, not compounding: constant 50 with rate 20 gives
			// 60, then rate 40 gives 70.
			skValue = _valUp[i] = _constUp[i] + _constUp[i] * rate / 100f;
		}

		return skValue;
	}

	// OUT
	public float getSkillStat(int skIndex, out eUpType skType, int addGrade=0)
	{
		skType = _skillType[skIndex];
		// Returns 0 once the grade plus addGrade passes the player's upgrade limit for this slot.
		if(WBData.Upgrade[(int)Character.eUpgrade.abil1 + skIndex] + addGrade > Character.PlayerUpgradeMax[(int)Character.Player, (int)Character.eUpgrade.abil1 + skIndex])
			return 0;
		return getSkillValue(skIndex, _skillValue[skIndex], _skillType[skIndex], addGrade);
	}

	private float getSkillValue(int skIndex, float skValue, eUpType skType, int addGrade = 0)
	{
		switch(skType)
		{
		case eUpType.dmg:
			// One table factor per combined level: upgrade 2 plus tier 1 multiplies by entries 0,
			// 1 and 2.
			for(int i=0; i<WBData.Upgrade[(int)Character.eUpgrade.abil1 + skIndex] + Character.getPlayerTier() + addGrade; i++)
				skValue *= Character.TableUpAbP[i];
			break;
		case eUpType.dur:
			for(int i=0; i<WBData.Upgrade[(int)Character.eUpgrade.abil1 + skIndex] + Character.getPlayerTier() + addGrade; i++)
				skValue *= Character.TableUpAbD[i];
			break;
		case eUpType.cnt:
			// Counts gain one per combined level.
			skValue += WBData.Upgrade[(int)Character.eUpgrade.abil1 + skIndex] + Character.getPlayerTier() + addGrade;
			break;
		case eUpType.heal:
			float up = WBData.Upgrade[(int)Character.eUpgrade.abil1 + skIndex] + Character.getPlayerTier() + addGrade;
			// Heal values below 1 are fractions, so 3 levels add 0.3 instead of 3.
			if(skValue < 1.0f)
				up /= 10;
			skValue += up;
			break;
		default:
			skValue = 0;
			break;
		}
		return skValue;
	}

	public void SetMoreAbility(int moreDmg, int moreDur)
	{
		_moreDamage = moreDmg;
		_moreDuration = moreDur;
	}

	protected GameObject getResource(string resourcePath, WBSource.eFxs fx = WBSource.eFxs.max)
	{
		// Outside the game scene no resource is loaded; a given fx takes the shared effect instead
		// of the path.
		if(!_isGameScene)
			return null;
		if(fx != WBSource.eFxs.max)
			return WBSource.GetFx(fx);
		var skillHitEffect = (GameObject)Resources.Load(resourcePath);
		var audioObj = skillHitEffect.audio;
		if(audioObj)
		{
			// Setting playOnAwake on the loaded prefab makes later spawned copies follow the
			// effect sound setting.
			if(WBData.Sound[(int)eSetting.Effect])
				audioObj.playOnAwake = true;
			else
				audioObj.playOnAwake = false;
		}
		return skillHitEffect;
	}

	public void SetPlayerControl(PlayerControl pCtrl)
	{
		_PlayerCtr = pCtrl;
	}
}

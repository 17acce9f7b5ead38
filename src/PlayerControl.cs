using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero controller, base of LeaderControl (moved by the joystick) and PartyControl (follows the
/// leader). GameScene adds it at run time, so every value comes from Character and WBData. A leader
/// swap replaces this component, so what the team shares lives in statics: the time bar (VarHp),
/// skill cool-downs and skill locks.
/// </summary>
[RequireComponent(typeof(Animator))]
public class PlayerControl : CharacterControl
{
	// True from GameScene.Awake until the first leader has started: battle set-up runs once.
	public static bool IsFirstInit;
	// Time left in seconds, shared by the team. It drains one second per second; kills add to it.
	public static float VarHp;

	[HideInInspector]
	public bool IsLeader;
	[HideInInspector]
	public Character.ePlayer Type;
	// 0-based; shown +1.
	[HideInInspector]
	public int PlayerLevel;
	[HideInInspector]
	public Animator _animator;

	/// <summary>
	/// Stored in the animator float "eState", as on the bots.
	/// </summary>
	private enum eState { attack = -1, idle, run };

	private const string JoystickPath = "UI Root (2D)/Camera/Panel/AnchorBottomLeft/JoystickGroupLeft/Joystick/JoyStickBase/joystickSprite";
	private const string SkillPanelPath = "UI Root (2D)/Camera/Panel/AnchorBottomRight";
	// Local offset of the joystick sprite at full tilt; below a tenth of it the hero stands.
	private const float JoystickRadius = 60f;
	private const float DeadZone = 0.1f;
	private const float HpTick = 0.1f;			// s between two drains of the time bar
	private const float MultiShotTime = 10f;	// s a double/triple shot pick-up lasts
	private const float DrinkTime = 5f;			// s a drink lasts
	private const float DrinkRange = 1.5f;		// enemies this close die while drinking
	private const float ShotSpread = 10f;		// degrees between the shots of a multishot
	private const float ShotHeight = 1f;
	private const float ResultDelay = 2.8f;		// s from the fail label to the results
	// Followers keep these offsets from the leader (as placed by GameScene.createParty).
	private static float[] _followX = { -1f, 1f };
	private static float[] _followZ = { 1f, 1f };
	private const float FollowStop = 0.3f;
	private const float FollowFar = 3f;

	// Seconds of cool-down left per hero and skill index.
	private static Dictionary<Character.ePlayer, float[]> _coolLeft = new Dictionary<Character.ePlayer, float[]>();
	// Skill indices blocked while a skill of the hero named _noneOwner runs.
	private static string _noneOwner = string.Empty;
	private static int _noneSkill = -1;
	private static int _noneSkill2 = -1;

	private Skill _skill;
	private Transform _joystick;
	private UIFilledSprite _timeBar;
	private UIFilledSprite _xpBar;
	private Rect _mapRect;

	private float _xp;
	private float _damage;
	private float _attackDelay;
	private float _armor;
	private float _moveSpeed;
	private float _maxHp;
	private float _attackTimer;
	private float _speedRate = 0f;			// % on the move speed, -100 stops
	private float _attackSpeedRate = 1f;	// factor on the shot delay
	private int _multiShot = 1;
	private bool _addShot;
	private bool _isDrink;
	private bool _isGameEnd;

	private bool _isSlowImmune;
	private float _slowImmuneDur;
	private GameObject _slowFx;

	// Item perks (Character.setItem gives the item's totals, and SkillUpgrade applies them again on
	// every leader change, so each setter sets its value).
	private int _bulletDamage;
	private int _headShotRate;
	private int _itemArmor;
	private int _evasion;
	private int _itemSpeed;
	private int _dashRate;
	private int _jumpRate;
	private int _criticalRate;
	private float _criticalDmg;

	#region MonoBehaviour
	protected virtual void Awake()
	{
		thisTransform = transform;
		_skill = GetComponent<Skill>();
		_animator = GetComponent<Animator>();

		// The kit on the prefab tells the hero: SkillAlienDark is dark.
		foreach (Character.ePlayer player in Character.PlayerList) {
			if ("Skill" + Character.GetPlayerTypeName(player) == _skill.GetType().Name)
				Type = player;
		}
		// Others find the hero by this name (GameObject.Find(Character.GetPlayerName())).
		gameObject.name = Character.GetPlayerTypeName(Type);
		LoadOwnData();
		// The kit keeps the controller it found at its start; a swap brings a new one.
		_skill.SetPlayerControl(this);

		if (IsLeader)
			_joystick = GameObject.Find(JoystickPath).transform;
		if (GameScene.IsHighQuality) {
			_timeBar = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_TimeHsBar").GetComponent<UIFilledSprite>();
			_xpBar = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/UI_Stat/IMG_UiXp").GetComponent<UIFilledSprite>();
		}

		// An endless run levels from 0; stage and dungeon go on from the hero's saved level.
		if (Character.GameMode == Character.eGameMode.basic) {
			PlayerLevel = 0;
			_xp = 0;
		}
		else {
			PlayerLevel = WBData.GameLevel;
			_xp = WBData.GameXp;
		}
		_criticalRate = WBLanguage.GI_CRICAL0[0];
		_criticalDmg = WBLanguage.GI_CRICAL0[1];

		if (IsFirstInit)
			initBattle();
		else if (!IsLeader) {
			// A swap gives the outgoing leader this follower's part: its running skills stop, and it
			// keeps its saved perks.
			_skill.StopSkill();
			GameScene.GameSc.GetComponent<SkillUpgrade>().SetSkillGameItem(this, false);
		}
		levelUpStats();
	}

	protected virtual void Start()
	{
		_mapRect = WBUtil.GetMapSize();
		if (IsLeader) {
			if (IsFirstInit) {
				VarHp = _maxHp;
				// From here on WBData.GameXp is the XP inside the current level, in every mode.
				WBData.GameXp = _xp;
			}
			updateHpBar();
			updateXpBar();
			// Only the leader drains the bar; GameScene stops it by name when a stage or dungeon ends.
			StartCoroutine("hpRegen", HpTick);
		}
	}

	void Update()
	{
		if (IsDead || _isGameEnd || Time.timeScale == 0) return;

		float[] coolLeft = _coolLeft[Type];
		for (int i = 0; i < coolLeft.Length; i++) {
			if (coolLeft[i] > 0)
				coolLeft[i] -= Time.deltaTime;
		}

		Transform target = GetEnemy(Character.PlayerSeeRange);
		Vector3 move = IsLeader ? joystickMove() : followMove();
		float speed = getMoveSpeed(target);
		bool isMoving = move != Vector3.zero && speed > 0;
		if (isMoving) {
			Vector3 pos = thisTransform.position + move * (speed * Time.deltaTime);
			// Rect y holds z.
			if (pos.x < _mapRect.xMin) pos.x = _mapRect.xMin;
			if (pos.x > _mapRect.xMax) pos.x = _mapRect.xMax;
			if (pos.z < _mapRect.yMin) pos.z = _mapRect.yMin;
			if (pos.z > _mapRect.yMax) pos.z = _mapRect.yMax;
			thisTransform.position = pos;
		}

		if (target)
			face(target.position - thisTransform.position);
		else if (isMoving)
			face(move);

		if (_attackTimer > 0)
			_attackTimer -= Time.deltaTime;
		if (target && !_skill.IsAttackStop && _attackTimer <= 0) {
			shoot(target);
			_attackTimer = _attackDelay * _attackSpeedRate;
		}

		if (_isDrink)
			drinkHit();

		if (isMoving)
			_animator.SetFloat("eState", (float)eState.run);
		else if (target)
			_animator.SetFloat("eState", (float)eState.attack);
		else
			_animator.SetFloat("eState", (float)eState.idle);
	}
	#endregion

	#region set-up, stats
	/// <summary>
	/// WBData and Character.Player hold one hero's data at a time. In the dungeon each member makes
	/// them its own before its values are worked out (its Awake, its kit's Init); the leader, made
	/// last, is the one they hold in the end, as setLeader has it after a swap.
	/// </summary>
	public void LoadOwnData()
	{
		if (Character.GameMode == Character.eGameMode.dungeon)
			WBData.CharacterLoad(Type, true);
	}

	/// <summary>
	/// Battle start, once per member: cool-downs and locks clear, and skill levels come from the save
	/// (stage) or, in the dungeon, each member brings the skill of its party slot at level 1.
	/// </summary>
	private void initBattle()
	{
		_coolLeft[Type] = new float[3];
		_noneOwner = string.Empty;
		_noneSkill = _noneSkill2 = -1;

		if (Character.GameMode == Character.eGameMode.stage) {
			for (int i = 0; i < 3; i++)
				_skill.SkillLevel[i] = WBData.GameSkill[i, 0];
		}
		else if (Character.GameMode == Character.eGameMode.dungeon) {
			_skill.SkillLevel[System.Array.IndexOf(GameScene.ArrPartyNum, (int)Type)] = 1;
		}

		// Every skill button starts locked; each Skill.Start unlocks the learned ones through
		// SkillUpgrade.SetSkillGameItem.
		if (IsLeader) {
			Transform panel = GameObject.Find(SkillPanelPath).transform;
			for (int i = 1; i <= 3; i++)
				panel.Find("BTN_Sk" + i).gameObject.SetActive(false);
		}

		// The dark hero's imp pet goes with it for the whole battle; StopSkillAll removes it.
		if (_skill is SkillAlienDark)
			((SkillAlienDark)_skill).Imp();
	}

	/// <summary>
	/// Damage, armor, speed and max time for the current level and items, the sums of the lobby's stat
	/// page. The damage is written on the hero's base shot, which every shot copies.
	/// </summary>
	public void levelUpStats()
	{
		float damage = getUpgradedDamage();
		// Attack item % and 2 % per five stages cleared, on the upgraded damage.
		_damage = damage + damage * _bulletDamage / 100f + damage * (WBData.GameStageLevel / 5 * 2) / 100f;
		_attackDelay = Character.GetPlayerStat(Type, Character.ePlayerStats.attackSpeed);
		// Armor in %: upgrades, 0.34 per level and the armor item.
		_armor = Character.GetPlayerUpgradeStat(Character.eUpgrade.armor, 0, 0) + PlayerLevel * 0.34f + _itemArmor;
		// The move item counts on the lobby scale (speed x 100).
		_moveSpeed = Character.GetPlayerUpgradeStat(Character.eUpgrade.move, Character.GetPlayerStat(Type, Character.ePlayerStats.moveSpeed), 0) + _itemSpeed / 100f;
		_maxHp = Character.GetPlayerUpgradeHp(Character.GetPlayerStat(Type, Character.ePlayerStats.hp), 0);

		Character.GetBallType(Type).GetComponent<BallPlayer>().Damage = _damage;
	}

	// Base damage with upgrades and 1 % of the base per level.
	private float getUpgradedDamage()
	{
		float baseDamage = Character.GetPlayerStat(Type, Character.ePlayerStats.damage);
		return Character.GetPlayerUpgradeStat(Character.eUpgrade.attack, baseDamage, 0) + baseDamage * PlayerLevel * 0.01f;
	}

	public float GetCurrentDamage()
	{
		return _damage;
	}

	/// <summary>
	/// Fills the pause stat page; the item rows (iAdd of armor, move, critical, ability) are set by
	/// SkillUpgrade.setItem.
	/// </summary>
	public void GetStatInfo()
	{
		SkillUpgrade panel = GameScene.GameSc.GetComponent<SkillUpgrade>();
		float damage = getUpgradedDamage();
		float delay = _attackDelay * _attackSpeedRate;

		panel.setStatInfo(Character.eStat.dps, Character.eStatInfo.iConst, WBUtil.GetPointOne(damage / delay).ToString());
		panel.setStatInfo(Character.eStat.dps, Character.eStatInfo.iAdd, "+ " + WBUtil.GetPointOne((_damage - damage) / delay));
		panel.setStatInfo(Character.eStat.atkDmg, Character.eStatInfo.iConst, WBUtil.GetPointOne(damage).ToString());
		panel.setStatInfo(Character.eStat.atkDmg, Character.eStatInfo.iAdd, "+ " + WBUtil.GetPointOne(_damage - damage));
		panel.setStatInfo(Character.eStat.atkSpd, Character.eStatInfo.iConst, WBUtil.GetPointOne(delay).ToString());
		panel.setStatInfo(Character.eStat.criRat, Character.eStatInfo.iConst, WBLanguage.GI_CRICAL0[0] + "%");
		panel.setStatInfo(Character.eStat.criDmg, Character.eStatInfo.iConst, WBLanguage.GI_CRICAL0[1] + "%");
		panel.setStatInfo(Character.eStat.armor, Character.eStatInfo.iConst, WBUtil.GetPointOne(_armor - _itemArmor) + "%");
		panel.setStatInfo(Character.eStat.movSpd, Character.eStatInfo.iConst, Mathf.RoundToInt((_moveSpeed - _itemSpeed / 100f) * 100 - 300).ToString());
		// Row 9 is the max time, as on the lobby's stat page.
		panel.setStatInfo(Character.eStat.maxTargets, Character.eStatInfo.iConst, _maxHp.ToString());
	}
	#endregion

	#region move, attack
	private Vector3 joystickMove()
	{
		Vector3 stick = new Vector3(_joystick.localPosition.x, 0f, _joystick.localPosition.y) * (1f / JoystickRadius);
		float tilt = stick.magnitude;
		if (tilt < DeadZone)
			return Vector3.zero;
		if (tilt > 1f)
			stick = stick * (1f / tilt);
		return stick;
	}

	/// <summary>
	/// Followers keep their place beside the leader, and run half again as fast when far behind.
	/// </summary>
	private Vector3 followMove()
	{
		Transform leader = GameScene.Player;
		// In the frame of a swap the new leader's old PartyControl, destroyed at the frame's end,
		// still runs once.
		if (leader == thisTransform)
			return Vector3.zero;
		int leaderTag = int.Parse(leader.tag);
		int myTag = int.Parse(thisTransform.tag);
		int order = myTag < leaderTag ? myTag : myTag - 1;

		Vector3 to = new Vector3(leader.position.x + _followX[order] - thisTransform.position.x, 0f,
		                         leader.position.z + _followZ[order] - thisTransform.position.z);
		float dist = to.magnitude;
		if (dist < FollowStop)
			return Vector3.zero;
		return to * ((dist > FollowFar ? 1.5f : 1f) / dist);
	}

	private float getMoveSpeed(Transform target)
	{
		float speed = _moveSpeed * (100f + _speedRate) / 100f;
		// Dash perk: faster while no enemy is in sight.
		if (!target)
			speed += speed * _dashRate / 100f;
		// slowSpeed is the % of speed kept while slowed.
		if (isSlow)
			speed = speed * slowSpeed / 100f;
		return speed;
	}

	private void face(Vector3 dir)
	{
		thisTransform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
	}

	/// <summary>
	/// One shot of Skill.BaseBullet at the target, fanned out for multishot. Damage comes with the
	/// shot (written on its prefab); a head shot replaces it with the sentinel Character.HeadShotDmg.
	/// </summary>
	private void shoot(Transform target)
	{
		Vector3 from = _skill.ThrowObj ? _skill.ThrowObj.position : new Vector3(thisTransform.position.x, ShotHeight, thisTransform.position.z);
		Vector3 dir = new Vector3(target.position.x - from.x, 0f, target.position.z - from.z);
		int count = _multiShot + (_addShot ? 1 : 0);
		for (int i = 0; i < count; i++) {
			float angle = (i - (count - 1) * 0.5f) * ShotSpread * Mathf.Deg2Rad;
			Vector3 shotDir = new Vector3(dir.x * Mathf.Cos(angle) + dir.z * Mathf.Sin(angle), 0f,
			                              dir.z * Mathf.Cos(angle) - dir.x * Mathf.Sin(angle));
			GameObject shot = (GameObject)Instantiate(_skill.BaseBullet, from, Quaternion.LookRotation(shotDir));
			BallPlayer ball = shot.GetComponent<BallPlayer>();
			ball.Type = Type;
			ball.Target = target;
			ball.CriticalDmg = Random.Range(0, 100) < _criticalRate ? _criticalDmg : 0f;
			if (Random.Range(0, 100) < _headShotRate)
				ball.Damage = Character.HeadShotDmg;
		}
	}

	public void SetSpeed(float percent)
	{
		_speedRate = percent;
	}

	public void SetAttackSpeed(float rate)
	{
		_attackSpeedRate = rate;
	}

	public void SetAddShot(bool on)
	{
		_addShot = on;
	}

	public void StartMultiShot(int bulletCount)
	{
		_multiShot = bulletCount;
		StopCoroutine("multiShotStart");
		StartCoroutine("multiShotStart", MultiShotTime);
	}

	private IEnumerator multiShotStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_multiShot = 1;
	}

	/// <summary>
	/// For DrinkTime seconds every enemy the hero touches dies by the drink (knocked back).
	/// </summary>
	public void StartDrink()
	{
		GameObject fx = (GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.drink), thisTransform.position, Quaternion.identity);
		fx.transform.parent = thisTransform;
		Destroy(fx, DrinkTime);
		GameSound.Play(GameSound.eType.fxDrink);

		StopCoroutine("drinkStart");
		StartCoroutine("drinkStart", DrinkTime);
	}

	private IEnumerator drinkStart(float delayTime)
	{
		_isDrink = true;
		yield return new WaitForSeconds(delayTime);
		_isDrink = false;
	}

	private void drinkHit()
	{
		foreach (GameObject enemy in GameScene.ArrEnemy) {
			if (Vector3.Distance(thisTransform.position, enemy.transform.position) < DrinkRange) {
				EnemyControl enemyCtl = enemy.GetComponent<EnemyControl>();
				if (enemyCtl)
					enemyCtl.SetDamage(Type, Character.DrinkDmg);
			}
		}
	}

	public void CameraWavePlay(float duration)
	{
		GameObject.Find("CameraPivot").GetComponent<CameraControl>().PlayWave(duration);
	}
	#endregion

	#region time bar, damage, xp
	private IEnumerator hpRegen(float delayTime)
	{
		while (true) {
			yield return new WaitForSeconds(delayTime);
			VarHp -= delayTime;
			updateHpBar();
			if (VarHp <= 0) {
				death();
				yield break;
			}
		}
	}

	/// <summary>
	/// Enemy hits: damage in seconds off the team's time bar, less armor; then speed is the % of
	/// speed kept (0 stops) for duration seconds, and slows are ignored for immuneDur seconds after.
	/// </summary>
	public override void SetDamage(float damage, float speed = 0, float duration = 0, float immuneDur = 0)
	{
		if (IsDead || _isGameEnd) return;
		// A protected hero takes nothing; the kit shows the hit on its shield.
		if (_skill.Invincible) {
			_skill.PlaySpecial();
			return;
		}
		if (Random.Range(0, 100) < _evasion) return;

		if (damage > 0) {
			VarHp -= damage - damage * _armor / 100f;
			updateHpBar();
			Destroy(Instantiate(_skill.Blood, thisTransform.position, thisTransform.rotation), 1f);
			if (VarHp <= 0) {
				GameScene.PlayerCtr.death();
				return;
			}
		}

		// Jump perk: a chance to shake the slow off.
		if (duration > 0 && !_isSlowImmune && Random.Range(0, 100) >= _jumpRate) {
			StopCoroutine("slowStart");
			if (_slowFx)
				Destroy(_slowFx);
			slowSpeed = speed;
			_slowImmuneDur = immuneDur;
			StartCoroutine("slowStart", duration);
		}
	}

	private IEnumerator slowStart(float delayTime)
	{
		isSlow = true;
		_slowFx = (GameObject)Instantiate(WBSource.GetFx(slowSpeed == 0 ? WBSource.eFxs.stun : WBSource.eFxs.slow), thisTransform.position, thisTransform.rotation);
		_slowFx.transform.parent = thisTransform;
		yield return new WaitForSeconds(delayTime);

		isSlow = false;
		slowSpeed = -1;
		Destroy(_slowFx);
		if (_slowImmuneDur > 0) {
			_isSlowImmune = true;
			yield return new WaitForSeconds(_slowImmuneDur);
			_isSlowImmune = false;
		}
	}

	/// <summary>
	/// Below 1 the value is a share of the full bar, from 1 on it is seconds.
	/// </summary>
	public override void SetHeal(float damage)
	{
		if (IsDead || _isGameEnd) return;
		float seconds = damage < 1f ? _maxHp * damage : damage;
		SetHp(seconds);

		WBUtil.FxLabel("+" + (int)seconds + "sec", WBUtil.ColorGrnHeal);
		GameObject flare = (GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.flareHp), thisTransform.position, Quaternion.identity);
		flare.transform.parent = thisTransform;
		Destroy(flare, 2f);
	}

	public void SetHp(float seconds)
	{
		if (IsDead) return;
		VarHp += seconds;
		if (VarHp > _maxHp)
			VarHp = _maxHp;
		updateHpBar();
	}

	private void updateHpBar()
	{
		if (GameScene.IsHighQuality)
			_timeBar.fillAmount = VarHp / _maxHp;
	}

	/// <summary>
	/// Called on the leader when the time runs out: the whole team stops, then the results show.
	/// </summary>
	private void death()
	{
		VarHp = 0;
		updateHpBar();
		StopCoroutine("hpRegen");
		foreach (Transform member in GameScene.PartyMember) {
			PlayerControl ctrl = member.GetComponent<PlayerControl>();
			ctrl.IsDead = true;
			ctrl.stopAction();
		}
		WBUtil.GameResultLabel(false);
		StartCoroutine("deathStart", ResultDelay);
	}

	private IEnumerator deathStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		GameScene.GameSc.StartGameInfo();
	}

	/// <summary>
	/// Stage or dungeon cleared: the team stops moving, shooting and casting.
	/// </summary>
	public void GameEnd()
	{
		foreach (Transform member in GameScene.PartyMember) {
			PlayerControl ctrl = member.GetComponent<PlayerControl>();
			ctrl._isGameEnd = true;
			ctrl.stopAction();
		}
	}

	private void stopAction()
	{
		StopCoroutine("drinkStart");
		_isDrink = false;
		_skill.StopSkillAll();
		_animator.SetFloat("eState", (float)eState.idle);
	}

	/// <summary>
	/// XP to the next level is GameScene.XpTarget[PlayerLevel]; a level-up opens the skill/item pick.
	/// </summary>
	public void AddXp(float xp)
	{
		if (PlayerLevel >= Character.PlayerMaxLevel) return;

		_xp += xp;
		if (_xp >= GameScene.XpTarget[PlayerLevel]) {
			_xp -= GameScene.XpTarget[PlayerLevel];
			PlayerLevel++;
			if (Character.GameMode == Character.eGameMode.stage)
				WBData.GameLevel++;
			if (PlayerLevel >= Character.PlayerMaxLevel)
				_xp = 0;
			levelUpStats();

			GameObject fx = (GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.levelUp), thisTransform.position, Quaternion.identity);
			fx.transform.parent = thisTransform;
			Destroy(fx, 2f);
			GameSound.Play(GameSound.eType.fxLevelup);
			GameScene.GameSc.StartSkillUpgrade();
		}
		WBData.GameXp = _xp;
		updateXpBar();
	}

	private void updateXpBar()
	{
		if (!GameScene.IsHighQuality) return;
		if (PlayerLevel < Character.PlayerMaxLevel)
			_xpBar.fillAmount = _xp / GameScene.XpTarget[PlayerLevel];
		else
			_xpBar.fillAmount = 0;
	}
	#endregion

	#region skills
	/// <summary>
	/// skillNum is 1..3 as on the HUD. A press on a skill this hero has not learned goes to the party
	/// member who has it (dungeon): SetSwapLeader makes it the leader and calls back with fromSwap.
	/// </summary>
	public void UseSkill(int skillNum, bool fromSwap)
	{
		if (IsDead || _isGameEnd || Time.timeScale == 0) return;

		int index = skillNum - 1;
		if (_skill.SkillLevel[index] == 0) {
			if (!fromSwap) {
				foreach (Transform member in GameScene.PartyMember) {
					if (member.GetComponent<Skill>().SkillLevel[index] > 0) {
						GameScene.GameSc.SetSwapLeader(int.Parse(member.tag), skillNum);
						return;
					}
				}
			}
			return;
		}

		float[] coolLeft = _coolLeft[Type];
		if (coolLeft[index] > 0) return;
		if (_noneOwner == gameObject.name && (index == _noneSkill || index == _noneSkill2)) return;

		_skill.PlaySkill(skillNum);
		// The leader's levels are the panel's (SkillUpgrade.SkillLevel), which the debug button raises too.
		coolLeft[index] = Character.GetPlayerSkillDuration(index, SkillUpgrade.SkillLevel[index]) * (100 - SkillUpgrade.ItemUpCoolDown) / 100f;
	}

	/// <summary>
	/// While a skill of skillOwner runs, its skill indices skillSlot and skillSlot2 (-1 none) cannot
	/// be cast; off clears the block.
	/// </summary>
	public void SetCoolDownNone(bool on, string skillOwner, int skillSlot, int skillSlot2)
	{
		_noneOwner = on ? skillOwner : string.Empty;
		_noneSkill = skillSlot;
		_noneSkill2 = skillSlot2;
	}

	/// <summary>
	/// Shows the skill's button in place of the lock of HUD slot buttonSlot (1..3) and takes the level
	/// SkillUpgrade holds for it.
	/// </summary>
	public void UndoSkillLock(int skillIndex, int buttonSlot)
	{
		Transform panel = GameObject.Find(SkillPanelPath).transform;
		Transform lockSlot = panel.Find("IMG_Lock" + buttonSlot);
		Transform button = panel.Find("BTN_Sk" + (skillIndex + 1));

		lockSlot.gameObject.SetActive(false);
		button.gameObject.SetActive(true);
		button.localPosition = lockSlot.localPosition;
		button.Find("Background").GetComponent<UISprite>().spriteName = gameObject.name + "_sk" + (skillIndex + 1);

		_skill.SkillLevel[skillIndex] = SkillUpgrade.SkillLevel[skillIndex];
	}

	/// <summary>
	/// Keeps the level on the kit, where it outlives a leader swap; the cool-down follows the level
	/// the panel holds for the leader (Character.GetPlayerSkillDuration less SkillUpgrade.ItemUpCoolDown %,
	/// taken at each cast).
	/// </summary>
	public void UpgradeSkillDuration(int skillIndex, int skillLevel)
	{
		_skill.SkillLevel[skillIndex] = skillLevel;
	}
	#endregion

	#region item perks
	public void AddBulletDamage(int percent)
	{
		_bulletDamage = percent;
		levelUpStats();
	}

	public void SetHeadShot(int rate)
	{
		_headShotRate = rate;
	}

	public void AddArmor(int percent)
	{
		_itemArmor = percent;
		levelUpStats();
	}

	public void SetEvasion(int rate)
	{
		_evasion = rate;
	}

	// On the lobby scale (speed x 100).
	public void UpgradeSpeed(int value)
	{
		_itemSpeed = value;
		levelUpStats();
	}

	// Dash: % faster while no enemy is in sight; jump: % chance to shake off a slow.
	public void SetSpecialMove(int dashing, int jumping)
	{
		_dashRate = dashing;
		_jumpRate = jumping;
	}

	// Rate and damage in %, base values included (WBLanguage.GI_CRICAL0).
	public void SetCritical(int rate, int damage)
	{
		_criticalRate = rate;
		_criticalDmg = damage;
	}

	// Power % on the kit's damage and duration values; the distance has no use (the
	// lobby reads it as unused too).
	public void UpgradeByItem(int upgrade, int distance)
	{
		_skill.SetUpgrade(upgrade, upgrade);
	}
	#endregion
}

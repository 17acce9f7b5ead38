/*
 * Runs one play session of the scene. Awake resets the static state shared with other components
 * and sizes the enemy cap and wave tables for the current game mode. Start looks up the UI, builds
 * the party and launches the checkEnemy and checkDrop polling coroutines. checkEnemy spawns
 * enemies while ArrEnemy is under _maxEnemy, using randomEnemy in basic mode or the enemyWave
 * table otherwise, and RemoveEnemy handles each kill's drop, bonus and counters. Completion runs
 * through stageComplete or dungeonComplete into StartGameInfo and OnUpNextScene, Time.timeScale
 * acts as the pause switch, and OnDestroy clears the statics.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameScene : MonoBehaviour {
	/// <summary>
	/// Sizes ArrPartyNum and bounds the dungeon party scan in createParty.
	/// </summary>
	public const int MAX_PARTY_NUM = 3;
	/// <summary>
	/// Static, so it keeps its value across scene loads; Awake uses it to pick the enemy cap (10 or
	/// 8) and Start uses it to choose which HUD parts to hide.
	/// </summary>
	public static bool IsHighQuality = true;
	public static GameScene GameSc;
	/// <summary>
	/// Every enemy made by createEnemy is added here and removed by RemoveEnemy; its Count is
	/// checked against _maxEnemy, and a count of zero lets a stage wave advance.
	/// </summary>
	public static List<GameObject> ArrEnemy = new List<GameObject>();
	/// <summary>
	/// Pickups scanned by checkDrop for overlap with the leader; createDrop also refuses a new drop
	/// that would overlap an existing entry.
	/// </summary>
	public static List<GameObject> ArrDrop = new List<GameObject>();
	public static GameObject[] ArrBot = new GameObject[2];
	public static bool IsBossDead;
	public static bool IsQuitting;
	public static int GameScore;
	public static int[] GameBonus = new int[3] {0, 0, 0};
	public static int[] GameBScore = new int[3] {0, 0, 0};
	/// <summary>
	/// Filled in Awake with 30 + 13 * i, so level 0 needs 30 and level 2 needs 56; its length is
	/// PlayerMaxLevel, which is why callers guard the index with that bound.
	/// </summary>
	public static int[] XpTarget = new int[Character.PlayerMaxLevel];
	/// <summary>
	/// Player type values cast to int; outside dungeon mode Awake writes the chosen hero into slot
	/// 0, and dungeon mode uses the slots as they stand.
	/// </summary>
	public static int[] ArrPartyNum = new int[MAX_PARTY_NUM];
	public static TweenScale BossHpBar;
	/// <summary>
	/// Player, PlayerCtr and PlayerSkl always describe the current leader and are rewritten
	/// together by setLeader on a swap.
	/// </summary>
	public static Transform Player; 
	public static PlayerControl PlayerCtr;
	public static Skill PlayerSkl;
	
	/// <summary>
	/// Collider bounds of the leader, used as the pickup rectangle in checkDrop.
	/// </summary>
	private Vector3 _playerSize;
	
	/// <summary>
	/// Spawn area for ordinary enemies; its x range maps to world x and its y range to world z.
	/// </summary>
	private Rect _mapPosition;
	private NavMeshHit _navhit;
	/// <summary>
	/// Counts collected double and triple shot pickups; in stage and dungeon mode createDrop stops
	/// offering them once this reaches Character.ItemMultishotLimit.
	/// </summary>
	private int _multiShotCount = 0;
	
	private int _maxEnemy;
	/// <summary>
	/// Basic mode only: spawns made at the current AppearList index, compared with
	/// Character.AppearEnemyNum to move on.
	/// </summary>
	private int _createdCount = 0;
	/// <summary>
	/// In basic mode an AppearList index that wraps to 0 after 5; in stage and dungeon mode the
	/// enemyWave row being played.
	/// </summary>
	private int _waveCount = 0;
	private int _totalKillCount = 0;
	/// <summary>
	/// Sum of every enemyWave cell; the remaining label shows this minus _totalKillCount.
	/// </summary>
	private int _totalEnemy = 0;
	/// <summary>
	/// Per-column spawn count for the current wave; 5 matches the column count of
	/// Character.enemyWave.
	/// </summary>
	private int[] _enemyCurWave = new int[5];
	/// <summary>
	/// Columns of the current wave that still have enemies left to spawn; makeWaveEnemy picks from
	/// it and drops a column when its target is reached.
	/// </summary>
	private List<int> _enemyWaveList = new List<int>();
	
	private RaycastHit _rayHit;
	private Transform _transMap;
	private Transform _cameraTrans;
	
	/// <summary>
	/// The two shaders swapped on the map piece between camera and player by Update.
	/// </summary>
	private Shader _shaderTrans;
	private Shader _shaderVertex;
	
	public static GameObject ImgBlack;
	private GameObject _winInfo;
	private GameObject _winPause;
	private GameObject _winConfirm;
	private GameObject _winTutorial;
	private GameObject _winReward;
	
	private UILabel _goldLabel;
	private UILabel _labelScore;
	private GameObject _joystick;
	private UILabel _infoGameLevel;
	private TweenScale _infoGameXp;
	private UILabel _infoGameXpPercent;
	private UILabel _labelRemain;
	
	private Color _onDwColGray = new Color(0.5f, 0.5f, 0.5f);
	/// <summary>
	/// Gold picked up this session, shown in the HUD and added to the bonus in the results window.
	/// </summary>
	private int _gameGoldEarn = 0;
	/// <summary>
	/// While set, Update does nothing but wait for _pauseTime in real time, since Time.timeScale is
	/// 0 and scaled time would never advance.
	/// </summary>
	private bool _pauseExit = false;
	private float _pauseTime = 0f;
	private float _gamePlayTime = 0f;
	/// <summary>
	/// Level and xp at the start of the results animation; ActionXp steps _oldGameLevel up until it
	/// reaches the new level.
	/// </summary>
	private int _oldGameLevel = 0;
	private float _oldGameXp = 0;
	
	private CameraControl _cameraCtrl;
	/// <summary>
	/// 294 is the full width of the xp bar; every xp fraction in this class is scaled by it.
	/// </summary>
	private Vector3 xpFull = new Vector3(294, 22, 0);
	private Vector3 xpEmpty = new Vector3(0, 22, 0);
		
	public static int MaxParty;
	/// <summary>
	/// Index in this array equals the member's tag string, which SetSwapLeader parses back.
	/// </summary>
	public static Transform[] PartyMember;
	/// <summary>
	/// Real time of the last non-gold drop, so item drops are at least 3 seconds apart.
	/// </summary>
	private float _dropPassTime = 0;
	private GameObject _rewardBtn;
	
	/// <summary>
	/// Restores time scale so quitting while paused does not leave time frozen, and raises
	/// IsQuitting so OnUpNextScene ignores further presses.
	/// </summary>
	void OnApplicationQuit() {
		IsQuitting = true;
		Time.timeScale = 1;
	}
	/// <summary>
	/// Static references outlive the scene and would otherwise point at destroyed objects when the
	/// next scene loads; ArrEnemy and ArrDrop are the same list instances across loads, so they are
	/// emptied rather than replaced. Dungeon mode also records shop item use on the way out.
	/// </summary>
	void OnDestroy() {
		// static 변수가 변하지 않는다, 스코프에 의한 변수 소실이 이유일 듯
		CameraControl.NguiAnchorCenter = null;
		Player = null;
		PlayerCtr = null;
		PlayerSkl = null;
		ArrEnemy.Clear();
		ArrDrop.Clear();
		ArrBot[0] = null;
		ArrBot[1] = null;
		ImgBlack = null;
		GameSc = null;
		BossHpBar = null;
		ObjectPoolEnemy.enemy = null;
		ObjectPoolDrop.drop = null;
		RootedBotControl.BaseBullet = null;
		RootedBotControl.C_BotBoomRed = null;

        if (Character.GameMode == Character.eGameMode.dungeon) {
            WBData.ShopItemUsed();
        }
	}
	
	/// <summary>
	/// Sets GameSc first so other components can reach this instance, then resets the player, skill
	/// and boss flags before loading language, map, enemy lists and saved data.
	/// </summary>
	void Awake() {
		GameSc = this;
		
		PlayerControl.IsFirstInit = true;
		PlayerControl.VarHp = 0; // 게임시작 데구포 개선효과
		
		Skill.SpecialOilRob = false;
		Skill.SpecialSoulDk = 0f;
		Skill.SpecialDmgDwf = 0f;
		
		IsBossDead = false;
		
		WBSource.Init();
		WBLanguage.Init();
		WBLanguage.SetGame();
		
		Character.SetMapType();
		Character.SetEnemyList();
		
		WBData.Load();

		UpgradeScene.RankOrder = -1;
		IsQuitting = false;
		
		// Enemy cap: 10 or 8, then one less on the grass map (9 or 7); dungeon mode overrides it
		// with 2 further down.
		if (IsHighQuality) {
			_maxEnemy = 10;
		}
		else {
			_maxEnemy = 8;
		}
		GameScore = 0;
		for (int i = 0; i < 3; i++) {
			GameBonus[i] = GameBScore[i] = 0;
		}
		for (int i = 0; i < XpTarget.Length; i++) {
			XpTarget[i] = 30 + (i * 13);
		}
		// The floor of 1 keeps at least one spawn slot after the grass reduction, and a cap of 0
		// is left at 0.
		if (Character.Map == Character.eMap.grass && _maxEnemy != 0) {
			_maxEnemy = _maxEnemy - 1;
			if (_maxEnemy < 1)
				_maxEnemy = 1;
		}
		
		// Dungeon mode shows and sizes the boss time bar from WBData.ScreenRate; other modes hide
		// it and place the chosen hero in party slot 0.
		if (Character.GameMode == Character.eGameMode.dungeon) {
			BossHpBar = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss/IMG_BossTimeBar").GetComponent<TweenScale>();
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss").transform.localPosition = new Vector3(WBData.ScreenRate * 270.27f, -341, 0);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss/IMG_BossTimeBg").transform.localScale = new Vector3(584 - WBData.ScreenRate * 144.144f, 33, 1);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss/IMG_BossTimeBar").transform.localScale = new Vector3(576 - WBData.ScreenRate * 141.891f, 26, 1);
			// Stores the epic-fail cash value in epicTimer at the start; StartGameInfo replaces it
			// with the success value only if the leader survives.
			WBSecurity.SetValue(WBSecurity.eInt.epicTimer, WBSecurity.GetCash(WBSecurity.eCash.epicFail), true);
		}
		else {
			ArrPartyNum[0] = (int) Character.Player;
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/Boss").SetActive(false);
		}
		
		// init enemywave variable
		if (Character.GameMode != Character.eGameMode.basic) {
			// Dungeon mode always starts at stage 0 with a cap of 2 and its own list; stage mode
			// builds the table for Character.GameStage. Basic mode skips wave state entirely.
			if (Character.GameMode == Character.eGameMode.dungeon) {
				_maxEnemy = 2;
				Character.GameStage = 0;
				Character.SetDungeonList();
			}
			else {
				Character.SetEnemyWaveList(Character.GameStage);
			}
			// Seeds the first wave: a column joins _enemyWaveList only if row 0 asks for at least
			// one of it, so row 0 of {3,0,2,0,0} gives the list {0,2}.
			for (int i = 0; i < 5; i++) {
				_enemyCurWave[i] = 0;
				if (Character.enemyWave[0,i] > 0)
					_enemyWaveList.Add(i);
			}
			// Length / 5 is the row count because each row has 5 columns; a 3-row table sums all
			// 15 cells into _totalEnemy.
			for (int i = 0; i < (Character.enemyWave.Length / 5); i++) {
				for (int k = 0; k < 5; k++) {
					_totalEnemy += Character.enemyWave[i, k];
				}
			}
		}
	}
	
	void Start() {
		// Resets the session bonus so the results window only shows bonus earned in this run.
		WBSecurity.SetValue(WBSecurity.eInt.gameBonus, 0, true);
		
		_cameraTrans = GameObject.Find("CameraPivot/Camera").transform;
		_cameraCtrl = GameObject.Find("CameraPivot").GetComponent<CameraControl>();
		
		_shaderTrans = Shader.Find("Mobile/Transparent/Vertex Color");
		_shaderVertex = Shader.Find("Mobile/VertexLit");
		
		// map position for enemy control
		_mapPosition = WBUtil.GetMapSize();
		
		// window object
		ImgBlack = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Black");
		_winInfo = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info");
		_winPause = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Pause");
		_winConfirm = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Confirm");
		_winTutorial = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Tutorial");
		_winReward = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Reward");
		
		// other object for UI
		_goldLabel = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/LABEL_Gold").GetComponent<UILabel>();
		
		_joystick = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomLeft/JoystickGroupLeft/Joystick/JoyStickBase/joystickSprite");
		_labelScore = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopRight/LABEL_Score").GetComponent<UILabel>();
		
		_infoGameLevel = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Level/Level").GetComponent<UILabel>();
		_infoGameXp = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/IMG_XpBar").GetComponent<TweenScale>();
		_infoGameXpPercent = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_XpPercent/text").GetComponent<UILabel>();
		
		// Stage mode shows the remaining-enemy label instead of the score, dungeon mode hides
		// score and gold, and low quality also hides the stat panel, timer, lock backgrounds and
		// skill points.
		if (IsHighQuality) {
			// 시스템 팝업
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopRight/BTN_Pause").GetComponent<UIButtonMessage>().functionName = "OnDwPause";
			
			if (Character.GameMode == Character.eGameMode.basic) {
				GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/LABEL_Remain").SetActive(false);
			}
			else if (Character.GameMode == Character.eGameMode.stage) {
				_labelScore.GetComponent<UILabel>().enabled = false;
				
				_labelRemain = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/LABEL_Remain").GetComponent<UILabel>();
				_labelRemain.text = WBLanguage.GetGameInfo(8) + _totalEnemy.ToString();
			}
			else if (Character.GameMode == Character.eGameMode.dungeon) {
				GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/LABEL_Remain").SetActive(false);
				_labelScore.GetComponent<UILabel>().enabled = false;
				GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/IMG_Gold").SetActive(false);
				GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/LABEL_Gold").SetActive(false);
			}
		}
		else {
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/UI_Stat").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_TimeHsBar").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Clock").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/IMG_Lock1/Background").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/IMG_Lock2/Background").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/IMG_Lock3/Background").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk1/IMG_Point").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk2/IMG_Point").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk3/IMG_Point").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/IMG_Gold").SetActive(false);
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/LABEL_Gold").SetActive(false);
			
			if (Character.GameMode == Character.eGameMode.basic) {
				GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/LABEL_Remain").SetActive(false);
			}
			else if (Character.GameMode == Character.eGameMode.stage) {
				_labelScore.GetComponent<UILabel>().enabled = false;
				_labelRemain = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/LABEL_Remain").GetComponent<UILabel>();
				_labelRemain.text = WBLanguage.GetGameInfo(8) + _totalEnemy;
			}
		}
				
		// Map index picks the bomb texture; maps with index under 3 apply it to the enemyBomb
		// ball, the rest to both potion meshes of the Nox bomb plus a per-map dust material.
		Texture bombTex = (Texture) Resources.Load("_enemy/_texture/bomb_col" + (int) Character.Map);
		if ((int) Character.Map < 3) {
			WBSource.GetBall(WBSource.eBall.enemyBomb).transform.Find("bomb").renderer.material.mainTexture = bombTex;
		}
		else {
			WBSource.GetBall(WBSource.eBall.enemyNoxBomb).transform.Find("box/Potion_001").renderer.material.mainTexture = bombTex;
			WBSource.GetBall(WBSource.eBall.enemyNoxBomb).transform.Find("box/Potion_002").renderer.material.mainTexture = bombTex;
			
			WBSource.GetEnemyRes(WBSource.eEnemyRes.a_bombDust).transform.Find("Dust01").renderer.material = (Material) Resources.Load("_enemy/_texture/_dust" + (int) Character.Map);
		}
		
		// createParty sets Player, which both coroutines below dereference, so it must run before
		// they start.
		createParty();
		scoreCount();

		// after 0.55 sec call checkEnemy for create new enemy, if collider num > _maxEnemy 
		StartCoroutine("checkEnemy", 0.55f);
		// after 0.2 sec, call checkDrop for get drop items
		StartCoroutine("checkDrop", 0.2f);
		
		// inactive window objects
		ImgBlack.transform.localPosition = Vector3.zero;

		// Each window is moved to the origin before being hidden so a later SetActive(true) shows
		// it in place.
		_winPause.transform.localPosition = Vector3.zero;
		_winInfo.transform.localPosition = Vector3.zero;
		_winTutorial.transform.localPosition = Vector3.zero;
		_winConfirm.transform.localPosition = Vector3.zero;
		_winReward.transform.localPosition = Vector3.zero;

		ImgBlack.SetActive(false);
		_winPause.SetActive(false);
		_winInfo.SetActive(false);
		_winTutorial.SetActive(false);
		_winConfirm.SetActive(false);
		_winReward.SetActive(false);
		
		// game pause 에서 임시로 사용되는 메뉴들
		GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopRight/BTN_GameItem").SetActive(false);
		GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopRight/BTN_AllSkill").SetActive(false);
				
		// tutorial for move & shot
		if (!WBData.Tutorial[1])
			StartCoroutine("tutorialStart", Character.eTutorial.t2);
		// tutorial for bell drink
		if (Character.GameMode != Character.eGameMode.dungeon && !WBData.Tutorial[5] && WBData.ShopItem[0] > 0)
			StartCoroutine("tutorialDrink", 8f);
	}
	
	/// <summary>
	/// Points the camera, the static Player references and Character.Player at the new leader, then
	/// redraws the level label and xp bar from WBData. The bar width is 294 scaled by GameXp /
	/// XpTarget[level]; at PlayerMaxLevel or above the bar is drawn empty so XpTarget is never
	/// indexed past its end.
	/// </summary>
	private void setLeader(Transform leader) {
		_cameraCtrl.FollowTarget = leader;
		
		Player = leader;
		PlayerCtr = leader.GetComponent<LeaderControl>();
		Character.Player = PlayerCtr.Type;
		PlayerSkl = leader.GetComponent<Skill>();
		_playerSize = leader.collider.bounds.size;
		
		_oldGameLevel = WBData.GameLevel;
		_oldGameXp = WBData.GameXp;
		_infoGameLevel.text = "Lv. " + (WBData.GameLevel + 1);
		if (WBData.GameLevel < Character.PlayerMaxLevel) {
			_infoGameXp.transform.localScale = new Vector3(294 * (WBData.GameXp / XpTarget[WBData.GameLevel]), 22, 0);
		}
		else {
			_infoGameXp.transform.localScale = new Vector3(0, 22, 0);
		}
		
		GameObject.Find("GameScene").GetComponent<SkillUpgrade>().SetSkillGameItem(PlayerCtr, false);
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so 0.2 s at scale 0.2 lasts about 1 real second before
	/// normal speed returns.
	/// </summary>
	private IEnumerator slowMotion() {
		Time.timeScale = 0.2f;
		yield return new WaitForSeconds(0.2f);
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// The tag holds the party index as a string. Pressing the current leader's slot just fires the
	/// skill; any other slot moves LeaderControl and PartyControl between the two members, calls
	/// setLeader and fires the skill on the new controller, with a slow-motion beat.
	/// </summary>
	public void SetSwapLeader(int tagNum, int skillNum) {
		int curTag = int.Parse(Player.tag);
		
		if (tagNum == curTag) {
			PlayerCtr.UseSkill(skillNum, true);
		}
		else {
			StartCoroutine(slowMotion());
			
			Destroy(PartyMember[curTag].GetComponent<LeaderControl>());
			PartyMember[curTag].gameObject.AddComponent<PartyControl>();
	
			Destroy(PartyMember[tagNum].GetComponent<PartyControl>());
			PlayerControl newPC = PartyMember[tagNum].gameObject.AddComponent<LeaderControl>();
			
			setLeader(PartyMember[tagNum]);
			
			newPC.UseSkill(skillNum, true);
		}
	}

	/// <summary>
	/// Dungeon mode counts the used slots and shifts each empty slot's neighbour down one step, so
	/// {A, none, B} becomes {A, B, none} with partyNum 2; other modes always field one member from
	/// slot 0.
	/// </summary>
	private void createParty() {
		int partyNum = 0;
		
		if (Character.GameMode == Character.eGameMode.dungeon) {
			for (int i = 0; i < MAX_PARTY_NUM; i++) {
				if (ArrPartyNum[i] != (int) Character.ePlayer.none)
					partyNum++;
			}
			for (int i = 0; i < MAX_PARTY_NUM - 1; i++) {
				if (ArrPartyNum[i] == (int) Character.ePlayer.none) {
					ArrPartyNum[i] = ArrPartyNum[i+1];
					ArrPartyNum[i+1] = (int) Character.ePlayer.none;
				}
			}
		}
		else
			partyNum = 1;
		
		MaxParty = partyNum;
		PartyMember = new Transform[partyNum];
		
		// Slot 0 gets LeaderControl and the rest PartyControl; each member's tag is set to its
		// index so SetSwapLeader can map a tag back to PartyMember.
		for (int i = partyNum - 1; i >= 0; i--) {
			string path = Character.GetPlayerTypeName((Character.ePlayer) ArrPartyNum[i]);
			PartyMember[i] = (Instantiate(Resources.Load("_player/" + path)) as GameObject).transform;
			if (i == 0) {
				PartyMember[i].gameObject.AddComponent<LeaderControl>();
			}
			else {
				PartyMember[i].gameObject.AddComponent<PartyControl>();
			}
			PartyMember[i].tag = i.ToString();
		}
		setLeader(PartyMember[0]);
		PartyMember[0].localPosition = Character.GetMapHeroPos();
		
		float[] disStX = { -1f, 1f, -2f, 2f };
		float[] disStZ = { 1f, 1f, 2f, 2f };
		for (int i = 1; i < partyNum; i++) {
			PartyMember[i].localPosition = new Vector3(Player.position.x + disStX[i - 1], Player.position.y, Player.position.z + disStZ[i - 1]);
		}
	}
	
	/// <summary>
	/// Stopping by name halts every pending delayCreateEnemy, so enemies still inside their warp
	/// effect never activate; remaining servants get OneKillDmg, the reward sequence starts, and
	/// the camera turns to the boss under slow motion.
	/// </summary>
	public void dungeonFinish(Transform boss) {
		StopCoroutine("delayCreateEnemy");
		StartCoroutine(dungeonComplete());
		
		foreach (GameObject item in ArrEnemy) {
			ServantControl ec = item.GetComponent("ServantControl") as ServantControl;
			if (ec)
				ec.SetDamage(Character.ePlayer.max, Character.OneKillDmg, 0);
		}
		
		StartCoroutine(slowMotion());
		_cameraCtrl.FollowTarget = boss;
	}
	#region Update
	/// <summary>
	/// During a pause exit nothing else runs until the real-time deadline, after which the overlay
	/// windows close and time scale returns to 1.
	/// </summary>
	void Update () {
		if (_pauseExit) {
			if (Time.realtimeSinceStartup > _pauseTime) {
				_winPause.SetActive(false);
				_winConfirm.SetActive(false);
				_winTutorial.SetActive(false);
				
				ImgBlack.SetActive(false);
				_pauseExit = false;
				Time.timeScale = 1f;
			}
			return;
		}
		
		if (!Player) return;
		
		if (_winInfo.activeSelf) {
			// Percent is the bar width over 294, so a width of 147 reads 50%.
			_infoGameXpPercent.text = (int) (_infoGameXp.transform.localScale.x * 100 / 294) + "%";
		}
		
		// Scaled time, so periods with time scale 0 are not counted in the play time.
		_gamePlayTime += Time.deltaTime;
		
#region Make Map autoHide
		// 카메라가 바라보는 방향의 맵을 반투명하게 바꿈
		Transform curMap = null;
		// A 10-unit ray from the camera; a hit on a mapTrans piece turns it half transparent. Only
		// one piece is transparent at a time: a different piece hit while one is already
		// transparent is left alone until the ray loses it.
		if (Physics.Raycast(_cameraTrans.position, _cameraTrans.forward, out _rayHit, 10)) {
			if (_rayHit.collider.tag == "mapTrans") {
				curMap = _rayHit.transform;
			}
		}
		if (curMap == null) {
			if (_transMap != null) {
				_transMap.renderer.material.shader = _shaderVertex;
				_transMap = null;
			}
		}
		else {
			if (_transMap == null) {
				Material mat = curMap.renderer.material;
				mat.shader = _shaderTrans;
				mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 0.5f);
				_transMap = curMap;
			}
		}
#endregion	
	}
	#endregion
	
	#region enemy & item
	/// <summary>
	/// Drops nothing after the boss dies or where an existing drop overlaps a 1x1 square at pos.
	/// One roll from 0 to 99 decides the branch: above dropGoldProb it is gold, otherwise an item.
	/// </summary>
	private void createDrop(Vector3 pos, int gold) {
		if (IsBossDead) return;
		
		foreach (GameObject drop in ArrDrop) {
			if (checkItemCollision(drop, new Vector3(1, 1, 1), pos))
				return;
		}
		
		int rand = Random.Range(0, 100);
		
		// With GI_UTILITY0[0] = 20 and GoldDropRate = 0, dropGoldProb is 80, so rolls 81 to 99 may
		// give gold and only the odd ones do.
		int dropGoldProb = 100 - WBLanguage.GI_UTILITY0[0] - Character.GoldDropRate;
		if (rand > dropGoldProb) {
			if (rand % 2 == 0) return;
			
			// Continuing that example, 100 - 20 / 7 = 98, so only a roll of 99 gives the large
			// coin, worth five times the enemy's gold.
			int dropGoldLargeProb = 100 - (100 - dropGoldProb) / 7;
			string itemName = rand > dropGoldLargeProb ? "DropGoldLarge" : "DropGoldSmall";
			GameObject dropItem = ObjectPoolDrop.drop.GetObjectForType(itemName, pos, Quaternion.identity, true);
			if (!dropItem && itemName == "DropGoldLarge") {
				dropItem = ObjectPoolDrop.drop.GetObjectForType("DropGoldSmall", pos, Quaternion.identity, true);
			}
			if (dropItem) {
				DropItemControl itemControl = dropItem.GetComponent<DropItemControl>();
				itemControl.Gold = itemName == "DropGoldLarge" ? gold * 5 : gold;
				ArrDrop.Add(dropItem);
			}
		}
		else {
			// The timestamp moves before the maxItemDrop test, so a roll that then yields nothing
			// still starts a new 3-second window.
			if (_dropPassTime + 3.0f < Time.realtimeSinceStartup) {
				_dropPassTime = Time.realtimeSinceStartup;
			}
			else {
				return;
			}
				
			int maxItemDrop = WBLanguage.GI_UTILITY0[1] + Character.ItemDropRate;
			if (rand > maxItemDrop) return;
			
			string itemName = "";
			// Rescales the roll to 0..100 of maxItemDrop; with maxItemDrop 20, a roll of 16 gives
			// 80 (triple shot) and 8 gives 40 (clock). Buckets: above 74 triple, 54 to 74 drink,
			// 33 to 53 clock, else double.
			int each = rand * 100 / maxItemDrop;
			if (each > 74) {
				itemName = "DropShotTriple";
			}
			else if (each > 53) {
				itemName = "DropDrink";
			}
			else if (each > 32) {
				itemName = "DropClock";
			}
			else {
				itemName = "DropShotDouble";
			}
			
			// Stage and dungeon mode discard drink rolls and multishot rolls past the limit; the
			// roll is lost rather than re-picked.
			if (Character.GameMode == Character.eGameMode.stage || Character.GameMode == Character.eGameMode.dungeon) {
				if (itemName == "DropDrink")
					return;
				else if (itemName.Contains("DropShot") && _multiShotCount >= Character.ItemMultishotLimit)
					return;
			}
			
			GameObject dropItem = ObjectPoolDrop.drop.GetObjectForType(itemName, pos, Quaternion.identity, true);
			if (dropItem) {
				GameSound.Play(GameSound.eType.itemDrop);
				ArrDrop.Add(dropItem);
			}
		}
	}
	
	/// <summary>
	/// Every delayTime scaled seconds, tests each drop against the leader's rectangle and
	/// dispatches on the object name. createDrop never makes A_BombDust; those entries damage the
	/// leader through BallEnemyBombDust instead of awarding anything.
	/// </summary>
	private IEnumerator checkDrop(float delayTime) {
		while (true) {
			yield return new WaitForSeconds(delayTime);
			
			foreach (GameObject item in ArrDrop) {
				if (checkItemCollision(item, _playerSize, Player.position))
				{
					DropItemControl dropCtrl = item.GetComponent<DropItemControl>();
					
					switch(item.name) {
					case "DropGoldSmall":
						increaseGold(dropCtrl.Gold);
						GameSound.Play(GameSound.eType.itemGoldSmall);
						break;
					case "DropGoldLarge":
						increaseGold(dropCtrl.Gold);
						GameSound.Play(GameSound.eType.itemGoldLarge);
						break;
					case "DropClock":
						increaseHp();
						GameSound.Play(GameSound.eType.itemGetRare);
						break;
					case "DropDrink":
						drinkStart();
						GameSound.Play(GameSound.eType.itemGetRare);
						break;
					case "DropShotDouble":
						increaseBullet(2);
						GameSound.Play(GameSound.eType.itemGetRare);
						_multiShotCount++;
						break;
					case "DropShotTriple":
						increaseBullet(3);
						GameSound.Play(GameSound.eType.itemGetRare);
						_multiShotCount++;
						break;
					case "A_BombDust":
						item.GetComponent<BallEnemyBombDust>().BombDustDamage(Player.gameObject);
						break;
					}
					// multi shot의 경우 DropItemControl이 없어야 한다
					if (dropCtrl) {
						dropCtrl.GetDropItem();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Updates the HUD total and floating label, passes the amount to WBSecurity's gold value and
	/// saves at once, so pickups are stored even if the run is abandoned.
	/// </summary>
	private void increaseGold(int gold) {
		_gameGoldEarn += gold;
		_goldLabel.text = _gameGoldEarn.ToString();
		WBUtil.FxLabel(gold + " G", Color.yellow);
		WBSecurity.SetValue(WBSecurity.eInt.gold, gold);
        WBData.SaveGold();
	}
	
	/// <summary>
	/// Adds 5 + map index seconds of HP, so map index 2 gives 7; the flare is parented to the
	/// leader so it follows them.
	/// </summary>
	private void increaseHp() {
		GameObject flare = Instantiate(WBSource.GetFx(WBSource.eFxs.flareHp), Player.position, Quaternion.identity) as GameObject;
		flare.transform.parent = Player;

		PlayerCtr.SetHp(5 + (int) Character.Map);
		WBUtil.FxLabel("+" + (5 + (int) Character.Map) + "sec", WBUtil.ColorGrnHeal);
	}
	
	/// <summary>
	/// Any count other than 2 is labelled as triple shot.
	/// </summary>
	private void increaseBullet(int bullCount) {
		PlayerCtr.StartMultiShot(bullCount);
		
		if (bullCount == 2)
			WBUtil.FxLabel("DOUBLE SHOT", WBUtil.ColorOrgShot);
		else
			WBUtil.FxLabel("TRIPLE SHOT", WBUtil.ColorOrgShot);
	}
	
	private void drinkStart() {
		PlayerCtr.StartDrink();
	}
	
	/// <summary>
	/// Works on the x/z plane only: the item is a 0.7 square (1.5 for bomb dust) and the body a
	/// bSize.x by bSize.z rectangle. The strict comparisons mean edges that just touch count as
	/// overlap.
	/// </summary>
	private bool checkItemCollision(GameObject item, Vector3 bSize, Vector3 bPos) {
		float iSize = 0.7f;
		if (item.name == "A_BombDust") {
			iSize = 1.5f;
		}
		Vector3 iPos = item.transform.position;
		
		Rect itemRect = new Rect(iPos.x - iSize/2, iPos.z + iSize/2, iSize, iSize);
		Rect playerRect = new Rect(bPos.x - bSize.x/2, bPos.z + bSize.z/2, bSize.x, bSize.z);
		
		// collision check
		if (itemRect.xMax < playerRect.xMin || playerRect.xMax < itemRect.xMin || 
			itemRect.yMax < playerRect.yMin || playerRect.yMax < itemRect.yMin)
			return false;
		else
			return true;
	}
	
	/// <summary>
	/// Basic mode spawns forever. Stage mode leaves the loop when waveEnemy reports a finished
	/// wave, and a fresh loop is started later by startCheckEnemy. Dungeon mode leaves once the
	/// boss is dead.
	/// </summary>
	private IEnumerator checkEnemy(float dealyTime) {
		while (true) {
			yield return new WaitForSeconds(dealyTime);
			if (ArrEnemy.Count < _maxEnemy) {
				if (Character.GameMode == Character.eGameMode.basic) {	// 무한
					randomEnemy();
				}
				else if (Character.GameMode == Character.eGameMode.stage) {
					if (waveEnemy()) {
						break;
					}
				}
				else if (Character.GameMode == Character.eGameMode.dungeon) {
					if (IsBossDead) {
						break;
					}
					waveEnemy();
				}
			}
		}
	}
	
	/// <summary>
	/// Once every column of the wave has spawned, waits for ArrEnemy to empty before advancing.
	/// With a 3-row table (Length 15) the third advance makes _waveCount * 5 equal 15 and starts
	/// stageComplete. Otherwise the next row is seeded and spawning resumes after 3 s. Returns true
	/// only when it advances.
	/// </summary>
	private bool waveEnemy() {
		if (checkWaveCount()) {
			if (ArrEnemy.Count == 0) {
				StopCoroutine("checkEnemy");
				_waveCount++;
				if (Character.enemyWave.Length == _waveCount*5) {
					StartCoroutine(stageComplete());
				}
				else {
					_enemyWaveList.Clear();
					for (int i = 0; i < 5; i++) {
						_enemyCurWave[i] = 0;
						if (Character.enemyWave[_waveCount,i] > 0)
							_enemyWaveList.Add(i);
					}
					StartCoroutine("startCheckEnemy", 3f);
				}
				return true;
			}
		}
		else {
			makeWaveEnemy();
		}
		return false;
	}
	
	private IEnumerator startCheckEnemy(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		StartCoroutine("checkEnemy", 0.55f);
	}
	
	/// <summary>
	/// After the spawn, the column's count rises and the column leaves the list when it reaches its
	/// target, so a target of 2 drops it after the second spawn. The count rises even when
	/// createEnemy returns early after the boss dies.
	/// </summary>
	private void makeWaveEnemy() {
		int randIdx = _enemyWaveList[Random.Range(0, _enemyWaveList.Count)];
		if (Character.GameMode == Character.eGameMode.dungeon) {
			// 뎅포가 아닌 몹 우선 소환, 단 모두가 뎅포로 구성된 경우 뎅포 소환
			for (int i = 0; i < _enemyWaveList.Count; i++) {
				if (Character.enemyWave[_waveCount, _enemyWaveList[i]] != Character.ServantNum) {
					randIdx = _enemyWaveList[i];
					break;
				}
			}
		}


		createEnemy(Character.AppearList[randIdx]);


		_enemyCurWave[randIdx]++;
		if (_enemyCurWave[randIdx] == Character.enemyWave[_waveCount, randIdx])
			_enemyWaveList.Remove(randIdx);
	}
	
	/// <summary>
	/// Columns whose target is 0 match from the start, so only columns with enemies can keep a wave
	/// open.
	/// </summary>
	private bool checkWaveCount() {
		for (int i = 0; i < 5; i++) {
			if (_enemyCurWave[i] != Character.enemyWave[_waveCount,i])
				return false;
		}
		return true;
	}
	
	/// <summary>
	/// Closes the dungeon reward window and opens the results through StartGameInfo.
	/// </summary>
	public void OnUpReward(GameObject pGo) {
		GameSound.Play(GameSound.eType.itemGetRare);
		WBUtil.SetColorTween(pGo, Color.white, -1, -1);
		_winReward.SetActive(false);
		
		StartGameInfo();
	}
	
	/// <summary>
	/// Seeds Random with whole seconds since startup, then rolls 0 to 109: 0-2 blessed glyph (3 in
	/// 110), 3-5 jewel, 6-49 glyph (44 in 110), 50-109 a 1000 gold bonus (60 in 110). The window
	/// opens after 2 s with an overlay that blocks touches. It spins after 0.8 s more, and after
	/// 2.2 s the box opens and the confirm button appears.
	/// </summary>
	private IEnumerator dungeonComplete() {
		Random.seed = (int) Time.realtimeSinceStartup;
		
		int rand = Random.Range(0, 110);
		string imgName = string.Empty;
		if (rand < 3) {
			imgName = "icon_glyph1";
			WBSecurity.SetValue(WBSecurity.eInt.blessedGlyph, 1);
			WBData.ShopItemSave();
		}
		else if (rand < 6) {
			imgName = "icon_shop_jewel_1";
			WBSecurity.SetValue(WBSecurity.eInt.jewel, 1);
			WBData.SaveJewel();
		}
		else if (rand < 50) {
			imgName = "icon_glyph0";
			WBSecurity.SetValue(WBSecurity.eInt.glyph, 1);
			WBData.ShopItemSave();
		}
		else {
			imgName = "icon_shop_gold_1";
			WBSecurity.SetValue(WBSecurity.eInt.gameBonus, 1000);
		}
		
		PlayerCtr.StopCoroutine("hpRegen");
		PlayerCtr.GameEnd();
		yield return new WaitForSeconds(2.0f);
		
		showWindow(true);
		_winReward.SetActive(true);
		_winReward.transform.Find("IMG_Reward").GetComponent<UISprite>().spriteName = imgName;
		_rewardBtn = _winReward.transform.Find("BTN_Confirm").gameObject;
		_rewardBtn.SetActive(false);
		yield return new WaitForSeconds(0.8f);
		
		WBUtil.GameResultLabel(true, -18f);
		_winReward.transform.Find("Round").GetComponent<ObjectRotate>().enabled = true;
		
		yield return new WaitForSeconds(2.2f);
		
		_winReward.transform.Find("IMG_Box").GetComponent<UISprite>().spriteName = "treasure_1";
		GameSound.Play(GameSound.eType.reward);
		GameObject flash = Instantiate(WBSource.GetFx(WBSource.eFxs.upgrade), new Vector3(0, -0.4f, 0), Quaternion.identity) as GameObject;
		flash.transform.parent = _winReward.transform;
		
		_rewardBtn.SetActive(true);
	}
	
	/// <summary>
	/// Ends the leader's play, then shows the win label after 2 s and the result after another 2.8
	/// s.
	/// </summary>
	private IEnumerator stageComplete() {
		PlayerCtr.StopCoroutine("hpRegen");
		PlayerCtr.GameEnd();
		yield return new WaitForSeconds(2);
		
		WBUtil.GameResultLabel(true);
		yield return new WaitForSeconds(2.8f);
		
		gameComplete();
	}
	
	/// <summary>
	/// The best time is saved when none exists (0) or this run is faster, truncated to whole
	/// seconds. stageIdx is map * 5 + stage, so map 1 stage 2 is 7. Only clearing the frontier
	/// stage advances GameStageLevel.
	/// </summary>
	private void gameComplete() {
		int rcd = WBData.StageRecord[(int) Character.Map, Character.GameStage];
		if (rcd == 0 || rcd > _gamePlayTime) {
			WBData.StageRecord[(int) Character.Map, Character.GameStage] = (int) _gamePlayTime;
			WBData.StageRecordSave();
		}
		
		int stageIdx = (int) Character.Map * 5 + Character.GameStage;
		if (WBData.GameStageLevel == stageIdx) {
			// Each of the first three stages pays a flat 500 once, with Tutorial[6..8] marking it
			// paid.
			if (stageIdx < 3 && !WBData.Tutorial[(6+stageIdx)]) {
				WBSecurity.SetValue(WBSecurity.eInt.gameBonus, 500);
				WBData.Tutorial[(6+stageIdx)] = true;
				WBData.SetTutorial();
			}
			else {
				if (WBData.GameStageLevel < WBData.GetBestStage()) {
					// At the frontier, the full bonus is paid when it is also the best stage
					// reached, and 85% when below it. A replay of any other stage pays 40%.
					WBSecurity.SetValue(WBSecurity.eInt.gameBonus, (int) (getBonusGold() * 0.85f));
				}
				else {
					WBSecurity.SetValue(WBSecurity.eInt.gameBonus, getBonusGold());
				}
			}
			
			WBData.GameStageLevel++;
			if (WBData.GameStageLevel > WBData.GetBestStage()) {
				WBData.SetBestStage(WBData.GameStageLevel);
			}
		}
		else {
			WBSecurity.SetValue(WBSecurity.eInt.gameBonus, (int) (getBonusGold() * 0.4f));
		}
		
		StartGameInfo();
	}
	
	/// <summary>
	/// 50 + 60 per map index + 10 per stage; map 2 stage 3 gives 200, so 170 at 85% and 80 at 40%.
	/// </summary>
	private int getBonusGold() {
		return 50 + 60 * (int) Character.Map + Character.GameStage * 10;
	}
	
	private void randomEnemy() {
		// After five AppearList indices the enemy level rises and the index wraps to 0, so only
		// indices 0 to 4 are used.
		if (_waveCount == 5) {
			Character.EnemyLevel++;
			_waveCount = 0;
		}
		
		bool isNextMelee = checkMelee( Character.AppearList[_waveCount] );
		// 60% of the cap, truncated: a cap of 10 gives 6 and a cap of 9 gives 5. The same limit
		// caps ranged enemies.
		int maxMelee = (int) ((_maxEnemy * 6) * 0.1f);
		int curMelee = 0;
		int curLongr = 0;
		foreach (GameObject enemy in ArrEnemy) {
			// Live enemies are split by AttackRange under 5, while the candidates below are split
			// by checkMelee on the type.
			if (enemy.GetComponent<EnemyControl>().AttackRange < 5f) {
				curMelee++;
			}
			else {
				curLongr++;
			}
		}
		
		// Candidates come from at most the four previous indices, floored at 0.
		int minIdx = _waveCount - 4;
		if (minIdx < 0) minIdx = 0;
		
		bool createNext = false;
		// If the next type's class has room, half the time it spawns itself and otherwise a random
		// earlier index of the same class. If there is no room, a random earlier index of the
		// other class is used. Both fall back to the current index when there are no candidates,
		// as always happens at index 0.
		if (isNextMelee) {
			if (curMelee < maxMelee) {
				createNext = true;
			}
		}
		else {
			if (curLongr < maxMelee) {
				createNext = true;
			}
		}
		
		List<int> nextEnemy = new List<int>();
		if (createNext) {
			if (Random.Range(0, 2) == 0) {
				createEnemy( Character.AppearList[_waveCount] );
			}
			else {
				for (int i = minIdx; i < _waveCount; i++) {
					if (isNextMelee) {
						if ( checkMelee( Character.AppearList[i] ) ) {
							nextEnemy.Add(i);
						}
					}
					else {
						if ( !checkMelee( Character.AppearList[i] ) ) {
							nextEnemy.Add(i);
						}
					}
				}
				if (nextEnemy.Count == 0) {
					nextEnemy.Add(_waveCount);
				}
				int randIdx = Random.Range(0, nextEnemy.Count);
				createEnemy( Character.AppearList[ nextEnemy[randIdx] ] );
			}
		}
		else {
			for (int i = minIdx; i < _waveCount; i++) {
				if (isNextMelee) {
					if ( !checkMelee( Character.AppearList[i] ) ) {
						nextEnemy.Add(i);
					}
				}
				else {
					if ( checkMelee( Character.AppearList[i] ) ) {
						nextEnemy.Add(i);
					}
				}
			}
			if (nextEnemy.Count == 0) {
				nextEnemy.Add(_waveCount);
			}
			int randIdx = Random.Range(0, nextEnemy.Count);
			createEnemy( Character.AppearList[ nextEnemy[randIdx] ] );
		}
	}
	
	/// <summary>
	/// The four skeleton types count as ranged and every other type as melee.
	/// </summary>
	private bool checkMelee(Character.eEnemy enemyType) {
		switch (enemyType) {
		case Character.eEnemy.skelArcher: 
		case Character.eEnemy.skelSolider:
		case Character.eEnemy.skelMage:
		case Character.eEnemy.skelWizard:
			return false;
		default:
			return true;
		}
	}
	
	/// <summary>
	/// Retries until NavMesh.SamplePosition finds a point within 1 unit on area mask 1, with no
	/// attempt limit. demonGrunt and metalGolem land within 7 units of the leader, b1Skeleton at
	/// the hero spawn and the rest anywhere in the map rectangle.
	/// </summary>
	private void createEnemy(Character.eEnemy type) {
		if (IsBossDead) return;
		
		Vector3 navPos = Vector3.zero;
		float posx = 0;
		float posz = 0;
		while (true) {
			if (type == Character.eEnemy.demonGrunt || type == Character.eEnemy.metalGolem) {
				posx = Random.Range(Player.localPosition.x - 7, Player.localPosition.x + 7);
				posz = Random.Range(Player.localPosition.z - 7, Player.localPosition.z + 7);
			}
			else if (type == Character.eEnemy.b1Skeleton) {
				posx = Character.GetMapHeroPos().x;
				posz = Character.GetMapHeroPos().z;
			}
			else {
				posx = Random.Range(_mapPosition.xMin, _mapPosition.xMax);
				posz = Random.Range(_mapPosition.yMin, _mapPosition.yMax);
			}
			navPos = new Vector3(posx, 0, posz);
			if (NavMesh.SamplePosition(navPos, out _navhit, 1.0f, 1)) {
				navPos = _navhit.position;
				break;
			}
		}

		// Placed at height 10 until delayCreateEnemy lowers it. The fallback object is named after
		// its type because delayCreateEnemy picks effects by comparing enemy.name with the type
		// name.
		GameObject enemyObj = ObjectPoolEnemy.enemy.GetObjectForType(Character.GetEnemyTypeName(type), new Vector3(navPos.x, 10, navPos.z), Quaternion.identity, true);
		if (!enemyObj) {
			enemyObj = ObjectPoolEnemy.enemy.GetObjectForType(Character.GetEnemyTypeName(type), new Vector3(navPos.x, 10, navPos.z), Quaternion.identity, false);
			enemyObj.name = Character.GetEnemyTypeName(type);
		}
		
		ArrEnemy.Add(enemyObj);

		if (type == Character.eEnemy.demonGrunt) {
			GameObject warp = Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_warpRoundEpic), navPos, Quaternion.identity) as GameObject;
			Destroy(warp, 2.48f);
		}
		else if (type == Character.eEnemy.b1Skeleton) {
			GameObject warp = Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_warpRoundEpic), navPos, Quaternion.identity) as GameObject;
			warp.transform.localScale = new Vector3(2.1f, 1.0f, 2.1f);
			Destroy(warp, 2.48f);
		}
		else if (type == Character.eEnemy.metalGolem) {
			GameObject warp = Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_warpRoundMetal), navPos, Quaternion.identity) as GameObject;
			Destroy(warp, 2.48f);    
		}
		else {
			GameObject warp = Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_warpRound), navPos, Quaternion.identity) as GameObject;
			iTween.ScaleTo(warp, iTween.Hash("x", 1.2f, "z", 1.2f, "time", 0.25f, "looptype", iTween.LoopType.pingPong));
			Destroy(warp, 2.48f);
		}
			
		StartCoroutine("delayCreateEnemy", enemyObj);
		
		// In basic mode, reaching AppearEnemyNum for the current index clears the pool's stored
		// objects and moves to the next index.
		if (Character.GameMode == Character.eGameMode.basic) {
			_createdCount++;
			if (_createdCount == Character.AppearEnemyNum[_waveCount]) {
				ObjectPoolEnemy.enemy.PooledRemoveAll();
				_waveCount++;
				_createdCount = 0;
			}
		}
	}
	
	/// <summary>
	/// Records the ground position and waits 2.5 s, matching the 2.48 s warp effect, then plays the
	/// arrival effect. After 0.3 s more it lowers the enemy and enables EnemyControl and
	/// NavMeshAgent, so the enemy stays inert until then.
	/// </summary>
	private IEnumerator delayCreateEnemy(GameObject enemy) {
		Vector3 enemyPos = new Vector3(enemy.transform.position.x, 0, enemy.transform.position.z);

		yield return new WaitForSeconds(2.5f);
		
		//effect
		if (enemy.name == Character.GetEnemyTypeName(Character.eEnemy.demonGrunt) || enemy.name == Character.GetEnemyTypeName(Character.eEnemy.metalGolem)) {
			GameObject drop = WBSource.GetEnemyRes(WBSource.eEnemyRes.a_demonDrop);
			Instantiate(drop, new Vector3(enemy.transform.localPosition.x, 8.0f, enemy.transform.localPosition.z), drop.transform.rotation);
			GameSound.PlayWhenNone(GameSound.eType.explosionHuge);
		}
		else {
			GameObject flash = Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.f_warpCylinder), enemyPos, Quaternion.identity) as GameObject;
			if (enemy.name == Character.GetEnemyTypeName(Character.eEnemy.b1Skeleton)) {
				flash.transform.localScale = new Vector3(4, 1, 4);
				iTween.ScaleTo(flash, iTween.Hash("y", 3, "time", 0.49f, "looptype", iTween.LoopType.pingPong));
			}
			else {
				iTween.ScaleTo(flash, iTween.Hash("y", 3, "time", 0.49f, "looptype", iTween.LoopType.pingPong));
			}
			Destroy(flash, 1);
		}
		yield return new WaitForSeconds(0.3f);
		
		enemy.transform.position = enemyPos;
		
		EnemyControl ec = enemy.GetComponent<EnemyControl>();
		ec.enabled = true;
		enemy.GetComponent<NavMeshAgent>().enabled = true;
		if (!PlayerCtr.IsDead)
			enemy.transform.LookAt(Player);
		
		if (enemy.name == Character.GetEnemyTypeName(Character.eEnemy.demonGrunt) || enemy.name == Character.GetEnemyTypeName(Character.eEnemy.metalGolem)) {
			Instantiate(WBSource.GetEnemyRes(WBSource.eEnemyRes.a_demonDropBoom), enemy.transform.position, Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Drops loot and adds a session bonus of (gold - 6) / 1.7 truncated, at least 1: gold 23 gives
	/// 10 and gold 6 gives 1. The remaining label exists only in stage mode, so it is checked
	/// before use.
	/// </summary>
	public void RemoveEnemy(GameObject enemy) {
		int gold = enemy.GetComponent<EnemyControl>().Gold;
		createDrop(enemy.transform.position, gold);
		_totalKillCount++;
		
		gold = (int) ((gold - 6) / 1.7f);
		if (gold < 1) {
			WBSecurity.SetValue(WBSecurity.eInt.gameBonus, 1);
		}
		else {
			WBSecurity.SetValue(WBSecurity.eInt.gameBonus, gold);
		}
		
		scoreCount();
		ArrEnemy.Remove(enemy);
		if (_labelRemain) {
			_labelRemain.text = WBLanguage.GetGameInfo(8) + (_totalEnemy - _totalKillCount).ToString();
		}
	}
	
	/// <summary>
	/// Only basic mode shows the score label.
	/// </summary>
	private void scoreCount() {
		if (Character.GameMode == Character.eGameMode.basic) {
			_labelScore.text = GameScore.ToString();
		}
	}

	#endregion
	
	#region Upgrade, Info, Pause, Complete
	public void StartSkillUpgrade() {
		GetComponent<SkillUpgrade>().UpgradeStart(true);
	}
	
	/// <summary>
	/// Ignored while the overlay shows another window or a skill upgrade is open.
	/// </summary>
	public void StartInfo() {
		if (ImgBlack.activeSelf) return;
		if (SkillUpgrade.ActiveSkillUpgrade) return;
		GameSound.Play(GameSound.eType.btnBase);
		
		GetComponent<SkillUpgrade>().UpgradeStart(false);
	}
	
	/// <summary>
	/// The active overlay means another window is open, so the press is ignored.
	/// </summary>
	public void OnDwPause() {
		if (ImgBlack.activeSelf) return;
		GameSound.Play(GameSound.eType.btnBase);
		
		pause();
	}
	
	/// <summary>
	/// Time scale 0 freezes movement and every scaled wait, including the spawn and drop
	/// coroutines.
	/// </summary>
	private void pause() {
		Time.timeScale = 0f;
		_winPause.SetActive(true);
		WBUtil.SetAlphaTween(_winPause, 0, 1, 0, 0.5f);
		showWindow();
	}
	
	public void OnDwSpellClose(GameObject pGo) {
		if (!_pauseExit)
			WBUtil.SetColorTween(pGo, _onDwColGray, -1, -1);
	}
	
	/// <summary>
	/// Pauses time, opens the results and writes the stats, then passes the session bonus to the
	/// stored gold and saves. It then sets up the xp bar per mode and arranges the buttons by death
	/// and tutorial state.
	/// </summary>
	public void StartGameInfo() {
		Time.timeScale = 0f;
		_winInfo.transform.localPosition = new Vector3(0, 0, 0);
		_winInfo.SetActive(true);
		
		if (Character.GameMode == Character.eGameMode.basic || Character.GameMode == Character.eGameMode.stage) {
			// Rounds the score up to the next multiple of 10, and an exact multiple also rises by
			// 10: 123 and 120 both become 130.
			GameScore += 10 - GameScore%10;
			scoreCount();
		}
		
		GameObject[] infoLabel = new GameObject[8];
		
		infoLabel[0] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Time");
		infoLabel[0].transform.Find("text").GetComponent<UILabel>().text = string.Format("{0:D2} : {1:D2}", (int) _gamePlayTime / 60, (int) _gamePlayTime % 60);
		
		infoLabel[1] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Kills");
		infoLabel[1].transform.Find("text").GetComponent<UILabel>().text = _totalKillCount.ToString();
		
		infoLabel[2] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Normal");
		// Normal kills are all kills minus the three bonus tiers; GameBonus[0] is Perfect, [1]
		// Great and [2] Good.
		infoLabel[2].transform.Find("text").GetComponent<UILabel>().text = (_totalKillCount - GameBonus[0] - GameBonus[1] - GameBonus[2]).ToString();
		
		infoLabel[3] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Good");
		infoLabel[3].transform.Find("text").GetComponent<UILabel>().text = GameBonus[2].ToString();
		
		infoLabel[4] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Great");
		infoLabel[4].transform.Find("text").GetComponent<UILabel>().text = GameBonus[1].ToString();
		
		infoLabel[5] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Perfect");
		infoLabel[5].transform.Find("text").GetComponent<UILabel>().text = GameBonus[0].ToString();
		
		infoLabel[6] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Score");
		infoLabel[6].transform.Find("text").GetComponent<UILabel>().text = GameScore.ToString();
		
		
		infoLabel[7] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/LABEL_Gold");
		GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/IMG_Hero").GetComponent<UISprite>().spriteName = Character.GetPlayerIconFileName(Character.Player);
		
		// The shown gold is earned plus bonus with the bonus in brackets, so 120 earned and 40
		// bonus reads 160(B+40).
		int calcGold = WBSecurity.GetValue(WBSecurity.eInt.gameBonus);
		if (calcGold > 0) {
			infoLabel[7].transform.Find("text").GetComponent<UILabel>().text = (_gameGoldEarn + calcGold) + "(B+" + calcGold + ")";
		}
		else {
			infoLabel[7].transform.Find("text").GetComponent<UILabel>().text = _gameGoldEarn.ToString();
		}
		
		WBUtil.SetAlphaTween(_winInfo, 0, 1, 0, 0.5f);
		showWindow();
		
		WBSecurity.SetValue(WBSecurity.eInt.gold, calcGold);
		WBData.Save();
		
		if (Character.GameMode == Character.eGameMode.dungeon) {
			_infoGameLevel.text = "Lv. " + (PlayerCtr.PlayerLevel + 1);
			if (PlayerCtr.PlayerLevel < Character.PlayerMaxLevel) {
				_infoGameXp.transform.localScale = new Vector3(294 * (WBData.GameXp / XpTarget[PlayerCtr.PlayerLevel]), 22, 0);
			}
			else {
				_infoGameXp.transform.localScale = new Vector3(0, 22, 0);
			}
			
			if (!PlayerCtr.IsDead) {
				WBSecurity.SetValue(WBSecurity.eInt.epicTimer, WBSecurity.GetCash(WBSecurity.eCash.epicSuccess), true);
			}
		}
		else {
			if (Character.GameMode == Character.eGameMode.stage) {
				WBData.CharacterSave(Character.Player);
			}
			else if (Character.GameMode == Character.eGameMode.basic) {
				// Basic mode starts the bar two levels below the reached level (at least 0) and
				// empty, so ActionXp animates up: PlayerLevel 5 starts the label at Lv. 4.
				_oldGameLevel = PlayerCtr.PlayerLevel - 2;
				_oldGameXp = 0;
				if (_oldGameLevel < 0)
					_oldGameLevel = 0;
				
				_infoGameLevel.text = "Lv. " + (_oldGameLevel + 1);
				_infoGameXp.transform.localScale = new Vector3(0, 22, 0);
				
				if (GameScore > 0) {
					if (WBData.BattleScore[(int) Character.Map] < GameScore) {
						WBData.BattleScore[(int) Character.Map] = GameScore;
						WBData.BattleScoreSave();
					}
					WBGameCenter.ReportScore("StarHeroesPoint", GameScore);
				}
			}
			
			WBUtil.SetScaleTween(_infoGameXp, _infoGameXp.transform.localScale, _infoGameXp.transform.localScale, 0, 0.5f);
			
			if (GameScore > 0) {
				UpgradeScene.RankOrder = WBData.RankAdd(Character.Player, GameScore, WBData.GameLevel, WBData.GetCharacterGameitemAverage(), (int) Character.Map);
				WBData.RankSave();
				
				// for Facebook sdk
				if (UpgradeScene.RankOrder == 0) {
					// Packs score, hero and level into one number: score 120, hero 1, level 3,
					// average 4 gives 1,200,000 + 11,000 + 130 + 4 = 1,211,134.
					int posScore = 0;
					posScore += (GameScore/10) * 100000;
					posScore += ((int) Character.Player + 10) * 1000;
					posScore += (WBData.GameLevel + 10) * 10;
					posScore += WBData.GetCharacterGameitemAverage();
					WBData.FacebookScoreSave(posScore);
				}
			}
		}
		
		GameObject leftBtn = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/BTN_Left");
		GameObject rightBtn = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info/BTN_Right");
		
		// A dead dungeon leader gets only the centred right button. Another dead leader gets a
		// relabelled left button. A living leader keeps the left button only when tutorials 2, 3
		// and 4 are done and 13 is not, and otherwise the right button is centred.
		if (PlayerCtr.IsDead) {
			if (Character.GameMode == Character.eGameMode.dungeon) {
				leftBtn.SetActive(false);
				rightBtn.transform.localPosition = new Vector3(0, rightBtn.transform.localPosition.y, 0);
			}
			else {
				leftBtn.transform.Find("Label").GetComponent<UILabel>().text = WBLanguage.GetGameBtn(4);
			}
		}
		else if (!PlayerCtr.IsDead) {
			leftBtn.transform.Find("Label").GetComponent<UILabel>().text = WBLanguage.GetGameBtn(3);
			if (WBData.Tutorial[2] && WBData.Tutorial[3] && WBData.Tutorial[4] && !WBData.Tutorial[13]) {
				leftBtn.transform.Find("Label").GetComponent<UILabel>().text = WBLanguage.GetGameBtn(3);
			}
			else {
				leftBtn.SetActive(false);
				rightBtn.transform.localPosition = new Vector3(0, rightBtn.transform.localPosition.y, 0);
				if (WBData.Tutorial[13])
					rightBtn.transform.Find("Label").GetComponent<UILabel>().text = WBLanguage.GetGameBtn(6);
				else
					rightBtn.transform.Find("Label").GetComponent<UILabel>().text = WBLanguage.GetGameBtn(5);
			}
		}
	}
	
	/// <summary>
	/// One step of the results xp animation per call. At the new level it tweens to the current
	/// fraction and clears callWhenFinished so the steps stop. Below it, it fills the bar, raises
	/// _oldGameLevel and leaves the callback in place. Dungeon mode leaves newLevel at 0.
	/// </summary>
	public void ActionXp() {
		_infoGameLevel.text = "Lv. " + (_oldGameLevel + 1);
		
		int newLevel = 0;
		if (Character.GameMode == Character.eGameMode.stage) {
			newLevel = WBData.GameLevel;
		}
		else if (Character.GameMode == Character.eGameMode.basic) {
			newLevel = PlayerCtr.PlayerLevel;
		}
		
		if (_oldGameLevel < Character.PlayerMaxLevel) {
			if (_oldGameLevel == newLevel) {
				Vector3 target;
				if (newLevel == Character.PlayerMaxLevel) {
					target = new Vector3(0, 22, 0);
				}
				else {
					target = new Vector3(294 * (WBData.GameXp / XpTarget[newLevel]), 22, 0);
				}
				if (_oldGameXp > 0) {
					WBUtil.SetScaleTween(_infoGameXp,
					                     _infoGameXp.transform.localScale,
					                     target, 0f, xpDuration(target.x - _infoGameXp.transform.localScale.x));
				}
				else {
					WBUtil.SetScaleTween(_infoGameXp,
					                     xpEmpty, target, 0f, xpDuration(target.x));
				}
				_infoGameXp.callWhenFinished = string.Empty;
			}
			else {
				if (_oldGameXp > 0) {
					WBUtil.SetScaleTween(_infoGameXp,
					                     _infoGameXp.transform.localScale,
					                     xpFull, 0f, xpDuration(294 - _infoGameXp.transform.localScale.x));
				}
				else {
					WBUtil.SetScaleTween(_infoGameXp, xpEmpty, xpFull, 0f, 0.5f);
				}
				
				_oldGameXp = 0;
				_oldGameLevel++;
			}
		}
		else {
			WBUtil.SetScaleTween(_infoGameXp, xpEmpty, xpEmpty, 0f, 0);
		}
		
		GameSound.Play(GameSound.eType.resultExp);
	}
	
	/// <summary>
	/// Duration scales with distance: a full 294 width takes 0.5 s and half takes 0.25 s.
	/// </summary>
	private float xpDuration(float gap) {
		return gap / 294 * 0.5f;
	}
	#endregion
	
	#region potion & swith
	/// <summary>
	/// Only works while alive and unpaused. Each potion uses one owned item, saves, and disables
	/// its button collider, so it can be used once per session. The first drink starts the drink
	/// tutorial. The sound plays even when none is owned.
	/// </summary>
	public void OnUpPotion(GameObject pGo) {
		if (!PlayerCtr.IsDead && Time.timeScale > 0) {
			if (pGo.name.Contains("Hp")) {
				if (WBData.ShopItem[1] > 0) {
					WBData.ShopItem[1]--;
					WBData.ShopItemSave();
					PlayerCtr.SetHeal(WBLanguage.HP_POTION_TIME);
					GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Hp").collider.enabled = false;
				}
			}
			else if (pGo.name.Contains("Drink")) {
				if (WBData.ShopItem[0] > 0) {
					WBData.ShopItem[0]--;
					WBData.ShopItemSave();
					PlayerCtr.StartDrink();
					GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Drink").collider.enabled = false;
					if (!WBData.Tutorial[5]) {
						GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Drink/Tutorial/IMG_Finger")
							.GetComponent<UISprite>().enabled = false;
						StartCoroutine("tutorialStart", Character.eTutorial.t6);
					}
				}
			}
			
			GameSound.Play(GameSound.eType.potion);
		}
	}
	
	public void OnDwPotion(GameObject pGo) {
		if (Time.timeScale > 0) {
			WBUtil.SetColorTween(pGo, _onDwColGray, -1, -1);
		}
	}
	
	public void OnDwGray(GameObject pGo) {
		WBUtil.SetColorTween(pGo, _onDwColGray, -1, -1);
	}
	
	/// <summary>
	/// Buttons pass false; SetSwapLeader passes true for the same call.
	/// </summary>
	public void OnDwSkill1() {
		PlayerCtr.UseSkill(1, false);
	}
	
	public void OnDwSkill2() {
		PlayerCtr.UseSkill(2, false);
	}
	
	public void OnDwSkill3() {
		PlayerCtr.UseSkill(3, false);
	}

	/// <summary>
	/// Routes every results and pause button. The Confirm button opens the quit dialog, and Resume
	/// inside that dialog only fades it. Resume restores time through the 1 s pause exit; any other
	/// button restores it at once and leaves the scene. IsQuitting blocks a second leave.
	/// </summary>
	public void OnUpNextScene(GameObject pGo) {
		if (IsQuitting) return;
		
		WBUtil.SetColorTween(pGo, Color.white, -1, -1);

		if (pGo.name.Contains("Confirm")) {
			GameSound.Play(GameSound.eType.abilSelect);
			_winConfirm.SetActive(true);
			_winConfirm.transform.Find("BTN_Resume").collider.enabled = true;
			WBUtil.SetAlphaTween(_winConfirm, 0, 1, 0, 0.25f);
		}
		else if (pGo.transform.parent.name == "WIN_Confirm" && pGo.name.Contains("Resume")) {
			_winConfirm.transform.Find("BTN_Resume").collider.enabled = false;
			WBUtil.SetAlphaTween(_winConfirm, 1, 0, 0, 0.25f);
		}
		else {
			if (pGo.name.Contains("Resume")) {
				GameSound.Play(GameSound.eType.abilSelect);
				// Update closes the windows and restores time one real second from now.
				_pauseTime = Time.realtimeSinceStartup + 1f;
				WBUtil.SetAlphaTween(_winPause, 1, 0, 0, 0.25f);
				closeWindow();
				_pauseExit = true;
			}
			else {
				// Time resumes before delayGoHome starts, since its scaled wait would never end at
				// time scale 0.
				Time.timeScale = 1f;
				if (pGo.name.Contains("Right")) {
					if (Character.GameMode == Character.eGameMode.basic) {
						UpgradeScene.StartMenu = UpgradeScene.eMenu.rankLocal;
					}
					else if (Character.GameMode == Character.eGameMode.dungeon) {
						UpgradeScene.StartMenu = UpgradeScene.eMenu.epic;
					}
					else {
						UpgradeScene.StartMenu = UpgradeScene.eMenu.ability;
					}
				}
				else if (pGo.name.Contains("Left")) {
					if (PlayerCtr.IsDead)
						UpgradeScene.StartMenu = UpgradeScene.eMenu.mapSelect;
					else
						UpgradeScene.StartMenu = UpgradeScene.eMenu.hero;
				}
				else {
					UpgradeScene.StartMenu = UpgradeScene.eMenu.hero;
				}

                StartCoroutine("delayGoHome", 0.3f);
			}
		}
	}
	
	/// <summary>
	/// Runs after the dialog fades and hides it only when it was dismissed through its own Resume.
	/// </summary>
	public void CloseWinConfirm() {
		if (!_winConfirm.transform.Find("BTN_Resume").collider.enabled) {
			_winConfirm.SetActive(false);
		}
	}
	
	/// <summary>
	/// IsQuitting is raised before the wait so presses during the 0.3 s are ignored. mapSelect
	/// reloads the current map's scene. Anything else goes to UpgradeScene, saving epic time first
	/// in dungeon mode.
	/// </summary>
	private IEnumerator delayGoHome(float delayTime) {
		IsQuitting = true;
		GameSound.Play(GameSound.eType.btnBase);
		
		yield return new WaitForSeconds(delayTime);
		
		if (UpgradeScene.StartMenu == UpgradeScene.eMenu.mapSelect) {
			switch(Character.Map) {
			case Character.eMap.grass:
				LoadingScene.NextScene("GameSceneGrass");
				break;
			case Character.eMap.water:
				LoadingScene.NextScene("GameSceneWater");
				break;
			case Character.eMap.temple:
				LoadingScene.NextScene("GameSceneTemple");
				break;
			case Character.eMap.ceme:
				LoadingScene.NextScene("GameSceneCeme");
				break;
			case Character.eMap.fire:
				LoadingScene.NextScene("GameSceneFire");
				break;
			case Character.eMap.metal:
				LoadingScene.NextScene("GameSceneMetal");
				break;
			}
		}
		else {
			if (Character.GameMode == Character.eGameMode.dungeon) {
				WBData.EpicTimeSave();
			}
			LoadingScene.NextScene("UpgradeScene");
		}
	}
	#endregion
	
	#region subwindow
	/// <summary>
	/// The overlay's collider is enabled only when isCol is true, as in the dungeon reward, so it
	/// blocks touches beneath. The joystick fades and bottom-right button offsets stop reacting.
	/// </summary>
	public void showWindow(bool isCol = false) {
		ImgBlack.SetActive(true);
		ImgBlack.collider.enabled = isCol;
		WBUtil.SetAlphaTween(ImgBlack, 0, 1, 0, 0.5f);
		
		WBUtil.SetAlphaTween(_joystick, 1, 0, 0, 0.2f);
		UIButtonOffset[] uiBtn = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight").GetComponentsInChildren<UIButtonOffset>();
		foreach (UIButtonOffset uibt in uiBtn) {
			uibt.enabled = false;
		}
	}
	
	/// <summary>
	/// Reverses showWindow with short delays; it leaves the overlay active, so Update or its
	/// callers deactivate it.
	/// </summary>
	public void closeWindow() {
		WBUtil.SetAlphaTween(_joystick, 0, 1, 0.5f, 0.2f);
		WBUtil.SetAlphaTween(ImgBlack, 1, 0, 0.2f, 0.5f);
		UIButtonOffset[] uiBtn = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight").GetComponentsInChildren<UIButtonOffset>();
		foreach (UIButtonOffset uibt in uiBtn) {
			uibt.enabled = true;
		}
	}
	#endregion
	
	#region tutorial
	/// <summary>
	/// t2 waits 5 scaled seconds; any other value is treated as the drink tutorial. Each marks its
	/// flag, saves, then pauses time and shows the window.
	/// </summary>
	private IEnumerator tutorialStart(Character.eTutorial eTuto) {
		if (eTuto == Character.eTutorial.t2) {
			yield return new WaitForSeconds(5);
            WBData.Tutorial[1] = true;
			_winTutorial.transform.Find("LABEL_Tutorial").GetComponent<UILabel>().text = WBLanguage.GetGameInfo(9);
		} else {
            WBData.Tutorial[5] = true;
			_winTutorial.transform.Find("IMG_TutorialBack").GetComponent<UISprite>().spriteName = "tuto_explain_2";
			_winTutorial.transform.Find("LABEL_Tutorial").GetComponent<UILabel>().text = WBLanguage.GetGameInfo(10);
		}

		WBData.SetTutorial();
		Time.timeScale = 0f;
		_winTutorial.SetActive(true);
		WBUtil.SetAlphaTween(_winTutorial, 0, 1, 0, 0.5f);
		showWindow();
	}

	/// <summary>
	/// Shows the finger hint only if a drink is still owned after the delay.
	/// </summary>
	private IEnumerator tutorialDrink(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		if (WBData.ShopItem[0] > 0) {
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Drink/Tutorial/IMG_Finger")
				.GetComponent<UISprite>().enabled = true;
		}
	}
	
	/// <summary>
	/// Uses the same one-second real-time exit as Resume in the pause window.
	/// </summary>
	public void OnTutorialExit(GameObject pGo) {
		GameSound.Play(GameSound.eType.btnBase);
		WBUtil.SetColorTween(pGo, Color.white, -1, -1);
		WBUtil.SetAlphaTween(_winTutorial, 1, 0, 0, 0.25f);
		_pauseTime = Time.realtimeSinceStartup + 1f;
		_pauseExit = true;
		closeWindow();
	}
	#endregion
	
	#region menu only unity editor
	/// <summary>
	/// lockskill starts at 1 plus the number of skills already unlocked. The first three skills go
	/// to level 4, each missing skill button is unlocked with the next number, and the level is set
	/// past the maximum.
	/// </summary>
	public void OnClickAllSkill() {
        int lockskill = 1;
		for (int i = 0; i < SkillUpgrade.SkillLevel.Length; i++) {
			if (SkillUpgrade.SkillLevel[i] > 0)
                lockskill++;
		}
	
		for (int i = 0; i < 3; i++) {
			SkillUpgrade.SkillLevel[i] = 4;
			if (GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk" + (i + 1)) == null)
                PlayerCtr.UndoSkillLock(i, lockskill++);
		}
		
		PlayerCtr.PlayerLevel = Character.PlayerMaxLevel + 1;
		if (IsHighQuality)
			GameObject.Find("UI Root (2D)/Camera/Panel/AnchorTopLeft/UI_Stat/IMG_UiXp").GetComponent<UIFilledSprite>().fillAmount = 0;
	}
	
	public void OnGameItem() {
		StartSkillUpgrade();
	}
	#endregion
	
    // OnApplicationFocus 의 경우 처리가 좀 어렵다
    void OnApplicationPause(bool pauseStat) {
		// On backgrounding, shows the pause window so play does not carry on when the app returns.
		if (pauseStat) {
			if (!ImgBlack.activeSelf && !PlayerCtr.IsDead) { // popup 에 의해 pause 호출되는 경우는 무시한다
				pause();
			}
		}
	}
}

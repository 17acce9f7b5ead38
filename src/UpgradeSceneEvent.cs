/*
 * Handles the upgrade lobby screen's buttons, popups and toggles, turning taps into calls on the
 * UpgradeScene component found in Awake and into reads and writes of the shared WBData,
 * WBSecurity, Character and GameScene statics. Awake caches widgets by scene path while they are
 * still active and builds the stage and team panels from saved progress; Start then hides the
 * popups. The dark backdrop works as a single modal lock: popupOpen refuses to open a second popup
 * while it shows, and popupClose fades it out and deactivates the popups together. The team
 * section keeps three party slots in GameScene.ArrPartyNum, with -1 for empty. For the selected
 * slot it shows six game items, whose level in WBData.GameItem[i,2] can be raised by spending
 * glyphs on a chance roll. Map buttons set Character.Map and the game mode and load a game scene,
 * while quest links store a pending reward that OnApplicationPause pays when the app resumes.
 */
using UnityEngine;
using System.Collections;
using System;

public class UpgradeSceneEvent : MonoBehaviour
{
	/// <summary>
	/// Dark backdrop behind the POPUP group; popupOpen and goMainMenu read its activeSelf to tell
	/// whether any popup is currently showing.
	/// </summary>
	private GameObject _popupBlack;
	private GameObject _popupTeam;
	private GameObject _popupInfo;
	private GameObject _popupStat;
	private GameObject _popupQuest;
	private GameObject _popupExit;
	private GameObject _popupGlyph;
	private GameObject _popupGlyphInfo;
	private GameObject _tutorial4;
	/// <summary>
	/// Badge on the quest button; DisableQuest switches it on while at least one of the three
	/// quests is unfinished.
	/// </summary>
	private GameObject _questNew;
	
	private UISprite _mapBanner;
	private UILabel _mapLabel;
	
	private UISprite _teamHeroSelBox;
	private UISprite _teamItemSelBox;
	private UISprite _teamSelectItem;
	
	private UISprite _glyphStatItem;
	private Transform _glyphUpgrade;							//글리프 강화 Pop-up
	
	/// <summary>
	/// Stat popup labels: the row is the stat slot 0..9 set up in Awake, column 0 holds the base
	/// value and column 1 the item bonus; column 1 stays null for rows whose prefab has no
	/// LABEL_Add child.
	/// </summary>
	private UILabel[,] _upStatList = new UILabel[10,2];
	/// <summary>
	/// Per-hero widgets of the team-hero popup, indexed the same way as Character.PlayerList.
	/// </summary>
	private UISprite[] _teamHeroIcon = new UISprite[Character.PlayerList.Length];
	private UILabel[] _teamHeroLevel = new UILabel[Character.PlayerList.Length];
	private UILabel[] _teamHeroLimit = new UILabel[Character.PlayerList.Length];
	/// <summary>
	/// Glyph count labels in the item shop grid, 0 for the plain glyph and 1 for the blessed one;
	/// OnUpGlyphItemUp keeps them equal to the popup counts.
	/// </summary>
	private UILabel[] _itemGlyphCount = new UILabel[2];
	private GameObject _teamItemUpgrade;
	
	/// <summary>
	/// Quest whose jewel reward waits for the app to resume; eTutorial.max means nothing is
	/// pending.
	/// </summary>
	private Character.eTutorial _questMode = Character.eTutorial.max;
	
	private UpgradeScene UP;
	/// <summary>
	/// Selected team slot, 1-based (1..3), so ArrPartyNum is always indexed with _teamHeroNum-1.
	/// </summary>
	private int _teamHeroNum;
	/// <summary>
	/// 0-based index of the game item shown in GameItemInfo, parsed from a GameItemN button name;
	/// glyph upgrades act on this item.
	/// </summary>
	private int _selectGameItem;
	
	/// <summary>
	/// Outcome of the last glyph roll, written by OnUpGlyphItemUp and read afterwards by
	/// completeUpgrade and OnUpUpgradeOk.
	/// </summary>
	private bool _itemUpgradeSuccess;
	/// <summary>
	/// Base title of the upgrade overlay, to which upgradeTitleAction appends animated dots.
	/// </summary>
	private string upgradeTitle;
	
	private UILabel _epicTimeLabel;
	private GameObject _epicTimeCover;
	
	/// <summary>
	/// Effect created after the last successful upgrade; glyphUpgrading destroys it when the next
	/// attempt starts.
	/// </summary>
	private GameObject fxUpgradeArm;
	
	/// <summary>
	/// Stays false until the option button is first pressed, so OnSoundEffect ignores toggle
	/// callbacks that arrive before then.
	/// </summary>
	private bool _effectSound;
	
	/// <summary>
	/// White restores a button's tint on release; the gray below is the pressed or disabled tint.
	/// </summary>
	private Color _onUpColWhite = new Color(1.0f, 1.0f, 1.0f);
	private Color _onDwColGray = new Color(0.35f, 0.35f, 0.35f);
	
	void Awake()
	{
		// GameObject.Find returns only active objects, so every widget is looked up here before
		// Start deactivates the popups; later code uses these cached references instead of finding
		// the hidden popups again.
		UP = GameObject.Find("UpgradeScene").GetComponent<UpgradeScene>();
		
		_popupBlack = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP");
		_popupTeam = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/TeamHeroes");
		_popupInfo = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Window");
		_popupStat = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat");
		_popupQuest = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Quest");
		_popupExit = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/EXIT");
		_popupGlyph = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph");
		_popupGlyphInfo = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/GlyphInfo");
		
		_tutorial4 = GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero2/Tutorial4/IMG_Finger");
		
		_questNew = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TOP/BTN_Quest/IMG_DocuNew");
		
		_mapBanner = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP/Banner/Background").GetComponent<UISprite>();
		_mapLabel = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP/Banner/Label").GetComponent<UILabel>();
		
		_teamHeroSelBox = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/IMG_SelBox").GetComponent<UISprite>();
		_teamItemSelBox = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/IMG_ItemBox").GetComponent<UISprite>();
		_teamSelectItem = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/GameItemInfo/IMG_Item").GetComponent<UISprite>();
		
		_glyphStatItem = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph/GlyphStats/IMG_Item").GetComponent<UISprite>();
		_glyphUpgrade = GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph/GlyphUpgrade").transform;
		
		_teamItemUpgrade = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/GameItemInfo/BTN_Upgrade");
		
		_itemGlyphCount[0] = GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/Item/ItemPanel/Grid/Glyph1/LABEL_Count").GetComponent<UILabel>();
		_itemGlyphCount[1] = GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/Item/ItemPanel/Grid/Glyph2/LABEL_Count").GetComponent<UILabel>();
		
		// 내 히어로 능력치
		setStatList (0, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_DPS").transform);
		// The row numbers fixed here are the ones upgradeGameItem writes: 0-2 from the attack
		// item, 3-4 ability, 5-6 critical, 7 armor, 8 movement, and 9 the HP value set in
		// OnUpStat.
		setStatList (1, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_ATD").transform);
		setStatList (2, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_ATS").transform);
		setStatList (3, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_ABP").transform);
		setStatList (4, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_CDR").transform);
		setStatList (5, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_CRR").transform);
		setStatList (6, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_CRD").transform);
		setStatList (7, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_AMR").transform);
		setStatList (8, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_MOV").transform);
		setStatList (9, GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_MXT").transform);
		
		// 팀영웅 초기화
		for (int i = 0; i < Character.PlayerList.Length; i++) {
			// Popup rows are named Hero1..HeroN, one for each entry of Character.PlayerList.
			Transform _heroRow = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/TeamHeroes/Hero" + (i+1)).transform;
			_teamHeroIcon[i] = _heroRow.Find ("IMG").GetComponent<UISprite>();
			_teamHeroLevel[i] = _heroRow.Find ("LABEL_Level").GetComponent<UILabel>();
			_teamHeroLimit[i] = _heroRow.Find ("LABEL_Limit").GetComponent<UILabel>();
		}
		
		// 스테이지 버튼 초기화
		int _stageMax = WBData.GetBestStage();
		// Each map holds five stages, so the best stage divided by 5 is the highest map index
		// reached; for example best stage 12 gives 2, allowing maps 0..2.
		int _lastOpenMap = _stageMax / 5;
		for (int i = 0; i < 6; i++) {
			Transform _wMap = GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/MapBattle/BattlePanel/Grid/WIN_Map" + (i+1)).transform;
			bool _buttonOn = false;
			// Map 0 is always eligible and a later map also needs a positive score on the map
			// before it; the cover is removed and the start button enabled only when that holds
			// and the map index is within reach.
			if (i == 0) _buttonOn = true;
			else if (WBData.BattleScore[i-1] > 0) _buttonOn = true;
			if (_buttonOn && _lastOpenMap >= i) {
				_wMap.Find ("IMG_WinCover").GetComponent<UISprite>().enabled = false;
				_wMap.Find ("BTN_Start").collider.enabled = true;
			}
			else {
				_wMap.Find ("IMG_WinCover").GetComponent<UISprite>().enabled = true;
				_wMap.Find ("BTN_Start").collider.enabled = false;
			}
			UILabel _wScore = _wMap.Find ("LABEL_Score").GetComponent<UILabel>();
			_wScore.text = WBData.BattleScore[i].ToString();
		}
		
		// 튜토리얼 퀘스트
		if (WBData.Tutorial[(int)Character.eTutorial.review] == false && _stageMax < 3)
			_popupQuest.transform.Find ("Q3").gameObject.SetActive(false);
		// Each call refreshes the quest badge and, if that quest is done, hides the jewel reward
		// on its own row, so all three quests are checked one by one.
		DisableQuest(Character.eTutorial.review);
		DisableQuest(Character.eTutorial.facebook);
		DisableQuest(Character.eTutorial.likeBtn);
		
		// Reset before the party is drawn, so EpicPlayer stays none unless teamBagOpen below finds
		// a filled slot.
		Character.EpicPlayer = Character.ePlayer.none;
		
		// 팀전 아이템 초기화
		disableTeamItem();
		// ArrPartyNum holds ePlayer values, so each slot is matched back to its PlayerList index
		// before selectTeamHero draws it; a slot with no matching hero is left as the prefab shows
		// it.
		for (int i = 0; i < 3; i++) {
			for (int j = 0; j < Character.PlayerList.Length; j++) {
				if (GameScene.ArrPartyNum[i] == (int)Character.PlayerList[j]) {
					selectTeamHero(i+1, j);
					break;
				}
			}
		}
		// Opens the bag of the first filled slot so its items are shown when the screen appears.
		for (int i = 0; i < 3; i++) {
			if (GameScene.ArrPartyNum[i] != -1) {
				teamBagOpen(i);
				break;
			}
		}
		
		_epicTimeLabel = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/Map1/LABEL_Timer").GetComponent<UILabel>();
		_epicTimeCover = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/Map1/Cover");
		// Hidden until epicEnterTime finds a cooldown still running.
		_epicTimeCover.SetActive(false);
	}
	
	private void setStatList(int type, Transform trans)
	{
		// LABEL_Const must exist under every stat row, while LABEL_Add is optional and leaves
		// column 1 null when missing.
		_upStatList[type,0] = trans.Find("LABEL_Const").GetComponent<UILabel>();
		Transform _add = trans.Find("LABEL_Add");
		if (_add != null) _upStatList[type,1] = _add.GetComponent<UILabel>();
	}
	
	void Start()
	{
		Transform _transPopBlack = _popupBlack.transform;
		Vector3 _pos = new Vector3(0f, 0f, -500f);
		// Puts the exit dialog and the backdrop at z -500; all popups are deactivated only now,
		// after Awake has cached their children.
		_popupExit.transform.localPosition = _pos;
		_transPopBlack.localPosition = _pos;
		
		_popupBlack.SetActive(false);
		_popupTeam.SetActive(false);
		_popupInfo.SetActive(false);
		_popupStat.SetActive(false);
		_popupQuest.SetActive(false);
		_popupExit.SetActive(false);
		_popupGlyph.SetActive (false);
		_popupGlyphInfo.SetActive (false);
		_glyphUpgrade.gameObject.SetActive (false);
		
		WBFaceBook.instance.IsGetFacebookScore = true;
		
		// Started by name; the coroutine ends itself once the cooldown has run out.
		StartCoroutine ("epicEnterTime");
	}
	
	IEnumerator epicEnterTime()
	{
		// No saved timestamp means no cooldown, so the timer label and cover are never shown.
		string epicPrev = WBData.EpicTimeLoad();
		if (epicPrev == null) yield break;
		DateTime lastDateTime = DateTime.Parse(epicPrev);
		
		while (true) {
			TimeSpan compareTime = DateTime.Now - lastDateTime;
			// Remaining seconds are the configured cooldown minus the time since the saved moment;
			// e.g. a 600 s cooldown with 125 s elapsed leaves 475, shown as 07:55.
			double epicCount = WBSecurity.GetValue(WBSecurity.eInt.epicTimer) - compareTime.TotalSeconds;
			
			// When the countdown reaches zero the label is cleared, the cover hidden and the loop
			// stops.
			if (epicCount <= 0) {
				_epicTimeLabel.text = null;
				_epicTimeCover.SetActive(false);
				yield break;
			}
			
			_epicTimeLabel.text = string.Format("{0:D2}:{1:D2}", (int)epicCount / 60, (int)epicCount % 60);
			_epicTimeCover.SetActive(true);
			// While time remains the cover stays shown and the label is refreshed once per second.
			yield return new WaitForSeconds(1.0f);
		}
	}
	
//=============================================================================
#region Upgrade_MainMenu
	
	//결정의 숲
	public void OnHomeClick(GameObject pGo)
	{
		// Same destination and title as the hero upgrade button.
		goMainMenu(pGo, UpgradeScene.eMenu.hero, WBLanguage.GetUpgradeBtn(1));
	}
	
	//메인 창 이동
	public void OnUpHome(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.home, string.Empty);
	}
	
	//랭킹
	public void OnUpRank(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.rankLocal, WBLanguage.GetUpgradeBtn(0));
	}
	
	//영웅 강화
	public void OnUpHero(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.hero, WBLanguage.GetUpgradeBtn(1));
	}
	
	// 특수능력 강화
	public void OnUpAbility(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.ability, WBLanguage.GetUpgradeBtn(2));
	}
	
	// 아이템 강화
	public void OnUpItem(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.item, WBLanguage.GetUpgradeBtn(3));
	}
	
	// 팀
	public void OnUpTeam(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.epic, WBLanguage.GetUpgradeBtn(19));
	}
	
	// 인앱 구매
	public void OnUpInApp(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.inappJewel, WBLanguage.GetUpgradeBtn(12));
	}
	
	// 로컬 랭킹 선택
	public void OnUpSelLocal(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.rankLocal, WBLanguage.GetUpgradeBtn(0));
	}
	
	// 페이스북 랭킹
	public void OnUpSelFriend(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.rankFriend, WBLanguage.GetUpgradeBtn(0));
		WBFaceBook.instance.GameScores();
	}
	
	// 골드 구매
	public void OnUpSelGold(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.inappGold, WBLanguage.GetUpgradeBtn(12));
	}
	
	// 보석 구매
	public void OnUpSelJewel(GameObject pGo)
	{
		goMainMenu(pGo, UpgradeScene.eMenu.inappJewel, WBLanguage.GetUpgradeBtn(12));
	}
	
	// 메인 창 이동
	private void goMainMenu(GameObject pGo, UpgradeScene.eMenu upMenu, string titleString, bool checkPopup = true)
	{
		// While any popup is open, menu buttons only restore their tint and do nothing else;
		// callers already inside a popup pass checkPopup false to switch menus anyway.
		if (checkPopup == true && _popupBlack.activeSelf == true) {
			WBUtil.SetColorTween(pGo, _onUpColWhite);
			return;
		}
		UP.BtnMainMenu(upMenu, titleString);
	}
	
#endregion
//=============================================================================
#region Upgrade_Player
	
	// 영웅 능력치 - 공격력
	public void OnUpAttack(GameObject pGo)
	{
		// Each stat button hands the pressed object and one eUpgrade value to
		// UpgradeScene.BtnUpgrade.
		UP.BtnUpgrade(pGo, Character.eUpgrade.attack);
	}
	
	// 영웅 능력치 - 방어력
	public void OnUpArmor(GameObject pGo)
	{
		UP.BtnUpgrade(pGo, Character.eUpgrade.armor);
	}
	
	// 영웅 능력치 - 이동속도
	public void OnUpMove(GameObject pGo)
	{
		UP.BtnUpgrade(pGo, Character.eUpgrade.move);
	}
	
	// 영웅 능력치 - 스킬1
	public void OnUpAbil1(GameObject pGo)
	{
		UP.BtnUpgrade(pGo, Character.eUpgrade.abil1);
	}
	
	// 영웅 능력치 - 스킬2
	public void OnUpAbil2(GameObject pGo)
	{
		UP.BtnUpgrade(pGo, Character.eUpgrade.abil2);
	}
	
	// 영웅 능력치 - 스킬3
	public void OnUpAbil3(GameObject pGo)
	{
		UP.BtnUpgrade(pGo, Character.eUpgrade.abil3);
	}

#endregion
//=============================================================================
#region Upgrade_Item
	
	// 아이템 구입 골드
	public void OnUpItemBuyGold(GameObject pGo)
	{
		 WBUtil.SetColorTween(pGo, _onUpColWhite);
		// Gold and jewel purchase share UP.ItemBuy; the flag picks gold when true and jewel when
		// false.
		UP.ItemBuy(pGo, true);
	}
	
	// 아이템 구입 보석
	public void OnUpItemBuyJewel(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		UP.ItemBuy(pGo, false);
	}
	
	public void OnUpGlyphBuy(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		UP.GlyphBuy(pGo);
	}

#endregion
//=============================================================================
#region Upgrade_Ranking
	
	public void OnDwGray(GameObject pGo)
	{
		// Press-down handler shared by many buttons: darkens the button until a release handler
		// sets it back to white.
		WBUtil.SetColorTween(pGo, _onDwColGray);
	}
	
	// Open GameCenter
	public void OnUpGameCenterBtn(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		WBGameCenter.ShowLeaderboard();
	}
	
	// 페북 로그인
	public void OnUpFaceBookBtn(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		WBFaceBook.instance.Login();
	}
	
	// 똥 처리
	public void OnUpToRank(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		// Restores the tint, then opens the local ranking exactly as the rank button does.
		OnUpRank(pGo);
	}

#endregion
//=============================================================================
#region Upgrade_ChangePlayer
	
	public void OnUpLeft(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// Steps backwards through PlayerList with wrap-around, so from index 0 it moves to the
		// last hero.
		int _playerIndex = UP.GetSelectPlayer();
		while (true) {
			_playerIndex--;
			if (_playerIndex < 0) _playerIndex = Character.PlayerList.Length-1;
			
			// 어빌리티 카드인 경우 업그레이드가 필요
			if (UP.GetMenuSelect() == UpgradeScene.eMenu.ability) {
				// In the ability menu, heroes whose playerTier cash value is negative are skipped
				// and the search moves on.
				if (WBSecurity.GetCash(WBSecurity.eCash.playerTier, _playerIndex) < 0) continue;
			}
			break;
		}
		
		// btnCharacter does nothing when the hero reached is already the selected one.
		btnCharacter(_playerIndex);
	}
	
	public void OnUpRight(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		int _playerIndex = UP.GetSelectPlayer();
		while (true) {
			_playerIndex++;
			if (_playerIndex > Character.PlayerList.Length-1) _playerIndex = 0;
			
			// 어빌리티 카드인 경우 업그레이드가 필요
			if (UP.GetMenuSelect() == UpgradeScene.eMenu.ability) {
				if (WBSecurity.GetCash(WBSecurity.eCash.playerTier, _playerIndex) < 0) continue;
			}
			break;
		}
		
		btnCharacter(_playerIndex);
	}
	
	public void OnClickPlayer(GameObject pGo)
	{
		// A button named HeroN selects player index N-1; names that match no hero are ignored.
		for (int i = 1; i <= Character.PlayerList.Length; i++) {
			if (pGo.name == "Hero" + i) {
				btnCharacter(i - 1);
				break;
			}
		}
	}
	
	private void btnCharacter(int playerIndex)
	{
		Character.ePlayer playerEnum = Character.PlayerList[playerIndex];
		
		// Sound and selection update happen only for a different hero, so tapping the current one
		// is silent.
		if (Character.Player != playerEnum) {
			UpgradeSound.Play(UpgradeSound.eType.button);
			UP.SetSelectPlayer(playerIndex);
			UP.SelectHero(playerEnum);
		}
	}
	
#endregion
//=============================================================================
#region Upgrade_StartBtn
	
	public void OnUpStart()
	{
		int _playerIndex = UP.GetSelectPlayer();
		
		// False means this hero is not yet bought: the purchase unlocks it, marks it owned, saves,
		// then charges the jewel price when one is set and the gold price otherwise.
		if (WBSecurity.GetBoolean(_playerIndex) == false) {
			UP.UpgradeEffect();
			UP.PlayerLock.SetActive(false);
			UP.PurchaseHero();
			WBSecurity.SetBoolean(_playerIndex, true);
			
			WBData.CharacterSave(Character.Player);
			
			// 재화 감소
			if (WBSecurity.GetCash(WBSecurity.eCash.playerJewel, _playerIndex) > 0)
				UP.SetJewel(- WBSecurity.GetCash(WBSecurity.eCash.playerJewel, _playerIndex));
			else UP.SetGold(- WBSecurity.GetCash(WBSecurity.eCash.playerGold, _playerIndex));
			
			// 구매버튼 비활성화처리
			UP.BuyBtnAll();
			
			// The newly bought hero now appears in the team popup at level 1 with its limit label
			// visible.
			_teamHeroIcon[_playerIndex].spriteName = Character.GetPlayerIconFileName(Character.PlayerList[_playerIndex]);
			_teamHeroLevel[_playerIndex].text = "LV. 1";
			_teamHeroLimit[_playerIndex].enabled = true;
			
			// 튜토리얼(드워프 구매후 캐릭터 능력치 강화 진행)
			if (WBData.Tutorial [3] == false)
			{
				// If the fourth tutorial step is still pending, its finger hint is hidden and
				// steps 2 and 3 are both marked done before the flags are persisted.
				_tutorial4.SetActive (false);
				WBData.Tutorial[2] = true;
				WBData.Tutorial[3] = true;
				WBData.SetTutorial();
			}
		}
		else {
			UpgradeSound.Play(UpgradeSound.eType.button);
			// An owned hero goes straight to map selection; no button object is passed because no
			// tint needs restoring.
			goMainMenu(null, UpgradeScene.eMenu.mapSelect, WBLanguage.GetUpgradeBtn(9));
			
			// 타이토리얼 - 맵선택처리
			if (WBData.Tutorial[0] == false)
			{
				// First-run tutorial: the finger hint moves from the start button to the stage
				// entry, and the battle and dungeon entries are dimmed and lose their colliders so
				// only stages can be picked.
				GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/HERO/BTN_Start/Tutorial1/IMG_Finger").GetComponent<UISprite>().enabled = false;
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Stage/Tutorial1/IMG_Finger").GetComponent<UISprite>().enabled = true;
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Battle").collider.enabled = false;
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Battle/IMG_Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Battle/LABEL_Title").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Dungeon").collider.enabled = false;
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Dungeon/IMG_Background").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f);
				GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/MAP_SELECT/Dungeon/LABEL_Title").GetComponent<UILabel>().color = new Color(0.2f, 0.2f, 0.2f);
			}
		}
	}
	
#endregion
//=============================================================================
#region Upgrade_SelectMap
	
	public void OnUpSelectMap(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// The button name chooses the target: names with Battle open the battle maps, names with
		// Stage open the stage map for current progress, and anything else opens the team menu.
		if (pGo.name.Contains("Battle")) {
			goMainMenu(pGo, UpgradeScene.eMenu.mapBattle, WBLanguage.GetUpgradeBtn(9));
		}
		else if (pGo.name.Contains("Stage")) {
			// Five stages per map: stage level 17 gives mapStage1+3; a level of 30 or more would
			// pass mapStage6 and is clamped to it.
			int _mapType = (int)UpgradeScene.eMenu.mapStage1 + WBData.GameStageLevel / 5;
			if (_mapType > (int)UpgradeScene.eMenu.mapStage6) _mapType = (int)UpgradeScene.eMenu.mapStage6;
			goMainMenu(pGo, (UpgradeScene.eMenu)_mapType, WBLanguage.GetUpgradeBtn(9));
			// stageMapCover receives the eMenu value and subtracts mapStage1 itself.
			stageMapCover(_mapType);
			
			// 타이토리얼 - 맵선택
			if (WBData.Tutorial[0] == false)
			{
				GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/MapStage1/StagePanel/Grid/Stage01/Tutorial1/IMG_Finger").GetComponent<UISprite>().enabled = true;
			}
		}
		else OnUpTeam(pGo);
	}
	
	public void OnUpSelectStageMap(GameObject pGo)
	{
		// The name's text after its first seven characters is a 1-based map number, turned into
		// the matching stage-map menu value.
		int _mapType = (int)UpgradeScene.eMenu.mapStage1 + int.Parse(pGo.name.Substring(7)) - 1;
		goMainMenu(pGo, (UpgradeScene.eMenu)_mapType, WBLanguage.GetUpgradeBtn(9));
		stageMapCover(_mapType);
	}
	
	private void stageMapCover(int mapType)
	{
		mapType -= (int)UpgradeScene.eMenu.mapStage1;
		
		// mapType is now 0-based; the banner sprite name and the map title are both derived from
		// it.
		_mapBanner.spriteName = "map_banner" + mapType;
		_mapLabel.text = WBLanguage.GetMapName(mapType);
		
		// Only maps 0..5 have a five-stage grid; any higher index only centres the label.
		if (mapType < 6) {
			for (int i = 0; i < 5; i++) {
				// Global stage number; e.g. map 2 with stage level 12 opens stages 10, 11 and 12
				// and covers 13 and 14.
				int _stage = mapType * 5 + i;
				Transform _wMap = GameObject.Find ("UI Root (2D)/Camera/Anchor/DragPanel/MapStage"+(mapType+1)+"/StagePanel/Grid/Stage0"+(i+1)).transform;
				
				if (WBData.GameStageLevel < _stage) {
					_wMap.Find ("BTN_Start").collider.enabled = false;
					_wMap.Find ("IMG_WinCover").GetComponent<UISprite>().enabled = true;
				} else {
					_wMap.Find ("BTN_Start").collider.enabled = true;
					_wMap.Find ("IMG_WinCover").GetComponent<UISprite>().enabled = false;
				}
				
				// The fifth stage of a map shows its medal and reward label only while it is still
				// locked.
				if (i == 4) {
					if (WBData.GameStageLevel < _stage) {
						_wMap.Find ("IMG_Medal").GetComponent<UISprite>().enabled = true;
						_wMap.Find ("LABEL_Get").GetComponent<UILabel>().enabled = true;
					}
					else {
						_wMap.Find ("IMG_Medal").GetComponent<UISprite>().enabled = false;
						_wMap.Find ("LABEL_Get").GetComponent<UILabel>().enabled = false;
					}
				}
			}
			// The banner label sits on the left for even maps and on the right for odd ones.
			if (mapType % 2 == 0) _mapLabel.transform.localPosition = new Vector3(-80f, 0f, 0f);
			else _mapLabel.transform.localPosition = new Vector3(80f, 0f, 0f);
		} else {
			_mapLabel.transform.localPosition = Vector3.zero;
		}
	}
	
	public void OnUpStageStart(GameObject pGo)
	{
		Character.GameMode = Character.eGameMode.stage;

		// The parent is named like Stage03; the text after six characters gives 3, stored as stage
		// index 2.
		int _mapLevel = int.Parse(pGo.transform.parent.name.Substring(6)) - 1;
		Character.GameStage = _mapLevel;
		
		// Four levels up is the MapStageN container; the number after its first eight characters,
		// 1 to 6, chooses the map and scene.
		int _mapType = int.Parse(pGo.transform.parent.parent.parent.parent.name.Substring(8));
		switch (_mapType) {
		case 1:	// 초원의 들판 Grassland
			Character.Map = Character.eMap.grass;
			LoadingScene.NextScene("GameSceneGrass");
			break;
		case 2:	// 얼음의 숲 Ice forest
			Character.Map = Character.eMap.water;
			LoadingScene.NextScene("GameSceneWater");
			break;
		case 3:	// 사원
			Character.Map = Character.eMap.temple;
			LoadingScene.NextScene("GameSceneTemple");
			break;
		case 4:	// 무덤
			Character.Map = Character.eMap.ceme;
			LoadingScene.NextScene("GameSceneCeme");
			break;
		case 5:	// 용암 초원
			Character.Map = Character.eMap.fire;
			LoadingScene.NextScene("GameSceneFire");
			break;
		case 6:	// 대장간
			Character.Map = Character.eMap.metal;
			LoadingScene.NextScene("GameSceneMetal");
			break;
		}
		
		// Progress is saved after the scene change has been requested.
		WBData.Save();
		
		// 튜토리얼
		if (WBData.Tutorial[0] == false)
		{
			// Playing a first stage completes the first tutorial step; SetTutorial persists the
			// flags in either case.
			WBData.Tutorial[0] = true;
		}
		WBData.SetTutorial();
	}
	
	public void OnUpGrass()	// 초원의 들판 Grassland
	{
		// Each of these handlers starts a rank-mode game on one fixed map and saves first.
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.grass;
		LoadingScene.NextScene("GameSceneGrass");
		WBData.Save();
	}
	
	public void OnUpIce()	// 얼음의 숲 Ice forest
	{
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.water;
		LoadingScene.NextScene("GameSceneWater");
		WBData.Save();
	}
	
	public void OnUpTemple()	// 사원
	{
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.temple;
		LoadingScene.NextScene("GameSceneTemple");
		WBData.Save();
	}
	
	public void OnUpCeme()	// 무덤
	{
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.ceme;
		LoadingScene.NextScene("GameSceneCeme");
		WBData.Save();
	}
	
	public void OnUpFire()	// 용암 초원
	{
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.fire;
		LoadingScene.NextScene("GameSceneFire");
		WBData.Save();
	}
	
	public void OnUpMetal()	// 대장간
	{
		Character.GameMode = Character.eGameMode.rank;
		
		Character.Map = Character.eMap.metal;
		LoadingScene.NextScene("GameSceneMetal");
		WBData.Save();
	}
	
#endregion
//=============================================================================
#region Upgrade_BonusTeam
	
	public void OnTeamHero(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// Team slots react only inside the epic menu and only when no other popup is open;
		// popupOpen also shows the backdrop.
		if (UP.GetMenuSelect() != UpgradeScene.eMenu.epic) return;		// Epic만 아이디템 체크 가능
		if (popupOpen() == false) return;
		
		_popupTeam.SetActive(true);
		WBUtil.SetAlphaTween(_popupTeam, 0.0f, 1.0f, 0.0f, 0.5f);
		_popupTeam.transform.Find ("BTN_Close").collider.enabled = true;
		
		// Slot buttons are named HeroN, so N (1..3) becomes the selected slot; for slots 1 and 2
		// the bag's finger hint is hidden as well.
		_teamHeroNum = int.Parse(pGo.name.Substring(4));
		if (_teamHeroNum < 3) GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/BTN_Bag"+_teamHeroNum+"/Finger/IMG_Finger").GetComponent<UISprite>().enabled = false;
		
		_teamHeroSelBox.enabled = true;
		_teamHeroSelBox.transform.localPosition = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/Hero" + _teamHeroNum).transform.localPosition;
		
		Transform _imgSelBox = _popupTeam.transform.Find ("IMG_SelBox");
		_imgSelBox.GetComponent<UISprite>().enabled = false;
		
		// 선택 영웅 표시
		for (int i = 0; i < Character.PlayerList.Length; i++)
		{
			// Marks in the popup the hero who currently fills the selected slot; if the slot is
			// empty the box stays hidden.
			if (GameScene.ArrPartyNum[_teamHeroNum-1] == (int)Character.PlayerList[i])
			{
				_imgSelBox.GetComponent<UISprite>().enabled = true;
				_imgSelBox.localPosition = _popupTeam.transform.Find("Hero" + (i+1)).localPosition;
				break;
			}
		}
		
		// 팝업창 영웅 정보
		for (int i = 0; i < Character.PlayerList.Length; i++) {
			// Heroes already in any party slot show a Ready label instead of their level.
			bool _teamCheck = false;
			string _imgName = string.Empty, _levelName = string.Empty, _imgMedal = string.Empty, _itemName = string.Empty;
			UP.GetHeroeInfo (i, out _imgName, out _levelName, out _imgMedal, out _itemName);

			Transform _heroTrans = _popupTeam.transform.Find("Hero" + (i+1));
			
			UILabel _heroLv = _heroTrans.Find ("LABEL_Level").GetComponent<UILabel>();
			UILabel _heroReady = _heroTrans.Find ("LABEL_Ready").GetComponent<UILabel>();
			
			UISprite _itemSprite = _heroTrans.Find ("IMG_Amr").GetComponent<UISprite>();
			UILabel _itemLabel = _heroTrans.Find ("LABEL_GiAvr").GetComponent<UILabel>();
			
			// 팀에 구성된 영웅 표시
			for (int j = 0; j < 3; j++) {
				if (GameScene.ArrPartyNum[j] == (int)Character.PlayerList[i]) {
					_teamCheck = true;
					break;
				}
			}
			if (_teamCheck) {
				_heroLv.enabled = false;
				_heroReady.enabled = true;
			}
			else {
				_heroLv.enabled = true;
				_heroReady.enabled = false;
			}
			
			// 영웅의 아이템 획득 정보
			if (_itemName == string.Empty) {
				_itemSprite.enabled = false;
				_itemLabel.enabled = false;
			}
			else {
				_itemSprite.enabled = true;
				_itemLabel.enabled = true;
				_itemLabel.text = _itemName;
			}
		}
	}
	
	public void OnTeamSelect(GameObject pGo)
	{
		// Closing turns this collider off, so taps during the fade-out are ignored.
		if (_popupTeam.transform.Find ("BTN_Close").collider.enabled == false) return;
		
		if (pGo.name.Contains("Close")) {
			WBUtil.SetColorTween(pGo, _onUpColWhite);
		} else {
			// Popup buttons HeroN give index N-1; index 14 (a name ending in 15) is the clear
			// entry, which empties the selected slot.
			int _heroNumber = int.Parse(pGo.name.Substring(4)) - 1;
			
			if (_heroNumber == 14) {
				selectTeamHero(_teamHeroNum, -1);
				GameScene.ArrPartyNum[_teamHeroNum-1] = -1;
			}
			else {
				// Looks for a slot that already holds the chosen hero.
				int _fromSlot = -1;
				for (int i = 0; i < 3; i++)
				{
					if (GameScene.ArrPartyNum[i] == (int)Character.PlayerList[_heroNumber]) {
						_fromSlot = i;
						break;
					}
				}
				
				// The chosen hero is already in a slot: if the selected slot holds someone, the
				// two heroes trade slots; if the selected slot is empty the tap is ignored and the
				// popup stays open.
				if (_fromSlot > -1) {
					if (GameScene.ArrPartyNum[_teamHeroNum-1] != -1) {
						int _swap = GameScene.ArrPartyNum[_teamHeroNum-1];
						GameScene.ArrPartyNum[_teamHeroNum-1] = (int)Character.PlayerList[_heroNumber];
						selectTeamHero(_teamHeroNum, _heroNumber);
						
						GameScene.ArrPartyNum[_fromSlot] = _swap;
						for (int i = 0; i < Character.PlayerList.Length; i++) {
							if (_swap == (int)Character.PlayerList[i]) {
								selectTeamHero(_fromSlot+1, i);
								break;
							}
						}
					} else return;
				} else {
					// A hero not yet in the party fills the selected slot, replacing whoever was
					// there.
					selectTeamHero(_teamHeroNum, _heroNumber);
					GameScene.ArrPartyNum[_teamHeroNum-1] = (int)Character.PlayerList[_heroNumber];
				}
			}
			
			Transform _imgSelBox = _popupTeam.transform.Find ("IMG_SelBox");
			_imgSelBox.GetComponent<UISprite>().enabled = true;
			_imgSelBox.localPosition = _popupTeam.transform.Find("Hero" + (_heroNumber+1)).localPosition;
			
			// The party layout is persisted after every change.
			WBData.TeamSave();
		}
		
		// Reopens the selected slot's bag so its items match the new hero, then fades this popup
		// and starts closing all popups.
		teamBagOpen(_teamHeroNum-1);
		
		_popupTeam.transform.Find ("BTN_Close").collider.enabled = false;
		WBUtil.SetAlphaTween(_popupTeam, 1.0f, 0.0f, 0.0f, 0.3f);
		StartCoroutine (popupClose());
	}
	
	private void selectTeamHero(int selTeamHero, int selPopupHero)
	{
		// For the clear case the medal and item strings stay empty, so both widgets below are
		// hidden.
		string _heroIcon = string.Empty, _heroLevel = string.Empty, _medalIcon = string.Empty, _itemName = string.Empty;
		Transform _team = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/Hero" + selTeamHero).transform;
		UILabel _gaLabel = _team.Find ("LABEL_GiAvr").GetComponent<UILabel>();
		
		if (selPopupHero == -1) {
			_team.Find ("IMG").GetComponent<UISprite>().spriteName = "icon_nohero";
			_team.Find ("LABEL_Level").GetComponent<UILabel>().text = string.Empty;
		}
		else {
			UP.GetHeroeInfo(selPopupHero, out _heroIcon, out _heroLevel, out _medalIcon, out _itemName);
			_team.Find ("IMG").GetComponent<UISprite>().spriteName = _heroIcon;
			_team.Find ("LABEL_Level").GetComponent<UILabel>().text = _heroLevel;
		}
		
		if (_medalIcon == string.Empty) {
			_team.Find ("IMG_Medal").GetComponent<UISprite>().enabled = false;
		} else {
			_team.Find ("IMG_Medal").GetComponent<UISprite>().enabled = true;
			_team.Find ("IMG_Medal").GetComponent<UISprite>().spriteName = _medalIcon;
		}
		
		if (_itemName == string.Empty) {
			_team.Find ("IMG_Amr").GetComponent<UISprite>().enabled = false;
			_gaLabel.enabled = false;
		} else {
			_team.Find ("IMG_Amr").GetComponent<UISprite>().enabled = true;
			_gaLabel.enabled = true;
			_gaLabel.text = _itemName;
		}
	}
	
	private void teamBagOpen(int selectBag)
	{
		// This bag becomes the selected slot (1-based) for the team actions that follow.
		_teamHeroNum = selectBag + 1;
		Transform _trans = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM").transform;
		
		for (int i = 0; i < 3; i++) {
			// Only the selected bag of a filled slot shows the open sprite; every other bag shows
			// the closed one.
			if (i == selectBag && GameScene.ArrPartyNum[selectBag] != -1) {
				_trans.Find ("BTN_Bag"+(i+1)+"/IMG_Bag").GetComponent<UISprite>().spriteName = "bag_1";
			}
			else {
				_trans.Find ("BTN_Bag"+(i+1)+"/IMG_Bag").GetComponent<UISprite>().spriteName = "bag_0";
			}
		}
		
		// The item info panel is cleared first; an item is reselected below only when one is
		// uncovered.
		disableTeamItem();
		// Empty slot: all six items are covered and their column 2 in WBData.GameItem is set to 0.
		if (GameScene.ArrPartyNum[selectBag] == -1) {
			for (int i = 0; i < 6; i++) {
				_trans.Find ("GameItem"+(i+1)+"/Cover").GetComponent<UISprite>().enabled = true;
				_trans.Find ("GameItem"+(i+1)+"/LABEL_Count").GetComponent<UILabel>().text = string.Empty;
				_trans.Find ("GameItem"+(i+1)+"/IMG_Amr").GetComponent<UISprite>().enabled = false;
				
				WBData.GameItem[i,2] = 0;
			}
		} else {
			// Filled slot: that hero becomes EpicPlayer and its saved data is loaded before
			// WBData.GameItem is read below.
			Character.EpicPlayer = (Character.ePlayer) GameScene.ArrPartyNum[selectBag];
			WBData.CharacterLoad(Character.EpicPlayer, false);
			
			for (int i = 0; i < 6; i++) {
				UISprite _imgCover = _trans.Find("GameItem"+(i+1)+"/Cover").GetComponent<UISprite>();
				// A value of 0 keeps the cover on; above 1 the item shows +(n-1) coloured with
				// palette index n-2, so a value of 4 shows +3 with index 2.
				if (WBData.GameItem[i,2] > 0) {
					_imgCover.enabled = false;
				} else {
					_imgCover.enabled = true;
				}
				
				if (WBData.GameItem[i,2] > 1) {
					glyphLabelColor(_trans.Find ("GameItem"+(i+1)+"/LABEL_Count").GetComponent<UILabel>(),
						WBData.GameItem[i,2]-2, "+" + (WBData.GameItem[i,2]-1));
					_trans.Find ("GameItem"+(i+1)+"/IMG_Amr").GetComponent<UISprite>().enabled = true;
				} else {
					_trans.Find ("GameItem"+(i+1)+"/LABEL_Count").GetComponent<UILabel>().text = string.Empty;
					_trans.Find ("GameItem"+(i+1)+"/IMG_Amr").GetComponent<UISprite>().enabled = false;
				}
			}
			
			// Selects the first uncovered item, if there is one.
			for (int i = 0; i < 6; i++) {
				if (WBData.GameItem[i,2] > 0) {
					selectGameItem(_trans.Find ("GameItem"+(i+1)).gameObject);
					break;
				}
			}
		}
		
		_teamHeroSelBox.enabled = true;
		_teamHeroSelBox.transform.localPosition = _trans.Find ("Hero" + (selectBag + 1)).localPosition;
	}
	
	public void OnUpTeamBag(GameObject pGo)
	{
		// BTN_BagN opens slot index N-1.
		int _bagNum = int.Parse(pGo.name.Substring(7)) - 1;
		UpgradeSound.Play(UpgradeSound.eType.bag);
		teamBagOpen(_bagNum);
	}
	
	public void OnUpTeamItem(GameObject pGo)
	{
		UpgradeSound.Play(UpgradeSound.eType.button);
		selectGameItem(pGo);
	}
	
	private void selectGameItem(GameObject pGo)
	{
		// GameItemN gives item index N-1.
		_selectGameItem = int.Parse(pGo.name.Substring(8)) - 1;
		
		_teamItemSelBox.enabled = true;
		_teamItemSelBox.transform.localPosition = pGo.transform.localPosition;
		
		_teamSelectItem.enabled = true;
		string _spriteName = pGo.transform.Find ("IMG").GetComponent<UISprite>().spriteName;
		// The same icon is also shown in the glyph popup's stats.
		_glyphStatItem.spriteName = _spriteName;
		_teamSelectItem.spriteName = _spriteName;

		Transform _trans = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/GameItemInfo").transform;
		_trans.Find ("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 0);
		_trans.Find ("LABEL_Stat1").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 1);
		_trans.Find ("LABEL_Stat2").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 2);
		_trans.Find ("LABEL_Stat3").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 3);
		_trans.Find ("LABEL_Stat4").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 4);
		
		// The upgrade level is GameItem[_,2]-1; the button is enabled only for levels 0..8, so a
		// value of 0 (level -1) or 10 (level 9) leaves it gray.
		int _upgradeLevel = WBData.GameItem[_selectGameItem,2] - 1;
		if (_upgradeLevel < 0 || _upgradeLevel >= 9) {
			_teamItemUpgrade.collider.enabled = false;
			WBUtil.SetColorTween(_teamItemUpgrade, _onDwColGray);
			// During the epic tutorial the finger hint follows the button's enabled state.
			if (WBData.Tutorial[13] == true) {
				_trans.Find ("TutorialEpic/IMG_Finger").GetComponent<UISprite>().enabled = false;
			}
		} else {
			_teamItemUpgrade.collider.enabled = true;
			WBUtil.SetColorTween(_teamItemUpgrade, _onUpColWhite);
			if (WBData.Tutorial[13] == true) {
				_trans.Find ("TutorialEpic/IMG_Finger").GetComponent<UISprite>().enabled = true;
			}
		}
		
		// A level above 0 colours the labels with palette index level-1 and prints +level; level 2
		// uses index 1 and shows +2.
		if (_upgradeLevel > 0) {
			glyphLabelColor(_trans.Find ("LABEL_Title").GetComponent<UILabel>(), _upgradeLevel-1);
			glyphLabelColor(_trans.Find ("LABEL_Count").GetComponent<UILabel>(), _upgradeLevel-1, "+"+_upgradeLevel);
			glyphLabelColor(pGo.transform.Find("LABEL_Count").GetComponent<UILabel>(), _upgradeLevel-1, "+"+_upgradeLevel);
			pGo.transform.Find ("IMG_Amr").GetComponent<UISprite>().enabled = true;
			_trans.Find ("IMG_Amr").GetComponent<UISprite>().enabled = true;
		} else {
			glyphLabelColor(_trans.Find ("LABEL_Title").GetComponent<UILabel>());
			_trans.Find ("LABEL_Count").GetComponent<UILabel>().text = string.Empty;
			pGo.transform.Find ("LABEL_Count").GetComponent<UILabel>().text = string.Empty;
			pGo.transform.Find ("IMG_Amr").GetComponent<UISprite>().enabled = false;
			_trans.Find ("IMG_Amr").GetComponent<UISprite>().enabled = false;
		}
	}
	
	private void disableTeamItem()
	{
		_teamItemSelBox.enabled = false;
		_teamSelectItem.enabled = false;
		Transform _trans = GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/GameItemInfo").transform;
		
		_trans.Find ("LABEL_Title").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("LABEL_Stat1").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("LABEL_Stat2").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("LABEL_Stat3").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("LABEL_Stat4").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("LABEL_Count").GetComponent<UILabel>().text = string.Empty;
		_trans.Find ("IMG_Amr").GetComponent<UISprite>().enabled = false;
		
		// The upgrade button starts disabled and gray until selectGameItem enables it.
		_teamItemUpgrade.collider.enabled = false;
		WBUtil.SetColorTween(_teamItemUpgrade, _onDwColGray);
	}
	
	public void OnUpGameItemUpgrade(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		if (UP.GetMenuSelect() != UpgradeScene.eMenu.epic) return;		// Epic만 아이디템 체크 가능
		if (popupOpen() == false) return;
		
		// Any open glyph info panel is hidden before the glyph popup fades in.
		_popupGlyphInfo.SetActive (false);
		
		_popupGlyph.SetActive (true);
		_popupGlyph.transform.localPosition = Vector3.zero;
		WBUtil.SetAlphaTween(_popupGlyph, 0f, 1f, 0f, 0.5f);
		
		// false gives the upgrade buttons their tint without the animated tween.
		displayGlyphCount (false);
		
		if (WBData.Tutorial [13]) { 		// 튜토리얼이 진행중일때
			pGo.transform.parent.Find ("TutorialEpic/IMG_Finger").GetComponent<UISprite>().enabled = false;		// 바깥 손가락 false;
			_popupGlyph.transform.Find ("Glyph1/TutorialEpic/IMG_Finger").GetComponent<UISprite>().enabled = true;
		}
	}
	
	public void OnUpCloseGlyph(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		WBUtil.SetAlphaTween(_popupGlyph, 1f, 0f, 0f, 0.3f);
		WBUtil.SetAlphaTween(_popupGlyphInfo, 1f, 0f, 0f, 0.3f);
		
		StartCoroutine (popupClose());
	}

	public void OnUpGlyphItemUp (GameObject pGo)
	{
		// The parent is named GlyphN, so N-1 is the glyph type, 0 plain and 1 blessed; adding it
		// to eInt.glyph addresses that type's stored count.
		int _glyphType = int.Parse (pGo.transform.parent.name.Substring (5)) - 1 ;
		
		// 업그레이드 갯수가 0 일때 아이템 강화 페이지로 이동
		if (WBSecurity.GetValue (WBSecurity.eInt.glyph + _glyphType) == 0) {
			// With none of this glyph left, the item shop opens and the popup closes; the popup
			// check is skipped because the glyph popup itself is open.
			goMainMenu (pGo, UpgradeScene.eMenu.item, WBLanguage.GetUpgradeBtn (3), false);
			OnUpCloseGlyph (null);
		}
		
		// 아이템의 현재 등급이 9 이하일 때의 빛나는 버튼 처리
		else if (WBData.GameItem [_selectGameItem, 2] < 10) {
			WBUtil.SetColorTween (pGo, _onUpColWhite);
			
			UpgradeSound.Play (UpgradeSound.eType.button);
			// The result overlay starts first; the roll below decides what completeUpgrade shows
			// later.
			glyphUpgrading ();
			
			// 인증을 바꾸는 것과 업그레이드 갯수의 증감을 조작
			WBSecurity.SetValue (WBSecurity.eInt.glyph + _glyphType, -1, false);
			WBData.ShopItemSave ();
			UILabel _shopCount = _itemGlyphCount[_glyphType];
			
			// Both the popup row and the shop grid show the new count.
			string _glyphStr = "X " + WBSecurity.GetValue (WBSecurity.eInt.glyph + _glyphType);
			pGo.transform.parent.Find ("LABEL_Count").GetComponent<UILabel> ().text = _glyphStr;
			_shopCount.text = _glyphStr;
			
			// The chance tables are indexed by current level, so a stored value of 3 reads entry
			// 2.
			int _chanceIndex = WBData.GameItem [_selectGameItem, 2] - 1;
			int _upChance = 0;
			if (_glyphType == 0) _upChance = Character.GlyphChance [_chanceIndex];
			else _upChance = Character.BlessedGlyphChance [_chanceIndex];
			
			// 튜토리얼
			if (WBData.Tutorial [13]) { 		// 튜토리얼이 진행중일때
				// The tutorial attempt is forced to succeed, and the tutorial flag is cleared and
				// saved.
				_upChance = 100;		// 성공 100으로
				_popupGlyph.transform.Find ("Glyph1/TutorialEpic/IMG_Finger").GetComponent<UISprite>().enabled = false;		// 손가락limit x
				WBData.Tutorial [13] = false;		// 튜토리얼 끝 false
				WBData.SetTutorial ();
			}
			
			// Random.Range(0, 100) on ints returns 0..99, so a chance of 100 always succeeds and 0
			// never does; a chance of 35 succeeds on rolls 0..34.
			if (_upChance > UnityEngine.Random.Range (0, 100))
				_itemUpgradeSuccess = true;
			else
				_itemUpgradeSuccess = false;
			
			if (_itemUpgradeSuccess) {
				// Success raises the stored value at once and saves the epic hero; the panels are
				// redrawn later in OnUpUpgradeOk.
				WBData.GameItem [_selectGameItem, 2]++;
				WBData.CharacterSave (Character.EpicPlayer);
			}
		}
	}
	
	public void OnUpGlyphIcon (GameObject pGo)
	{
		int _glyphType = int.Parse (pGo.transform.parent.name.Substring (5)) - 1;
		
		// 빛나는 - 아이콘
		if (WBSecurity.GetValue (WBSecurity.eInt.glyph + _glyphType) == 0) {
			goMainMenu (pGo, UpgradeScene.eMenu.item, WBLanguage.GetUpgradeBtn (3), false);
			OnUpCloseGlyph (null);
		}
	}
	
	// 팝업창에 글리프의 갯수
	private void displayGlyphCount (bool btnAction)
	{
		for (int i = 0; i < 2; i++)
		{
			int _glyphCount = WBSecurity.GetValue(WBSecurity.eInt.glyph + i);
			_popupGlyph.transform.Find ("Glyph"+(i+1)+"/LABEL_Count").GetComponent<UILabel>().text = "X " + _glyphCount;
			
			// 버튼 비활성화 처리
			GameObject _upgradeBtn = _popupGlyph.transform.Find ("Glyph"+(i+1)+"/BTN_Upgrade").gameObject;
			// A stored value above 9 means the item is maxed, so both upgrade buttons go gray;
			// btnAction chooses between the default tween call and the one given zero timing.
			if (WBData.GameItem[_selectGameItem,2] > 9) {
				if (btnAction) {
					WBUtil.SetColorTween(_upgradeBtn, _onDwColGray);
				} else {
					WBUtil.SetColorTween(_upgradeBtn, _onDwColGray, 0f, 0f);
				}
			} else {
				if (btnAction) {
					WBUtil.SetColorTween(_upgradeBtn, _onUpColWhite);
				} else {
					WBUtil.SetColorTween(_upgradeBtn, _onUpColWhite, 0f, 0f);
				}
			}
		}
		
		Transform _trans = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph/GlyphStats").transform;
		
		_trans.Find ("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetGameItem(_selectGameItem, 2, 0);
		glyphStatsLabel (_trans.Find ("LABEL_Stat1").GetComponent<UILabel>(),
		                   _trans.Find ("LABEL_Next1").GetComponent<UILabel>(), 0);
		glyphStatsLabel (_trans.Find ("LABEL_Stat2").GetComponent<UILabel>(),
		                   _trans.Find ("LABEL_Next2").GetComponent<UILabel>(), 1);
		glyphStatsLabel (_trans.Find ("LABEL_Stat3").GetComponent<UILabel>(),
		                   _trans.Find ("LABEL_Next3").GetComponent<UILabel>(), 2);
		
		// 전체 강화 횟수에 따라 텍스트 컬러 초기화
		int _upgradeLevel = WBData.GameItem[_selectGameItem,2] - 1;
		if (_upgradeLevel > 0) {
			glyphLabelColor(_trans.Find ("LABEL_Title").GetComponent<UILabel>(), _upgradeLevel-1);
			glyphLabelColor(_trans.Find ("LABEL_Count").GetComponent<UILabel>(), _upgradeLevel-1, "+"+_upgradeLevel);
			_trans.Find ("IMG_Amr").GetComponent<UISprite>().enabled = true;
		} else {
			glyphLabelColor(_trans.Find ("LABEL_Title").GetComponent<UILabel>(), -1);
			_trans.Find ("LABEL_Count").GetComponent<UILabel>().text = string.Empty;
			_trans.Find ("IMG_Amr").GetComponent<UISprite>().enabled = false;
		}
	}
	
	private void glyphStatsLabel (UILabel stat, UILabel next, int index)
	{
		stat.text = WBLanguage.GetGameItem(_selectGameItem, 3, index);
		next.text = WBLanguage.GetGameItem(_selectGameItem, 4, index);
		
		// At the maximum there is no next value, so it is left blank.
		if (WBData.GameItem [_selectGameItem, 2] > 9)
			next.text = string.Empty;
		
		// Right edge of the stat text in local units is x plus relative width times scale; the
		// next value is placed 30 units past it and the arrow 17.
		float rightEdge = stat.transform.localPosition.x + stat.relativeSize.x * stat.transform.localScale.x;
		next.transform.localPosition = new Vector3 (rightEdge + 30, stat.transform.localPosition.y, 0);
		
		Transform _arrow = stat.transform.parent.Find ("Arrow" + (index + 1));
		_arrow.localPosition = new Vector3 (rightEdge + 17, stat.transform.localPosition.y, 0);
		// The arrow image shows only when a next value exists.
		if (next.text == string.Empty) {
			_arrow.Find ("IMG_Next").GetComponent<UISprite>().enabled = false;
		} else {
			_arrow.Find ("IMG_Next").GetComponent<UISprite>().enabled = true;
			_arrow.Find ("IMG_Next").localPosition = Vector3.zero;
		}
	}
	
	// 강화 로딩화면 출력
	private void glyphUpgrading ()
	{
		_glyphUpgrade.gameObject.SetActive (true);
		WBUtil.SetAlphaTween (_glyphUpgrade.gameObject, 0f, 1f, 0f, 0.3f);
		// The locked image is shown while the attempt is running.
		_glyphUpgrade.Find ("IMG_Age").GetComponent<UISprite>().spriteName = "age_14";	// 회색 잠금 이미지
		
		_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetUpgradeBtn (22);
		_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().color = Color.white;
		upgradeTitle = _glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().text;		
		
		// The OK button stays disabled and gray until completeUpgrade enables it.
		_glyphUpgrade.Find ("BTN_Ok").collider.enabled = false;
		WBUtil.SetColorTween(_glyphUpgrade.Find ("BTN_Ok").gameObject, _onDwColGray, 0f, 0f );
		WBUtil.SetAlphaTween(_glyphUpgrade.Find ("BTN_Ok").gameObject, 1.0f, 1.0f, 0f, 0f);
		
		TweenScale _bar = _glyphUpgrade.Find ("IMG_Bar").GetComponent<TweenScale>();
		// The progress bar is reset and replayed from the start on each attempt.
		_bar.Reset ();
		_bar.Play (true);

		// Removes the effect left by the previous success.
		GameObject.Destroy (fxUpgradeArm);
		
		UpgradeSound.Play (UpgradeSound.eType.upgradeEquip);
		// Started by name so that completeUpgrade can stop it with StopCoroutine by string.
		StartCoroutine ("upgradeTitleAction");
	}
	
	private IEnumerator upgradeTitleAction ()
	{
		// Appends . and .. in turn every half second until stopped.
		string[] sAction = new string[2] {".", ".."};
		int actionNum = 0;
		
		while (true) {
			_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().text = upgradeTitle + sAction[actionNum];
			
			if (++actionNum > 1)
				actionNum = 0;
			yield return new WaitForSeconds (0.5f);
		}
	}
	
	public void completeUpgrade ()
	{
		StopCoroutine ("upgradeTitleAction");
		
		_glyphUpgrade.Find ("BTN_Ok").collider.enabled = true;
		WBUtil.SetColorTween(_glyphUpgrade.Find ("BTN_Ok").gameObject, _onUpColWhite );
		
		// The result text, colour and sound follow the roll made before the overlay appeared.
		if (_itemUpgradeSuccess) {
			UpgradeSound.Play (UpgradeSound.eType.glyphSuccess);
			_glyphUpgrade.Find ("IMG_Age").GetComponent<UISprite>().spriteName = "pet_28";	// 다 컬러인 이미지
			
			_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetUpgradeBtn (23);
			_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().color = new Color (0f, 1f, 246f / 255f);

			// On success an upgrade effect is created under the result image, just below its
			// centre.
			Transform _fxEffect = ((GameObject)Instantiate (WBSource.GetFx (WBSource.eFxs.upgrade))).transform;
			_fxEffect.parent = _glyphUpgrade.Find ("IMG_Age");
			_fxEffect.localPosition = new Vector3(0f, -1.8f, 0f);
			_fxEffect.localRotation = Quaternion.identity;
		}
		else {
			UpgradeSound.Play (UpgradeSound.eType.glyphFail);
			_glyphUpgrade.Find ("IMG_Age").GetComponent<UISprite>().spriteName = "age_57";	// 실패 이미지
			
			_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetUpgradeBtn (24);
			_glyphUpgrade.Find ("LABEL_Title").GetComponent<UILabel>().color = new Color(1f, 0f, 0f);
			// On failure the image shakes through its TweenPosition until stopFailShake ends it
			// after 0.5 s.
			_glyphUpgrade.Find ("IMG_Age").GetComponent<TweenPosition>().enabled = true;
			StartCoroutine (stopFailShake());
		}
	}
	
	private IEnumerator stopFailShake()
	{
		yield return new WaitForSeconds(0.5f);
		
		Transform imgAge = _glyphUpgrade.Find ("IMG_Age");
		imgAge.GetComponent<TweenPosition>().enabled = false;
		// Puts x back to 0 so the shake leaves no offset; y is kept.
		imgAge.localPosition = new Vector3(0f, imgAge.localPosition.y, 0f);
	}
	
	public void OnUpUpgradeOk (GameObject pGo)
	{
		// Fades the overlay out; closeUpgradeResult deactivates it after 0.35 s.
		WBUtil.SetAlphaTween(_glyphUpgrade.gameObject, 1f, 0f, 0f, 0.3f);
		WBUtil.SetColorTween(pGo, _onUpColWhite, 0f, 0f );
		WBUtil.SetAlphaTween(pGo, 1f, 1f, 0f, 0f);
		
		UpgradeSound.Play(UpgradeSound.eType.button);
		StartCoroutine (closeUpgradeResult());
		
		// After a success the item panel, the glyph popup counts and tints, the slot hero's item
		// data and the team panel are redrawn, and a new effect is placed on the armor icon and
		// kept for later removal.
		if (_itemUpgradeSuccess) {
			selectGameItem(GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/GameItem"+(_selectGameItem+1)));
			displayGlyphCount(true);
			
			for (int i = 0; i < Character.PlayerList.Length; i++)
			{
				// Finds the PlayerList index of the hero in the selected slot.
				if (GameScene.ArrPartyNum[_teamHeroNum-1] == (int)Character.PlayerList[i])
				{
					UP.SetHeroeGameItem(i);
					selectTeamHero(_teamHeroNum, i);
					break;
				}
			}
			
			GameObject _upgradeArm = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Glyph/GlyphStats/IMG_Amr");
			fxUpgradeArm = WBUtil.FxUpgradeArm (_upgradeArm.transform);
		}
	}
	
	private IEnumerator closeUpgradeResult ()
	{
		yield return new WaitForSeconds (0.35f);
		_glyphUpgrade.gameObject.SetActive (false);
	}

	public void OnUpGlyphInfo (GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// With the glyph popup open, the info panel slides in beside it (glyph to -143, info from
		// 494 to 351); otherwise it opens on its own at x 0 behind a fresh backdrop.
		if (_popupGlyph.activeSelf) {
			UpgradeSound.Play (UpgradeSound.eType.button);
			if (!_popupGlyphInfo.activeSelf) {
				WBUtil.SetMoveTween(_popupGlyph, "x", 0f, -143f, 0.2f, 0.3f);
				WBUtil.SetMoveTween(_popupGlyphInfo, "x", 494f, 351f, 0.2f, 0.3f);
			}
		} else {
			if (popupOpen () == false)return;
			WBUtil.SetMoveTween(_popupGlyphInfo, "x", 0f, 0f, 0f, 0f);
		}
		// Fades in only when not already visible.
		if (!_popupGlyphInfo.activeSelf) {
			_popupGlyphInfo.SetActive (true);
			WBUtil.SetAlphaTween(_popupGlyphInfo, 0f, 1f, 0f, 0.3f);
		}
		
		// 글리프 아이콘
		int _glyphFile = 0;
		// A parent name containing 2 selects the blessed glyph's icon and chance table.
		if (pGo.transform.parent.name.Contains("2")) {
			_glyphFile = 1;		// 축복받은
		}
		
		Transform _infoTrans = _popupGlyphInfo.transform;
		_infoTrans.Find ("InfoTitle/IMG_Glyph").GetComponent<UISprite>().spriteName = "icon_glyph"+_glyphFile;
		
		// 강화 성공 확률
		for (int gId = 0; gId < 9; gId++) {
			// 등급별 글리프 색상 변경
			glyphLabelColor(_infoTrans.Find ("LABEL_Grade"+(gId+1)).GetComponent<UILabel>(), gId);
			// Nine rows, one per upgrade level 0..8, each coloured with its palette entry and
			// showing that level's chance.
			glyphLabelColor(_infoTrans.Find ("LABEL_Percent"+(gId+1)).GetComponent<UILabel>(), gId);
			
			// 강화 성공 확률 변경
			if (_glyphFile == 0) {
				_infoTrans.Find ("LABEL_Percent"+(gId+1)).GetComponent<UILabel>().text =
					Character.GlyphChance[gId] + "%";
			} else {
				_infoTrans.Find ("LABEL_Percent"+(gId+1)).GetComponent<UILabel>().text =
					Character.BlessedGlyphChance[gId] + "%";
			}
		}
		
		// Title 및 아이콘 중앙 정렬 재설정
		Transform _titleLabelTrans = _infoTrans.Find ("InfoTitle/LABEL_Title");
		// Centres icon and title as one unit: total width is icon scale plus a 10-unit gap plus
		// label width, and the group is shifted left by half of it.
		float labelX = _titleLabelTrans.GetComponent<UILabel>().relativeSize.x * _titleLabelTrans.localScale.x;
		float spaceTotal = _infoTrans.Find ("InfoTitle/IMG_Glyph").localScale.x + 10 + labelX;
		Transform _infoTitleTrans = _infoTrans.Find ("InfoTitle");
		_infoTitleTrans.localPosition = new Vector3(-spaceTotal / 2, _infoTitleTrans.localPosition.y, 0);
	}
	
	public void OnUpCloseGlyphInfo(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		WBUtil.SetAlphaTween(_popupGlyphInfo, 1f, 0f, 0f, 0.3f);
		// If the glyph popup is still open, only the info panel slides back out and is deactivated
		// after 0.3 s; otherwise all popups close.
		if (_popupGlyph.activeSelf) {
			UpgradeSound.Play (UpgradeSound.eType.button);
			StartCoroutine (glyphInfoClose());
			WBUtil.SetMoveTween(_popupGlyph, "x", -143f, 0f, 0.2f, 0.3f);
			WBUtil.SetMoveTween(_popupGlyphInfo, "x", 351f, 494f, 0.2f, 0.3f);
		} else {
			StartCoroutine (popupClose());
		}
	}
	
	private IEnumerator glyphInfoClose()
	{
		yield return new WaitForSeconds (0.3f);
		_popupGlyphInfo.SetActive (false);
	}
	
	// 글리프 프레임에 대한 텍스트 색상 변경
	private void glyphLabelColor(UILabel uLabel, int cIndex = -1, string gText = null)
	{
		// -1 gives plain white with a black outline; 0..8 index the glyph colour and stroke
		// palettes.
		if (cIndex == -1) {
			uLabel.color = Color.white;
			uLabel.effectColor = Color.black;
		} else {
			uLabel.color = Character.GlyphColor[cIndex];
			uLabel.effectColor = Character.GlyphStrokeColor[cIndex];
		}
		
		// The text is replaced only when one is passed.
		if (gText != null) 
			uLabel.text = gText;
	}

#endregion
//=============================================================================
#region Method_ForTeam
	
	public void OnUpEpicStart(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		int _numberOfTeam = 0;
		for (int i = 0; i < 3; i++)
		{
			if (GameScene.ArrPartyNum[i] != -1) _numberOfTeam++;
		}
		
		// At least two heroes are needed; otherwise finger hints appear on empty slots 1 and 2
		// until two slots are covered, so a party of empty, empty, filled hints only slot 1.
		if (_numberOfTeam < 2) {
			int _hinted = 0;
			for (int i = 0; i < 2; i++)
			{
				if (GameScene.ArrPartyNum[i] == -1) {
					GameObject.Find ("UI Root (2D)/Camera/Anchor/Panel/TEAM/BTN_Bag"+(i+1)+"/Finger/IMG_Finger").GetComponent<UISprite>().enabled = true;
					_hinted++;
					if (_numberOfTeam + _hinted == 2) break;
				}
			}
		} else {
			// A full team starts dungeon mode on the grass map.
			Character.GameMode = Character.eGameMode.dungeon;
			
			Character.Map = Character.eMap.grass;
			LoadingScene.NextScene("GameSceneGrass");
			WBData.Save();
		}
	}
	
#endregion
//=============================================================================
#region Method_ForInApp_Sale
	public void OnDwGold()
	{
	}
	
	public void OnUpBuyGold(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		int buyOrderGold = int.Parse(pGo.transform.parent.name.Substring(4)) - 1;
		
		// When the gold tier's jewel price fits the jewel balance, gold is added and jewels spent;
		// otherwise the jewel shop opens.
		if (WBSecurity.GetCash(WBSecurity.eCash.goldPrice, buyOrderGold) <= WBSecurity.GetValue(WBSecurity.eInt.jewel)){
			UpgradeSound.Play(UpgradeSound.eType.gold);
			UP.SetGold(WBSecurity.GetCash(WBSecurity.eCash.goldTier, buyOrderGold));
			UP.SetJewel(-WBSecurity.GetCash(WBSecurity.eCash.goldPrice, buyOrderGold));
		} else {
			UpgradeSound.Play(UpgradeSound.eType.button);
			OnUpSelJewel(pGo);
		}
	}
	
	public void OnDwJewel()
	{
	}
	
	public void OnUpBuyJewel(GameObject pGo)
	{
		UpgradeSound.Play(UpgradeSound.eType.button);
		
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		// The parent name after five characters is a 1-based product number into the purchasable
		// list.
		int buyOrderJewel = int.Parse(pGo.transform.parent.name.Substring(5)) - 1;
		AndroidPurchases.PurchaseItem(AndroidPurchases.PurchasableItems[buyOrderJewel]);
	}
	
	public void PurchaseJewel (string strId)
	{
		// Matches the store product ID to its tier and grants that tier's jewels; an unknown ID
		// grants nothing.
		for (int i = 0; i < Character.JewelTier.Length; i++)
		{
			if (Character.JewelID[i] == strId) {
				UP.SetJewel(WBSecurity.GetCash(WBSecurity.eCash.jewelTier, i));
				break;
			}
		}
	}
#endregion
//=============================================================================
#region Method_ForInfo_Stat
	
	public void OnUpInfo(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		if (popupOpen() == false) return;
		
		_popupInfo.SetActive(true);
		WBUtil.SetAlphaTween(_popupInfo, 0.0f, 1.0f, 0.0f, 0.5f);
		
		Transform _trans = _popupInfo.transform;
		_trans.Find ("BTN_Active").collider.enabled = true;
		// Icon and title are copied from the tapped row's sibling widgets.
		_trans.Find ("ICON_Skill").GetComponent<UISprite>().spriteName = pGo.transform.parent.Find("ICON_Item").GetComponent<UISprite>().spriteName;
		_trans.Find ("LABEL_Title").GetComponent<UILabel>().text = pGo.transform.parent.Find("LABEL_Item").GetComponent<UILabel>().text;
		_trans.Find ("LABEL_Descript").GetComponent<UILabel>().text = getInfoDescript (pGo.transform.parent.name);
		
		float statPrev = 0;
		float statNext = 0;
		Skill.eUpType skillType = Skill.eUpType.max;
		string statTitle = string.Empty, statUnit = string.Empty;
		
		// The row name picks the formula: statPrev is the current value, statNext the next
		// level's, and statNext 0 hides the next line.
		switch (pGo.transform.parent.name) {
		case "AttackPower":
			statTitle = WBLanguage.GetUpgradeStat(0);
			float _spPrev = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.attackSpeed);		// 기본공속
			float _baPrev = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.damage);				// 기본공격
			// Each level adds 1% of base damage; the shown value is (upgraded attack plus level
			// bonus) divided by attack speed and truncated, so 30 plus 2 over 1.6 gives 20.
			float _gaPrev = _baPrev * WBData.GameLevel * 0.01f;							// 레벨
			float _uaPrev = Character.GetPlayerUpgradeStat(Character.eUpgrade.attack, _baPrev, 0) + _gaPrev;	// 업글기본공격
			statPrev = (int)(_uaPrev / _spPrev);
			
			// The next value is computed only when a next upgrade exists.
			if (Character.GetPlayerUpgradeStat(Character.eUpgrade.attack, _baPrev, 1) > 0) {				
				statNext = (int)((Character.GetPlayerUpgradeStat(Character.eUpgrade.attack, _baPrev, 1) + _gaPrev) / _spPrev);
			}
			break;
		case "ArmorClass":
			statTitle = WBLanguage.GetUpgradeStat(1);
			statUnit = "%";
			// Armor gains 0.34 per level on top of the upgraded value; level 10 adds 3.4 before
			// truncation.
			float _gagPrev = WBData.GameLevel * 0.34f;
			statPrev = (int)(Character.GetPlayerUpgradeStat(Character.eUpgrade.armor, 0, 0) + _gagPrev);
			if (Character.GetPlayerUpgradeStat(Character.eUpgrade.armor, 0f, 1) > 0) 
				statNext = (int)(Character.GetPlayerUpgradeStat(Character.eUpgrade.armor, 0f, 1) + _gagPrev);
			break;
		case "Movement":
			statTitle = WBLanguage.GetUpgradeStat(2);
			float baseMove = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.moveSpeed);
			// Movement is shown as value times 100 minus 300, rounded, so 3.45 shows 45.
			statPrev = Mathf.RoundToInt(Character.GetPlayerUpgradeStat(Character.eUpgrade.move, baseMove, 0) * 100 - 300);
			statNext = Mathf.RoundToInt(Character.GetPlayerUpgradeStat(Character.eUpgrade.move, baseMove, 1) * 100 - 300);
			break;
		case "Abil1":
			// Skill rows ask the player's Skill component for the current (0) and next (1) value,
			// which also reports the stat kind.
			statPrev = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(0, out skillType, 0);
			statNext = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(0, out skillType, 1);
			break;
		case "Abil2":
			statPrev = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(1, out skillType, 0);
			statNext = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(1, out skillType, 1);
			break;
		case "Abil3":
			statPrev = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(2, out skillType, 0);
			statNext = UP.GetPlayerTransform().GetComponent<Skill>().getSkillStat(2, out skillType, 1);
			break;
		}
		// The skill kind sets title and unit; damage values are truncated while other kinds keep
		// decimals. Non-skill rows leave skillType at max and keep their own title.
		switch (skillType) {
		case Skill.eUpType.dmg:
			statTitle = WBLanguage.GetUpgradeStat(3);
			statPrev = (int)statPrev;
			statNext = (int)statNext;
			break;
		case Skill.eUpType.dur:
			statTitle = WBLanguage.GetUpgradeStat(4);
			statUnit = WBLanguage.GetGameStat(9);
			break;
		case Skill.eUpType.cnt:
			statTitle = WBLanguage.GetUpgradeStat(5);
			break;
		case Skill.eUpType.heal:
			statTitle = WBLanguage.GetUpgradeStat(6);
			break;
		}
		
		_trans.Find ("Info/LABEL_Prev2").GetComponent<UILabel>().text = WBUtil.GetPointOne(statPrev).ToString();
		_trans.Find ("Info/LABEL_Prev3").GetComponent<UILabel>().text = statUnit;
		
		if (statNext > 0) {
			_trans.Find ("Info/LABEL_Next1").GetComponent<UILabel>().text = WBLanguage.GetUpgradeStat(7);
			_trans.Find ("Info/LABEL_Next2").GetComponent<UILabel>().text = WBUtil.GetPointOne(statNext).ToString();
			_trans.Find ("Info/LABEL_Next3").GetComponent<UILabel>().text = statUnit;
			_trans.Find ("Info/Next").gameObject.SetActive(true);
		} else {
			_trans.Find ("Info/LABEL_Next1").GetComponent<UILabel>().text = string.Empty;
			_trans.Find ("Info/LABEL_Next2").GetComponent<UILabel>().text = string.Empty;
			_trans.Find ("Info/LABEL_Next3").GetComponent<UILabel>().text = string.Empty;
			_trans.Find ("Info/Next").gameObject.SetActive(false);
		}
		
		// 수치에 따른 LABEL_Prev3 위치 가변
		float lStat2 = WBUtil.GetLabelSize(_trans.Find ("Info/LABEL_Prev2").GetComponent<UILabel>());
		float rStat2 = WBUtil.GetLabelSize(_trans.Find ("Info/LABEL_Next2").GetComponent<UILabel>());
		// The unit label sits after the number: width minus 0.15 times (width minus 30) plus 2, so
		// a width of 50 gives 49.
		_trans.Find ("Info/LABEL_Prev3").localPosition = new Vector3(lStat2-((lStat2-30) * 0.15f) + 2, 0, 0);
		_trans.Find ("Info/LABEL_Next3").localPosition = new Vector3(rStat2-((rStat2-30) * 0.15f) + 2, -40, 0);
		
		// 업그레이드 이름 가운데 정렬
		UILabel LABEL_Prev = _trans.Find ("Info/LABEL_Prev1").GetComponent<UILabel>();
		LABEL_Prev.text = statTitle;
		float labelX = WBUtil.GetLabelSize(LABEL_Prev);
		
		float Xpos;
		// Shifts the Info block by title width: in English width 200 gives 60 times 0.745 minus
		// 37, about 7.7; in other languages width 300 gives 20 times 0.6697 plus 17, about 30.4.
		if (WBLanguage.LanguageType == SystemLanguage.English) {
			if (labelX > 140) Xpos = ((labelX - 140) * 0.7450f) - 37;
			else Xpos = -37;
		} else {
			if (labelX > 280) Xpos = ((labelX - 280) * 0.6697f) + 17;
			else Xpos = 17;
		}
		_trans.Find ("Info").localPosition = new Vector3(Xpos, -166,0);
		
		// 타이틀 높이가 1줄이 넘을 시에 텍스트 크기 줄이기
		if (WBLanguage.LanguageType == SystemLanguage.English) {
			// In English an overlong title is shrunk to fit.
			WBUtil.limitedLabelSize(_trans.Find ("LABEL_Title").GetComponent<UILabel>(), 324, 282, 55, 47f);
		}
	}
	
	private string getInfoDescript(string infoName) {
		if (infoName == "AttackPower") return WBLanguage.GetAttackDescript((int)Character.Player, 0);
		else if (infoName == "ArmorClass") return WBLanguage.GetUpgradeHero(3);
		else if (infoName == "Movement") return WBLanguage.GetUpgradeHero(4);
		else if (infoName == "Abil1") return WBLanguage.GetAttackDescript((int)Character.Player, 1);
		else if (infoName == "Abil2") return WBLanguage.GetAttackDescript((int)Character.Player, 2);
		else if (infoName == "Abil3") return WBLanguage.GetAttackDescript((int)Character.Player, 3);
		else return null;
	}
	
	public void OnUpInfoClose(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		_popupInfo.transform.Find ("BTN_Active").collider.enabled = false;
		WBUtil.SetAlphaTween(_popupInfo, 1.0f, 0.0f, 0.0f, 0.3f);
		StartCoroutine (popupClose());
	}
	
	public void OnUpStat(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		if (popupOpen() == false) return;
		
		_popupStat.SetActive(true);
		WBUtil.SetAlphaTween(_popupStat, 0.0f, 1.0f, 0.0f, 0.5f);
		_popupStat.transform.Find ("BTN_Close").collider.enabled = true;
		
		// 팝업창 표기
		UILabel _getTitleLabel = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_ATD/LABEL_Title").GetComponent<UILabel>();
		// Orc and dark heroes get an extra stat text appended to this title.
		if (Character.Player == Character.ePlayer.orc || Character.Player == Character.ePlayer.dark) {
			_getTitleLabel.text = WBLanguage.GetGameStat (1) + WBLanguage.GetGameStat (10);
		} else {
			_getTitleLabel.text = WBLanguage.GetGameStat (1);
		}
		
		if (WBLanguage.LanguageType == SystemLanguage.English) {
			WBUtil.limitedLabelSize (_getTitleLabel, 427, 270, 44, 35.5f);
		}
		
		GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Hero").GetComponent<UISprite>().spriteName = Character.GetPlayerIconFileName(Character.Player);
		GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_Name").GetComponent<UILabel>().text = Character.GetPlayerName(Character.Player);
		GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_NickName").GetComponent<UILabel>().text = Character.GetPlayerNick(Character.Player);
		
		// An owned hero shows its level plus one; otherwise level and its title are hidden.
		if (WBSecurity.GetBoolean(UP.GetSelectPlayer())){
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_Level").GetComponent<UILabel>().text = (WBData.GameLevel+1).ToString();
			GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_LevelTitle").GetComponent<UILabel>().enabled = true;
		}
		else {
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_Level").GetComponent<UILabel>().text = string.Empty;
			GameObject.Find("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_LevelTitle").GetComponent<UILabel>().enabled = false;
		}
		
		// One grade per five stages, minus one: stage level 12 shows grade 1, and below 5 the
		// grade is hidden.
		int _star = WBData.GameStageLevel / 5 - 1;
		if (_star >= 0) {
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Grade").GetComponent<UISprite>().enabled = true;
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Grade").GetComponent<UISprite>().spriteName = "icon_grade_ori_"+_star;
		}
		else {
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Grade").GetComponent<UISprite>().enabled = false;
		}
		
		int _itemAverage = WBData.GetCharacterGameitemAverage();
		UILabel _teamLabel = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/LABEL_GiAvr").GetComponent<UILabel>();
		if (_itemAverage > 0) {
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Amr").GetComponent<UISprite>().enabled = true;
			_teamLabel.text = "+" + _itemAverage;
		} else {
			GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/IMG_Amr").GetComponent<UISprite>().enabled = false;
			_teamLabel.text = string.Empty;
		}
		
		// For each of the six items, every column j with a positive GameItem[i,j] rewrites the
		// labels, so the last such column wins; items with none fall back to b1.
		for (int i = 0; i < 6; i++)
		{
			bool _checkUpgrade = false;
			for (int j = 0; j < 3; j++)
			{
				if (WBData.GameItem[i,j] > 0) {
					upgradeGameItem((Character.eGameItem)i, (Character.eGameItemBtn)j);
					_checkUpgrade = true;
				}
			}
			if (_checkUpgrade == false) {
				upgradeGameItem((Character.eGameItem)i, Character.eGameItemBtn.b1);
			}
		}
		
		// Row 9 shows HP with the hero's upgrades applied.
		_upStatList[9, 0].text = Character.GetPlayerUpgradeHp(Character.GetPlayerStat(Character.Player, Character.ePlayerStats.hp), 0).ToString();
		Transform _atsTransform = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Stat/STAT_ATS/LABEL_Add").transform;
		// Places the attack-speed bonus after the base text: 18 plus 14 per extra character, so
		// 1.5 gives 46.
		_atsTransform.localPosition = new Vector3(18 + (_upStatList[2,0].text.Length - 1) * 14, _atsTransform.localPosition.y, 0);
	}
	
	private void upgradeGameItem(Character.eGameItem item, Character.eGameItemBtn itemBtn)
	{
		int _itemValue;
		switch (item) {
		case Character.eGameItem.attack:						// 공격력 설정
			int _attackVal;
			// Only the first output is used; the other two both go into one variable.
			Character.setItem(item, itemBtn, out _itemValue, out _attackVal, out _attackVal);
			float _damagePrev = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.damage);			// 기본공격력
			float _gaPrev = _damagePrev * WBData.GameLevel * 0.01f;
			_damagePrev = Character.GetPlayerUpgradeStat(Character.eUpgrade.attack, _damagePrev, 0) + _gaPrev;				// 레벨 적용
			
			float _iaPrev = _damagePrev * _itemValue * 0.01f;
			// The bonus is damage times item percent plus 2% per completed map; damage 100, item
			// 10 and stage level 12 give 10 plus 4, that is 14.
			_iaPrev += _damagePrev * (WBData.GameStageLevel / 5 * 2) / 100f;
			float _dasPrev = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.attackSpeed);		// 기본공속
			
			_upStatList[0,0].text = WBUtil.GetPointOne(_damagePrev / _dasPrev).ToString();
			_upStatList[1,0].text = WBUtil.GetPointOne(_damagePrev).ToString();
			_upStatList[2,0].text = WBUtil.GetPointOne(_dasPrev).ToString();
			
			_upStatList[0,1].text = "+ " + WBUtil.GetPointOne(_iaPrev / _dasPrev);
			_upStatList[1,1].text = "+ " + WBUtil.GetPointOne(_iaPrev);
			break;
		case Character.eGameItem.armor:							// 방어력 설정
			int _armorVal;
			Character.setItem(item, itemBtn, out _itemValue, out _armorVal, out _armorVal);
			float _rpPrev = Character.GetPlayerUpgradeStat(Character.eUpgrade.armor, 0, 0);						// 기본업글방어력
			float _gapPrev = WBData.GameLevel * 0.34f;												// 레벨
			
			_upStatList[7,0].text = WBUtil.GetPointOne(_rpPrev + _gapPrev) + "%";
			// Armor shows the upgraded value plus the level bonus, with the item's value as the
			// bonus.
			_upStatList[7,1].text = "+ " + _itemValue + "%";
			break;
		case Character.eGameItem.movement:						// 이동속도 설정
			int _moveVal;
			Character.setItem(item, itemBtn, out _itemValue, out _moveVal, out _moveVal);
			float _msPrev = Character.GetPlayerStat(Character.Player, Character.ePlayerStats.moveSpeed);			// 기본무브
			_msPrev = Character.GetPlayerUpgradeStat(Character.eUpgrade.move, _msPrev, 0);						// 업글적용 무브
			_msPrev = Mathf.RoundToInt(_msPrev * 100 - 300);
			
			_upStatList[8,0].text = _msPrev.ToString();
			_upStatList[8,1].text = "+ " + _itemValue;
			break;
		case Character.eGameItem.critical:						// 치명타 설정
			int _critRate, _critDamage, _slowMotion;
			Character.setItem(item, itemBtn, out _critRate, out _critDamage, out _slowMotion);
			
			// Critical rows show the base values from GI_CRICAL0 and the item's amount above them
			// as the bonus.
			_upStatList[5,0].text = WBLanguage.GI_CRICAL0[0] + "%";
			_upStatList[6,0].text = WBLanguage.GI_CRICAL0[1] + "%";
			
			_upStatList[5,1].text = "+ " + (_critRate - WBLanguage.GI_CRICAL0[0]) + "%";
			_upStatList[6,1].text = "+ " + (_critDamage - WBLanguage.GI_CRICAL0[1]) + "%";
			break;
		case Character.eGameItem.ability:						// 특수능력 설정
			int _abilPoint, _abilUnused, _abilCooldown;
			Character.setItem(item, itemBtn, out _abilPoint, out _abilUnused, out _abilCooldown);
			
			// The ability item fills only the base column of rows 3 and 4.
			_upStatList[3,0].text = _abilPoint + "%";
			_upStatList[4,0].text = _abilCooldown + "%";
			break;
		}
	}
	
	public void OnUpStatClose(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		_popupStat.transform.Find ("BTN_Close").collider.enabled = false;
		WBUtil.SetAlphaTween(_popupStat, 1.0f, 0.0f, 0.0f, 0.3f);
		StartCoroutine (popupClose());
	}
#endregion
//=============================================================================
#region Method_ForQuest
	
	public void DisableQuest(Character.eTutorial tuType)
	{
		// New 퀘스트
		bool _newQuest = false;
		// The badge stays on when review is unfinished and its row is still visible, or when
		// facebook or like is unfinished.
		if (WBData.Tutorial[(int)Character.eTutorial.review] == false)		// 퀘스트 게시판 Review 비활성 && 튜토리얼 완료가 되지 않았다면 true
		if (_popupQuest.transform.Find("Q3").gameObject.activeSelf)
				_newQuest = true;
		if (WBData.Tutorial[(int)Character.eTutorial.facebook] == false)	// 퀘스트 게시판 FB 비활성 && 튜토리얼 완료가 되지 않았다면 true
			_newQuest = true;
		if (WBData.Tutorial[(int)Character.eTutorial.likeBtn] == false)	// 퀘스트 게시판 Like 비활성 && 튜토리얼 완료가 되지 않았다면 true
			_newQuest = true;
		
		_questNew.SetActive(_newQuest);
		
		// 혜택보기 비활성화 처리
		if (WBData.Tutorial[(int)tuType]) {
			// A completed quest hides its jewel reward: like uses Q1, facebook Q2, review Q3.
			Transform _q = null;
			if (tuType == Character.eTutorial.likeBtn) {
				_q = _popupQuest.transform.Find ("Q1");
			}
			if (tuType == Character.eTutorial.facebook) {
				_q = _popupQuest.transform.Find ("Q2");
			} else if (tuType == Character.eTutorial.review) {
				_q = _popupQuest.transform.Find ("Q3");
			}
			
			if (_q != null) {
				_q.Find ("LABEL_Jewel").gameObject.SetActive(false);
				_q.Find ("ICON_Jewel").gameObject.SetActive(false);
			}
		}
	}
	
	public void OnUpQuest(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		if (popupOpen() == false) return;
		_popupQuest.SetActive(true);
		WBUtil.SetAlphaTween(_popupQuest, 0.0f, 1.0f, 0.0f, 0.5f);
		_popupQuest.transform.Find ("BTN_Close").collider.enabled = true;
	}
	
	public void OnUpQuestOk(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// Every quest except Q2 needs a network; offline taps are ignored.
		if (pGo.transform.parent.name != "Q2")
			if (Application.internetReachability == NetworkReachability.NotReachable) return;
		
		if (pGo.transform.parent.name == "Q1") {
			if (WBData.Tutorial[(int)Character.eTutorial.likeBtn] == false) {			// 보상을 받지 않은 퀘스트라면 복귀 시 보상
				// A reward is queued only if not yet claimed; OnApplicationPause pays it when the
				// app resumes.
				_questMode = Character.eTutorial.likeBtn;
			}
			WBFaceBook.instance.Like();												// 페이스북 좋아요
		} else if (pGo.transform.parent.name == "Q2") {
			WBFaceBook.instance.Brag();												// 페이스북 공유하기
		} else if (pGo.transform.parent.name == "Q3") {
			if (WBData.Tutorial[(int)Character.eTutorial.review] == false) {				// 보상을 받지 않은 퀘스트라면 복귀 시 보상
				_questMode = Character.eTutorial.review;
			}
			Application.OpenURL("market://details?id=com.lordato.StarHeroes");	// 마켓에서 리뷰 보기
		}
		UpgradeSound.Play(UpgradeSound.eType.button);
	}
	
	public void OnUpQuestClose(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		_popupQuest.transform.Find ("BTN_Close").collider.enabled = false;
		WBUtil.SetAlphaTween(_popupQuest, 1.0f, 0.0f, 0.0f, 0.3f);
		StartCoroutine (popupClose());
	}
#endregion
//=============================================================================
#region Method_ForPopup
	
	public bool popupOpen()
	{
		// Opening succeeds only when no popup is showing; the player lock mesh is hidden for as
		// long as the backdrop is up.
		if (_popupBlack.activeSelf == false) {											// 팝업이 닫혀있으면 팝업 오픈
			UpgradeSound.Play(UpgradeSound.eType.button);
			_popupBlack.SetActive(true);
			UP.PlayerLock.GetComponent<MeshRenderer>().enabled = false;
			WBUtil.SetAlphaTween(_popupBlack, 0.0f, 1.0f, 0.0f, 0.5f);
			return true;
		}
		return false;
	}
	
	public IEnumerator popupClose()													// 팝업 전체 삭제
	{
		WBUtil.SetAlphaTween(_popupBlack, 1.0f, 0.0f, 0.0f, 0.3f);
		UpgradeSound.Play(UpgradeSound.eType.button);
		UP.PlayerLock.GetComponent<MeshRenderer>().enabled = true;
		
		// Waits past the 0.3 s fade, then deactivates the backdrop and all popups except the exit
		// dialog, whichever was open.
		yield return new WaitForSeconds(0.35f);
		
		_popupBlack.SetActive(false);
		_popupTeam.SetActive(false);
		_popupInfo.SetActive(false);
		_popupStat.SetActive(false);
		_popupQuest.SetActive(false);
		_popupGlyph.SetActive (false);
		_popupGlyphInfo.SetActive (false);
	}
	
#endregion
//=============================================================================
#region Method_Extra
	
	public void OnUpInvite(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		WBFaceBook.instance.ChallengerInvite();
	}
	
	public void OnUpOptionBtn(GameObject pGo)
	{
		_effectSound = true;
		
		UP.GetSoundCheckBox(0).gameObject.SetActive (true);
		UP.GetSoundCheckBox(1).gameObject.SetActive (true);
		
		// Toggles the two sound checkboxes between x 700 and 568; a position between the two is
		// mid-slide and the tap does nothing.
		if (UP.GetSoundCheckBox(0).gameObject.transform.localPosition.x >= 700) {
			WBUtil.SetMoveTween(UP.GetSoundCheckBox(0).gameObject, "x", 700f, 568f, 0f, 0.2f);
			WBUtil.SetMoveTween(UP.GetSoundCheckBox(1).gameObject, "x", 700f, 568f, 0f, 0.2f);
		} else if (UP.GetSoundCheckBox(0).gameObject.transform.localPosition.x <= 568) {
			WBUtil.SetColorTween(pGo, _onUpColWhite);
			WBUtil.SetMoveTween(UP.GetSoundCheckBox(0).gameObject, "x", 568f, 700f, 0f, 0.2f);
			WBUtil.SetMoveTween(UP.GetSoundCheckBox(1).gameObject, "x", 568f, 700f, 0f, 0.2f);
		}
	}
	
	public void OnSoundBgm (bool check)
	{
		// The music setting is applied and saved immediately.
		WBData.Sound[(int)eSetting.Bgm] = check;
		if (check)
			UpgradeSound.BgmPlay();
		else
			UpgradeSound.BgmStop();
		WBData.Save();
	}
	
	public void OnSoundEffect (bool check)
	{
		// Effect-sound changes count only once the option panel has been opened.
		if (_effectSound) {
			WBData.Sound[(int)eSetting.Effect] = check;
			UpgradeSound.Play(UpgradeSound.eType.button);
			WBData.Save();
		}
	}
	
	public void OnUpBlog(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		Application.OpenURL("http://cafe.example/community");
	}
	
#endregion
//=============================================================================
#region Method_Exit
	
	public void startExit()
	{
		UpgradeSound.Play(UpgradeSound.eType.button);
		
		// The exit dialog is separate from the backdrop lock, so it can open above any popup.
		_popupExit.SetActive(true);
		WBUtil.SetAlphaTween(_popupExit, 0.0f, 1.0f, 0.0f, 0.5f);
		_popupExit.transform.Find ("BTN_Yes").collider.enabled = true;
		
		Transform _exitText = GameObject.Find ("UI Root (2D)/Camera/Anchor/PopupPanel/EXIT/LABEL_Exit").transform;
		// The text scale and string are reset every time the dialog opens.
		_exitText.localScale = new Vector3(55f, 55f, 0f);
		_exitText.GetComponent<UILabel>().text = WBLanguage.GetUpgradeBtn (17);
	}
	
	public void OnUpExit(GameObject pGo)
	{
		WBUtil.SetColorTween(pGo, _onUpColWhite);
		
		// Yes quits the application; any other button closes the dialog.
		if (pGo.name.Contains("Yes")) {
			Application.Quit();
		} else {
			StartCoroutine(exitPopupClose());
		}
	}
	
	public IEnumerator exitPopupClose()													// 팝업 전체 삭제
	{
		UpgradeSound.Play(UpgradeSound.eType.button);
		_popupExit.transform.Find ("BTN_Yes").collider.enabled = false;
		WBUtil.SetAlphaTween(_popupExit, 1.0f, 0.0f, 0.0f, 0.3f);
		
		yield return new WaitForSeconds(0.35f);
		
		_popupExit.SetActive(false);
	}
#endregion
//=============================================================================
	private void OnGUI()
	{
		// Escape on key release opens the exit dialog unless it is already showing.
		if(Event.current.type.Equals(EventType.KeyUp))
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			if (_popupExit.activeSelf == false)
				startExit();
		}
	}
	
	private void OnApplicationPause(bool pauseStat)
	{
		// Only resuming matters: the pending quest reward is paid then.
		if (pauseStat == true) {
			
		} else { // pauseStat == false
			// 퀘스트 체크
			if (_questMode == Character.eTutorial.likeBtn) {
				// Both quests pay quest3Jewel entry 0, mark the quest done, persist and update the
				// quest popup; the mode is reset first so a later resume pays nothing.
				_questMode = Character.eTutorial.max;
				UP.SetJewel(WBSecurity.GetCash(WBSecurity.eCash.quest3Jewel, 0));
				WBData.Tutorial[(int)Character.eTutorial.likeBtn] = true;
				WBData.SetTutorial();
				DisableQuest(Character.eTutorial.likeBtn);
			}
			if (_questMode == Character.eTutorial.review) {
				_questMode = Character.eTutorial.max;
				UP.SetJewel(WBSecurity.GetCash(WBSecurity.eCash.quest3Jewel, 0));
				WBData.Tutorial[(int)Character.eTutorial.review] = true;
				WBData.SetTutorial();
				DisableQuest(Character.eTutorial.review);
			}
		}
	}
}

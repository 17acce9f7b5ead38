using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// The lobby controller on the GameObject "UpgradeScene", beside UpgradeSceneEvent (which reaches it
/// as UP) and UpgradeSound. It loads the save and the team in Awake, so it must come before
/// UpgradeSceneEvent on that object: Unity calls Awake in component order there.
/// </summary>
public class UpgradeScene : MonoBehaviour
{
	/// <summary>
	/// Menu values 11..16 are the stage maps of maps 1..6 (UpgradeSceneEvent adds 11 to the map).
	/// </summary>
	public enum eMenu { home, hero, ability, item, epic, inappGold, inappJewel, rankLocal, rankFriend, mapSelect, mapBattle,
		mapStage1, mapStage2, mapStage3, mapStage4, mapStage5, mapStage6 }
	
	public static eMenu StartMenu = eMenu.home;					// menu opened on arrival, set by GameScene
	public static int RankOrder = -1;							// new local ranking row to highlight, -1 none
	
	public GameObject PlayerLock;								// lock mesh over a hero not owned
	
	private const string ANCHOR = "UI Root (2D)/Camera/Anchor/";
	
	// Panels under ANCHOR. A menu shows its panels in place and moves the others off screen; they stay
	// active because UpgradeSceneEvent finds some of them by path after the menu changed.
	private static readonly string[] _panelPath = {
		"Panel/HOME", "Panel/HERO", "Panel/UPGRADE", "DragPanel/Heroes", "Panel/ABILITY", "DragPanel/Item",
		"Panel/TEAM", "DragPanel/InAppGold", "DragPanel/InAppJewel", "DragPanel/RankLocal", "DragPanel/RankFriend",
		"Panel/MAP_SELECT", "Panel/MAP", "DragPanel/MapBattle",
		"DragPanel/MapStage1", "DragPanel/MapStage2", "DragPanel/MapStage3",
		"DragPanel/MapStage4", "DragPanel/MapStage5", "DragPanel/MapStage6" };
	// Panels of each menu (indexes into _panelPath), in eMenu order.
	private static readonly int[][] _menuPanel = {
		new int[] {0}, new int[] {1, 2, 3}, new int[] {1, 4}, new int[] {5}, new int[] {6}, new int[] {7}, new int[] {8},
		new int[] {9}, new int[] {10}, new int[] {11}, new int[] {12, 13},
		new int[] {12, 14}, new int[] {12, 15}, new int[] {12, 16}, new int[] {12, 17}, new int[] {12, 18}, new int[] {12, 19} };
	// WBLanguage.GetUpgradeBtn index of each menu's title (as UpgradeSceneEvent passes them), -1 none.
	private static readonly int[] _menuTitle = { -1, 1, 2, 3, 19, 12, 12, 0, 0, 9, 9, 9, 9, 9, 9, 9, 9 };
	private static readonly Vector3 _hideOffset = new Vector3(4000f, 0f, 0f);
	
	// Upgrade rows by Character.eUpgrade (the row names OnUpInfo reads).
	private static readonly string[] _upgradeRowPath = {
		"Panel/UPGRADE/AttackPower", "Panel/UPGRADE/ArmorClass", "Panel/UPGRADE/Movement",
		"Panel/ABILITY/Abil1", "Panel/ABILITY/Abil2", "Panel/ABILITY/Abil3" };
	
	// Prices no table fixes. Gold per upgrade level by eUpgrade: level n -> n+1 costs price * (n+1).
	private static readonly int[] _upgradePrice = { 300, 300, 300, 500, 500, 500 };
	// One shop item by WBData.ShopItem index (0 drink, 1 HP potion), in gold or in jewels.
	private static readonly int[] _itemGoldPrice = { 1000, 1000 };
	private static readonly int[] _itemJewelPrice = { 5, 5 };
	// One glyph in gold, one blessed glyph in jewels.
	private static readonly int[] _glyphPrice = { 3000, 10 };
	
	private Color _colWhite = new Color(1.0f, 1.0f, 1.0f);
	private Color _colGray = new Color(0.35f, 0.35f, 0.35f);
	
	private eMenu _menu = eMenu.home;
	private int _selectPlayer;
	private GameObject _heroModel;
	private bool _heroShown;
	
	private Transform[] _panel = new Transform[_panelPath.Length];
	private Vector3[] _panelPos = new Vector3[_panelPath.Length];
	
	private UILabel _titleLabel;
	private UILabel _goldLabel;
	private UILabel _jewelLabel;
	private Transform _heroPanel;
	private Transform[] _upgradeRow = new Transform[6];
	private Transform[] _shopItem = new Transform[2];			// "Item1|2": BTN_Gold, BTN_Jewel, LABEL_Count
	private Transform[] _shopGlyph = new Transform[2];			// "Glyph1|2": BTN_Buy, LABEL_Count
	private Component[] _soundCheckBox = new Component[2];
	
	// Per hero (PlayerList index), read once so the team popup needs no CharacterLoad.
	private int[] _heroLevel = new int[Character.PlayerList.Length];
	private int[] _heroStage = new int[Character.PlayerList.Length];
	private int[] _heroItem = new int[Character.PlayerList.Length];
	
	void Awake()
	{
		// UpgradeSceneEvent.Awake reads the save and GameScene.ArrPartyNum (-1 = empty slot).
		WBData.Load();
		WBData.TeamLoad();
		
		_selectPlayer = 0;
		for (int i = 0; i < Character.PlayerList.Length; i++) {
			if (Character.PlayerList[i] == Character.Player) {
				_selectPlayer = i;
				break;
			}
		}
		Character.Player = Character.PlayerList[_selectPlayer];
		
		for (int i = 0; i < Character.PlayerList.Length; i++) {
			WBData.CharacterLoad(Character.PlayerList[i], false);
			_heroLevel[i] = WBData.GameLevel;
			_heroStage[i] = WBData.GameStageLevel;
			_heroItem[i] = WBData.GetCharacterGameitemAverage();
		}
		WBData.CharacterLoad(Character.Player, false);
		
		for (int i = 0; i < _panelPath.Length; i++) {
			_panel[i] = GameObject.Find(ANCHOR + _panelPath[i]).transform;
			_panelPos[i] = _panel[i].localPosition;
		}
		for (int i = 0; i < 6; i++)
			_upgradeRow[i] = GameObject.Find(ANCHOR + _upgradeRowPath[i]).transform;
		for (int i = 0; i < 2; i++) {
			_shopItem[i] = GameObject.Find(ANCHOR + "DragPanel/Item/ItemPanel/Grid/Item" + (i+1)).transform;
			_shopGlyph[i] = GameObject.Find(ANCHOR + "DragPanel/Item/ItemPanel/Grid/Glyph" + (i+1)).transform;
		}
		_heroPanel = GameObject.Find(ANCHOR + "Panel/HERO").transform;
		_titleLabel = GameObject.Find(ANCHOR + "Panel/TOP/LABEL_Title").GetComponent<UILabel>();
		_goldLabel = GameObject.Find(ANCHOR + "Panel/TOP/LABEL_Gold").GetComponent<UILabel>();
		_jewelLabel = GameObject.Find(ANCHOR + "Panel/TOP/LABEL_Jewel").GetComponent<UILabel>();
		
		// The option check boxes wait off screen at x 700; OnUpOptionBtn slides them to 568.
		_soundCheckBox[0] = GameObject.Find(ANCHOR + "Panel/OPTION/Bgm").transform;
		_soundCheckBox[1] = GameObject.Find(ANCHOR + "Panel/OPTION/Effect").transform;
		for (int i = 0; i < 2; i++) {
			Transform _box = _soundCheckBox[i].transform;
			_box.localPosition = new Vector3(700f, _box.localPosition.y, _box.localPosition.z);
		}
		
		// Team popup rows: only OnUpStart writes them afterwards (on a purchase).
		for (int i = 0; i < Character.PlayerList.Length; i++) {
			Transform _row = GameObject.Find(ANCHOR + "PopupPanel/POPUP/TeamHeroes/Hero" + (i+1)).transform;
			string _icon, _level, _medal, _item;
			GetHeroeInfo(i, out _icon, out _level, out _medal, out _item);
			_row.Find("IMG").GetComponent<UISprite>().spriteName = _icon;
			_row.Find("LABEL_Level").GetComponent<UILabel>().text = _level;
			_row.Find("LABEL_Limit").GetComponent<UILabel>().enabled = WBSecurity.GetBoolean(i);
		}
	}
	
	void Start()
	{
		// UpgradeSceneEvent.Awake opened a team bag, which loaded that hero's data: load the shown one.
		SelectHero(Character.Player);
		refreshShop();
		
		BtnMainMenu(StartMenu, _menuTitle[(int)StartMenu] < 0 ? string.Empty : WBLanguage.GetUpgradeBtn(_menuTitle[(int)StartMenu]));
		
		// A new local ranking row from the last battle blinks once on arrival.
		if (RankOrder >= 0) {
			Transform _row = GameObject.Find(ANCHOR + "DragPanel/RankLocal/RankPanel/Grid/Rank" + (RankOrder+1)).transform;
			Transform _fx = ((GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.rankBlink))).transform;
			_fx.parent = _row;
			_fx.localPosition = Vector3.zero;
			RankOrder = -1;
		}
	}
	
//=============================================================================
#region Menu
	
	public void BtnMainMenu(eMenu menu, string title)
	{
		// The epic menu works on the open bag's hero (teamBagOpen loads it), the others on the shown
		// hero, so switching between them reloads the data that menu saves.
		if (menu == eMenu.epic && _menu != eMenu.epic) {
			if (Character.EpicPlayer != Character.ePlayer.none) WBData.CharacterLoad(Character.EpicPlayer, false);
		}
		else if (menu != eMenu.epic && _menu == eMenu.epic) {
			WBData.CharacterLoad(Character.Player, false);
		}
		_menu = menu;
		
		int[] _shown = _menuPanel[(int)menu];
		for (int i = 0; i < _panel.Length; i++) {
			if (Array.IndexOf(_shown, i) >= 0) _panel[i].localPosition = _panelPos[i];
			else _panel[i].localPosition = _panelPos[i] + _hideOffset;
		}
		_titleLabel.text = title;
		
		// The hero model and its lock show on the hero and ability menus.
		_heroShown = (menu == eMenu.hero || menu == eMenu.ability);
		if (_heroModel) _heroModel.SetActive(_heroShown);
		if (_heroShown) refreshHero(WBSecurity.GetBoolean(_selectPlayer));
		else PlayerLock.SetActive(false);
		
		if (menu == eMenu.rankLocal) refreshRank();
	}
	
	// One row a run of the local top list: hero icon, score, level, glyph average, map.
	private void refreshRank()
	{
		int[] _rank;
		for (int i = 0; (_rank = WBData.GetRank(i)) != null; i++) {
			Transform _row = GameObject.Find(ANCHOR + "DragPanel/RankLocal/RankPanel/Grid/Rank" + (i+1)).transform;
			_row.Find("IMG_Hero").GetComponent<UISprite>().spriteName = Character.GetPlayerIconFileName((Character.ePlayer)_rank[0]);
			_row.Find("LABEL_Score").GetComponent<UILabel>().text = _rank[1].ToString();
			_row.Find("LABEL_Level").GetComponent<UILabel>().text = "LV. " + (_rank[2]+1);
			_row.Find("LABEL_GiAvr").GetComponent<UILabel>().text = _rank[3] > 0 ? "+" + _rank[3] : string.Empty;
			_row.Find("LABEL_Map").GetComponent<UILabel>().text = WBLanguage.GetMapName(_rank[4]);
		}
	}
	
	public eMenu GetMenuSelect()
	{
		return _menu;
	}
	
#endregion
//=============================================================================
#region Hero
	
	public int GetSelectPlayer()
	{
		return _selectPlayer;
	}
	
	public void SetSelectPlayer(int playerIndex)
	{
		_selectPlayer = playerIndex;
	}
	
	public void SelectHero(Character.ePlayer player)
	{
		WBData.CharacterLoad(player, true);
		
		// The shown model carries the hero's Skill kit (read by the upgrade info popup). Its Skill.Init
		// finds it by name, so it gets the plain prefab name.
		if (_heroModel) Destroy(_heroModel);
		string _typeName = Character.GetPlayerTypeName(player);
		_heroModel = (GameObject)Instantiate(Resources.Load("_player/" + _typeName));
		_heroModel.name = _typeName;
		_heroModel.SetActive(_heroShown);
		
		refreshHero(WBSecurity.GetBoolean(_selectPlayer));
	}
	
	public Transform GetPlayerTransform()
	{
		return _heroModel.transform;
	}
	
	public void UpgradeEffect()
	{
		UpgradeSound.Play(UpgradeSound.eType.upgrading);
		GameObject _fx = (GameObject)Instantiate(WBSource.GetFx(WBSource.eFxs.upgrade));
		_fx.transform.parent = _heroModel.transform;
		_fx.transform.localPosition = Vector3.zero;
		Destroy(_fx, 2f);
	}
	
	public void PurchaseHero()
	{
		// UpgradeSceneEvent marks the hero owned right after this call; the panel shows it owned now.
		_heroLevel[_selectPlayer] = WBData.GameLevel;
		_heroStage[_selectPlayer] = WBData.GameStageLevel;
		_heroItem[_selectPlayer] = WBData.GetCharacterGameitemAverage();
		refreshHero(true);
	}
	
	private void refreshHero(bool owned)
	{
		Character.ePlayer _player = Character.Player;
		_heroPanel.Find("LABEL_Name").GetComponent<UILabel>().text = Character.GetPlayerName(_player);
		_heroPanel.Find("LABEL_NickName").GetComponent<UILabel>().text = Character.GetPlayerNick(_player);
		_heroPanel.Find("LABEL_Level").GetComponent<UILabel>().text = owned ? "LV. " + (WBData.GameLevel+1) : string.Empty;
		
		// The start button reads "start" for an owned hero, else the price OnUpStart pays: jewels if
		// the hero has a jewel price, gold otherwise.
		int _jewelCost = WBSecurity.GetCash(WBSecurity.eCash.playerJewel, _selectPlayer);
		int _goldCost = WBSecurity.GetCash(WBSecurity.eCash.playerGold, _selectPlayer);
		_heroPanel.Find("BTN_Start/LABEL_Start").GetComponent<UILabel>().enabled = owned;
		UILabel _price = _heroPanel.Find("BTN_Start/LABEL_Price").GetComponent<UILabel>();
		_price.enabled = !owned;
		_price.text = (_jewelCost > 0 ? _jewelCost : _goldCost).ToString();
		_heroPanel.Find("BTN_Start/IMG_Gold").GetComponent<UISprite>().enabled = !owned && _jewelCost <= 0;
		_heroPanel.Find("BTN_Start/IMG_Jewel").GetComponent<UISprite>().enabled = !owned && _jewelCost > 0;
		PlayerLock.SetActive(_heroShown && !owned);
		
		for (int i = 0; i < 6; i++) {
			int _max = Character.PlayerUpgradeMax[(int)_player, i];
			_upgradeRow[i].Find("LABEL_Level").GetComponent<UILabel>().text = WBData.Upgrade[i] + "/" + _max;
			_upgradeRow[i].Find("BTN_Upgrade/LABEL_Price").GetComponent<UILabel>().text =
				WBData.Upgrade[i] < _max ? getUpgradePrice(i, WBData.Upgrade[i]).ToString() : string.Empty;
		}
		// Ability rows show the hero's skills, as the battle's skill window does.
		for (int i = 0; i < 3; i++) {
			_upgradeRow[3+i].Find("ICON_Item").GetComponent<UISprite>().spriteName = Character.GetPlayerName() + "_sk" + (i+1);
			_upgradeRow[3+i].Find("LABEL_Item").GetComponent<UILabel>().text = WBLanguage.GetAttack((int)_player, i);
		}
		
		BuyBtnAll();
	}
	
	public void GetHeroeInfo(int playerIndex, out string iconName, out string levelText, out string medalIcon, out string itemText)
	{
		bool _owned = WBSecurity.GetBoolean(playerIndex);
		iconName = Character.GetPlayerIconFileName(Character.PlayerList[playerIndex]);
		levelText = _owned ? "LV. " + (_heroLevel[playerIndex]+1) : string.Empty;
		// One grade per five stages from stage 5, as the stat popup shows it.
		int _grade = _heroStage[playerIndex] / 5 - 1;
		medalIcon = _grade >= 0 ? "icon_grade_ori_" + _grade : string.Empty;
		itemText = _heroItem[playerIndex] > 0 ? "+" + _heroItem[playerIndex] : string.Empty;
	}
	
	public void SetHeroeGameItem(int playerIndex)
	{
		// Called after a glyph upgrade, while the open bag's hero (this one) is loaded.
		_heroItem[playerIndex] = WBData.GetCharacterGameitemAverage();
	}
	
#endregion
//=============================================================================
#region Buy
	
	private int getUpgradePrice(int upgrade, int level)
	{
		return _upgradePrice[upgrade] * (level + 1);
	}
	
	public void BuyBtnAll()
	{
		int _gold = WBSecurity.GetValue(WBSecurity.eInt.gold);
		int _jewel = WBSecurity.GetValue(WBSecurity.eInt.jewel);
		bool _owned = WBSecurity.GetBoolean(_selectPlayer);
		
		// OnUpStart buys without checking funds, so its button is on only for an owned or affordable hero.
		bool _canStart = _owned;
		if (!_owned) {
			int _jewelCost = WBSecurity.GetCash(WBSecurity.eCash.playerJewel, _selectPlayer);
			if (_jewelCost > 0) _canStart = _jewelCost <= _jewel;
			else _canStart = WBSecurity.GetCash(WBSecurity.eCash.playerGold, _selectPlayer) <= _gold;
		}
		setBuyButton(_heroPanel.Find("BTN_Start").gameObject, _canStart);
		
		for (int i = 0; i < 6; i++) {
			int _level = WBData.Upgrade[i];
			setBuyButton(_upgradeRow[i].Find("BTN_Upgrade").gameObject, _owned
				&& _level < Character.PlayerUpgradeMax[(int)Character.Player, i] && getUpgradePrice(i, _level) <= _gold);
		}
		for (int i = 0; i < 2; i++) {
			setBuyButton(_shopItem[i].Find("BTN_Gold").gameObject, _itemGoldPrice[i] <= _gold);
			setBuyButton(_shopItem[i].Find("BTN_Jewel").gameObject, _itemJewelPrice[i] <= _jewel);
		}
		setBuyButton(_shopGlyph[0].Find("BTN_Buy").gameObject, _glyphPrice[0] <= _gold);
		setBuyButton(_shopGlyph[1].Find("BTN_Buy").gameObject, _glyphPrice[1] <= _jewel);
	}
	
	private void setBuyButton(GameObject button, bool on)
	{
		button.collider.enabled = on;
		WBUtil.SetColorTween(button, on ? _colWhite : _colGray, 0f, 0f);
	}
	
	public void SetGold(int delta)
	{
		WBSecurity.SetValue(WBSecurity.eInt.gold, delta);
		WBData.SaveGold();
		refreshMoney();
	}
	
	public void SetJewel(int delta)
	{
		WBSecurity.SetValue(WBSecurity.eInt.jewel, delta);
		WBData.SaveJewel();
		refreshMoney();
	}
	
	private void refreshMoney()
	{
		_goldLabel.text = WBSecurity.GetValue(WBSecurity.eInt.gold).ToString();
		_jewelLabel.text = WBSecurity.GetValue(WBSecurity.eInt.jewel).ToString();
		BuyBtnAll();
	}
	
	public void BtnUpgrade(GameObject button, Character.eUpgrade upgrade)
	{
		int i = (int)upgrade;
		int _level = WBData.Upgrade[i];
		if (WBSecurity.GetBoolean(_selectPlayer) == false) return;
		if (_level >= Character.PlayerUpgradeMax[(int)Character.Player, i]) return;
		int _price = getUpgradePrice(i, _level);
		if (_price > WBSecurity.GetValue(WBSecurity.eInt.gold)) return;
		
		WBData.Upgrade[i]++;
		WBData.CharacterSave(Character.Player);
		SetGold(-_price);
		UpgradeEffect();
		refreshHero(true);
	}
	
	public void ItemBuy(GameObject button, bool withGold)
	{
		// The parent is "ItemN": N-1 is the WBData.ShopItem index.
		int _item = int.Parse(button.transform.parent.name.Substring(4)) - 1;
		int _price = withGold ? _itemGoldPrice[_item] : _itemJewelPrice[_item];
		if (_price > WBSecurity.GetValue(withGold ? WBSecurity.eInt.gold : WBSecurity.eInt.jewel)) return;
		
		UpgradeSound.Play(UpgradeSound.eType.gold);
		WBData.ShopItem[_item]++;
		WBData.ShopItemSave();
		if (withGold) SetGold(-_price);
		else SetJewel(-_price);
		refreshShop();
	}
	
	public void GlyphBuy(GameObject button)
	{
		// The parent is "GlyphN": 1 a glyph for gold, 2 a blessed glyph for jewels (eInt glyph + N-1).
		int _glyph = int.Parse(button.transform.parent.name.Substring(5)) - 1;
		WBSecurity.eInt _pay = _glyph == 0 ? WBSecurity.eInt.gold : WBSecurity.eInt.jewel;
		if (_glyphPrice[_glyph] > WBSecurity.GetValue(_pay)) return;
		
		UpgradeSound.Play(UpgradeSound.eType.gold);
		WBSecurity.SetValue(WBSecurity.eInt.glyph + _glyph, 1);
		WBData.ShopItemSave();
		if (_glyph == 0) SetGold(-_glyphPrice[_glyph]);
		else SetJewel(-_glyphPrice[_glyph]);
		refreshShop();
	}
	
	private void refreshShop()
	{
		for (int i = 0; i < 2; i++) {
			_shopItem[i].Find("LABEL_Count").GetComponent<UILabel>().text = "X " + WBData.ShopItem[i];
			_shopGlyph[i].Find("LABEL_Count").GetComponent<UILabel>().text = "X " + WBSecurity.GetValue(WBSecurity.eInt.glyph + i);
		}
		refreshMoney();
	}
	
#endregion
//=============================================================================
	
	public Component GetSoundCheckBox(int index)
	{
		return _soundCheckBox[index];
	}
}

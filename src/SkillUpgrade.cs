/*
 * Runs the level-up and pause-info screens, where the player picks a skill upgrade or an item, or
 * browses stat, skill and item pages. A level-up goes through UpgradeStart(true), then the
 * displayUpgrade coroutine, which pauses time and opens either the skill window or the item
 * window. A pick animates an icon, and Update fires swapIcon and then upgradeEnd on real-time
 * timers, because the game clock is stopped. UpgradeStart(false) opens all three pages for
 * browsing with left and right buttons. The static SkillLevel array and the _skillGameItem grid
 * hold the shared state that the windows read and the picks change.
 */
using UnityEngine;
using System.Collections;

public class SkillUpgrade : MonoBehaviour
{
	/// <summary>
	/// Page now centred in browse mode, which BtnInfo cycles through stat, skill and item.
	/// </summary>
	private eInfo _infoOrder;
	private enum eInfo
	{
		/// <summary>
		/// These values index _window, so the enum order also sets the order in which BtnInfo
		/// cycles the pages.
		/// </summary>
		stat  = 0,
		skill = 1,
		item  = 2,
		max   = 3
	}
	
	/// <summary>
	/// Current level of each of the three skills, from 0 (not learned) to 4; it is static so other
	/// code can read it.
	/// </summary>
	public static int[] SkillLevel = new int[3];
	/// <summary>
	/// Cooldown value from the ability item, stored by setItem.
	/// </summary>
	public static int ItemUpCoolDown = 0;
	/// <summary>
	/// True from UpgradeStart until upgradeEnd, while the upgrade or info UI owns the screen.
	/// </summary>
	public static bool ActiveSkillUpgrade = false;
	
	private GameScene _gameScene;
	private Transform _imgLevelUp;
	private Transform _imgSkillIcon;
	private TweenScale _imgLevelUpScale;
	private TweenScale _imgSkillIconScale;
	
	private GameObject _itemUpgradeBtn;
	private GameObject _itemSelectObject;
	private int _itemSelectItem;
	private int _itemSelectItemBtn;
	private Transform _itemSelectBox;
	private UISprite _itemDescImg;
	
	private bool _upgradeMode;
	private GameObject _blackConfirm;
	private GameObject _blackResume;
	private GameObject _btnLeft;
	private GameObject _btnRight;
	/// <summary>
	/// Indexed by (int)eInfo, so stat is at 0, skill at 1 and item at 2.
	/// </summary>
	private GameObject[] _window = new GameObject[3];
	private Transform[] _skillWindows = new Transform[3];
	/// <summary>
	/// Six items by three buttons each; a value above 0 means owned. The third button's count comes
	/// from WBData.GameItem and can be above 1.
	/// </summary>
	private int[,] _skillGameItem = new int[6,3];
	/// <summary>
	/// _swap and _exit are one-shot flags, checked against their real-time deadlines in Update.
	/// </summary>
	private bool _swap;
	private bool _exit;
	private float _skSwapTimer;
	private float _skExitTimer;
	private float _swapTime = 1f;
	private float _exitTime = 1f;
	/// <summary>
	/// Skill index, and for a newly learned skill the HUD slot number, both chosen in clickSkill
	/// and used later by swapIcon.
	/// </summary>
	private int _selectSkill;
	private int _selectButton;
	private UILabel[] _itemDescLabel = new UILabel[5];
	/// <summary>
	/// Rows are indexed by Character.eStat and columns by Character.eStatInfo (base value label and
	/// bonus label).
	/// </summary>
	private UILabel[,] _statList = new UILabel[10,2];
	
	private Color _colorGray = new Color(0.4f, 0.4f, 0.4f);
	private Color _colorWhite = new Color(1f, 1f, 1f);
	private Transform _player;
	
	/// <summary>
	/// Caches every UI node by its full scene path. Each GameObject.Find here must succeed, or the
	/// later calls in Awake throw.
	/// </summary>
	private void Awake()
	{
		_gameScene = GameObject.Find("GameScene").GetComponent<GameScene>();
		_imgLevelUp = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_LevelUp").transform;
		_imgSkillIcon = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_SkillIcon").transform;
		_window[(int)eInfo.skill] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Skill");
		_window[(int)eInfo.item] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item");
		_window[(int)eInfo.stat] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat");
		
		_imgLevelUpScale = _imgLevelUp.GetComponent<TweenScale>();
		_imgSkillIconScale = _imgSkillIcon.GetComponent<TweenScale>();
		for(int i=0; i<3; i++)
		{
			_skillWindows[i] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Skill/WIN_Sk" + (i+1)).transform;
		}
		_itemUpgradeBtn = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item/WIN_Desc/BTN_Upgrade");
		_itemSelectBox = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item/IMG_Select").transform;
		_itemDescImg = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item/WIN_Desc/IMG_Item").GetComponent< UISprite>();
		_itemDescLabel[0] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item/WIN_Desc/LABEL_Title").GetComponent<UILabel>();
		for (int i=1; i<5; i++)
		{
			_itemDescLabel[i] = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Item/WIN_Desc/LABEL_Stat" + i).GetComponent<UILabel>();
		}
		setStatList((int)Character.eStat.dps, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_DPS").transform);
		setStatList((int)Character.eStat.atkDmg, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_ATD").transform);
		setStatList((int)Character.eStat.atkSpd, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_ATS").transform);
		setStatList((int)Character.eStat.abPow, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_ABP").transform);
		setStatList((int)Character.eStat.abCdr, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_CDR").transform);
		setStatList((int)Character.eStat.criRat, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_CRR").transform);
		setStatList((int)Character.eStat.criDmg, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_CRD").transform);
		setStatList((int)Character.eStat.armor, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_AMR").transform);
		setStatList((int)Character.eStat.movSpd, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_MOV").transform);
		setStatList((int)Character.eStat.maxTargets, GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Stat/STAT_MXT").transform);
		
		_blackConfirm = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Black/BTN_Confirm");
		_blackResume = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Black/BTN_Resume");
		_btnLeft = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Black/BTN_Left");
		_btnRight = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorCenter/IMG_Black/BTN_Right");
		
	}
	
	/// <summary>
	/// Stores the LABEL_Const and LABEL_Add children of one stat row, so that setStatInfo can later
	/// write either label by enum.
	/// </summary>
	private void setStatList(int type, Transform trans)
	{
		_statList[type, (int)Character.eStatInfo.iConst] = trans.Find("LABEL_Const").GetComponent<UILabel>();
		_statList[type, (int)Character.eStatInfo.iAdd]   = trans.Find("LABEL_Add").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Fits the layout to the screen ratio, resets the skill levels and item grid for a new run,
	/// and hides the whole upgrade UI.
	/// </summary>
	private void Start()
	{
		float subRatio = WBData.RatioOriginal - WBData.RatioScreen;
		// Windows shrink only on screens narrower than the original ratio, and the skill window
		// shrinks the most. For example, a subRatio of 0.1 gives scales of 0.94 (skill), 0.97
		// (item) and 0.98 (stat).
		if (WBData.RatioScreen < WBData.RatioOriginal)
		{
			_window[(int)eInfo.skill].transform.localScale = new Vector3(1f - subRatio * 0.6f, 1f - subRatio * 0.6f, 1f);
			_window[(int)eInfo.item].transform.localScale  = new Vector3(1f - subRatio * 0.3f, 1f - subRatio * 0.3f, 1f);
			_window[(int)eInfo.stat].transform.localScale  = new Vector3(1f - subRatio * 0.2f, 1f - subRatio * 0.2f, 1f);
		}
		
		// The side buttons sit at 366 units scaled by the screen ratio. The left and right arrows
		// then bob 5 units around that x: at posX 549 the left arrow moves between -554 and -544.
		int posX = (int)(366f*WBData.RatioScreen);
		_blackConfirm.transform.localPosition = new Vector3(posX, _blackConfirm.transform.localPosition.y, 1f);
		_blackResume.transform.localPosition = new Vector3(posX, _blackResume.transform.localPosition.y, 1f);
		_btnLeft.GetComponent<TweenPosition>().from = new Vector3(-posX - 5, 0f, 0f);
		_btnLeft.GetComponent<TweenPosition>().to = new Vector3(-posX + 5, 0f, 0f);
		_btnRight.GetComponent<TweenPosition>().from = new Vector3(+posX + 5, 0f, 0f);
		_btnRight.GetComponent<TweenPosition>().to = new Vector3(+posX - 5, 0f, 0f);
		
		ActiveSkillUpgrade = false;
		for (int i=0; i<3; i++)
		{
			SkillLevel[i] = 0;
		}
		for (int i=0; i<6; i++)
		{
			for (int k=0; k<3; k++)
			{
				_skillGameItem[i,k] = 0;
			}
		}
		
		_imgSkillIcon.gameObject.SetActive(false);
		_window[(int)eInfo.stat].SetActive(false);
		_window[(int)eInfo.skill].SetActive(false);
		_window[(int)eInfo.item].SetActive(false);
		_blackConfirm.SetActive(false);
		_blackResume.SetActive(false);
		_btnLeft.SetActive(false);
		_btnRight.SetActive(false);
	}
	
	/// <summary>
	/// Uses realtimeSinceStartup because Time.timeScale is 0 while these windows are open, and
	/// scaled time would not advance.
	/// </summary>
	private void Update()
	{
		if ((_swap)&&(Time.realtimeSinceStartup > _skSwapTimer)) swapIcon();
		if ((_exit)&&(Time.realtimeSinceStartup > _skExitTimer)) upgradeEnd();
	}
	
	/// <summary>
	/// upgrade true plays the level-up banner and then opens a choice after a delay. upgrade false
	/// opens the paused browse view at once, with the arrow buttons reset to their resting x.
	/// </summary>
	public void UpgradeStart(bool upgrade)
	{
		ActiveSkillUpgrade = true;
		if (upgrade)
		{
			_imgLevelUp.GetComponent<UISprite>().enabled = true;
			// The banner scales from three times its size down to normal over 0.5 s, and its alpha
			// tween is given a 1.5 s delay.
			WBUtil.SetScaleTween(_imgLevelUpScale, _imgLevelUp.localScale*3f, _imgLevelUp.localScale, 0f, 0.5f);
			WBUtil.SetAlphaTween(_imgLevelUp.gameObject, 1, 0, 1.5f, 0.5f);
			// The 2 s delay lets the banner play before the game is paused.
			StartCoroutine(displayUpgrade(2f));
		}
		else
		{
			GameScene.PlayerCtr.GetStatInfo();
			_blackConfirm.SetActive(true);
			_blackResume.SetActive(true);
			_btnLeft.SetActive(true);
			_btnRight.SetActive(true);
			int posX = (int)(366f*WBData.RatioScreen);
			_btnLeft.transform.localPosition = new Vector3(-posX, 0f, 0f);
			_btnRight.transform.localPosition = new Vector3(+posX, 0f, 0f);
			
			displayStat();
		}
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so the wait finishes while the game is still running;
	/// timeScale is set to 0 only after it.
	/// </summary>
	private IEnumerator displayUpgrade(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_imgLevelUp.GetComponent<UISprite>().enabled = false;
		
		// In training mode a dead player gets no upgrade window, and timeScale stays unchanged.
		if ((Character.GameMode == Character.eGameMode.training)&&(GameScene.PlayerCtr.IsDead)) yield break;
		
		_upgradeMode = true;
		Time.timeScale = 0f;
		_gameScene.showWindow(false);
		
		// Even levels and every level above 24 offer an item, and other levels offer a skill
		// point. For example, level 6 gives items, level 7 gives skills and level 25 gives items.
		if ((GameScene.PlayerCtr.PlayerLevel % 2 == 0)||(GameScene.PlayerCtr.PlayerLevel > 24))
		{
			showItem(true);
		}
		else
		{
			showSkill();
		}
	}
	
	/// <summary>
	/// Opens all three pages at once in browse mode. The skill and item pages are tweened off to x
	/// 2000 in 0.1 s, leaving the stat page centred. It does nothing if the player is dead.
	/// </summary>
	private void displayStat()
	{
		if (GameScene.PlayerCtr.IsDead == false)
		{
			// With _upgradeMode false, showSkill greys every skill button and showItem uses the
			// fixed two-row layout without an upgrade button.
			_upgradeMode = false;
			Time.timeScale = 0f;
			_gameScene.showWindow(false);
			
			showStat();
			showSkill();
			showItem(false);
			setMoveTween(_window[(int)eInfo.skill].transform, new Vector3(2000f, 0f, 0f), new Vector3(2000f, 0f, 0f), 0f, 0.1f);
			setMoveTween(_window[(int)eInfo.item].transform, new Vector3(2000f, 0f, 0f), new Vector3(2000f, 0f, 0f), 0f, 0.1f);
			
			_infoOrder = eInfo.stat;
		}
	}
	
	/// <summary>
	/// Closes every part of this UI and resumes time. It is reached only through Update, once the
	/// exit timer set by a pick or by Resume has passed.
	/// </summary>
	private void upgradeEnd()
	{
		ActiveSkillUpgrade = false;
		_exit = false;
		_imgSkillIcon.gameObject.SetActive(false);
		_window[(int)eInfo.stat].SetActive(false);
		_window[(int)eInfo.skill].SetActive(false);
		_window[(int)eInfo.item].SetActive(false);
		_blackConfirm.SetActive(false);
		_blackResume.SetActive(false);
		_btnLeft.SetActive(false);
		_btnRight.SetActive(false);
		GameScene.ImgBlack.SetActive(false);
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Rebuilds the upgrade state from the player's Skill component and the saved WBData.GameItem
	/// grid, for example when a run resumes. Training mode skips it completely.
	/// </summary>
	public void SetSkillGameItem(PlayerControl playerCtrl, bool updateSkillImage)
	{
		if (Character.GameMode == Character.eGameMode.training) return;
		
		// The Skill component is looked up by a type name built from the player's type.
		Skill skill = (Skill)playerCtrl.GetComponent("Skill" + Character.GetPlayerTypeName(playerCtrl.Type));
		for (int i=0; i<3; i++)
		{
			SkillLevel[i] = skill.SkillLevel[i];
		}
		
		if (updateSkillImage)
		{
			for (int i=0; i<SkillLevel.Length; i++)
			{
				if (SkillLevel[i] > 0)
				{
					// Dungeon mode places skills in reverse slots (skill 0 in slot 3, skill 2 in
					// slot 1). Other modes use the slot saved in WBData.GameSkill column 1.
					if (Character.GameMode == Character.eGameMode.dungeon)
					{
						playerCtrl.UndoSkillLock(i, 3-i);
					}
					else
					{
						playerCtrl.UndoSkillLock(i, WBData.GameSkill[i,1]);
					}
					playerCtrl.UpgradeSkillDuration(i, SkillLevel[i]);
				}
			}
			spellPoint();
		}
		
		// Clears all ten stat rows before owned items are applied again, so the bonus labels show
		// only what setItem writes now.
		for (int i=0; i<10; i++)
		{
			for (int k=0; k<2; k++)
			{
				_statList[i,k].text = string.Empty;
			}
		}
		
		setStatInfo(Character.eStat.abPow, Character.eStatInfo.iConst, "0%");
		setStatInfo(Character.eStat.abCdr, Character.eStatInfo.iConst, "0%");
		// Replays each owned item through setItem by setting the selection fields first. After the
		// loop those fields point to the last owned item.
		for (int i=0; i<6; i++)
		{
			for (int k=0; k<3; k++)
			{
				_skillGameItem[i,k] = WBData.GameItem[i,k];
				if (_skillGameItem[i,k] > 0)
				{
					_itemSelectItem = i;
					_itemSelectItemBtn = k;
					setItem(playerCtrl);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the three skill cards from SkillLevel and decides which ones can be picked, then fades
	/// the window in.
	/// </summary>
	private void showSkill()
	{
		_window[(int)eInfo.skill].SetActive(true);
		_window[(int)eInfo.skill].transform.localPosition = new Vector3(0f, 0f, 0f);
		for (int i=0; i<3; i++)
		{
			_skillWindows[i].Find("ICON_Skill").GetComponent<UISprite>().spriteName = Character.GetPlayerName() + "_sk" + (i+1);
			_skillWindows[i].Find("LABEL_Title").GetComponent<UILabel>().text = WBLanguage.GetAttack((int)Character.Player, i);
			_skillWindows[i].Find("LABEL_Descript").GetComponent<UILabel>().text = WBLanguage.GetAttackDescript((int)Character.Player, i+1);
			
			for (int k=1; k<5; k++)
			{
				UISprite sprite = _skillWindows[i].Find("IMG_Point/P" + k).GetComponent<UISprite>();
				// Points P1 to P4 are filled up to the level; at level 2, P1 and P2 use the filled
				// sprite.
				if ( SkillLevel[i] >= k )
				{
					sprite.spriteName = "gui_spell_point_";
				}
				else
				{
					sprite.spriteName = "gui_spell_point";
				}
			}
			
			// Sums the levels of the other two skills, so that one skill cannot get ahead of the
			// rest.
			int nowSkillLevel = 0;
			for (int k=0; k<3; k++)
			{
				if (k == i) continue;
				nowSkillLevel += SkillLevel[k];
			}
			
			GameObject skillButton = _skillWindows[i].Find("BTN_Active").gameObject;
			// A card is pickable only in upgrade mode, below level 4, and when its level does not
			// exceed the sum of the others. With levels {2,0,1}, skill 0 is greyed (2 > 1) and
			// skills 1 and 2 stay open. The collider is turned off along with the grey colour, so
			// greyed cards cannot be clicked.
			if ((_upgradeMode == false)||(SkillLevel[i] >= 4)||(SkillLevel[i] > nowSkillLevel))
			{
				WBUtil.SetColorTween(skillButton, _colorGray, 0f, 0f);
				skillButton.collider.enabled = false;
			}
			else
			{
				WBUtil.SetColorTween(skillButton, _colorWhite, 0f, 0f);
				skillButton.collider.enabled = true;
			}
			
			_skillWindows[i].Find("Info/LABEL_Prev1").GetComponent<UILabel>().text = WBLanguage.GetUpgradeStat(8);
			_skillWindows[i].Find("Info/LABEL_Prev2").GetComponent<UILabel>().text = ((int)Character.GetPlayerSkillDuration(i, SkillLevel[i])).ToString();
			_skillWindows[i].Find("Info/LABEL_Prev3").GetComponent<UILabel>().enabled = true;
			
			// The next-level row shows only for levels 1 to 3. Otherwise the info block is hidden
			// and moved down 40 units to fill the gap.
			if ((SkillLevel[i] > 0)&&(SkillLevel[i] < 4))
			{
				_skillWindows[i].Find("Info/LABEL_Next1").GetComponent<UILabel>().text = WBLanguage.GetUpgradeStat(7);
				_skillWindows[i].Find("Info/LABEL_Next2").GetComponent<UILabel>().text = ((int)Character.GetPlayerSkillDuration(i, SkillLevel[i]+1)).ToString();
				_skillWindows[i].Find("Info/LABEL_Next3").GetComponent<UILabel>().enabled = true;
				_skillWindows[i].Find("Info/Next").gameObject.SetActive(true);
				_skillWindows[i].Find("Info").localPosition = new Vector3(6f, -177f, 0f);
			}
			else
			{
				_skillWindows[i].Find("Info/LABEL_Next1").GetComponent<UILabel>().text = string.Empty;
				_skillWindows[i].Find("Info/LABEL_Next2").GetComponent<UILabel>().text = string.Empty;
				_skillWindows[i].Find("Info/LABEL_Next3").GetComponent<UILabel>().enabled = false;
				_skillWindows[i].Find("Info/Next").gameObject.SetActive(false);
				_skillWindows[i].Find("Info").localPosition = new Vector3(6f, -217f, 0f);
			}
			float prevTextX = WBUtil.GetLabelSize(_skillWindows[i].Find("Info/LABEL_Prev2").GetComponent<UILabel>());
			float nextTextX = WBUtil.GetLabelSize(_skillWindows[i].Find("Info/LABEL_Next2").GetComponent<UILabel>());
			// Places the unit label after the number label by its size. A size of 50 gives 50 - 3
			// + 2 = 49.
			_skillWindows[i].Find("Info/LABEL_Prev3").localPosition = new Vector3(prevTextX - (prevTextX - 30f) * 0.15f + 2f, 0f, 0f);
			_skillWindows[i].Find("Info/LABEL_Next3").localPosition = new Vector3(nextTextX - (nextTextX - 30f) * 0.15f + 2f, -40f, 0f);
			
			if (_upgradeMode)
			{
				if ( SkillLevel[i] >= 4 ) _skillWindows[i].Find("IMG_WinCover").GetComponent<UISprite>().enabled = true;
			}
			else
			{
				_skillWindows[i].Find("IMG_WinCover").GetComponent<UISprite>().enabled = false;
			}
		}
		WBUtil.SetAlphaTween(_window[(int)eInfo.skill], 0f, 1f, 0f, 0.5f);
	}
	
	/// <summary>
	/// Press-down feedback; it is ignored once an exit is pending.
	/// </summary>
	public void OnDwSkill(GameObject pGO)
	{
		if (_exit) return;
		WBUtil.SetColorTween(pGO, _colorGray, 0f, 0.1f);
	}
	
	public void OnUpSkill1() { clickSkill(0); }
	public void OnUpSkill2() { clickSkill(1); }
	public void OnUpSkill3() { clickSkill(2); }
	/// <summary>
	/// Applies a skill pick. It locks all three cards, flies the chosen icon to its HUD slot,
	/// raises the level, saves it in stage mode, closes the window, and arms the swap timer.
	/// </summary>
	private void clickSkill(int index)
	{
		if (_exit) return;
		GameSound.Play(GameSound.eType.abilSelect);
		for (int i=0; i<3; i++)
		{
			_skillWindows[i].Find("BTN_Active").collider.enabled = false;
			if (i == index)
			{
				Transform transSkill = _skillWindows[i].Find("ICON_Skill").transform;
				_selectSkill = index;
				
				Transform slot = null;
				// A new skill takes the next free lock slot, which is 1 plus the number of skills
				// already learned. With two skills learned it goes to IMG_Lock3. A learned skill
				// flies to its own BTN_Sk button.
				if (SkillLevel[index] == 0)
				{
					_selectButton = 1;
					for (int k=0; k<SkillLevel.Length; k++)
					{
						if (SkillLevel[k] > 0)_selectButton++;
					}
					slot = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/IMG_Lock"+_selectButton).transform;
				}
				else
				{
					slot = GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk"+(index+1)).transform;
				}
				_imgSkillIcon.gameObject.SetActive(true);
				UISprite sprite = _imgSkillIcon.GetComponent<UISprite>();
				sprite.enabled = true;
				sprite.depth = 109;
				sprite.spriteName = Character.GetPlayerName() + "_sk" + (i+1);
				sprite.color = new Color(1f, 1f, 1f, 1f);
				
				// Sets the icon's world position to each end in turn and reads localPosition back,
				// to get start and end points in the icon's own parent space.
				_imgSkillIcon.localScale = Vector3.Scale(transSkill.localScale, transSkill.parent.parent.localScale);
				_imgSkillIcon.position = transSkill.position;
				Vector3 from = _imgSkillIcon.localPosition;
				
				_imgSkillIcon.position = slot.position;
				Vector3 to = _imgSkillIcon.localPosition;
				
				// The icon waits 0.7 s, moves and shrinks to the slot's size over 0.3 s, then
				// fades from 1.1 s.
				setMoveTween(_imgSkillIcon, from, to, 0.7f, 0.3f);
				WBUtil.SetScaleTween(_imgSkillIconScale, _imgSkillIcon.localScale, slot.Find("Background").localScale, 0.7f, 0.3f);
				WBUtil.SetAlphaTween(_imgSkillIcon.gameObject, 1f, 0f, 1.1f, 0.3f);
				
				// Raised here so that swapIcon sees 1 for a newly learned skill.
				SkillLevel[index]++;
				if (Character.GameMode == Character.eGameMode.stage)
				{
					// In this branch i equals index. The slot is recorded only the first time, so
					// later upgrades keep the original slot.
					WBData.GameSkill[i,0] = SkillLevel[index];
					if (WBData.GameSkill[i,1] == 0) WBData.GameSkill[i,1] = _selectButton;
					WBData.CharacterSave(Character.Player);
				}
				
			}
			
			WBUtil.SetAlphaTween(_skillWindows[i].gameObject, 1f, 0f, 0f, 0.3f);
		}
		_gameScene.closeWindow();
		_skSwapTimer = Time.realtimeSinceStartup + _swapTime;
		_swap = true;
	}
	
	/// <summary>
	/// Runs once from Update after the swap delay. It unlocks a newly learned skill in its chosen
	/// slot, or otherwise applies the new duration, then arms the exit timer.
	/// </summary>
	private void swapIcon()
	{
		_swap = false;
		if (SkillLevel[_selectSkill] == 1)
		{
			GameScene.PlayerCtr.UndoSkillLock(_selectSkill, _selectButton);
		}
		else
		{
			GameScene.PlayerCtr.UpgradeSkillDuration(_selectSkill, SkillLevel[_selectSkill]);
		}
		spellPoint();
		
		
		_skExitTimer = Time.realtimeSinceStartup + _exitTime;
		_exit = true;
	}
	
	/// <summary>
	/// Updates the level pips on the HUD skill buttons. It only runs in high quality, and the
	/// sprite name ends in the skill level.
	/// </summary>
	private void spellPoint()
	{
		if (GameScene.IsHighQuality)
		{
			for (int i=0; i<3; i++)
			{
				if (SkillLevel[i] > 0)
				{
					GameObject.Find("UI Root (2D)/Camera/Panel/AnchorBottomRight/BTN_Sk"+(i+1)+"/IMG_Point").GetComponent<UISprite>().spriteName = 
																"gui_spell_point" + (SkillLevel[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Upgrade-mode layout: shows up to three items whose third button is not yet owned, in
	/// shuffled order at x 0, then -405, then 405. Every other item is parked at y -1000.
	/// </summary>
	private void randomItem()
	{
		int pos = 0;
		int[] posX = { 0, -405, 405};
		int[] rand = { 1, 2, 3, 4, 5, 6 };
		rand = WBUtil.GetShuffleArray(rand);
		
		for (int i=0; i<6; i++)
		{
			int r = rand[i];
			Transform item = _window[(int)eInfo.item].transform.Find("WIN_Item" + r);
			
			if (pos < 3)
			{
				// Items whose third button is owned are never offered. If fewer than three
				// qualify, fewer are shown.
				if (_skillGameItem[r-1, 2] == 0)
				{
					item.localPosition = new Vector3(posX[pos], 152f, 0f);
					pos++;
				}
				else item.localPosition = new Vector3(0f, -1000f, 0f);
			}
			else item.localPosition = new Vector3(0f, -1000f, 0f);
			item.localScale = new Vector3(1f, 1f, 1f);
		}
		
		_window[(int)eInfo.item].transform.Find("WIN_Desc").localScale = new Vector3(1f, 1f, 1f);
		_window[(int)eInfo.item].transform.Find("WIN_Desc").localPosition = new Vector3(0f, -196f, 0f);
		_window[(int)eInfo.item].transform.Find("IMG_Select").localScale = new Vector3(117f, 117f, 1f);
	}
	
	/// <summary>
	/// Browse layout: all six items in two rows of three. On narrower screens the outer columns
	/// move inward by subRatio times 169. For example, a subRatio of 0.2 moves them to ±371.2.
	/// </summary>
	private void orderItem()
	{
		float subRatio = WBData.RatioOriginal - WBData.RatioScreen;
		float[] posX = { -405f, 0f, 405f};
		if (WBData.RatioScreen < WBData.RatioOriginal)
		{
			posX[0] += subRatio*169f;
			posX[2] -= subRatio*169f;
		}
		
		for (int i=0; i<6; i++)
		{
			Transform item = _window[(int)eInfo.item].transform.Find("WIN_Item" + (i+1));
			if (i < 3)
			{
				item.localPosition = new Vector3(posX[i%3], 237f, 0f);
			}
			else item.localPosition = new Vector3(posX[i%3], -55f, 0f);
			item.localScale = new Vector3(0.82f, 0.82f, 1f);
		}
		
		_window[(int)eInfo.item].transform.Find("WIN_Desc").localScale = new Vector3(0.82f, 0.82f, 1f);
		_window[(int)eInfo.item].transform.Find("WIN_Desc").localPosition = new Vector3(0f, -295f, 0f);
		_window[(int)eInfo.item].transform.Find("IMG_Select").localScale = new Vector3(97f, 97f, 1f);
	}
	
	/// <summary>
	/// Lays out the item window for the current mode, clears the description panel, and sets the
	/// owned checkmarks, the lock covers and the third-button counts from _skillGameItem.
	/// </summary>
	private void showItem(bool fadeEffect)
	{
		if (_upgradeMode)
		{
			randomItem();
		}
		else
		{
			orderItem();
		}
		
		Transform trans = _window[(int)eInfo.item].transform;
		trans.localPosition = new Vector3(0f, 0f, 0f);
		_window[(int)eInfo.item].SetActive(true);
		if (fadeEffect)
		{
			WBUtil.SetAlphaTween(_window[(int)eInfo.item], 0f, 1f, 0f, 0.5f);
		}
		else
		{
			WBUtil.SetAlphaTween(_window[(int)eInfo.item], 1f, 1f, 0f, 0f);
		}
		
		_itemDescImg.enabled = false;
		// The selection box is parked off-screen until an item is pressed.
		_itemSelectBox.position = new Vector3(0f, -1000f, 0f);
		for (int k=0; k<5; k++)
		{
			_itemDescLabel[k].text = string.Empty;
		}
		
		// The upgrade button is hidden but left clickable, so the first displayItemUpgradeButtton
		// call shows it with no colour delay.
		_itemUpgradeBtn.collider.enabled = true;
		_itemUpgradeBtn.SetActive(false);
		
		for (int i=0; i<6; i++)
		{
			for (int k=0; k<3; k++)
			{
				if (_skillGameItem[i,k] > 0)
				{
					trans.Find("WIN_Item"+(i+1)+"/BTN_"+(k+1)+"/Check").GetComponent<UISprite>().enabled = true;
				}
				else
				{
					trans.Find("WIN_Item"+(i+1)+"/BTN_"+(k+1)+"/Check").GetComponent<UISprite>().enabled = false;
				}
			}
		}
		
		for (int i=0; i<6; i++)
		{
			string item = "WIN_Item" + (i+1);
			if (_upgradeMode)
			{
				// In upgrade mode the third button stays covered until both the first and second
				// are owned. Once the third is owned, the first two are covered instead.
				if (_skillGameItem[i, 2] == 0)
				{
					UISprite sprite = trans.Find(item + "/BTN_3/Cover").GetComponent<UISprite>();
					if ((_skillGameItem[i, 0] > 0)&&(_skillGameItem[i, 1] > 0))
					{
						sprite.enabled = false;
					}
					else sprite.enabled = true;
				}
				else
				{
					trans.Find(item + "/BTN_1/Cover").GetComponent<UISprite>().enabled = true;
					trans.Find(item + "/BTN_2/Cover").GetComponent<UISprite>().enabled = true;
				}
			}
			else
			{
				if (_skillGameItem[i, 2] == 0)
				{
					trans.Find(item + "/BTN_1/Cover").GetComponent<UISprite>().enabled = false;
					trans.Find(item + "/BTN_2/Cover").GetComponent<UISprite>().enabled = false;
					trans.Find(item + "/BTN_3/Cover").GetComponent<UISprite>().enabled = true;
				}
				else
				{
					trans.Find(item + "/BTN_1/Cover").GetComponent<UISprite>().enabled = true;
					trans.Find(item + "/BTN_2/Cover").GetComponent<UISprite>().enabled = true;
					trans.Find(item + "/BTN_3/Cover").GetComponent<UISprite>().enabled = false;
				}
			}
			
			UILabel count = trans.Find(item+"/BTN_3/LABEL_Count").GetComponent<UILabel>();
			// A count of 1 shows nothing. Higher counts show the surplus: a count of 3 displays
			// "+2" and uses GlyphColor[1].
			if (_skillGameItem[i, 2] > 1)
			{
				count.text = "+" + (_skillGameItem[i, 2]-1);
				count.color = Character.GlyphColor[_skillGameItem[i, 2]-2];
				count.effectColor = Character.GlyphStrokeColor[_skillGameItem[i, 2]-2];
				trans.Find(item+"/BTN_3/Arm").GetComponent<UISprite>().enabled = true;
			}
			else
			{
				count.text = string.Empty;
				count.color = Color.white;
				count.effectColor = Color.black;
				trans.Find(item+"/BTN_3/Arm").GetComponent<UISprite>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Selects the pressed item button and fills the description panel. The indices come from the
	/// object names: the parent "WIN_Item4" gives item 3 after the 8-character prefix, and "BTN_3"
	/// gives button 2 after the 4-character prefix.
	/// </summary>
	public void OnDwItem(GameObject pGo)
	{
		if (_exit) return;
		GameSound.Play(GameSound.eType.btnBase);
		_itemSelectItem = int.Parse(pGo.transform.parent.name.Substring(8)) - 1;
		_itemSelectItemBtn = int.Parse(pGo.name.Substring(4)) - 1;
		_itemDescImg.enabled = true;
		_itemDescImg.spriteName = pGo.transform.Find("Background").GetComponent<UISprite>().spriteName;
		UILabel count = _window[(int)eInfo.item].transform.Find("WIN_Desc/LABEL_Count").GetComponent<UILabel>();
		// Only the third button carries the count, arm icon and coloured title. The other buttons
		// reset the title to white with a black outline.
		if (_itemSelectItemBtn == 2)
		{
			_window[(int)eInfo.item].transform.Find("WIN_Desc/IMG_Amr").GetComponent<UISprite>().enabled =
				pGo.transform.Find("Arm").GetComponent<UISprite>().enabled;
			UILabel tempCount = pGo.transform.Find("LABEL_Count").GetComponent<UILabel>();
			count.text = tempCount.text;
			count.color = _itemDescLabel[0].color = tempCount.color;
			count.effectColor = _itemDescLabel[0].effectColor = tempCount.effectColor;
		}
		else
		{
			_window[(int)eInfo.item].transform.Find("WIN_Desc/IMG_Amr").GetComponent<UISprite>().enabled = false;
			count.text = string.Empty;
			_itemDescLabel[0].color = Color.white;
			_itemDescLabel[0].effectColor = Color.black;
		}
		
		for (int i=0; i<5; i++)
		{
			_itemDescLabel[i].text = WBLanguage.GetGameItem(_itemSelectItem, _itemSelectItemBtn, i);
		}
		
		_itemSelectBox.position = pGo.transform.position;
		_itemSelectObject = pGo;
		
		
		// The upgrade button appears only during a level-up. It is enabled for an unowned first or
		// second button, or for an unowned third button once both others are owned.
		if (_upgradeMode)
		{
			if (_skillGameItem[_itemSelectItem, _itemSelectItemBtn] > 0)
			{
				displayItemUpgradeButtton(false);
			}
			else if (_itemSelectItemBtn == 2)
			{
				if ((_skillGameItem[_itemSelectItem, 0] == 0) || (_skillGameItem[_itemSelectItem, 1] == 0))
				{
					displayItemUpgradeButtton(false);
				}
				else
				{
					displayItemUpgradeButtton(true);
				}
			}
			else
			{
				displayItemUpgradeButtton(true);
			}
		}
	}
	
	/// <summary>
	/// Buys the selected item. It arms the exit timer at once so that further presses are ignored,
	/// then marks the item owned, applies its stats, saves it in stage mode, and plays a fly-up
	/// icon animation.
	/// </summary>
	public void OnUpItemUpgrade(GameObject pGo)
	{
		if (_exit) return;
		
		_skExitTimer = Time.realtimeSinceStartup + _exitTime;
		_exit = true;
		
		GameSound.Play(GameSound.eType.abilSelect);
		if (_itemSelectObject)
		{
			_itemSelectObject.transform.Find("Check").GetComponent<UISprite>().enabled = true;
			// Sets 1 rather than incrementing, so a purchase here always gives a count of 1.
			_skillGameItem[_itemSelectItem, _itemSelectItemBtn] = 1;
			setItem(GameScene.PlayerCtr);
			
			if (Character.GameMode == Character.eGameMode.stage)
			{
				WBData.GameItem[_itemSelectItem, _itemSelectItemBtn] = 1;
				WBData.CharacterSave(Character.Player);
			}
			// On the first third-button purchase, sets tutorial flags 12 and 13 and adds the
			// current type to the saved team if it is missing. It fills the first empty slot, and
			// stops at the slot that holds the type.
			if ((_itemSelectItemBtn == 2) && (WBData.Tutorial[12] == false))
			{
				WBData.Tutorial[12] = true;
				WBData.Tutorial[13] = true;
				WBData.SetTutorial();
				WBData.TeamLoad();
				for (int i=0; i<GameScene.ArrPartyNum.Length; i++)
				{
					if (GameScene.ArrPartyNum[i]==(int)Character.ePlayer.none && System.Array.IndexOf(GameScene.ArrPartyNum, (int)GameScene.PlayerCtr.Type) < 0)
					{
						GameScene.ArrPartyNum[i] = (int)GameScene.PlayerCtr.Type;
					}
					if (GameScene.ArrPartyNum[i] == (int)GameScene.PlayerCtr.Type) break;
				}
				WBData.TeamSave();
				
				// Runs after TeamSave, so this slot-0 assignment changes only the in-memory array.
				GameScene.ArrPartyNum[0] = (int)Character.Player;
				
				WBSecurity.SetValue(WBSecurity.eInt.glyph, 1, false);
				WBData.ShopItemSave();
			}
		}
		
		WBUtil.SetColorTween(pGo, _colorWhite, 0f, 0.3f);
		WBUtil.SetAlphaTween(_window[(int)eInfo.item], 1f, 0f, 0f, 0.3f);
		_itemUpgradeBtn.collider.enabled = false;
		
		_imgSkillIcon.gameObject.SetActive(true);
		UISprite icon = _imgSkillIcon.GetComponent<UISprite>();
		icon.enabled = true;
		icon.depth = 127;
		icon.color = new Color(1f, 1f, 1f, 1f);
		
		icon.spriteName = _itemSelectObject.transform.Find("Background").GetComponent<UISprite>().spriteName;
		
		_imgSkillIcon.localScale = Vector3.Scale(_itemDescImg.transform.localScale, _itemDescImg.transform.parent.parent.localScale);
		_imgSkillIcon.position = _itemDescImg.transform.position;
		Vector3 fromPos = _imgSkillIcon.localPosition;
		
		setMoveTween(_imgSkillIcon, fromPos, new Vector3(0f, 100f, 0f), 0.4f, 0.4f);
		WBUtil.SetScaleTween(_imgSkillIconScale, _imgSkillIcon.localScale, _imgSkillIcon.localScale*0.7f, 0.4f, 0.4f);
		WBUtil.SetAlphaTween(_imgSkillIcon.gameObject, 1f, 0f, 0.8f, 0.2f);
		
		_gameScene.closeWindow();
	}
	
	public void OnDwItemUpgrade(GameObject pGo)
	{
		if (_exit) return;
		
		WBUtil.SetColorTween(pGo, _colorGray, 0f, 0.3f);
	}
	
	/// <summary>
	/// Shows the upgrade button and uses its collider state as the record of whether it is enabled.
	/// The colour tweens only when that state changes, and with no delay the first time the button
	/// appears.
	/// </summary>
	public void displayItemUpgradeButtton(bool display)
	{
		float delay = 0.3f;
		if (!_itemUpgradeBtn.activeSelf)
		{
			_itemUpgradeBtn.SetActive(true);
			delay = 0f;
		}
		if (_itemUpgradeBtn.collider.enabled != display)
		{
			_itemUpgradeBtn.collider.enabled = display;
			if (display)
			{
				WBUtil.SetColorTween(_itemUpgradeBtn, _colorWhite, 0f, delay);
			}
			else
			{
				WBUtil.SetColorTween(_itemUpgradeBtn, _colorGray, 0f, delay);
			}
		}
	}
	
	/// <summary>
	/// Applies the item at the current selection fields to the player. Each item type gets three
	/// values from Character.setItem and updates some of the stat labels.
	/// </summary>
	public void setItem(PlayerControl playerCtrl)
	{
		Character.eGameItem item = (Character.eGameItem)_itemSelectItem;
		Character.eGameItemBtn btn = (Character.eGameItemBtn)_itemSelectItemBtn;
		switch (item)
		{
			case Character.eGameItem.attack:
				int bulletDamage;
				int headShotRate;
				int critical;
				Character.setItem(item, btn, out bulletDamage, out headShotRate, out critical);
				playerCtrl.AddBulletDamage(bulletDamage);
				playerCtrl.SetHeadShot(headShotRate);
				
				break;
			case Character.eGameItem.armor:
				int armor;
				int evasion;
				int moveSpeed;
				Character.setItem(item, btn, out armor, out evasion, out moveSpeed);
				playerCtrl.AddArmor(armor);
				playerCtrl.SetEvasion(evasion);
				
				setStatInfo(Character.eStat.armor, Character.eStatInfo.iAdd, "+ " + armor + "%");
				
				break;
			case Character.eGameItem.movement:
				int moveSpd;
				int dashing;
				int jumping;
				Character.setItem(item, btn, out moveSpd, out dashing, out jumping);
				playerCtrl.UpgradeSpeed(moveSpd);
				playerCtrl.SetSpecialMove(dashing, jumping);
				
				setStatInfo(Character.eStat.movSpd, Character.eStatInfo.iAdd, "+ " + moveSpd);
				
				break;
			case Character.eGameItem.critical:
				int cRate;
				int cDamage;
				int cSlowmotion;
				Character.setItem(item, btn, out cRate, out cDamage, out cSlowmotion);
				playerCtrl.SetCritical(cRate, cDamage);
				
				// Critical bonuses are shown as the difference from the base values in GI_CRICAL0.
				setStatInfo(Character.eStat.criRat, Character.eStatInfo.iAdd, "+ " + (cRate - WBLanguage.GI_CRICAL0[0]) + "%");
				setStatInfo(Character.eStat.criDmg, Character.eStatInfo.iAdd, "+ " + (cDamage - WBLanguage.GI_CRICAL0[1]) + "%");
				
				break;
			case Character.eGameItem.ability:
				int upgrade;
				int distance;
				int cooldown;
				Character.setItem(item, btn, out upgrade, out distance, out cooldown);
				playerCtrl.UpgradeByItem(upgrade, distance);
				// Stores the cooldown first, then applies the duration again for each skill at its
				// current level.
				ItemUpCoolDown = cooldown;
				for (int i=0; i<3; i++)
				{
					playerCtrl.UpgradeSkillDuration(i, SkillLevel[i]);
				}
				
				setStatInfo(Character.eStat.abPow, Character.eStatInfo.iConst, upgrade + "%");
				setStatInfo(Character.eStat.abCdr, Character.eStatInfo.iConst, cooldown + "%");
				
				break;
			case Character.eGameItem.utility:
				int gold;
				int drop;
				int exploration;
				Character.setItem(item, btn, out gold, out drop, out exploration);
				Character.GoldDropRate = gold;
				Character.ItemDropRate = drop;
				// The magnet turns on for any exploration value above zero.
				DropItemControl.UseMagnet = exploration > 0;
				
				break;
		}
	}
	
	/// <summary>
	/// Fills the hero header and shows the page. The grade icon appears from stage level 5: a stage
	/// level of 12 gives grade 1, and a stage level below 5 gives -1, which hides the icon.
	/// </summary>
	private void showStat()
	{
		_window[(int)eInfo.stat].SetActive(true);
		_window[(int)eInfo.stat].transform.localPosition = new Vector3(0f, 0f, 0f);
		Transform trans = _window[(int)eInfo.stat].transform;
		trans.Find("IMG_Hero").GetComponent<UISprite>().spriteName = Character.GetPlayerIconFileName(Character.Player);
		trans.Find("LABEL_Name").GetComponent<UILabel>().text = Character.GetPlayerName(Character.Player);
		trans.Find("LABEL_NickName").GetComponent<UILabel>().text = Character.GetPlayerNick(Character.Player);
		trans.Find("LABEL_Level").GetComponent<UILabel>().text = (WBData.GameLevel+1).ToString();
		
		int grade = (WBData.GameStageLevel / 5)-1;
		if (grade >= 0)
		{
			trans.Find("IMG_Grade").GetComponent<UISprite>().enabled = true;
			trans.Find("IMG_Grade").GetComponent<UISprite>().spriteName = "icon_grade_ori_" + grade;
		}
		else
		{
			trans.Find("IMG_Grade").GetComponent<UISprite>().enabled = false;
		}
		
		int glyphAverage = WBData.GetCharacterGameitemAverage();
		UILabel glyophValue = trans.Find("LABEL_GiAvr").GetComponent<UILabel>();
		if (glyphAverage > 0)
		{
			trans.Find("IMG_Amr").GetComponent<UISprite>().enabled = true;
			glyophValue.text = "+" + glyphAverage;
		}
		else
		{
			trans.Find("IMG_Amr").GetComponent<UISprite>().enabled = false;
			glyophValue.text = string.Empty;
		}
		
		// Moves the attack-damage bonus label right by 14 units for each character of the base
		// value after the first. A base value of "250" puts it at 18 + 28 = 46.
		_statList[(int)Character.eStat.atkDmg, (int)Character.eStatInfo.iAdd].transform.localPosition = new Vector3(18+((_statList[(int)Character.eStat.atkDmg, (int)Character.eStatInfo.iConst].text.Length-1)*14), _statList[(int)Character.eStat.atkDmg, (int)Character.eStatInfo.iAdd].transform.localPosition.y, 0f);
		WBUtil.SetAlphaTween(_window[(int)eInfo.stat], 0f, 1f, 0f, 0.5f);
	}
	
	public void setStatInfo(Character.eStat type, Character.eStatInfo info, string text)
	{
		_statList[(int)type, (int)info].text = text;
	}
	
	/// <summary>
	/// Handles Resume, Left and Right by object name. Resume fades everything and arms the exit
	/// timer. Left and right slide the current page out by 2000 units and slide the neighbouring
	/// page in.
	/// </summary>
	public void BtnInfo(GameObject pGo)
	{
		if (_exit) return;
		
		WBUtil.SetColorTween(pGo, _colorWhite, 0f, 0.3f);
		if ( pGo.name.Contains("Resume") )
		{
			GameSound.Play(GameSound.eType.abilSelect);
			_skExitTimer = Time.realtimeSinceStartup + _exitTime;
			_exit = true;
			_gameScene.closeWindow();
			WBUtil.SetAlphaTween(_window[(int)eInfo.skill], 1f, 0f, 0f, 0.3f);
			WBUtil.SetAlphaTween(_window[(int)eInfo.item], 1f, 0f, 0f, 0.3f);
			WBUtil.SetAlphaTween(_window[(int)eInfo.stat], 1f, 0f, 0f, 0.3f);
			WBUtil.SetAlphaTween(_blackConfirm, 1f, 0f, 0f, 0.2f);
			WBUtil.SetAlphaTween(_blackResume, 1f, 0f, 0f, 0.2f);
		}
		else if ( pGo.name.Contains("Left") )
		{
			GameSound.Play(GameSound.eType.btnBase);
			setMoveTween(_window[(int)_infoOrder].transform, new Vector3(0f, 0f, 0f), new Vector3(2000f, 0f, 0f), 0f, 0.3f);
			switch(_infoOrder)
			{
				// Left cycles stat, then item, then skill, then stat again. Each case slides in
				// the page that comes before the current one.
				case eInfo.stat: setMoveTween(_window[(int)eInfo.item].transform, new Vector3(-2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
				case eInfo.skill: setMoveTween(_window[(int)eInfo.stat].transform, new Vector3(-2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
				case eInfo.item: setMoveTween(_window[(int)eInfo.skill].transform, new Vector3(-2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
			}
			// Decrementing stat gives -1, which wraps around to item.
			_infoOrder--;
			if (_infoOrder < 0) _infoOrder = eInfo.item;
		}
		else if ( pGo.name.Contains("Right") )
		{
			GameSound.Play(GameSound.eType.btnBase);
			setMoveTween(_window[(int)_infoOrder].transform, new Vector3(0f, 0f, 0f), new Vector3(-2000f, 0f, 0f), 0f, 0.3f);
			switch(_infoOrder)
			{
				case eInfo.stat: setMoveTween(_window[(int)eInfo.skill].transform, new Vector3(2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
				case eInfo.skill: setMoveTween(_window[(int)eInfo.item].transform, new Vector3(2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
				case eInfo.item: setMoveTween(_window[(int)eInfo.stat].transform, new Vector3(2000f, 0f, 0f), new Vector3(0f, 0f, 0f), 0f, 0.3f); break;
			}
			// Right cycles stat, then skill, then item. Incrementing item gives max, which wraps
			// back to stat.
			_infoOrder++;
			if (_infoOrder > eInfo.item) _infoOrder = eInfo.stat;
		}
	}
	
	public void OnDwBtnInfo(GameObject pGo)
	{
		if (_exit) return;
		
		WBUtil.SetColorTween(pGo, _colorGray, 0f, 0.3f);
	}
	
	/// <summary>
	/// Requires a TweenPosition on the target. Reset and Play(true) restart the tween from `from`
	/// even if an earlier tween is still running.
	/// </summary>
	private void setMoveTween(Transform trans, Vector3 from, Vector3 to, float delay, float duration)
	{
		TweenPosition tween = trans.GetComponent<TweenPosition>();
		tween.from = from;
		tween.to  = to;
		tween.delay = delay;
		tween.duration = duration;
		tween.Reset();
		tween.Play(true);
	}
}

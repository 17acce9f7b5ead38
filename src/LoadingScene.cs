/*
 * Acts as an in-between scene. NextScene records where to go and loads this scene, whose Start
 * fits the panel to the screen ratio, frees loaded assets and starts a 0.6-second wait; after
 * that, Update loads the recorded scene once it has fully streamed. On the first load of a run
 * only, it also sets the quality flag from the processor count and runs checkData, a one-way
 * upgrade of saved data.
 */
using UnityEngine;
using System.Collections;

public class LoadingScene : MonoBehaviour {

	private static string _nextSceneName = "UpgradeScene";
	/// <summary>
	/// Static, so it stays false for the rest of the run after the first Start.
	/// </summary>
	static bool _intro = true;

	public UIStretch Panel;

	private bool _isWaitSec;
	private float _waitSec = 0.6f;

	public static void NextScene(string sceneName)
	{		
		_nextSceneName = sceneName;
		Application.LoadLevel("LoadingScene");
	}

	// Use this for initialization
	void Start()
	{	
		if(_intro)
		{
			if(SystemInfo.processorCount > 1)
			{
				GameScene.IsHighQuality = true;
			}
			else
			{
				GameScene.IsHighQuality = false;
			}

			GameObject.Find("UI Root (2D)/Camera").camera.backgroundColor = new Color(1, 1, 1, 1);
			_intro = false;

			checkData();
		}
		else
		{
			GameObject.Find("UI Root (2D)/Camera").camera.backgroundColor = new Color(0, 0, 0, 1);			

			GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Logo").SetActive(false);
		}
		
		// 비율 조정
		float panelY = Panel.relativeSize.x * WBData.RatioScreen;
		// Height is the width times the screen ratio, rounded to four decimal places.
		Panel.relativeSize = new Vector2(Panel.relativeSize.x, Mathf.Round(panelY/0.0001f)*0.0001f);
		Transform loading = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/Label").transform;
		loading.localPosition = new Vector3(loading.localPosition.x, getRatioY(loading.localPosition.y), 0);
		
		WBSource.remove();
		Resources.UnloadUnusedAssets();
		
		StartCoroutine("waitSec", _waitSec);
	}
	
	void Update()
	{
		// The switch needs both the minimum wait and full streaming; clearing the flag prevents a
		// second load call.
		if(Application.GetStreamProgressForLevel(_nextSceneName) == 1 && _isWaitSec)
		{
			_isWaitSec = false;

			Application.LoadLevel(_nextSceneName);
		}
	}
	
	IEnumerator waitSec(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		_isWaitSec = true;
	}

	float getRatioY(float currentY)
	{
		return currentY * (WBData.RatioOriginal / WBData.RatioScreen);
	}
	
	public void NoticeOk()
	{
		Time.timeScale = 1;
	}

	void checkData()
	{
		// CheckData holds the next stage to apply. Each stage below raises it and falls through to
		// the next, so an old save runs every later stage in one call; for example, 2 runs stages
		// 2 to 6, and the result, 7, is saved at the end.
		int checkNum = PlayerPrefs.GetInt("CheckData");

		if(checkNum == 0)
		{
			// Tutorial
			if(PlayerPrefs.GetString("SoundBgm") != string.Empty)
			{
				for(int i=0; i<14; i++)
				{
					WBData.Tutorial[i] = true;
				}
				WBData.SetTutorial();
			}
			checkNum++;
		}
		
		if(checkNum == 1)
		{
			// StageLevel
			// first
			for(int i=0; i<Character.PlayerList.Length; i++)
			{
				WBData.CharacterLoad(Character.PlayerList[i], false);
				
				if(i == 0)
				{
					WBData.GameStageLevel = PlayerPrefs.GetInt("StageGrade");
				}
				else
				{
					WBData.GameStageLevel = 0;
				}			
				WBData.CharacterSave(Character.PlayerList[i]);	
			}
			// second
			if(PlayerPrefs.GetString("Tutorial") != string.Empty)
			{			
				WBData.GetTutorial();
				for(int i=6; i<9; i++)
				{
					WBData.Tutorial[i] = true;
				}
				WBData.SetTutorial();
			}
			checkNum++;
		}
		
		if(checkNum == 2)
		{
			resetGoldJewel();
			checkNum++;
		}
		
		if(checkNum == 3)
		{			
			checkNum++;
		}
		
		if(checkNum == 4)
		{
			//Rank
			WBData.RankReset();
			// BattleScore
			WBData.BattleScoreReset();
			checkNum++;
		}
		
		if(checkNum == 5)
		{
			//Rank
			WBData.RankReset();
			// BattleScore
			WBData.BattleScoreReset();
			checkNum++;
		}
		
		if(checkNum == 6)
		{
			if(!resetGoldJewel())
			{	
				// Gold
				WBSecurity.SetValue(WBSecurity.eInt.gold, PlayerPrefs.GetInt("Gold"), true);
				WBSecurity.SetValue(WBSecurity.eInt.jewel, PlayerPrefs.GetInt("Jewel"), true);
				
				// JewelSecurity
				WBData.SaveGold();
				WBData.SaveJewel();
				
				//ItemJewel
				for(int i=0; i<Character.PlayerList.Length; i++)
				{
					// Uses the list index as the ePlayer value to copy each stored item string
					// into the encrypted store.
					string item = PlayerPrefs.GetString(Character.GetPlayerTypeName((Character.ePlayer)i));
					EncryptedPlayerPrefs.SetString(Character.GetPlayerTypeName((Character.ePlayer)i), item);
				}
			}
			checkNum++;
		}
		
		
		PlayerPrefs.SetInt("CheckData", checkNum);
	}
	
	bool resetGoldJewel()
	{
		// More than 5,000,000 gold or 10,000 jewels resets progress, ranks, shop items, tutorial
		// data and every character, and returns true.
		if(PlayerPrefs.GetInt("Gold") > 5000000 || PlayerPrefs.GetInt("Jewel") > 10000)
		{
			// Gold
			WBData.Reset();
			WBData.RankReset();
			WBData.ShopItemReset();
			WBData.SetTutorial();
			
			for(int i=0; i<Character.PlayerList.Length; i++)
			{
				WBData.CharacterReset(Character.PlayerList[i]);
			}

			return true;
		}
		return false;
	}

}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Save data of the game. Plain values live in PlayerPrefs; gold, jewels, shop items with the
/// glyph counts and each hero's item string live in EncryptedPlayerPrefs. The hero fields hold
/// the one hero loaded last by CharacterLoad.
/// </summary>
public static class WBData
{
	// Gold a new save starts with.
	private const int START_GOLD = 1000;
	// Entries kept in the local ranking.
	private const int RANK_MAX = 10;
	
	// Current hero
	public static int GameLevel;							// 0-based, shown +1
	public static float GameXp;								// XP inside the current level
	public static int GameStageLevel;						// next stage index, map*5 + stage
	public static int[] Upgrade = new int[6];				// indexed like Character.eUpgrade
	public static int[,] GameSkill = new int[3,2];			// [i,0] level 0..4, [i,1] HUD slot 1..3 (0 = not learned)
	public static int[,] GameItem = new int[6,3];			// [i,0..1] perk 0/1, [i,2] 0 none, 1 owned, n = "+(n-1)"
	
	// Global
	public static bool[] Sound = { true, true };			// eSetting.Bgm, eSetting.Effect
	public static bool[] Tutorial = new bool[14];
	public static int[] ShopItem = new int[2];				// 0 drink, 1 HP potion
	public static int[] BattleScore = new int[6];			// best endless score per map
	public static int[,] StageRecord = new int[6,5];		// best clear seconds per [map, stage], 0 = none
	
	// Screen: height / width of the design (4:3) and of the phone (16:9).
	public static float RatioOriginal = 0.75f;
	public static float RatioScreen = 0.5625f;
	// How much wider the screen is than the design: 0 on 4:3, 1/3 on 16:9.
	public static float ScreenRate = RatioOriginal / RatioScreen - 1f;
	
	private class RankEntry
	{
		public int player, score, level, glyph, map;
	}
	private static List<RankEntry> _rank = new List<RankEntry>();
	
	static WBData()
	{
		// A save with neither the format counter nor the old sound key is a new one (the rule
		// LoadingScene.checkData uses for old users). The starting gold goes into the plain key,
		// which the first checkData copies into the secured one.
		if (!PlayerPrefs.HasKey("CheckData") && PlayerPrefs.GetString("SoundBgm") == string.Empty && !PlayerPrefs.HasKey("Gold"))
		{
			PlayerPrefs.SetInt("Gold", START_GOLD);
		}
	}
	
	#region all
	/// <summary>
	/// Reads everything a scene needs: gold, jewels, glyphs, sound, tutorial, shop items, team,
	/// scores, ranking, owned heroes and the data of Character.Player.
	/// </summary>
	public static void Load()
	{
		WBSecurity.SetValue(WBSecurity.eInt.gold, loadSecured("Gold"), true);
		WBSecurity.SetValue(WBSecurity.eInt.jewel, loadSecured("Jewel"), true);
		
		int[] shop = readInts(EncryptedPlayerPrefs.GetString("ShopItem"), ShopItem.Length + 2);
		for (int i = 0; i < ShopItem.Length; i++)
			ShopItem[i] = shop[i];
		WBSecurity.SetValue(WBSecurity.eInt.glyph, shop[ShopItem.Length], true);
		WBSecurity.SetValue(WBSecurity.eInt.blessedGlyph, shop[ShopItem.Length + 1], true);
		
		Sound[0] = PlayerPrefs.GetString("SoundBgm") != "off";
		Sound[1] = PlayerPrefs.GetString("SoundEffect") != "off";
		GetTutorial();
		TeamLoad();
		
		int[] score = readInts(PlayerPrefs.GetString("BattleScore"), BattleScore.Length);
		for (int i = 0; i < BattleScore.Length; i++)
			BattleScore[i] = score[i];
		int[] record = readInts(PlayerPrefs.GetString("StageRecord"), StageRecord.Length);
		for (int i = 0; i < StageRecord.Length; i++)
			StageRecord[i / 5, i % 5] = record[i];
		
		rankLoad();
		
		for (int i = 0; i < Character.PlayerList.Length; i++)
			WBSecurity.SetBoolean(i, isOwned(i));
		CharacterLoad(Character.Player, false);
	}
	
	/// <summary>
	/// Writes the global values: gold, jewels, shop items with glyphs, sound and tutorial. Heroes
	/// and the team are saved by CharacterSave and TeamSave only, because during a battle the
	/// loaded hero and ArrPartyNum[0] need not be what belongs in the save.
	/// </summary>
	public static void Save()
	{
		SaveGold();
		SaveJewel();
		ShopItemSave();
		PlayerPrefs.SetString("SoundBgm", Sound[0] ? "on" : "off");
		PlayerPrefs.SetString("SoundEffect", Sound[1] ? "on" : "off");
		SetTutorial();
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Back to a new save for gold, jewels, scores, records, best stage, team and the epic timer.
	/// Tutorial flags are cleared here and saved by SetTutorial; ranks, shop items and heroes have
	/// their own resets (LoadingScene.resetGoldJewel calls them all).
	/// </summary>
	public static void Reset()
	{
		WBSecurity.SetValue(WBSecurity.eInt.gold, START_GOLD, true);
		WBSecurity.SetValue(WBSecurity.eInt.jewel, 0, true);
		SaveGold();
		SaveJewel();
		
		for (int i = 0; i < Tutorial.Length; i++)
			Tutorial[i] = false;
		
		BattleScoreReset();
		Array.Clear(StageRecord, 0, StageRecord.Length);
		StageRecordSave();
		SetBestStage(0);
		
		for (int i = 0; i < GameScene.ArrPartyNum.Length; i++)
			GameScene.ArrPartyNum[i] = -1;
		TeamSave();
		
		PlayerPrefs.DeleteKey("EpicTime");
		PlayerPrefs.DeleteKey("EpicTimer");
		PlayerPrefs.DeleteKey("FacebookScore");
		PlayerPrefs.Save();
	}
	
	// Gold and jewels are kept in the secured store. The plain ints are the old save format, which
	// LoadingScene.checkData reads (resetGoldJewel) and copies over once; they are not written here,
	// so a save reset for cheating stays reset when a later step checks them again.
	public static void SaveGold()
	{
		EncryptedPlayerPrefs.SetString("Gold", WBSecurity.GetValue(WBSecurity.eInt.gold).ToString());
	}
	
	public static void SaveJewel()
	{
		EncryptedPlayerPrefs.SetString("Jewel", WBSecurity.GetValue(WBSecurity.eInt.jewel).ToString());
	}
	#endregion
	
	#region character
	/// <summary>
	/// Loads a hero's data into the hero fields and its owned flag into WBSecurity. With isPlayer
	/// it also becomes Character.Player.
	/// </summary>
	public static void CharacterLoad(Character.ePlayer player, bool isPlayer)
	{
		string key = Character.GetPlayerTypeName(player);
		
		GameLevel = PlayerPrefs.GetInt(key + "Level");
		GameXp = PlayerPrefs.GetFloat(key + "Xp");
		GameStageLevel = PlayerPrefs.GetInt(key + "Stage");
		
		int[] upgrade = readInts(PlayerPrefs.GetString(key + "Upgrade"), Upgrade.Length);
		for (int i = 0; i < Upgrade.Length; i++)
			Upgrade[i] = upgrade[i];
		
		int[] skill = readInts(PlayerPrefs.GetString(key + "Skill"), GameSkill.Length);
		for (int i = 0; i < GameSkill.Length; i++)
			GameSkill[i / 2, i % 2] = skill[i];
		
		int[] item = readInts(EncryptedPlayerPrefs.GetString(key), GameItem.Length);
		for (int i = 0; i < GameItem.Length; i++)
			GameItem[i / 3, i % 3] = item[i];
		
		int index = Array.IndexOf(Character.PlayerList, player);
		WBSecurity.SetBoolean(index, isOwned(index));
		
		if (isPlayer)
			Character.Player = player;
	}
	
	/// <summary>
	/// Writes the hero fields and the hero's owned flag (from WBSecurity) under that hero's keys.
	/// </summary>
	public static void CharacterSave(Character.ePlayer player)
	{
		string key = Character.GetPlayerTypeName(player);
		int index = Array.IndexOf(Character.PlayerList, player);
		
		PlayerPrefs.SetInt(key + "Owned", WBSecurity.GetBoolean(index) ? 1 : 0);
		PlayerPrefs.SetInt(key + "Level", GameLevel);
		PlayerPrefs.SetFloat(key + "Xp", GameXp);
		PlayerPrefs.SetInt(key + "Stage", GameStageLevel);
		PlayerPrefs.SetString(key + "Upgrade", writeInts(Upgrade));
		PlayerPrefs.SetString(key + "Skill", writeInts(GameSkill));
		EncryptedPlayerPrefs.SetString(key, writeInts(GameItem));
	}
	
	/// <summary>
	/// Clears the hero fields and saves them for that hero; only the first hero stays owned.
	/// </summary>
	public static void CharacterReset(Character.ePlayer player)
	{
		GameLevel = 0;
		GameXp = 0f;
		GameStageLevel = 0;
		Array.Clear(Upgrade, 0, Upgrade.Length);
		Array.Clear(GameSkill, 0, GameSkill.Length);
		Array.Clear(GameItem, 0, GameItem.Length);
		
		int index = Array.IndexOf(Character.PlayerList, player);
		WBSecurity.SetBoolean(index, index == 0);
		CharacterSave(player);
	}
	
	/// <summary>
	/// Average glyph grade of the loaded hero over its six items; an item not owned counts 0.
	/// </summary>
	public static int GetCharacterGameitemAverage()
	{
		int sum = 0;
		for (int i = 0; i < 6; i++)
		{
			if (GameItem[i,2] > 1)
				sum += GameItem[i,2] - 1;
		}
		return sum / 6;
	}
	
	// A hero never saved is owned only if it is the first one.
	private static bool isOwned(int index)
	{
		string key = Character.GetPlayerTypeName(Character.PlayerList[index]) + "Owned";
		if (!PlayerPrefs.HasKey(key))
			return index == 0;
		return PlayerPrefs.GetInt(key) == 1;
	}
	#endregion
	
	#region tutorial
	// "Tutorial" is one character per flag, '1' = done; a shorter string leaves the rest false.
	public static void SetTutorial()
	{
		char[] flags = new char[Tutorial.Length];
		for (int i = 0; i < Tutorial.Length; i++)
			flags[i] = Tutorial[i] ? '1' : '0';
		PlayerPrefs.SetString("Tutorial", new string(flags));
	}
	
	public static void GetTutorial()
	{
		string flags = PlayerPrefs.GetString("Tutorial");
		for (int i = 0; i < Tutorial.Length; i++)
			Tutorial[i] = i < flags.Length && flags[i] == '1';
	}
	#endregion
	
	#region shop
	// Shop items and the two glyph counts share one secured string: drink, potion, glyph, blessed.
	public static void ShopItemSave()
	{
		int[] shop = new int[ShopItem.Length + 2];
		for (int i = 0; i < ShopItem.Length; i++)
			shop[i] = ShopItem[i];
		shop[ShopItem.Length] = WBSecurity.GetValue(WBSecurity.eInt.glyph);
		shop[ShopItem.Length + 1] = WBSecurity.GetValue(WBSecurity.eInt.blessedGlyph);
		EncryptedPlayerPrefs.SetString("ShopItem", writeInts(shop));
	}
	
	public static void ShopItemReset()
	{
		Array.Clear(ShopItem, 0, ShopItem.Length);
		WBSecurity.SetValue(WBSecurity.eInt.glyph, 0, true);
		WBSecurity.SetValue(WBSecurity.eInt.blessedGlyph, 0, true);
		ShopItemSave();
	}
	
	/// <summary>
	/// Records the shop items a dungeon run used: the counts left are written back.
	/// </summary>
	public static void ShopItemUsed()
	{
		ShopItemSave();
	}
	#endregion
	
	#region score
	public static void BattleScoreSave()
	{
		PlayerPrefs.SetString("BattleScore", writeInts(BattleScore));
	}
	
	public static void BattleScoreReset()
	{
		Array.Clear(BattleScore, 0, BattleScore.Length);
		BattleScoreSave();
	}
	
	public static void StageRecordSave()
	{
		PlayerPrefs.SetString("StageRecord", writeInts(StageRecord));
	}
	
	// Highest stage index any hero has reached.
	public static int GetBestStage()
	{
		return PlayerPrefs.GetInt("BestStage");
	}
	
	public static void SetBestStage(int stage)
	{
		PlayerPrefs.SetInt("BestStage", stage);
	}
	
	public static void FacebookScoreSave(int packedScore)
	{
		PlayerPrefs.SetInt("FacebookScore", packedScore);
	}
	#endregion
	
	#region rank
	/// <summary>
	/// Puts a run into the local top list, best score first; an equal score goes below the older
	/// one. Returns its row (0 = top) or -1 when it is not in the top RANK_MAX.
	/// </summary>
	public static int RankAdd(Character.ePlayer player, int score, int level, int glyphAverage, int map)
	{
		int order = 0;
		while (order < _rank.Count && _rank[order].score >= score)
			order++;
		if (order >= RANK_MAX)
			return -1;
		
		RankEntry entry = new RankEntry();
		entry.player = (int)player;
		entry.score = score;
		entry.level = level;
		entry.glyph = glyphAverage;
		entry.map = map;
		_rank.Insert(order, entry);
		if (_rank.Count > RANK_MAX)
			_rank.RemoveAt(RANK_MAX);
		return order;
	}
	
	/// <summary>
	/// Row "order" of the local top list as { hero, score, level, glyph average, map }, or null
	/// past its end.
	/// </summary>
	public static int[] GetRank(int order)
	{
		if (order >= _rank.Count) return null;
		RankEntry r = _rank[order];
		return new int[] { r.player, r.score, r.level, r.glyph, r.map };
	}
	
	// "Rank" holds one entry per ';': hero, score, level, glyph average, map.
	public static void RankSave()
	{
		string[] rows = new string[_rank.Count];
		for (int i = 0; i < _rank.Count; i++)
		{
			RankEntry r = _rank[i];
			rows[i] = writeInts(new int[] { r.player, r.score, r.level, r.glyph, r.map });
		}
		PlayerPrefs.SetString("Rank", string.Join(";", rows));
	}
	
	public static void RankReset()
	{
		_rank.Clear();
		RankSave();
	}
	
	private static void rankLoad()
	{
		_rank.Clear();
		string rank = PlayerPrefs.GetString("Rank");
		if (rank == string.Empty) return;
		foreach (string row in rank.Split(';'))
		{
			int[] v = readInts(row, 5);
			RankEntry entry = new RankEntry();
			entry.player = v[0];
			entry.score = v[1];
			entry.level = v[2];
			entry.glyph = v[3];
			entry.map = v[4];
			_rank.Add(entry);
		}
	}
	#endregion
	
	#region team & epic
	// "Team" holds GameScene.ArrPartyNum; -1 = empty slot, which is also the default.
	public static void TeamLoad()
	{
		string team = PlayerPrefs.GetString("Team");
		string[] slots = team.Split(',');
		for (int i = 0; i < GameScene.ArrPartyNum.Length; i++)
		{
			int hero;
			if (i < slots.Length && int.TryParse(slots[i], out hero))
				GameScene.ArrPartyNum[i] = hero;
			else
				GameScene.ArrPartyNum[i] = -1;
		}
	}
	
	public static void TeamSave()
	{
		PlayerPrefs.SetString("Team", writeInts(GameScene.ArrPartyNum));
	}
	
	/// <summary>
	/// Saves the moment the dungeon was left and the wait (WBSecurity epicTimer, seconds) that
	/// runs from it.
	/// </summary>
	public static void EpicTimeSave()
	{
		PlayerPrefs.SetString("EpicTime", DateTime.Now.ToString("o"));
		PlayerPrefs.SetInt("EpicTimer", WBSecurity.GetValue(WBSecurity.eInt.epicTimer));
	}
	
	/// <summary>
	/// Puts the saved wait back into WBSecurity and returns the saved moment for DateTime.Parse,
	/// or null if the dungeon was never left.
	/// </summary>
	public static string EpicTimeLoad()
	{
		if (!PlayerPrefs.HasKey("EpicTime"))
			return null;
		WBSecurity.SetValue(WBSecurity.eInt.epicTimer, PlayerPrefs.GetInt("EpicTimer"), true);
		return PlayerPrefs.GetString("EpicTime");
	}
	#endregion
	
	#region helper
	// Secured gold/jewel, or the plain int while no secured copy was written yet.
	private static int loadSecured(string key)
	{
		int value;
		if (int.TryParse(EncryptedPlayerPrefs.GetString(key), out value))
			return value;
		return PlayerPrefs.GetInt(key);
	}
	
	// Comma list of ints, row by row for a 2D array.
	private static string writeInts(Array values)
	{
		string[] text = new string[values.Length];
		int i = 0;
		foreach (int v in values)
			text[i++] = v.ToString();
		return string.Join(",", text);
	}
	
	// Reads count ints from a comma list; missing fields read 0.
	private static int[] readInts(string text, int count)
	{
		int[] values = new int[count];
		if (string.IsNullOrEmpty(text)) return values;
		string[] fields = text.Split(',');
		for (int i = 0; i < count && i < fields.Length; i++)
			int.TryParse(fields[i], out values[i]);
		return values;
	}
	#endregion
}

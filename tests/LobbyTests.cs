// The lobby's start-up, menus, heroes, purchases, upgrades, shop and currency,
// played through the host with taps on UpgradeSceneEvent's handlers.
using System;
using System.Text.RegularExpressions;
using Xunit;

public class LobbyTests
{
	const string A = "UI Root (2D)/Camera/Anchor/";
	const string Map = A + "DragPanel/MapBattle/BattlePanel/Grid/WIN_Map";
	const string Shop = A + "DragPanel/Item/ItemPanel/Grid/";

	static Session Lobby(params string[] save) { return Session.Past(save); }

	static string Line(string output, string path) { return Session.Line(output, path); }

	[Fact]
	public void StartOpensMapsByScoresAndBestStageShowsTheTeamAndTheEpicCoolDown()
	{
		var s = Lobby("BestStage int 7", "BattleScore string 150,90,0,0,0,0", "Team string 2,-1,0",
			"AlienDwarfOwned int 1", "AlienDwarfLevel int 4", "EpicTimer int 600",
			"EpicTime string " + DateTime.Now.AddSeconds(-125).ToString("o"));
		string o = s.Play("wait 1", "show " + Map + "1/LABEL_Score", "show " + Map + "2/IMG_WinCover", "show " + Map + "3/IMG_WinCover",
			"show " + A + "Panel/TEAM/Hero1/IMG", "show " + A + "Panel/TEAM/Hero1/LABEL_Level", "show " + A + "Panel/TEAM/Hero3/IMG",
			"show " + A + "Panel/TEAM/Map1/LABEL_Timer", "show " + A + "Panel/TEAM/Map1/Cover");
		Assert.Equal("150", Line(o, Map + "1/LABEL_Score"));
		// Map 2: map 1 scored and 7 / 5 >= 1; map 3: map 2 scored but 7 / 5 < 2.
		Assert.Equal("(hidden)", Line(o, Map + "2/IMG_WinCover"));
		Assert.Equal("", Line(o, Map + "3/IMG_WinCover"));
		Assert.Equal("icon_dwarf", Line(o, A + "Panel/TEAM/Hero1/IMG"));
		Assert.Equal("LV. 5", Line(o, A + "Panel/TEAM/Hero1/LABEL_Level"));
		Assert.Equal("icon_angel", Line(o, A + "Panel/TEAM/Hero3/IMG"));
		Assert.Matches(new Regex(@"^07:[45]\d$"), Line(o, A + "Panel/TEAM/Map1/LABEL_Timer"));
		Assert.Equal("active", Line(o, A + "Panel/TEAM/Map1/Cover"));
	}

	[Fact]
	public void MainMenuButtonsOpenTheirMenusAndTheRankingShowsTheLocalList()
	{
		var s = Lobby("Rank string 2,900,4,1,1;0,300,0,0,0");
		string row = A + "DragPanel/RankLocal/RankPanel/Grid/Rank";
		string title = "show " + A + "Panel/TOP/LABEL_Title";
		string o = s.Play("wait 1",
			"tap UpgradeScene OnUpRank " + A + "Panel/HOME/BTN_Rank", title,
			"show " + row + "1/IMG_Hero", "show " + row + "1/LABEL_Score", "show " + row + "1/LABEL_Level",
			"show " + row + "1/LABEL_GiAvr", "show " + row + "1/LABEL_Map", "show " + row + "2/LABEL_Score",
			"tap UpgradeScene OnUpSelFriend " + A + "DragPanel/RankLocal/BTN_Friend",
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", "tap UpgradeScene OnUpAbility " + A + "Panel/HOME/BTN_Ability", title,
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", "tap UpgradeScene OnUpTeam " + A + "Panel/HOME/BTN_Team", title,
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", "tap UpgradeScene OnUpInApp " + A + "Panel/HOME/BTN_InApp", title,
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", title,
			"tap UpgradeScene OnHomeClick " + A + "Panel/HOME/BTN_Forest", title);
		string t = title.Substring(5) + ": ";
		Assert.Contains(t + "Ranking\n", o.Replace("\r", ""));
		Assert.Equal("icon_dwarf", Line(o, row + "1/IMG_Hero"));
		Assert.Equal("900", Line(o, row + "1/LABEL_Score"));
		Assert.Equal("LV. 5", Line(o, row + "1/LABEL_Level"));
		Assert.Equal("+1", Line(o, row + "1/LABEL_GiAvr"));
		Assert.Equal("Frozen Lake", Line(o, row + "1/LABEL_Map"));
		Assert.Equal("300", Line(o, row + "2/LABEL_Score"));
		Assert.Contains("log: WBFaceBook.GameScores: not signed in to Facebook, nothing done.\n"
			+ t + "Ability\n" + t + "Team\n" + t + "Shop\n" + t + "\n" + t + "Heroes\n", o.Replace("\r", ""));
	}
	
	[Fact]
	public void BrowsingHeroesWrapsAroundAndLocksHeroesNotOwned()
	{
		var s = Lobby();
		string name = "show " + A + "Panel/HERO/LABEL_Name";
		string o = s.Play("wait 1", "tap UpgradeScene OnUpHero " + A + "Panel/HOME/BTN_Hero", "show PlayerLock",
			"tap UpgradeScene OnUpLeft " + A + "Panel/HERO/BTN_Left", name, "show PlayerLock",
			"tap UpgradeScene OnUpRight " + A + "Panel/HERO/BTN_Right", name,
			"tap UpgradeScene OnClickPlayer " + A + "DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero3", name,
			"show " + A + "Panel/HERO/BTN_Start/LABEL_Price").Replace("\r", "");
		string n = name.Substring(5) + ": ";
		Assert.Contains("PlayerLock: inactive\n" + n + "Water\nPlayerLock: active\n" + n + "Angel\n" + n + "Dwarf\n", o);
		Assert.Equal("2000", Line(o, A + "Panel/HERO/BTN_Start/LABEL_Price"));
	}

	[Fact]
	public void StartBuysTheShownHeroForItsPriceOnlyWhenAffordableThenGoesToTheMaps()
	{
		var s = Lobby("Gold int 2500", "Jewel int 70");
		string hero = "tap UpgradeScene OnClickPlayer " + A + "DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero";
		string start = "tap UpgradeScene OnUpStart " + A + "Panel/HERO/BTN_Start";
		string o = s.Play("wait 1", "tap UpgradeScene OnUpHero " + A + "Panel/HOME/BTN_Hero",
			hero + "5", start, hero + "3", start, "show " + A + "Panel/TOP/LABEL_Gold", "show " + A + "Panel/HERO/LABEL_Level",
			"show " + A + "PopupPanel/POPUP/TeamHeroes/Hero3/LABEL_Level",
			hero + "2", start, "show " + A + "Panel/TOP/LABEL_Jewel", start, "show " + A + "Panel/TOP/LABEL_Title");
		// Fire costs 3000 gold: its button is off. Dwarf costs 2000 gold, Dark 60 jewels.
		Assert.Contains("button off: " + A + "Panel/HERO/BTN_Start", o);
		Assert.Equal("500", Line(o, A + "Panel/TOP/LABEL_Gold"));
		Assert.Equal("LV. 1", Line(o, A + "Panel/HERO/LABEL_Level"));
		Assert.Equal("LV. 1", Line(o, A + "PopupPanel/POPUP/TeamHeroes/Hero3/LABEL_Level"));
		Assert.Equal("10", Line(o, A + "Panel/TOP/LABEL_Jewel"));
		Assert.Equal("Select Map", Line(o, A + "Panel/TOP/LABEL_Title"));
		var save = s.Save();
		Assert.False(save.ContainsKey("AlienFireOwned"));
		Assert.Equal("1", save["AlienDwarfOwned"]);
		Assert.Equal("1", save["AlienDarkOwned"]);
		Assert.Equal("500", save["enc.Gold"]);
		Assert.Equal("10", save["enc.Jewel"]);
	}

	[Fact]
	public void AHeroNotBoughtReachesNoMapAsTheMapButtonsLieOffScreen()
	{
		var s = Lobby();
		string stage = A + "DragPanel/MapStage1/StagePanel/Grid/Stage01/BTN_Start";
		string o = s.Play("wait 1", "tap UpgradeScene OnUpHero " + A + "Panel/HOME/BTN_Hero",
			"tap UpgradeScene OnClickPlayer " + A + "DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero3", "tap UpgradeScene OnUpStart " + A + "Panel/HERO/BTN_Start",
			"tap UpgradeScene OnUpSelectMap " + A + "Panel/MAP_SELECT/Stage", "tap UpgradeScene OnUpStageStart " + stage, "wait 0.7", "show scene");
		Assert.Contains("button off: " + A + "Panel/HERO/BTN_Start", o);
		Assert.Contains("button off screen: " + A + "Panel/MAP_SELECT/Stage", o);
		Assert.Contains("button off screen: " + stage, o);
		Assert.Contains("scene: UpgradeScene", o);
	}

	[Fact]
	public void UpgradesCostGoldStopAtTheCapNeedTheHeroAndAreSaved()
	{
		var s = Lobby("Gold int 5000", "AlienAngelUpgrade string 9,0,0,0,0,0");
		string attack = "tap UpgradeScene OnUpAttack " + A + "Panel/UPGRADE/AttackPower/BTN_Upgrade";
		string o = s.Play("wait 1", "tap UpgradeScene OnUpHero " + A + "Panel/HOME/BTN_Hero",
			attack, "show " + A + "Panel/UPGRADE/AttackPower/LABEL_Level", "show " + A + "Panel/TOP/LABEL_Gold", attack,
			"tap UpgradeScene OnUpArmor " + A + "Panel/UPGRADE/ArmorClass/BTN_Upgrade",
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", "tap UpgradeScene OnUpAbility " + A + "Panel/HOME/BTN_Ability",
			"tap UpgradeScene OnUpAbil3 " + A + "Panel/ABILITY/Abil3/BTN_Upgrade",
			"tap UpgradeScene OnUpRight " + A + "Panel/HERO/BTN_Right",
			"tap UpgradeScene OnUpAbil1 " + A + "Panel/ABILITY/Abil1/BTN_Upgrade").Replace("\r", "");
		// Level 9 -> 10 costs 300 * 10; armor 0 -> 1 costs 300, ability 0 -> 1 500.
		Assert.Equal("10/10", Line(o, A + "Panel/UPGRADE/AttackPower/LABEL_Level"));
		Assert.Equal("2000", Line(o, A + "Panel/TOP/LABEL_Gold"));
		Assert.Contains("button off: " + A + "Panel/UPGRADE/AttackPower/BTN_Upgrade\n", o);
		Assert.Contains("button off: " + A + "Panel/ABILITY/Abil1/BTN_Upgrade\n", o);
		var save = s.Save();
		Assert.Equal("10,1,0,0,0,1", save["AlienAngelUpgrade"]);
		Assert.Equal("1200", save["enc.Gold"]);
		Assert.False(save.ContainsKey("AlienDarkUpgrade"));
	}

	[Fact]
	public void ShopSellsItemsAndGlyphsOnlyForEnoughMoney()
	{
		var s = Lobby("Gold int 1500", "Jewel int 15");
		string o = s.Play("wait 1", "tap UpgradeScene OnUpItem " + A + "Panel/HOME/BTN_Item",
			"tap UpgradeScene OnUpItemBuyGold " + Shop + "Item1/BTN_Gold", "tap UpgradeScene OnUpItemBuyGold " + Shop + "Item1/BTN_Gold",
			"tap UpgradeScene OnUpItemBuyJewel " + Shop + "Item2/BTN_Jewel", "tap UpgradeScene OnUpGlyphBuy " + Shop + "Glyph1/BTN_Buy",
			"tap UpgradeScene OnUpGlyphBuy " + Shop + "Glyph2/BTN_Buy",
			"show " + Shop + "Item1/LABEL_Count", "show " + Shop + "Glyph2/LABEL_Count", "show " + A + "Panel/TOP/LABEL_Jewel");
		// Drink 1000 gold, potion 5 jewels, glyph 3000 gold, blessed glyph 10 jewels.
		Assert.Contains("button off: " + Shop + "Item1/BTN_Gold", o);
		Assert.Contains("button off: " + Shop + "Glyph1/BTN_Buy", o);
		Assert.Equal("X 1", Line(o, Shop + "Item1/LABEL_Count"));
		Assert.Equal("X 1", Line(o, Shop + "Glyph2/LABEL_Count"));
		Assert.Equal("0", Line(o, A + "Panel/TOP/LABEL_Jewel"));
		var save = s.Save();
		Assert.Equal("1,1,0,1", save["enc.ShopItem"]);
		Assert.Equal("500", save["enc.Gold"]);
	}

	[Fact]
	public void GoldIsBoughtWithJewelsTooFewJumpToTheJewelShopAndPurchasesStayUnpaid()
	{
		var s = Lobby("Gold int 100", "Jewel int 14");
		string gold = "tap UpgradeScene OnUpBuyGold " + A + "DragPanel/InAppGold/GoldPanel/Grid/Gold";
		string o = s.Play("wait 1", "tap UpgradeScene OnUpInApp " + A + "Panel/HOME/BTN_InApp",
			"tap UpgradeScene OnUpSelGold " + A + "DragPanel/InAppJewel/BTN_Gold", gold + "2/BTN_Buy", gold + "1/BTN_Buy",
			"tap UpgradeScene OnUpBuyJewel " + A + "DragPanel/InAppJewel/JewelPanel/Grid/Jewel3/BTN_Buy", "show " + A + "Panel/TOP/LABEL_Jewel");
		// Pack 2: 2600 gold for 12 jewels; pack 1 needs 5 of the 2 left: the jewel shop opens and takes the next tap.
		Assert.Contains("AndroidPurchases.PurchaseItem(jewel_3): not paid.", o);
		Assert.Equal("2", Line(o, A + "Panel/TOP/LABEL_Jewel"));
		var save = s.Save();
		Assert.Equal("2700", save["enc.Gold"]);
		Assert.Equal("2", save["enc.Jewel"]);
	}

	[Fact]
	public void OnePopupAtATimeOverTheBackdropWhichBlocksTheMenus()
	{
		var s = Lobby();
		string popup = A + "PopupPanel/POPUP";
		string o = s.Play("wait 1", "show " + popup, "tap UpgradeScene OnUpHero " + A + "Panel/HOME/BTN_Hero",
			"tap UpgradeScene OnUpStat " + A + "Panel/HERO/BTN_Stat", "tap UpgradeScene OnUpQuest " + A + "Panel/TOP/BTN_Quest",
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home",
			"show " + popup, "show " + popup + "/Stat", "show " + popup + "/Quest", "show " + A + "Panel/TOP/LABEL_Title",
			"tap UpgradeScene OnUpStatClose " + popup + "/Stat/BTN_Close", "wait 0.5", "show " + popup,
			"tap UpgradeScene OnUpHome " + A + "Panel/TOP/BTN_Home", "show " + A + "Panel/TOP/LABEL_Title").Replace("\r", "");
		Assert.Contains(popup + ": inactive\n" + popup + ": active\n" + popup + "/Stat: active\n" + popup + "/Quest: inactive\n"
			+ A + "Panel/TOP/LABEL_Title: Heroes\n" + popup + ": inactive\n" + A + "Panel/TOP/LABEL_Title: \n", o);
	}
}

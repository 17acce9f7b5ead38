// Stage waves and clear, the results window, pause and leaving, potions and the battle's
// tutorials, played through the host.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StageAndResultTests
{
	const string Remain = Fight.C + "LABEL_Remain";
	const string Title = "UI Root (2D)/Camera/Anchor/Panel/TOP/LABEL_Title";
	// A hero strong enough to clear a stage standing still: high level (no level-up), full upgrades.
	static readonly string[] Strong = { "AlienAngelLevel int 29", "AlienAngelUpgrade string 10,10,5,0,0,0" };

	static int Bonus(string output)
	{
		return int.Parse(Regex.Match(Fight.Line(output, Fight.Info + "LABEL_Gold/text"), @"B\+(\d+)").Groups[1].Value);
	}

	[Fact]
	public void StageWavesComeInTurnAndTheFirstClearPaysFiveHundredAndSavesTheHero()
	{
		var s = Fight.New();
		string o = s.Play(Fight.Cmds(Fight.Stage(1), "show " + Remain, Fight.Play(46, "show " + Remain),
			"show " + Fight.Info + "LABEL_Kills/text", "show " + Fight.Info + "LABEL_Time/text", "show " + Fight.Info + "LABEL_Gold/text",
			"show " + Fight.Info + "LABEL_Level/Level", "show " + Fight.Info + "LABEL_XpPercent/text", "show " + Fight.Info + "BTN_Right/Label"));
		// Two waves of 4 and 6; the second starts only after the first is cleared.
		var left = Fight.All(o, Remain).Select(l => int.Parse(l.Substring(l.LastIndexOf(' ') + 1))).ToList();
		Assert.Equal(10, left[0]);
		Assert.Equal(0, left.Last());
		Assert.Equal(left.OrderByDescending(n => n), left);
		Assert.Equal("10", Fight.Line(o, Fight.Info + "LABEL_Kills/text"));
		// First clear of stage 1: 500 once, plus a kill bonus of at least 1 a kill.
		Assert.InRange(Bonus(o), 510, 600);
		var save = s.Save();
		Assert.Equal((1000 + Bonus(o)).ToString(), save["enc.Gold"]);
		Match time = Regex.Match(Fight.Line(o, Fight.Info + "LABEL_Time/text"), @"(\d+) : (\d+)");
		Assert.Equal((int.Parse(time.Groups[1].Value) * 60 + int.Parse(time.Groups[2].Value)).ToString(), save["StageRecord"].Split(',')[0]);
		Assert.Equal("1", save["AlienAngelStage"]);
		Assert.Equal("1", save["BestStage"]);
		Assert.Equal('1', save["Tutorial"][6]);
		// The XP bar replays up to the level reached, with the XP inside that level (30 + 13 a level).
		int level = int.Parse(save["AlienAngelLevel"]);
		Assert.True(level >= 1);
		Assert.Equal("Lv. " + (level + 1), Fight.Line(o, Fight.Info + "LABEL_Level/Level"));
		float percent = float.Parse(save["AlienAngelXp"]) * 100 / (30 + 13 * level);
		Assert.InRange(int.Parse(Fight.Line(o, Fight.Info + "LABEL_XpPercent/text").TrimEnd('%')), (int)percent - 1, (int)percent);
		Assert.Equal("Continue", Fight.Line(o, Fight.Info + "BTN_Right/Label"));
	}

	[Fact]
	public void TheStageBonusIsFullOnTheNextStageEightyFivePercentBelowTheBestAndFortyOnAReplay()
	{
		// Stage 1 pays 50; its one-time 500 was taken (tutorial flag 6).
		int[] bonus = new int[3];
		string[][] saves = { new[] { "AlienAngelStage int 0" }, new[] { "AlienAngelStage int 0", "BestStage int 7" },
			new[] { "AlienAngelStage int 1", "BestStage int 7", "StageRecord string 20" } };
		var done = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>();
		for (int i = 0; i < 3; i++)
		{
			var s = Fight.New(Strong.Concat(new[] { "Tutorial string 01000010" }).Concat(saves[i]).ToArray());
			bonus[i] = Bonus(s.Play(Fight.Cmds(Fight.Stage(1), "wait 40", "show " + Fight.Info + "LABEL_Gold/text")));
			done.Add(s.Save());
		}
		// The same fight each time: the kill bonus is the same.
		Assert.Equal(50 - 42, bonus[0] - bonus[1]);
		Assert.Equal(50 - 20, bonus[0] - bonus[2]);
		Assert.Equal("1", done[0]["AlienAngelStage"]);
		Assert.Equal("1", done[0]["BestStage"]);
		Assert.Equal("7", done[1]["BestStage"]);
		// A replay keeps the hero's stage and a better time.
		Assert.Equal("1", done[2]["AlienAngelStage"]);
		Assert.Equal("20", done[2]["StageRecord"].Split(',')[0]);
	}

	// One run to the hero's death: the time bar ends empty, the results offer a retry and record the
	// score and rank; Right opens the ranking in the lobby, and Left after it (a second leave) is ignored.
	[Fact]
	public void WhenTheTimeRunsOutTheResultsRecordTheScoreAndRankAndRightOpensTheRankingInTheLobby()
	{
		var s = Fight.New("Rank string 3,990,5,0,0", "BattleScore string 100,0,0,0,0,0");
		string o = s.Play(Fight.Cmds(Fight.Endless, Fight.Play(40), "show " + Fight.Info.TrimEnd('/'), "where " + Fight.TimeBar,
			"show " + Fight.Info + "BTN_Left/Label", "show " + Fight.Score,
			"show " + Fight.Info + "LABEL_Score/text", "show " + Fight.Info + "LABEL_Kills/text", "show " + Fight.Info + "LABEL_Normal/text",
			"show " + Fight.Info + "LABEL_Good/text", "show " + Fight.Info + "LABEL_Great/text", "show " + Fight.Info + "LABEL_Perfect/text",
			"show " + Fight.Info + "LABEL_Gold/text", "show " + Fight.Info + "LABEL_Level/Level",
			"tap GameScene OnUpNextScene " + Fight.Info + "BTN_Right", "tap GameScene OnUpNextScene " + Fight.Info + "BTN_Left",
			"wait 1", "show scene", "show " + Title, "show UI Root (2D)/Camera/Anchor/DragPanel/RankLocal/RankPanel/Grid/Rank2/RankBlink(Clone)"));
		Assert.Equal("active", Fight.Line(o, Fight.Info.TrimEnd('/')));
		Assert.Equal(0f, Fight.Fill(Fight.Line(o, Fight.TimeBar)));
		Assert.Equal("Retry", Fight.Line(o, Fight.Info + "BTN_Left/Label"));
		string score = Fight.Line(o, Fight.Info + "LABEL_Score/text");
		// Rounded up to the next 10, on the HUD too.
		Assert.EndsWith("0", score);
		Assert.Equal(score, Fight.All(o, Fight.Score).Last());
		int[] kinds = new[] { "Normal", "Good", "Great", "Perfect" }.Select(k => int.Parse(Fight.Line(o, Fight.Info + "LABEL_" + k + "/text"))).ToArray();
		Assert.Equal(int.Parse(Fight.Line(o, Fight.Info + "LABEL_Kills/text")), kinds.Sum());
		Assert.Contains("log: WBGameCenter.ReportScore(StarHeroesPoint, " + score + "): not signed in, score not sent.", o);
		// Endless replays the XP bar from two levels below the one reached, up to it.
		Assert.StartsWith("Lv. ", Fight.Line(o, Fight.Info + "LABEL_Level/Level"));
		var save = s.Save();
		Assert.Equal(score + ",0,0,0,0,0", save["BattleScore"]);
		Assert.StartsWith("3,990,5,0,0;0," + score + ",", save["Rank"]);
		Assert.Equal((1000 + Bonus(o)).ToString(), save["enc.Gold"]);
		Assert.Contains("scene: UpgradeScene", o);
		Assert.Equal("Ranking", Fight.Line(o, Title));
		Assert.Equal("active", Fight.Line(o, "UI Root (2D)/Camera/Anchor/DragPanel/RankLocal/RankPanel/Grid/Rank2/RankBlink(Clone)"));
	}

	[Fact]
	public void PauseFreezesTheBattleResumeRestartsItASecondLaterAndLeftGoesToTheHeroes()
	{
		string o = Fight.New().Play(Fight.Cmds(Fight.Endless, "wait 2", "pause", "show " + Fight.C + "WIN_Pause",
			"where " + Fight.TimeBar, "wait 2", "where " + Fight.TimeBar, "resume",
			"tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Confirm", "show " + Fight.C + "WIN_Confirm",
			"tap GameScene OnUpNextScene " + Fight.C + "WIN_Confirm/BTN_Resume", "wait 0.4", "show " + Fight.C + "WIN_Confirm",
			"tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Resume", "wait 0.9", "where " + Fight.TimeBar,
			"show " + Fight.C + "WIN_Pause", "wait 0.3", "show " + Fight.C + "WIN_Pause", "wait 1", "where " + Fight.TimeBar,
			"tap GameScene OnDwPause", "tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Left", "wait 1", "show " + Title));
		Assert.Equal("active", Fight.Line(o, Fight.C + "WIN_Pause"));
		var bar = Fight.All(o, Fight.TimeBar).Select(Fight.Fill).ToList();
		// Frozen while paused and for the second after Resume, then the time runs again.
		Assert.Equal(bar[0], bar[1]);
		Assert.Equal(bar[0], bar[2]);
		Assert.True(bar[3] < bar[2]);
		// The quit dialog opens, and its Resume shuts it once faded.
		Assert.Equal(new[] { "active", "inactive" }, Fight.All(o, Fight.C + "WIN_Confirm"));
		Assert.Equal(new[] { "active", "active", "inactive" }, Fight.All(o, Fight.C + "WIN_Pause"));
		Assert.Equal("Heroes", Fight.Line(o, Title));
	}

	[Fact]
	public void PotionsWorkOnceABattleWhileTheHeroPlaysAndOnlyFromStock()
	{
		string hp = Fight.Hud + "BTN_Hp", drink = Fight.Hud + "BTN_Drink";
		var s = Fight.New("enc.ShopItem string 1,1,0,0");
		string o = s.Play(Fight.Cmds(Fight.Endless, "wait 8", "tap GameScene OnDwPause", "tap GameScene OnUpPotion " + hp,
			"where " + Fight.TimeBar, "tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Resume", "wait 1.2",
			"where " + Fight.TimeBar, "tap GameScene OnDwPotion " + hp, "tap GameScene OnUpPotion " + hp, "where " + Fight.TimeBar,
			"tap GameScene OnUpPotion " + hp, "tap GameScene OnUpPotion " + drink, "show " + Fight.C + "WIN_Tutorial/LABEL_Tutorial"));
		var bar = Fight.All(o, Fight.TimeBar).Select(Fight.Fill).ToList();
		// Not while paused; then 30 s back (half the bar, up to full) and the button goes off.
		Assert.True(bar[1] <= bar[0]);
		Assert.Equal(System.Math.Min(1f, bar[1] + 0.5f), bar[2], 2);
		Assert.Contains("button off: " + hp, o);
		// The first drink also shows its tutorial; both potions are spent in the save.
		Assert.Equal("Drink! For a short time every enemy you touch is knocked out.", Fight.Line(o, Fight.C + "WIN_Tutorial/LABEL_Tutorial"));
		Assert.Equal("0,0,0,0", s.Save()["enc.ShopItem"]);
		Assert.Equal('1', s.Save()["Tutorial"][5]);

		var none = Fight.New("enc.ShopItem string 0,0,0,0");
		o = none.Play(Fight.Cmds(Fight.Endless, "wait 8", "tap GameScene OnUpPotion " + hp, "where " + Fight.TimeBar, "wait 1", "where " + Fight.TimeBar,
			"tap GameScene OnUpPotion " + hp));
		bar = Fight.All(o, Fight.TimeBar).Select(Fight.Fill).ToList();
		Assert.True(bar[1] < bar[0]);
		Assert.DoesNotContain("button off", o);
		Assert.Equal("0,0,0,0", none.Save()["enc.ShopItem"]);
	}

	[Fact]
	public void TheFirstBattleTeachesMovingAfterFiveSecondsAndPointsAtTheDrink()
	{
		string finger = Fight.Hud + "BTN_Drink/Tutorial/IMG_Finger";
		var s = Fight.New("Tutorial string 10", "enc.ShopItem string 1,0,0,0");
		string o = s.Play(Fight.Cmds(Fight.Endless, "wait 4", "show " + Fight.C + "WIN_Tutorial", "wait 2",
			"show " + Fight.C + "WIN_Tutorial", "show " + Fight.C + "WIN_Tutorial/LABEL_Tutorial", "where " + Fight.TimeBar, "wait 2", "where " + Fight.TimeBar,
			"tap GameScene OnTutorialExit " + Fight.C + "WIN_Tutorial/BTN_Exit", "wait 0.5", "where " + Fight.TimeBar,
			"wait 1", "show " + Fight.C + "WIN_Tutorial", "wait 3", "where " + Fight.TimeBar, "show " + finger));
		Assert.Equal(new[] { "inactive", "active", "inactive" }, Fight.All(o, Fight.C + "WIN_Tutorial"));
		Assert.Equal("Drag the joystick to move. Your hero attacks the nearest enemy.", Fight.Line(o, Fight.C + "WIN_Tutorial/LABEL_Tutorial"));
		var bar = Fight.All(o, Fight.TimeBar).Select(Fight.Fill).ToList();
		Assert.Equal(bar[0], bar[1]);
		Assert.Equal(bar[0], bar[2]);
		Assert.True(bar[3] < bar[2]);
		// The finger on the drink button, shown (a sprite with no name here) after 8 s.
		Assert.Equal("", Fight.Line(o, finger));
		Assert.Equal('1', s.Save()["Tutorial"][1]);
	}
}

// The dungeon started from the lobby's team menu (OnUpEpicStart): the party and its leader
// swap, the boss and the reward box, played through the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DungeonTests
{
	const string A = "UI Root (2D)/Camera/Anchor/";
	const string Hud = "UI Root (2D)/Camera/Panel/";
	const string Stick = Hud + "AnchorBottomLeft/JoystickGroupLeft/Joystick/JoyStickBase/joystickSprite";
	const string TimeBar = Hud + "AnchorCenter/IMG_TimeHsBar";
	const string BossBar = Hud + "AnchorCenter/Boss/IMG_BossTimeBar";
	const string Reward = Hud + "AnchorCenter/WIN_Reward/";
	const string Info = Hud + "AnchorCenter/WIN_Info/";
	const string Timer = A + "Panel/TEAM/Map1/";

	// A save past the loading screen's migration, with the tutorials done (they would pause the battle).
	static Session Save(params string[] save)
	{
		return Session.Past(new[] { "Tutorial string 11111111111111" }.Concat(save).ToArray());
	}

	// From the lobby's team menu into the dungeon, with the team the save holds.
	static readonly string[] Enter = { "wait 1", "tap UpgradeScene OnUpTeam " + A + "Panel/HOME/BTN_Team",
		"tap UpgradeScene OnUpEpicStart " + A + "Panel/TEAM/BTN_Start", "wait 1" };

	// A veteran angel leads, so the boss falls in seconds.
	static readonly string[] Strong = { "AlienAngelUpgrade string 10,10,5,0,0,0", "AlienAngelLevel int 29" };

	// The values printed for path, in order.
	static List<string> Lines(string output, string path) { return Session.All(output, path); }

	// "where" lines: the n-th position (x, y, z), scale and fill printed for path.
	static float[] At(string output, string path, int n = 0, string what = "at")
	{
		Match m = Regex.Match(Lines(output, path)[n], what + @" \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
		return Enumerable.Range(1, 3).Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	static float Fill(string output, int n)
	{
		return float.Parse(Lines(output, TimeBar)[n].Split(' ').Last(), CultureInfo.InvariantCulture);
	}

	static void Near(float expected, float actual, float within)
	{
		Assert.True(Math.Abs(expected - actual) <= within, "expected " + expected + " within " + within + ", was " + actual);
	}

	static string Where(string path) { return "where " + path; }

	[Fact]
	public void TeamFromTheLobbyStandsBesideTheLeaderAndOnlyTheLeaderReadsTheJoystick()
	{
		var s = Save("AlienDwarfOwned int 1", "AlienDarkOwned int 1");
		var c = new List<string> { "wait 1", "tap UpgradeScene OnUpTeam " + A + "Panel/HOME/BTN_Team" };
		// Slots 1-3 take popup entries 1 (angel), 3 (dwarf), 2 (dark).
		foreach (int[] pick in new[] { new[] { 1, 1 }, new[] { 2, 3 }, new[] { 3, 2 } })
			c.AddRange(new[] { "tap UpgradeScene OnTeamHero " + A + "Panel/TEAM/Hero" + pick[0],
				"tap UpgradeScene OnTeamSelect " + A + "PopupPanel/POPUP/TeamHeroes/Hero" + pick[1], "wait 0.5" });
		c.AddRange(new[] { "tap UpgradeScene OnUpEpicStart " + A + "Panel/TEAM/BTN_Start", "wait 1", "show scene",
			Where("AlienAngel"), Where("AlienDwarf"), Where("AlienDark"),
			// Down to the map's edge (z -15): the leader stops there, the others one step behind it.
			"drag " + Stick + " 0 -60", "wait 6", "drag " + Stick + " 0 0", "wait 1",
			Where("AlienAngel"), Where("AlienDwarf"), Where("AlienDark") });
		string o = s.Play(c.ToArray());
		Assert.Contains("scene: GameSceneGrass", o);
		Assert.Equal("0,2,1", s.Save()["Team"]);
		Assert.Equal(new[] { 0f, 0f, 0f }, At(o, "AlienAngel"));
		Assert.Equal(new[] { -1f, 0f, 1f }, At(o, "AlienDwarf"));
		Assert.Equal(new[] { 1f, 0f, 1f }, At(o, "AlienDark"));
		float[] leader = At(o, "AlienAngel", 1);
		Near(-15f, leader[2], 0.01f);
		Near(leader[0] - 1, At(o, "AlienDwarf", 1)[0], 0.35f);
		Near(-14f, At(o, "AlienDwarf", 1)[2], 0.35f);
		Near(leader[0] + 1, At(o, "AlienDark", 1)[0], 0.35f);
		Near(-14f, At(o, "AlienDark", 1)[2], 0.35f);
	}

	[Fact]
	public void EmptyFirstSlotMovesTheTeamUp()
	{
		string o = Save("Team string -1,2,1").Play(Enter.Concat(new[] { Where("AlienDwarf"), Where("AlienDark"), Where("AlienAngel") }).ToArray());
		Assert.Equal(new[] { 0f, 0f, 0f }, At(o, "AlienDwarf"));
		Assert.Equal(new[] { -1f, 0f, 1f }, At(o, "AlienDark"));
		Assert.Equal("missing", Lines(o, "AlienAngel")[0]);
	}

	// Fire leads with skill 1, the angel brings skill 2 (a heal of a share of the time bar). Both
	// have 60 s of time, and the angel's heal takes its own tier (0).
	[Fact]
	public void SkillOfAnotherMemberMakesItTheLeaderInSlowMotionAndKeepsTheTimeBar()
	{
		string o = Save("Team string 4,0,-1").Play(Enter.Concat(new[] { "wait 9", Where(TimeBar),
			"tap GameScene OnDwSkill2", Where(TimeBar), Where("AlienAngel"),
			// A second of real time at a fifth of the speed, then full speed.
			"drag " + Stick + " 60 0", "wait 0.5", Where("AlienAngel"), "wait 1.5", Where("AlienAngel"), Where("CameraPivot") }).ToArray());
		float before = Fill(o, 0);
		Assert.InRange(before, 0.2f, 0.6f);
		Assert.InRange(Fill(o, 1) - before, 0.2f, 0.4f);
		float x = At(o, "AlienAngel")[0];
		Assert.InRange(At(o, "AlienAngel", 1)[0] - x, 0.1f, 0.6f);
		Assert.InRange(At(o, "AlienAngel", 2)[0] - At(o, "AlienAngel", 1)[0], 3f, 6f);
		Assert.Equal(At(o, "AlienAngel", 2), At(o, "CameraPivot"));
	}

	// The boss warps in on the hero's start; a leader who keeps running leaves its blows short, so 9 s
	// after it landed it throws its frisbee (target 3 to 7 away, half the time; its held weapon hides
	// meanwhile) or sends an area slow on the leader.
	[Fact]
	public void BossKeptAtBayThrowsItsFrisbeeOrSlowsTheLeader()
	{
		var c = Enter.Concat(new[] { "wait 0.5", Where("B1Skeleton"), Where(BossBar), "drag " + Stick + " -60 -60", "wait 6", Where("B1Skeleton"),
			"drag " + Stick + " 60 0" }).ToList();
		for (int i = 0; i < 14; i++)
			c.AddRange(new[] { "wait 0.5", Where("AlienAngel"), "show A_BossFrisbee(Clone)", "show A_BossSlowAttack(Clone)", "show B1Skeleton/Weapon" });
		c.Add(Where(BossBar));
		string o = Save("Team string 0,2,-1").Play(c.ToArray());
		Assert.Equal(new[] { 0f, 10f, 0f }, At(o, "B1Skeleton"));
		Assert.Equal(0f, At(o, "B1Skeleton", 1)[1]);
		// Full: 576 - 141.891 x WBData.ScreenRate (1/3 on a 16:9 screen).
		Assert.Equal(528.7f, At(o, BossBar, 0, "scale")[0]);
		Assert.InRange(At(o, BossBar, 1, "scale")[0], 1f, 520f);
		List<string> frisbee = Lines(o, "A_BossFrisbee(Clone)"), slow = Lines(o, "A_BossSlowAttack(Clone)");
		int tick = Enumerable.Range(0, 13).First(i => frisbee[i] == "active" || slow[i] == "active");
		if (frisbee[tick] == "active")
			Assert.Equal("inactive", Lines(o, "B1Skeleton/Weapon")[tick]);
		else
			Assert.InRange(At(o, "AlienAngel", tick + 1)[0] - At(o, "AlienAngel", tick)[0], 0f, 1.2f);
	}

	// A strong team kills the boss where it lands. Its death stops the team and the time bar; the
	// box opens on one reward (box roll: blessed glyph, jewel, glyph or 1000 bonus gold), saved at
	// once; its button opens the results and the lobby then shows the win's 10 min cool-down.
	[Fact]
	public void BossDeathOpensTheRewardBoxThenTheResultsAndTheLobbyShowsTheWinCoolDown()
	{
		var s = Save(new[] { "Team string 0,2,1", "Gold int 500" }.Concat(Strong).ToArray());
		var c = Enter.ToList();
		// The box shows 2 s after the death, its button 3 s later.
		for (int i = 0; i < 30; i++)
			c.AddRange(new[] { "wait 1", "show " + Hud + "AnchorCenter/WIN_Reward", "show " + Reward + "BTN_Confirm" });
		c.AddRange(new[] { Where(BossBar), Where(TimeBar), "wait 1", Where(TimeBar),
			"show " + Reward + "IMG_Reward", "show " + Reward + "IMG_Box",
			"tap GameScene OnUpReward " + Reward + "BTN_Confirm", "show " + Hud + "AnchorCenter/WIN_Reward", "show " + Hud + "AnchorCenter/WIN_Info",
			"show " + Info + "LABEL_Level/Level", "show " + Info + "LABEL_Gold/text",
			"tap GameScene OnUpNextScene " + Info + "BTN_Right", "wait 1", "show scene", "show " + Timer + "LABEL_Timer", "show " + Timer + "Cover" });
		string o = s.Play(c.ToArray());
		List<string> box = Lines(o, Hud + "AnchorCenter/WIN_Reward"), button = Lines(o, Reward + "BTN_Confirm");
		int shown = box.IndexOf("active");
		Assert.InRange(shown, 5, 25);
		Assert.Equal("inactive", button[shown]);
		Assert.Equal("inactive", button[shown + 2]);
		Assert.Equal("active", button[shown + 4]);
		Assert.Equal(0f, At(o, BossBar, 0, "scale")[0]);
		Assert.Equal(Fill(o, 0), Fill(o, 1));
		Assert.Equal("treasure_1", Lines(o, Reward + "IMG_Box")[0]);
		Assert.Equal("inactive", box[30]);
		Assert.Equal("active", Lines(o, Hud + "AnchorCenter/WIN_Info")[0]);
		Assert.Equal("Lv. 30", Lines(o, Info + "LABEL_Level/Level")[0]);
		var save = s.Save();
		int[] shop = save["enc.ShopItem"].Split(',').Select(int.Parse).ToArray();
		int bonus = int.Parse(Regex.Match(Lines(o, Info + "LABEL_Gold/text")[0], @"\(B\+(\d+)\)").Groups[1].Value);
		switch (Lines(o, Reward + "IMG_Reward")[0])
		{
			case "icon_glyph1": Assert.Equal(1, shop[3]); break;
			case "icon_shop_jewel_1": Assert.Equal("1", save["enc.Jewel"]); break;
			case "icon_glyph0": Assert.Equal(1, shop[2]); break;
			case "icon_shop_gold_1": Assert.InRange(bonus, 1000, 1200); break;
			default: Assert.Fail("no reward shown"); break;
		}
		Assert.Equal((500 + bonus).ToString(), save["enc.Gold"]);
		Assert.Contains("scene: UpgradeScene", o);
		Assert.Matches(new Regex(@"^09:5\d$"), Lines(o, Timer + "LABEL_Timer")[0]);
		Assert.Equal("active", Lines(o, Timer + "Cover")[0]);
		Assert.Equal("600", save["EpicTimer"]);
	}

	// Out of time: the results offer no retry, and the lobby shows the fail's shorter cool-down.
	[Fact]
	public void TeamOutOfTimeGetsNoRetryAndTheFailCoolDown()
	{
		var s = Save("Team string 0,2,-1");
		string o = s.Play(Enter.Concat(new[] { "wait 20", "show " + Hud + "AnchorCenter/WIN_Info", "show " + Info + "BTN_Left",
			"tap GameScene OnUpNextScene " + Info + "BTN_Right", "wait 1", "show scene", "show " + Timer + "LABEL_Timer" }).ToArray());
		Assert.Equal("active", Lines(o, Hud + "AnchorCenter/WIN_Info")[0]);
		Assert.Equal("inactive", Lines(o, Info + "BTN_Left")[0]);
		Assert.Contains("scene: UpgradeScene", o);
		Assert.Matches(new Regex(@"^01:[34]\d$"), Lines(o, Timer + "LABEL_Timer")[0]);
		Assert.Equal("100", s.Save()["EpicTimer"]);
	}

	// Each member's kit takes its own hero's upgrades and tier, whatever hero the lobby shows (here
	// the angel with every ability at grade 5): Fire's dragon lasts its own 8 s, not 8 x 1.08^4 x 1.1.
	[Fact]
	public void EachMembersKitTakesItsOwnHerosDataNotTheLobbysHero()
	{
		string o = Save("Team string 4,10,-1", "AlienAngelUpgrade string 0,0,0,5,5,5").Play(Enter.Concat(new[] {
			"tap GameScene OnDwSkill1", "wait 7.5", "show F_FireDragon(Clone)", "wait 1", "show F_FireDragon(Clone)" }).ToArray());
		Assert.Equal(new[] { "active", "missing" }, Lines(o, "F_FireDragon(Clone)"));
	}

	// A swap stops the outgoing leader's skills: the elf's arcane blast, which holds the camera, does not
	// take it back from the new leader when it would have ended.
	[Fact]
	public void ASwapStopsTheOutgoingLeadersSkills()
	{
		string o = Save("Team string 3,4,-1").Play(Enter.Concat(new[] { "tap GameScene OnDwSkill1", "wait 0.7", "tap GameScene OnDwSkill2",
			"drag " + Stick + " 60 0", "wait 3", Where("AlienFire"), Where("CameraPivot"), "show E_ArcaneBlast(Clone)" }).ToArray());
		Assert.Equal(At(o, "AlienFire"), At(o, "CameraPivot"));
		Assert.Equal("missing", Lines(o, "E_ArcaneBlast(Clone)")[0]);
	}

	[Fact]
	public void SkillTheLeaderHasOrNobodyHasKeepsTheLeader()
	{
		string o = Save("Team string 4,0,-1").Play(Enter.Concat(new[] { "tap GameScene OnDwSkill3", "tap GameScene OnDwSkill1",
			Where("AlienFire"), "drag " + Stick + " 60 0", "wait 1", Where("AlienFire"), Where("CameraPivot") }).ToArray());
		Assert.InRange(At(o, "AlienFire", 1)[0] - At(o, "AlienFire")[0], 3f, 4f);
		Assert.Equal(At(o, "AlienFire", 1), At(o, "CameraPivot"));
	}
}

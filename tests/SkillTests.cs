// Hero skills: the skill buttons (UseSkill's locks, cool-downs and blocks), the kits
// Angel..Mono, their values by upgrades and tier in the lobby's info popup, skills stopped
// on death and at a stage's end and the dark hero's bots. Skills are unlocked with the
// battle's own debug handler GameScene.OnClickAllSkill.
using System.Collections.Generic;
using System.Linq;
using Xunit;

// What the skill tests share: the way into a battle with a chosen hero, and the kit check.
static class Kit
{
	public const string Score = "UI Root (2D)/Camera/Panel/AnchorTopRight/LABEL_Score";
	public const string Info = "UI Root (2D)/Camera/Panel/AnchorCenter/WIN_Info";
	const string Stick = "UI Root (2D)/Camera/Panel/AnchorBottomLeft/JoystickGroupLeft/Joystick/JoyStickBase/joystickSprite";

	// A save with the first stage and the move tutorial seen, and hero n of the lobby's list owned.
	public static Session New(int hero, params string[] save)
	{
		return Session.Past(new[] { "Tutorial string 11", Character.GetPlayerTypeName(Character.PlayerList[hero - 1]) + "Owned int 1" }.Concat(save).ToArray());
	}

	// Hero n of the lobby's list on the grass map (endless, or stage 1), all skills unlocked at level 4.
	public static List<string> Battle(int hero, bool stage = false)
	{
		string pick = "tap UpgradeScene OnClickPlayer UI Root (2D)/Camera/Anchor/DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero" + hero;
		return (stage ? Fight.To("Stage", "OnUpStageStart UI Root (2D)/Camera/Anchor/DragPanel/MapStage1/StagePanel/Grid/Stage01/BTN_Start", pick)
			: Fight.To("Battle", "OnUpGrass UI Root (2D)/Camera/Anchor/DragPanel/MapBattle/BattlePanel/Grid/WIN_Map1/BTN_Start", pick))
			.Concat(new[] { "wait 6", "tap GameScene OnClickAllSkill" }).ToList();
	}

	// Casts hero n's skills once the first enemies close in. Each cast is "skill step ...": the skill's
	// button, then steps: seconds played on, or "object=state" for what show must print. The first
	// cast must kill: the score after its steps beats the same battle where the stick is touched
	// instead. "after" is checked once every skill has run out.
	public static void Check(int hero, string[] casts, string after)
	{
		List<string> cmds = Battle(hero), plain = Battle(hero), expect = new List<string>();
		cmds.Add("wait 4");
		plain.AddRange(new[] { "wait 4", "drag " + Stick + " 0 0" });
		for (int i = 0; i < casts.Length; i++) {
			string[] w = casts[i].Split(' ');
			cmds.Add("tap GameScene OnDwSkill" + w[0]);
			Steps(w.Skip(1), cmds, expect);
			if (i == 0) {
				cmds.Add("show " + Score);
				plain.AddRange(w.Skip(1).Where(x => !x.Contains('=')).Select(x => "wait " + x));
				plain.Add("show " + Score);
			}
		}
		cmds.Add("wait 13");
		Steps(after.Split(' '), cmds, expect);
		cmds.Add("show " + Info);
		expect.Add(Info + ": inactive");

		List<string> shown = Lines(New(hero).Play(cmds.ToArray()));
		int score = shown.FindIndex(l => l.StartsWith(Score));
		Assert.Equal(expect, shown.Where((l, k) => k != score));
		Assert.True(Number(shown[score]) > Number(Lines(New(hero).Play(plain.ToArray()))[0]), "the first skill killed nothing");
	}

	static void Steps(IEnumerable<string> steps, List<string> cmds, List<string> expect)
	{
		foreach (string c in steps) {
			string[] kv = c.Split('=');
			if (kv.Length == 1) {
				cmds.Add("wait " + c);
				continue;
			}
			cmds.Add("show " + kv[0]);
			expect.Add(kv[0] + ": " + kv[1]);
		}
	}

	// What the shows printed (the game's own log lines left out).
	public static List<string> Lines(string output)
	{
		return output.Split('\n').Select(l => l.TrimEnd()).Where(l => l.Length > 0 && !l.StartsWith("log:")).ToList();
	}

	public static int Number(string line)
	{
		return int.Parse(line.Substring(line.LastIndexOf(' ') + 1));
	}
}

public class SkillTests
{
	const string Popup = "UI Root (2D)/Camera/Anchor/PopupPanel/POPUP/Window/";

	// Angel: holy strike hits round the hero, holy rain falls for its 4 s, divine heal gives 0.3 of
	// the 60 s bar. Dark: the infernal stuns, fights for its time and leaves; zone and drain soul run
	// out; the imp pet stays. Dwarf: the leap hides the body for its second and the slam kills; the
	// whirlwind hides the body and gives it back. Elf: the blast is over in 2 s; barrier and archon
	// (body hidden) end. Fire: meteor; dragon turret and immolation end. Ice: ice blocks; blizzard
	// ends, cold wave freezes. Mono: the frisbee is back; the eye bot ends, the marble ring stays.
	[Theory]
	[InlineData(1, new[] { "3 2 A_HolyStrike(Clone)=active", "1 0.5 A_HolyRain(Clone)=active", "2 ItemLabel(Clone)=+18sec" }, "A_HolyRain(Clone)=missing")]
	[InlineData(2, new[] { "3 0.6 K_Infernal(Clone)=active Stun(Clone)=active 1.4", "1 0.5 K_DarkZone(Clone)=active", "2 0.5 K_DrainSoul(Clone)=active K_Imp(Clone)=active" },
		"K_DarkZone(Clone)=missing K_Infernal(Clone)=missing K_DrainSoul(Clone)=missing K_Imp(Clone)=active")]
	[InlineData(3, new[] { "1 0.3 AlienDwarf/Body=inactive D_LeapStun(Clone)=active 0.9 AlienDwarf/Body=active D_LeapStun(Clone)=missing", "3 0.5 D_Wheelwind(Clone)=active AlienDwarf/Body=inactive", "2 0.5 D_AvatarBam(Clone)=active" },
		"D_Wheelwind(Clone)=missing AlienDwarf/Body=active")]
	[InlineData(4, new[] { "1 2 E_ArcaneBlast(Clone)=missing", "2 0.5 E_Barrier(Clone)=active", "3 0.5 E_ArchonBubble(Clone)=active AlienElf/Body=inactive" },
		"E_Barrier(Clone)=missing E_ArchonBubble(Clone)=missing AlienElf/Body=active")]
	[InlineData(5, new[] { "3 2 F_Meteor(Clone)=active", "1 0.5 F_FireDragon(Clone)=active", "2 0.5 F_Immolation(Clone)=active" },
		"F_FireDragon(Clone)=missing F_Immolation(Clone)=missing")]
	[InlineData(6, new[] { "3 2 I_IceBlock(Clone)=active", "1 0.5 I_Blizzard(Clone)=active", "2 I_ColdWaveIce(Clone)=active" },
		"I_Blizzard(Clone)=missing I_ColdWaveIce(Clone)=missing")]
	[InlineData(7, new[] { "3 2 M_Frisbee(Clone)=missing", "2 0.5 M_EyeBot(Clone)=active", "1 0.5 M_MarbleBase(Clone)=active" },
		"M_EyeBot(Clone)=missing M_MarbleBase(Clone)=active")]
	public void EachKitsSkillsActOnTheBattleAndEndAfterTheirTime(int hero, string[] casts, string after)
	{
		Kit.Check(hero, casts, after);
	}

	[Fact]
	public void ASkillButtonDoesNothingWhileLockedCoolingDownOrBlockedByARunningSkill()
	{
		const string Wheel = "show D_Wheelwind(Clone)";
		List<string> c = Kit.Battle(3);
		// Before the debug unlock: locked.
		c.Insert(c.Count - 1, "tap GameScene OnDwSkill3");
		c.Insert(c.Count - 1, Wheel);
		c.AddRange(new[] {
			// The leap blocks the whirlwind while it lasts (1 s).
			"tap GameScene OnDwSkill1", "tap GameScene OnDwSkill3", Wheel,
			"wait 1.2", "tap GameScene OnDwSkill3", Wheel, "wait 3.5", Wheel,
			// Level 4 cools the whirlwind down for 24 - 4 * 3 = 12 s.
			"tap GameScene OnDwSkill3", Wheel, "wait 9", "tap GameScene OnDwSkill3", Wheel });
		Assert.Equal(new[] { "missing", "missing", "active", "missing", "missing", "active" },
			Kit.Lines(Kit.New(3).Play(c.ToArray())).Select(l => l.Substring(l.IndexOf(':') + 2)));
	}

	// The dark hero (tier 2) with attack 3, armor 2, move 5 (its cap), abilities 2, 0, 5
	// (the third at its cap). Each row shows its value now and after one more grade; none at a cap.
	[Fact]
	public void TheUpgradeInfoPopupShowsEachRowsValueNowAndNextWithTheKitsValuesByUpgradesAndTier()
	{
		var c = new List<string> { "wait 1", "tap UpgradeScene OnUpHero UI Root (2D)/Camera/Anchor/Panel/HOME/BTN_Hero",
			"tap UpgradeScene OnClickPlayer UI Root (2D)/Camera/Anchor/DragPanel/Heroes/HeroesPanel/Grid/Line0/Hero2" };
		foreach (string row in new[] { "UPGRADE/AttackPower", "UPGRADE/ArmorClass", "UPGRADE/Movement", "ABILITY/Abil1", "ABILITY/Abil2", "ABILITY/Abil3" })
			c.AddRange((row == "ABILITY/Abil1" ? new[] { "tap UpgradeScene OnUpHome UI Root (2D)/Camera/Anchor/Panel/TOP/BTN_Home",
				"tap UpgradeScene OnUpAbility UI Root (2D)/Camera/Anchor/Panel/HOME/BTN_Ability" } : new string[0]).Concat(new[] { "tap UpgradeScene OnUpInfo UI Root (2D)/Camera/Anchor/Panel/" + row + "/BTN_Info", "wait 0.5",
				"show " + Popup + "Info/LABEL_Prev1", "show " + Popup + "Info/LABEL_Prev2", "show " + Popup + "Info/LABEL_Prev3",
				"show " + Popup + "Info/LABEL_Next2", "show " + Popup + "Info/Next",
				"tap UpgradeScene OnUpInfoClose " + Popup + "BTN_Active", "wait 0.5", "show " + Popup.TrimEnd('/') }));
		List<string> shown = Kit.Lines(Kit.New(2, "AlienDarkUpgrade string 3,2,5,2,0,5").Play(c.ToArray()))
			.Select(l => l.Substring(l.IndexOf(':') + 1).Trim()).ToList();
		Assert.Equal(new[] {
			// (42 + 3 * 8 %) / 0.8 s a shot, then 4 grades.
			"Attack", "65", "", "69", "active", "inactive",
			"Armor", "5", "%", "7", "active", "inactive",
			// 3.4 + 5 * 0.05 on the x100 - 300 scale; 5 is the cap.
			"Move Speed", "65", "", "", "inactive", "inactive",
			// Dark zone 200 over 2 + 2 grades: 200 * 1.1^3 * 1.12, then * 1.12 again.
			"Damage", "298", "", "333", "active", "inactive",
			// Drain soul 1 s + 2 grades of tier, then 3.
			"Heal", "3", "", "4", "active", "inactive",
			// Infernal 10 s over 5 + 2 grades: 1.08^4 * 1.1^3; above the cap no next.
			"Duration", "18.1", "sec", "", "inactive", "inactive" }, shown);
	}

	// Mono's marble ring stays round the hero until its skills are stopped: when the time runs
	// out in endless play (the result shows at once), and when stage 1 is cleared (it shows 2 s on).
	// After the death the results' Left retries the map afresh (no score yet).
	[Theory]
	[InlineData(false, "GAME OVER", 1)]
	[InlineData(true, "CLEAR!", 3)]
	public void SkillsStopWhenTheHeroDiesAndWhenTheStageIsCleared(bool stage, string result, int secondsBefore)
	{
		List<string> c = Kit.Battle(7, stage);
		c.AddRange(new[] { "tap GameScene OnDwSkill1", "wait 0.5", "show M_MarbleBase(Clone)" });
		for (int i = 0; i < 60; i++)
			c.AddRange(new[] { "wait 1", "show LABEL_Result", "show M_MarbleBase(Clone)" });
		if (!stage)
			c.AddRange(new[] { "tap GameScene OnUpNextScene " + Kit.Info + "/BTN_Left", "wait 0.5", "show scene", "wait 1", "show scene", "show " + Kit.Score });
		List<string> shown = Kit.Lines(Kit.New(7).Play(c.ToArray()));
		if (!stage)
		{
			Assert.Equal(new[] { "scene: LoadingScene", "scene: GameSceneGrass" }, shown.Where(l => l.StartsWith("scene:")));
			Assert.Equal(Kit.Score + ": 0", shown.Last());
		}
		Assert.Equal("M_MarbleBase(Clone): active", shown[0]);
		int end = shown.IndexOf("LABEL_Result: " + result);
		Assert.True(end > 0, "no " + result);
		Assert.Equal("M_MarbleBase(Clone): active", shown[end - 2 * secondsBefore + 1]);
		Assert.Equal("M_MarbleBase(Clone): missing", shown[end + 1]);
	}
}

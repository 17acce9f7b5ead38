using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's strings (English only) and a few game constants kept with them.
/// </summary>
public static class WBLanguage
{
	// The strings below are English; the lobby lays out its titles by this.
	public static SystemLanguage LanguageType = SystemLanguage.English;
	
	// Base critical values: [0] rate %, [1] damage % (150 = x1.5). Critical perks report totals that include these.
	public static readonly int[] GI_CRICAL0 = { 5, 150 };
	// Battle drop bases, set by SetGame: [0] gold-drop %, [1] item-drop % (out of a 0..99 roll).
	public static int[] GI_UTILITY0;
	// Seconds of life (HP is time) the HP potion gives back.
	public const float HP_POTION_TIME = 30f;
	
	public static void Init()
	{
		LanguageType = SystemLanguage.English;
	}
	
	public static void SetGame()
	{
		GI_UTILITY0 = new int[] { 35, 15 };
	}
	
	//==============================================
	//	lobby
	//==============================================
	public static string GetUpgradeBtn(int index)
	{
		switch (index) {
			case 0:		return "Ranking";
			case 1:		return "Heroes";
			case 2:		return "Ability";
			case 3:		return "Items";
			case 9:		return "Select Map";
			case 12:	return "Shop";
			case 17:	return "Do you want to quit?";
			case 19:	return "Team";
			case 22:	return "Upgrading";
			case 23:	return "Success!";
			case 24:	return "Failed";
			default:	return string.Empty;
		}
	}
	
	public static string GetUpgradeHero(int index)
	{
		switch (index) {
			case 3:		return "Armor lowers the damage your hero takes.";
			case 4:		return "Movement makes your hero run faster.";
			default:	return string.Empty;
		}
	}
	
	// 0 attack, 1 armor, 2 move, 3 skill damage, 4 duration, 5 count, 6 heal, 7 next level, 8 current skill duration
	private static readonly string[] _upgradeStat = {
		"Attack", "Armor", "Move Speed", "Damage", "Duration", "Count", "Heal", "Next", "Duration"
	};
	
	public static string GetUpgradeStat(int index)
	{
		return _upgradeStat[index];
	}
	
	public static string GetGameStat(int index)
	{
		switch (index) {
			case 1:		return "Attack Damage";
			case 9:		return "sec";
			case 10:	return " (Area)";
			default:	return string.Empty;
		}
	}
	
	// Indexed by Character.eMap: grass, water, temple, ceme, fire, metal.
	private static readonly string[] _mapName = {
		"Green Field", "Frozen Lake", "Old Temple", "Cemetery", "Fire Valley", "Metal Factory"
	};
	
	public static string GetMapName(int map)
	{
		return _mapName[map];
	}
	
	//==============================================
	//	heroes: per hero [0] basic attack, [1..3] skills 1..3
	//==============================================
	// Keyed by the Character.ePlayer member name.
	private static readonly Dictionary<string, string[]> _attackName = new Dictionary<string, string[]> {
		{ "angel",		new string[] { "Bow Shot", "Holy Rain", "Divine Heal", "Holy Strike" } },
		{ "dark",		new string[] { "Darkness Blast", "Dark Zone", "Drain Soul", "Infernal" } },
		{ "dwarf",		new string[] { "Axe Throw", "Leap Stun", "Avatar", "Whirlwind" } },
		{ "elf",		new string[] { "Arcane Missile", "Arcane Blast", "Barrier", "Archon" } },
		{ "fire",		new string[] { "Fire Ball", "Fire Dragon", "Immolation", "Meteor" } },
		{ "ice",		new string[] { "Ice Bolt", "Blizzard", "Cold Wave", "Ice Block" } },
		{ "mono",		new string[] { "Plasma Missile", "Marble", "Eye Bot", "Frisbee" } },
		{ "nature",		new string[] { "Poison Stinger", "Poison Mine", "Sneak", "Entangle" } },
		{ "ninja",		new string[] { "Shuriken", "Wind Blast", "Smoke Cover", "Shuriken Rain" } },
		{ "orc",		new string[] { "Bomb", "Mine Field", "Firework", "Time Bomb" } },
		{ "robo",		new string[] { "Bullet", "Oil Breath", "Transform", "Rocket" } },
		{ "rock",		new string[] { "Sand Wave", "Earthquake", "Stone Shield", "Shock Wave" } },
		{ "thunder",	new string[] { "Lightning Bolt", "Thunder Bot", "Lightning Ring", "Thunder Bolt" } },
		{ "water",		new string[] { "Spear Shot", "Deep Sea Spear", "Force Field", "Whale Attack" } },
	};
	
	private static readonly Dictionary<string, string[]> _attackDescript = new Dictionary<string, string[]> {
		{ "angel", new string[] {
			"Shoots holy arrows at the nearest enemy.",
			"Holy rain falls on the area, hurting and slowing enemies.",
			"Heals your hero inside a holy aura.",
			"Six holy pulses strike the enemies around you." } },
		{ "dark", new string[] {
			"Blasts the nearest enemy with darkness.",
			"A dark zone hurts and slows the enemies inside.",
			"Enemies you kill release souls that heal you.",
			"An infernal crashes down, stuns enemies and fights for you." } },
		{ "dwarf", new string[] {
			"Throws axes at the nearest enemy.",
			"Leaps to the target and stuns enemies where you land.",
			"Grow into a giant: more damage, less damage taken.",
			"Spin through enemies, hitting everything around you." } },
		{ "elf", new string[] {
			"Fires arcane missiles at the nearest enemy.",
			"Vanish and strike enemies with arcane bursts.",
			"A wall that stops missiles and slows enemies.",
			"Become an archon: faster attacks with a beam." } },
		{ "fire", new string[] {
			"Throws fire balls at the nearest enemy.",
			"A dragon turret breathes fire at enemies.",
			"Burn nearby enemies and run faster.",
			"A meteor crashes into the area." } },
		{ "ice", new string[] {
			"Fires ice bolts at the nearest enemy.",
			"An ice storm hurts and slows enemies in the area.",
			"Freezes all nearby enemies.",
			"Ice blocks crash down around the target." } },
		{ "mono", new string[] {
			"Fires plasma missiles at the nearest enemy.",
			"Marbles circle you and hit the enemies they touch.",
			"A bot lasers the nearest enemies.",
			"A disc flies a star around you, hitting enemies." } },
		{ "nature", new string[] {
			"Shoots poison stingers at the nearest enemy.",
			"Drops a poison mine that bursts on enemies.",
			"Turn invisible: enemies lose track of you.",
			"Roots hold nearby enemies and hurt them." } },
		{ "ninja", new string[] {
			"Throws shurikens at the nearest enemy.",
			"Throw more shurikens and run faster.",
			"Smoke hides you while you stay inside it.",
			"A fan of shurikens cuts through enemies." } },
		{ "orc", new string[] {
			"Throws bombs that burst on the enemies around the target.",
			"Lays five mines in a cross.",
			"Fireworks stun nearby enemies.",
			"A bomb that blows up after two beeps." } },
		{ "robo", new string[] {
			"Fires bullets at the nearest enemy.",
			"Oil slows enemies; your kills set it on fire.",
			"Turn into a vehicle: faster moves and attacks.",
			"Homing rockets hit several enemies." } },
		{ "rock", new string[] {
			"Sends sand waves at the nearest enemy.",
			"Quakes stun the enemies around you.",
			"Circling shields block hits.",
			"Rings of force spread out from you." } },
		{ "thunder", new string[] {
			"Fires lightning bolts at the nearest enemy.",
			"Two bots fight at your side.",
			"A ring slows enemies and stops their missiles.",
			"Five bolts strike the area." } },
		{ "water", new string[] {
			"Throws spears at the nearest enemy.",
			"Your shots become sea spears with double damage.",
			"A force field makes you invincible for a while.",
			"A whale slams the area twice." } },
	};
	
	/// <summary>
	/// Title of skill index (0..2) of the hero: the only caller (SkillUpgrade.showSkill) counts skills
	/// from 0, while the tables (and GetAttackDescript) keep 0 for the basic attack, hence index + 1.
	/// </summary>
	public static string GetAttack(int player, int index)
	{
		return _attackName[((Character.ePlayer)player).ToString()][index + 1];
	}
	
	/// <summary>
	/// Description: index 0 = basic attack, 1..3 = skills 1..3.
	/// </summary>
	public static string GetAttackDescript(int player, int index)
	{
		return _attackDescript[((Character.ePlayer)player).ToString()][index];
	}
	
	//==============================================
	//	game items (perks and glyph stats)
	//==============================================
	// Indexed by Character.eGameItem: attack, armor, movement, critical, ability, utility.
	private static readonly string[] _itemName = {
		"Power Glove", "Iron Armor", "Wind Boots", "Eagle Eye", "Magic Orb", "Lucky Coin"
	};
	// Names of the first two perks of each item; the third perk is the item itself.
	private static readonly string[,] _perkName = {
		{ "Sharp Shot", "Head Hunter" },
		{ "Tough Skin", "Quick Dodge" },
		{ "Fast Feet", "Dash & Jump" },
		{ "Keen Eye", "Deadly Blow" },
		{ "Focus", "Cool Mind" },
		{ "Gold Finder", "Treasure Hunter" },
	};
	// The three values of Character.setItem per item: name, value format (exploration is 1 = on).
	private static readonly string[,,] _itemStat = {
		{ { "Shot damage", "+{0}%" }, { "Head shot", "{0}%" }, { "Critical", "+{0}%" } },
		{ { "Armor", "+{0}%" }, { "Evasion", "{0}%" }, { "Move speed", "+{0}" } },
		{ { "Move speed", "+{0}" }, { "Dash", "+{0}%" }, { "Jump", "+{0}%" } },
		{ { "Critical rate", "+{0}%" }, { "Critical damage", "+{0}%" }, { "Slow motion", "{0}%" } },
		{ { "Ability power", "+{0}%" }, { "Ability range", "+{0}%" }, { "Cooldown", "-{0}%" } },
		{ { "Gold drop", "+{0}%" }, { "Item drop", "+{0}%" }, { "Exploration", "on" } },
	};
	
	/// <summary>
	/// btn 0..2: perk b1..b3 text, line 0 = title, 1..3 = its non-zero values, 4 = note.
	/// btn 3 / 4: glyph popup, stat line "index" (0..2) of the item now / its value at the next glyph grade.
	/// </summary>
	public static string GetGameItem(int item, int btn, int line)
	{
		if (btn == 3) return glyphStat(item, line, 0);
		if (btn == 4) return glyphStat(item, line, 1);
		
		if (line == 0) return btn == 2 ? _itemName[item] : _perkName[item, btn];
		if (line == 4) return btn == 2 ? "Glyphs make this item stronger." : string.Empty;
		
		int[] values = itemValues(item, btn);
		int shown = 0;
		for (int i = 0; i < 3; i++) {
			if (values[i] == 0) continue;
			if (++shown == line) return _itemStat[item, i, 0] + " " + string.Format(_itemStat[item, i, 1], values[i]);
		}
		return string.Empty;
	}
	
	// The values the perk gives (critical ones as the gain over GI_CRICAL0).
	private static int[] itemValues(int item, int btn)
	{
		int[] values = new int[3];
		Character.setItem((Character.eGameItem)item, (Character.eGameItemBtn)btn, out values[0], out values[1], out values[2]);
		if ((Character.eGameItem)item == Character.eGameItem.critical) {
			values[0] -= GI_CRICAL0[0];
			values[1] -= GI_CRICAL0[1];
		}
		return values;
	}
	
	// Value "index" of the item (its third perk) with the glyph grade raised by addGrade for the look-up;
	// the current one comes with its name, the next one alone (the popup puts it after an arrow).
	private static string glyphStat(int item, int index, int addGrade)
	{
		WBData.GameItem[item, 2] += addGrade;
		int value = itemValues(item, 2)[index];
		WBData.GameItem[item, 2] -= addGrade;
		if (value == 0) return string.Empty;
		string text = string.Format(_itemStat[item, index, 1], value);
		return addGrade == 0 ? _itemStat[item, index, 0] + " " + text : text;
	}
	
	//==============================================
	//	battle
	//==============================================
	public static string GetGameInfo(int index)
	{
		switch (index) {
			case 8:		return "Enemies left: ";
			case 9:		return "Drag the joystick to move. Your hero attacks the nearest enemy.";
			case 10:	return "Drink! For a short time every enemy you touch is knocked out.";
			default:	return string.Empty;
		}
	}
	
	// Results window buttons.
	public static string GetGameBtn(int index)
	{
		switch (index) {
			case 3:		return "Heroes";
			case 4:		return "Retry";
			case 5:		return "Continue";
			case 6:		return "Upgrade Item";
			default:	return string.Empty;
		}
	}
}

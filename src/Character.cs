using UnityEngine;

/// <summary>
/// Static game data: the current selection (hero, map, mode, stage), the enemy lists of each map and
/// stage, hero and enemy balance tables, prices, and the name look-ups. Never instantiated.
/// Time values are seconds; the hero's HP is a time bar, so enemy damage is in seconds too.
/// </summary>
public class Character
{
	public enum ePlayer { none = -1, angel = 0, dark, dwarf, elf, fire, ice, mono, nature, ninja, orc, robo, rock, thunder, water, max }
	// forest is an older name of the first map.
	public enum eMap { grass = 0, water, temple, ceme, fire, metal, forest = grass }
	// rank is what the battle-map buttons set: the endless mode under another name.
	public enum eGameMode { basic = 0, stage, dungeon, arcade, training, rank = basic }
	// skel is an older name of the grunt. b1Skeleton is the dungeon boss.
	public enum eEnemy {
		skelGrunt = 0, skelWarrior, skelArcher, skelRanger, skelMage, skelWizard, skelSolider, skelGunner, skelShooter, skelCannon, skelKing,
		mummy, golem, gargoyle, zombieGrunt, zombieWarrior, zombieKing, zombieMurderer, imp, giant, pumpkin, demonGrunt, metalGolem,
		b1Skeleton,
		skel = skelGrunt
	}
	// Index into WBData.Tutorial; the quests share the flags 9..11.
	public enum eTutorial { t1 = 0, t2, t3, t4, t5, t6, t7, t8, t9, t10, t11, t12, t13, t14, max, review = 9, facebook = 10, likeBtn = 11 }
	public enum eUpgrade { attack = 0, armor, move, abil1, abil2, abil3 }
	public enum eGameItem { attack = 0, armor, movement, critical, ability, utility }
	public enum eGameItemBtn { b1 = 0, b2, b3 }
	public enum eStat { dps = 0, atkDmg, atkSpd, abPow, abCdr, criRat, criDmg, armor, movSpd, maxTargets }
	public enum eStatInfo { iConst = 0, iAdd = 1 }
	public enum ePlayerStats { damage = 0, attackSpeed, moveSpeed, hp }

	// Current selection
	public static eMap Map = eMap.grass;
	public static eGameMode GameMode = eGameMode.basic;
	public static int GameStage = 0;						// 0..4 within the map
	public static ePlayer Player = ePlayer.angel;
	public static ePlayer EpicPlayer = ePlayer.none;		// hero whose bag is open in the team menu

	// Per battle
	public static int EnemyLevel = 0;
	public static int GoldDropRate = 0;						// % from the utility item
	public static int ItemDropRate = 0;						// % from the utility item
	public static int ItemMultishotLimit = 3;				// multishot pick-ups per stage/dungeon battle
	public static int ServantNum = 30;						// quota that marks a dungeon servant slot (the boss slot has 1)

	public const int PlayerMaxLevel = 30;
	public static float PlayerSeeRange = 10f;

	// Damage values no normal hit reaches; they are recognised with ==.
	public static float OneKillDmg = 999999f;
	public static float HeadShotDmg = 88888f;
	public static float DrinkDmg = 77777f;

	// Lobby order = enum order (LoadingScene relies on it).
	public static ePlayer[] PlayerList = {
		ePlayer.angel, ePlayer.dark, ePlayer.dwarf, ePlayer.elf, ePlayer.fire, ePlayer.ice, ePlayer.mono,
		ePlayer.nature, ePlayer.ninja, ePlayer.orc, ePlayer.robo, ePlayer.rock, ePlayer.thunder, ePlayer.water
	};

	#region prices (copied by WBSecurity)
	public static int[] GoldPrice = { 5, 12, 25, 50, 100 };						// jewels per gold pack
	// Gold per pack. The last one is also the largest single gold add WBSecurity accepts.
	public static int[] GoldTier = { 1000, 2600, 5500, 12000, 26000 };
	public static int[] JewelTier = { 10, 30, 65, 140, 300 };						// jewels per store product
	public static string[] JewelID = { "jewel_1", "jewel_2", "jewel_3", "jewel_4", "jewel_5" };
	// Index = hero; the 15th slot is unused. A jewel price above 0 is used instead of the gold price.
	public static int[] PlayerJewelCost = { 0, 60, 0, 40, 0, 0, 0, 0, 0, 0, 50, 0, 70, 0, 0 };
	public static int[] PlayerGoldCost = { 0, 0, 2000, 0, 3000, 3000, 8000, 6000, 6000, 8000, 0, 10000, 0, 10000, 0 };
	// Extra skill grades of the hero (Skill.getSkillValue); below 0 would hide it in the ability menu.
	public static int[] PlayerTier = { 0, 2, 0, 2, 0, 0, 1, 1, 1, 1, 2, 1, 2, 1, 0 };
	public static int EpicTimer = 600;												// dungeon cool-down after a win
	#endregion

	#region hero balance
	// [hero, stat]: damage per shot, delay between shots (s), move speed, max time (s)
	private static float[,] _playerStats = {
		{ 30f, 0.60f, 3.5f, 60f },		// angel
		{ 42f, 0.80f, 3.4f, 60f },		// dark
		{ 48f, 0.90f, 3.3f, 70f },		// dwarf
		{ 28f, 0.55f, 3.6f, 55f },		// elf
		{ 40f, 0.80f, 3.4f, 60f },		// fire
		{ 36f, 0.75f, 3.4f, 60f },		// ice
		{ 24f, 0.45f, 3.5f, 60f },		// mono
		{ 26f, 0.50f, 3.6f, 55f },		// nature
		{ 22f, 0.40f, 3.8f, 55f },		// ninja
		{ 60f, 1.10f, 3.3f, 70f },		// orc
		{ 20f, 0.35f, 3.3f, 65f },		// robo
		{ 50f, 1.00f, 3.2f, 75f },		// rock
		{ 34f, 0.65f, 3.5f, 60f },		// thunder
		{ 38f, 0.70f, 3.5f, 60f }		// water
	};
	// Caps of WBData.Upgrade per hero: attack, armor, move, abil1..3
	public static int[,] PlayerUpgradeMax = {
		{ 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 },
		{ 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 },
		{ 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 },
		{ 10, 10, 5, 5, 5, 5 }, { 10, 10, 5, 5, 5, 5 }
	};
	// Per upgrade grade: attack +8 % of the base, armor +2.5 %, move +0.05 (5 on the lobby scale), max time +2 s per armor grade
	private const float UpAttack = 8f;
	private const float UpArmor = 2.5f;
	private const float UpMove = 0.05f;
	private const float UpHp = 2f;
	// Skill multipliers per grade (ability upgrade + tier): at most 5 + 2, plus one preview grade
	public static float[] TableUpAbP = { 1.10f, 1.10f, 1.10f, 1.12f, 1.12f, 1.12f, 1.15f, 1.15f, 1.15f, 1.15f };
	public static float[] TableUpAbD = { 1.08f, 1.08f, 1.08f, 1.08f, 1.10f, 1.10f, 1.10f, 1.12f, 1.12f, 1.12f };
	// Skill cool-down (s) at level 0 and its cut per level, by skill slot
	private static float[] _skillCoolDown = { 12f, 16f, 24f };
	private static float[] _skillCoolDownUp = { 1.5f, 2f, 3f };

	private static string[] _heroName = { "Angel", "Dark", "Dwarf", "Elf", "Fire", "Ice", "Mono", "Nature", "Ninja", "Orc", "Robo", "Rock", "Thunder", "Water" };
	private static string[] _heroNick = {
		"Holy Archer", "Soul Reaper", "Axe Giant", "Arcane Archon", "Flame Caller", "Frost Mage", "Laser Engineer",
		"Venom Stalker", "Shadow Blade", "Bomb Maniac", "War Machine", "Stone Guard", "Storm Rider", "Tide Lancer"
	};
	private static WBSource.eBall[] _heroBall = {
		WBSource.eBall.bowShot, WBSource.eBall.darknessBalst, WBSource.eBall.axeShot, WBSource.eBall.arcaneMissile,
		WBSource.eBall.fireBall, WBSource.eBall.iceBolt, WBSource.eBall.plasmaMissile, WBSource.eBall.poisonStinger,
		WBSource.eBall.shuriken, WBSource.eBall.bomb, WBSource.eBall.bullet, WBSource.eBall.sandWave,
		WBSource.eBall.lightningBolt, WBSource.eBall.spearShot
	};
	private static WBSource.eFxs[] _heroBlood = {
		WBSource.eFxs.bloodYel, WBSource.eFxs.bloodBlu, WBSource.eFxs.bloodRed, WBSource.eFxs.bloodGre,
		WBSource.eFxs.bloodRed, WBSource.eFxs.bloodBlu, WBSource.eFxs.bloodYel, WBSource.eFxs.bloodGre,
		WBSource.eFxs.bloodRed, WBSource.eFxs.bloodGre, WBSource.eFxs.bloodBla, WBSource.eFxs.bloodBro,
		WBSource.eFxs.bloodYel, WBSource.eFxs.bloodBlu
	};
	#endregion

	#region game items
	// [item, button, out]: what the item gives once perks up to that button are taken (b3 covers b1 and b2).
	// attack: bullet %, head shot %, critical %; armor: armor %, evasion %, move; movement: move, dash %, jump %;
	// critical: rate %, damage % (both over WBLanguage.GI_CRICAL0), slow motion %; ability: power %, distance %,
	// cool-down %; utility: gold %, item drop %, exploration (1 = on).
	private static int[,,] _itemValue = {
		{ { 10, 0, 0 }, { 10, 3, 0 }, { 15, 4, 5 } },
		{ { 5, 0, 0 }, { 5, 5, 0 }, { 8, 7, 10 } },
		{ { 15, 0, 0 }, { 15, 10, 0 }, { 20, 10, 10 } },
		{ { 5, 0, 0 }, { 5, 30, 0 }, { 8, 50, 10 } },
		{ { 10, 0, 0 }, { 10, 15, 0 }, { 15, 15, 10 } },
		{ { 10, 0, 0 }, { 10, 5, 0 }, { 15, 8, 1 } }
	};
	// [item, out]: added to b3 for every glyph grade (WBData.GameItem[item,2] above 1)
	private static int[,] _itemGlyphUp = {
		{ 2, 0, 1 }, { 1, 0, 0 }, { 2, 0, 0 }, { 1, 5, 0 }, { 2, 0, 1 }, { 1, 1, 0 }
	};
	#endregion

	#region bonus, glyph
	// Kill distance bonus, nearest first: perfect, great, good
	public static float[] BonusRange = { 2.0f, 3.5f, 5.0f };
	public static float[] BonusScore = { 1.0f, 0.5f, 0.2f };		// fraction of the kill score
	public static float[] BonusTime = { 2.0f, 1.0f, 0.5f };		// extra seconds
	public static string[] BonusString = { "PERFECT", "GREAT", "GOOD" };
	public static Color[] BonusColor = { new Color(1f, 0.3f, 0.9f), new Color(1f, 0.6f, 0.1f), new Color(0.4f, 1f, 0.4f) };
	// Success % of a glyph per item grade (index = stored grade - 1)
	public static int[] GlyphChance = { 90, 80, 70, 60, 50, 40, 30, 20, 10 };
	public static int[] BlessedGlyphChance = { 100, 95, 90, 80, 70, 60, 50, 40, 30 };
	// Label colour of "+1".."+9"
	public static Color[] GlyphColor = {
		new Color(0.7f, 1f, 0.7f), new Color(0.3f, 1f, 0.3f), new Color(0.3f, 0.9f, 1f), new Color(0.4f, 0.55f, 1f), new Color(0.75f, 0.45f, 1f),
		new Color(1f, 0.45f, 0.9f), new Color(1f, 0.6f, 0.2f), new Color(1f, 0.3f, 0.3f), new Color(1f, 0.9f, 0.2f)
	};
	public static Color[] GlyphStrokeColor = {
		new Color(0.2f, 0.3f, 0.2f), new Color(0.1f, 0.3f, 0.1f), new Color(0.1f, 0.27f, 0.3f), new Color(0.12f, 0.16f, 0.3f), new Color(0.22f, 0.13f, 0.3f),
		new Color(0.3f, 0.13f, 0.27f), new Color(0.3f, 0.18f, 0.06f), new Color(0.3f, 0.09f, 0.09f), new Color(0.3f, 0.27f, 0.06f)
	};
	#endregion

	#region enemies
	// Row = (int)eEnemy for servants. Columns: 0 range, 1 damage (s), 2 -, 3 speed, 4 health, 5 score, 6 -, 7 gold, 8 xp.
	// A range below 5 is a melee enemy.
	public static float[,] EnemyStats = {
		{  1.8f, 2.0f, 0, 3.0f, 100, 10, 0,  7,  6 },	// skelGrunt
		{  2.0f, 3.0f, 0, 2.8f, 180, 20, 0, 10,  9 },	// skelWarrior
		{  8.0f, 1.5f, 0, 2.8f,  80, 15, 0,  8,  7 },	// skelArcher
		{  9.0f, 2.0f, 0, 2.9f, 100, 20, 0, 10,  8 },	// skelRanger
		{  8.0f, 2.0f, 0, 2.7f,  90, 20, 0, 10,  8 },	// skelMage
		{  9.0f, 2.5f, 0, 2.7f, 110, 25, 0, 12,  9 },	// skelWizard
		{  7.0f, 2.5f, 0, 2.8f, 120, 25, 0, 12,  9 },	// skelSolider
		{  8.0f, 2.0f, 0, 2.9f, 120, 25, 0, 12,  9 },	// skelGunner
		{  9.0f, 2.5f, 0, 2.9f, 130, 30, 0, 13, 10 },	// skelShooter
		{ 10.0f, 4.0f, 0, 2.5f, 200, 40, 0, 16, 12 },	// skelCannon
		{  2.2f, 5.0f, 0, 3.0f, 600, 80, 0, 25, 20 },	// skelKing
		{  1.8f, 2.5f, 0, 2.6f, 140, 15, 0,  8,  7 },	// mummy
		{  2.2f, 4.0f, 0, 2.4f, 300, 35, 0, 14, 12 },	// golem
		{  1.8f, 2.5f, 0, 3.4f, 120, 20, 0, 10,  8 },	// gargoyle
		{  1.8f, 2.5f, 0, 2.8f, 130, 15, 0,  8,  7 },	// zombieGrunt
		{  2.0f, 3.5f, 0, 2.8f, 220, 25, 0, 12, 10 },	// zombieWarrior
		{  2.2f, 5.0f, 0, 3.0f, 650, 80, 0, 25, 20 },	// zombieKing
		{  2.0f, 4.0f, 0, 3.2f, 260, 35, 0, 14, 12 },	// zombieMurderer
		{  1.8f, 2.5f, 0, 3.5f, 120, 20, 0, 10,  8 },	// imp
		{  2.5f, 5.0f, 0, 2.4f, 400, 45, 0, 18, 14 },	// giant
		{  2.0f, 3.5f, 0, 3.0f, 240, 30, 0, 13, 11 },	// pumpkin
		{  2.0f, 4.0f, 0, 3.2f, 300, 40, 0, 15, 12 },	// demonGrunt
		{  2.4f, 5.0f, 0, 2.6f, 450, 50, 0, 20, 15 }	// metalGolem
	};
	// Same columns; row 0 = b1Skeleton, the dungeon boss.
	public static float[,] BossStats = {
		{ 2.5f, 6.0f, 0, 3.2f, 5000, 1000, 0, 100, 0 }
	};

	private static string[] _enemyName = {
		"SkelGrunt", "SkelWarrior", "SkelArcher", "SkelRanger", "SkelMage", "SkelWizard", "SkelSolider", "SkelGunner", "SkelShooter", "SkelCannon", "SkelKing",
		"Mummy", "Golem", "Gargoyle", "ZombieGrunt", "ZombieWarrior", "ZombieKing", "ZombieMurderer", "Imp", "Giant", "Pumpkin", "DemonGrunt", "MetalGolem",
		"B1Skeleton"
	};

	// Enemies of each map: the five endless steps, then the elite of the last stage.
	private static eEnemy[,] _mapEnemy = {
		{ eEnemy.skelGrunt, eEnemy.skelArcher, eEnemy.skelWarrior, eEnemy.skelSolider, eEnemy.golem, eEnemy.skelKing },					// grass
		{ eEnemy.skelGrunt, eEnemy.skelRanger, eEnemy.gargoyle, eEnemy.skelMage, eEnemy.skelWarrior, eEnemy.skelKing },					// water
		{ eEnemy.mummy, eEnemy.skelArcher, eEnemy.gargoyle, eEnemy.skelWizard, eEnemy.golem, eEnemy.giant },								// temple
		{ eEnemy.zombieGrunt, eEnemy.skelSolider, eEnemy.zombieWarrior, eEnemy.pumpkin, eEnemy.zombieMurderer, eEnemy.zombieKing },		// ceme
		{ eEnemy.imp, eEnemy.skelMage, eEnemy.skelSolider, eEnemy.skelWizard, eEnemy.demonGrunt, eEnemy.giant },							// fire
		{ eEnemy.skelGrunt, eEnemy.skelGunner, eEnemy.skelWarrior, eEnemy.skelShooter, eEnemy.metalGolem, eEnemy.skelCannon }			// metal
	};
	// Endless: enemies spawned per step before the next type comes in
	private static int[] _endlessNum = { 8, 8, 10, 10, 12 };

	// Stage waves: [stage][wave][slot] enemies to spawn; slot i spawns AppearList[i]
	private static int[][][] _stageWave = {
		new int[][] { new int[] { 4, 0, 0, 0, 0 }, new int[] { 3, 3, 0, 0, 0 } },
		new int[][] { new int[] { 4, 2, 0, 0, 0 }, new int[] { 3, 3, 2, 0, 0 }, new int[] { 4, 3, 3, 0, 0 } },
		new int[][] { new int[] { 4, 3, 2, 0, 0 }, new int[] { 3, 3, 3, 2, 0 }, new int[] { 4, 3, 3, 3, 0 } },
		new int[][] { new int[] { 4, 3, 3, 0, 0 }, new int[] { 3, 3, 3, 3, 0 }, new int[] { 4, 3, 3, 3, 2 }, new int[] { 4, 4, 3, 3, 3 } },
		new int[][] { new int[] { 4, 3, 3, 2, 0 }, new int[] { 4, 3, 3, 3, 0 }, new int[] { 5, 4, 3, 3, 0 }, new int[] { 4, 3, 3, 3, 2 } }
	};

	public static eEnemy[] AppearList = new eEnemy[5];
	public static int[] AppearEnemyNum = new int[5];
	public static int[,] enemyWave = new int[1, 5];
	#endregion

	#region battle set-up
	/// <summary>
	/// First call of a battle: clears what the last battle left (enemy level, the perks' drop rates,
	/// magnet and cool-down cut).
	/// </summary>
	public static void SetMapType()
	{
		EnemyLevel = 0;
		GoldDropRate = 0;
		ItemDropRate = 0;
		DropItemControl.UseMagnet = false;
		SkillUpgrade.ItemUpCoolDown = 0;
	}

	/// <summary>
	/// Endless list of the current map; stage and dungeon replace it afterwards.
	/// </summary>
	public static void SetEnemyList()
	{
		EnemyLevel = 0;
		for (int i = 0; i < 5; i++) {
			AppearList[i] = _mapEnemy[(int)Map, i];
			AppearEnemyNum[i] = _endlessNum[i];
		}
	}

	/// <summary>
	/// Waves of stage 0..4 of the current map. The last stage brings the map's elite in its last wave;
	/// enemies get one level per four stages of the whole game.
	/// </summary>
	public static void SetEnemyWaveList(int stage)
	{
		int[][] waves = _stageWave[stage];
		enemyWave = new int[waves.Length, 5];
		for (int w = 0; w < waves.Length; w++) {
			for (int i = 0; i < 5; i++) {
				enemyWave[w, i] = waves[w][i];
			}
		}
		for (int i = 0; i < 5; i++) {
			AppearList[i] = _mapEnemy[(int)Map, i];
		}
		if (stage == 4) {
			AppearList[4] = _mapEnemy[(int)Map, 5];
		}
		EnemyLevel = ((int)Map * 5 + stage) / 4;
	}

	/// <summary>
	/// One wave: the boss (slot 4, one) comes first, then two servant slots of ServantNum each keep him company.
	/// </summary>
	public static void SetDungeonList()
	{
		AppearList[0] = eEnemy.demonGrunt;
		AppearList[1] = eEnemy.skelWarrior;
		AppearList[2] = eEnemy.skelGrunt;
		AppearList[3] = eEnemy.skelGrunt;
		AppearList[4] = eEnemy.b1Skeleton;
		enemyWave = new int[1, 5] { { ServantNum, ServantNum, 0, 0, 1 } };
	}

	public static Vector3 GetMapHeroPos()
	{
		// Every map is laid out around its centre.
		return Vector3.zero;
	}

	public static int GetEnemyAppearNum(eEnemy enemy)
	{
		// The boss has its own table.
		if (enemy == eEnemy.b1Skeleton) return 0;
		return (int)enemy;
	}

	public static string GetEnemyTypeName(eEnemy enemy)
	{
		return _enemyName[(int)enemy];
	}
	#endregion

	#region hero
	public static string GetPlayerTypeName(ePlayer player)
	{
		return "Alien" + _heroName[(int)player];
	}

	/// <summary>
	/// Name of the current hero's object (the hero renames itself to it) and prefix of its skill icons.
	/// </summary>
	public static string GetPlayerName()
	{
		return GetPlayerTypeName(Player);
	}

	public static string GetPlayerName(ePlayer player)
	{
		return _heroName[(int)player];
	}

	public static string GetPlayerNick(ePlayer player)
	{
		return _heroNick[(int)player];
	}

	public static string GetPlayerIconFileName(ePlayer player)
	{
		return "icon_" + _heroName[(int)player].ToLower();
	}

	public static GameObject GetBallType(ePlayer player)
	{
		return WBSource.GetBall(_heroBall[(int)player]);
	}

	public static GameObject GetBloodType(ePlayer player)
	{
		return WBSource.GetFx(_heroBlood[(int)player]);
	}

	public static float GetPlayerStat(ePlayer player, ePlayerStats stat)
	{
		return _playerStats[(int)player, (int)stat];
	}

	/// <summary>
	/// Value after WBData.Upgrade[upgrade] + addGrade grades of the current hero, 0 past its cap.
	/// Attack scales the base, armor (base 0) and move add to it.
	/// </summary>
	public static float GetPlayerUpgradeStat(eUpgrade upgrade, float baseValue, int addGrade)
	{
		int grade = WBData.Upgrade[(int)upgrade] + addGrade;
		if (grade > PlayerUpgradeMax[(int)Player, (int)upgrade]) return 0;
		switch (upgrade) {
		case eUpgrade.attack:
			return baseValue + baseValue * grade * UpAttack / 100f;
		case eUpgrade.armor:
			return baseValue + grade * UpArmor;
		case eUpgrade.move:
			return baseValue + grade * UpMove;
		default:
			// Abilities grow through Skill.getSkillValue.
			return baseValue;
		}
	}

	/// <summary>
	/// Max time: the base plus 2 s per armor grade (WBData.Upgrade + addGrade).
	/// </summary>
	public static float GetPlayerUpgradeHp(float baseHp, int addGrade)
	{
		return baseHp + (WBData.Upgrade[(int)eUpgrade.armor] + addGrade) * UpHp;
	}

	/// <summary>
	/// Cool-down (s) of skill slot 0..2 at skill level 0..4.
	/// </summary>
	public static float GetPlayerSkillDuration(int skillIndex, int skillLevel)
	{
		return _skillCoolDown[skillIndex] - skillLevel * _skillCoolDownUp[skillIndex];
	}

	public static int getPlayerTier()
	{
		return WBSecurity.GetCash(WBSecurity.eCash.playerTier, (int)Player);
	}

	/// <summary>
	/// The three values of an item once its perks up to btn are taken (see _itemValue). The third perk
	/// grows with the glyph grade of the current hero's item.
	/// </summary>
	public static void setItem(eGameItem item, eGameItemBtn btn, out int value1, out int value2, out int value3)
	{
		int itemIdx = (int)item;
		int btnIdx = (int)btn;
		value1 = _itemValue[itemIdx, btnIdx, 0];
		value2 = _itemValue[itemIdx, btnIdx, 1];
		value3 = _itemValue[itemIdx, btnIdx, 2];
		if (btn == eGameItemBtn.b3) {
			int glyph = WBData.GameItem[itemIdx, 2] - 1;
			if (glyph > 0) {
				value1 += glyph * _itemGlyphUp[itemIdx, 0];
				value2 += glyph * _itemGlyphUp[itemIdx, 1];
				value3 += glyph * _itemGlyphUp[itemIdx, 2];
			}
		}
		if (item == eGameItem.critical) {
			value1 += WBLanguage.GI_CRICAL0[0];
			value2 += WBLanguage.GI_CRICAL0[1];
		}
	}
	#endregion
}

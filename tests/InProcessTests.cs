// The game run in the test's own process (GameHost.Boot/Execute): played through the host's
// commands as a player would, then its own state read directly: the branches a host session cannot
// see (critical damage, the multishot limit, no drop on a drop), map pieces in the camera's way,
// the sound options, the scene's statics, endless spawning, the enemy's slow, the arrow tower, the
// slowed bomb, and a paid purchase (only a test's own call makes the billing stand-in pay).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// The engine and the game keep static state, so these tests never run at the same time.
[CollectionDefinition("in process", DisableParallelization = true)]
public class InProcessCollection { }

[Collection("in process")]
public class InProcessTests
{
	const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;
	static readonly string RepoRoot = typeof(Session).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

	// A fresh launch on the session's save, then the commands. The statics that outlive a boot go
	// back to their launch values: LoadingScene's intro flag and next scene, the lobby's first menu, the hero.
	static void Boot(Session s, params string[] commands)
	{
		Character.Player = Character.ePlayer.angel;
		Directory.SetCurrentDirectory(RepoRoot);
		typeof(LoadingScene).GetField("_intro", Hidden).SetValue(null, true);
		typeof(LoadingScene).GetField("_nextSceneName", Hidden).SetValue(null, "UpgradeScene");
		UpgradeScene.StartMenu = UpgradeScene.eMenu.home;
		Environment.SetEnvironmentVariable("GAME_SEED", "0");
		GameHost.Boot(s.SavePath);
		Do(commands);
	}

	// Each command must be taken (a hidden button answers) and no script may throw.
	static void Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Assert.Equal("", GameHost.Execute(c));
			Assert.Equal(0, Engine.Errors);
		}
	}

	// Plays frame by frame until done, for at most the given seconds.
	static void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; !done(); t += Engine.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			Do("wait 0.03");
		}
	}

	static void Stick(float x, float z) { Do(FormattableString.Invariant($"drag {Fight.Stick} {x} {z}")); }

	// A level-up pauses the play: takes the first skill that may rise, else the first perk still free.
	static void TakeLevelUp()
	{
		for (int k = 1; k <= 3; k++)
			if (GameHost.Execute($"tap GameScene OnUpSkill{k} {Fight.C}WIN_Skill/WIN_Sk{k}/BTN_Active") == "") return;
		for (int i = 1; i <= 6; i++)
			for (int b = 1; b <= 2; b++)
			{
				GameHost.Execute($"tap GameScene OnDwItem {Fight.C}WIN_Item/WIN_Item{i}/BTN_{b}");
				if (GameHost.Execute($"tap GameScene OnUpItemUpgrade {Fight.C}WIN_Item/WIN_Desc/BTN_Upgrade") == "") return;
			}
	}

	// The hero walks onto the drop with the joystick until he has picked it up.
	static void WalkTo(GameObject drop)
	{
		Until(() =>
		{
			Vector3 d = (drop.transform.position - GameScene.Player.position).normalized * 60;
			Stick(d.x, d.z);
			return !GameScene.ArrDrop.Contains(drop);
		}, 5);
		Stick(0, 0);
	}

	// An enemy that has landed, with no drop and none of the given objects within a unit of it.
	static GameObject Landed(params GameObject[] away)
	{
		Func<GameObject, GameObject, bool> far = (a, b) => Mathf.Abs(a.transform.position.x - b.transform.position.x) > 1
			|| Mathf.Abs(a.transform.position.z - b.transform.position.z) > 1;
		GameObject found = null;
		Until(() => (found = GameScene.ArrEnemy.FirstOrDefault(e => e.GetComponent<EnemyControl>().enabled
			&& GameScene.ArrDrop.Concat(away).All(o => far(o, e)))) != null, 20);
		return found;
	}

	// Where a test needs a kill at a chosen spot, which a player cannot aim at, it reports the kill
	// to GameScene itself (RemoveEnemy, as a dying enemy does), with the drop roll (the next
	// Random.Range(0, 100)) fixed to one that want takes. Returns the drops it made.
	static List<GameObject> Kill(GameObject enemy, Func<int, bool> want)
	{
		int seed = 0;
		for (Random.seed = seed; !want(Random.Range(0, 100)); Random.seed = ++seed) { }
		Random.seed = seed;
		int before = GameScene.ArrDrop.Count;
		GameScene.GameSc.RemoveEnemy(enemy);
		return GameScene.ArrDrop.Skip(before).ToList();
	}

	[Fact]
	public void ACriticalHitTakesItsShareOfDamageAndShowsCriticalOverTheEnemyThatLives()
	{
		// The critical item: 13 % of shots, at 200 %.
		Boot(Fight.New("enc.AlienAngel string 0,0,0,0,0,0,0,0,0,1,1,1,0,0,0,0,0,0"), Fight.Endless);
		// The enemy's health is protected: read as it is.
		FieldInfo health = typeof(EnemyControl).GetField("_varHealth", Hidden);
		var seen = new HashSet<HUDText>();
		float drop = 0;
		Until(() =>
		{
			var before = GameScene.ArrEnemy.Select(e => e.GetComponent<EnemyControl>()).ToDictionary(e => e, e => (float)health.GetValue(e));
			Do("wait 0.03");
			// Each hit that shows a text gets its own, over the enemy it follows.
			foreach (HUDText text in CameraControl.NguiAnchorCenter.GetComponentsInChildren<HUDText>())
				if (seen.Add(text) && text.entries.Any(e => e.text == "CRITICAL"))
				{
					EnemyControl hit = text.GetComponent<UIFollowTarget>().target.GetComponent<EnemyControl>();
					if (!hit.IsDead) drop = before[hit] - (float)health.GetValue(hit);
				}
			return drop > 0;
		}, 20);
		Assert.Equal((int)(GameScene.PlayerCtr.GetCurrentDamage() * 2), drop);
	}

	[Fact]
	public void InAStageNoMultishotDropsOnceTheLimitIsPickedUp()
	{
		// A high level, so no level-up panel stops the play.
		Boot(Fight.New("AlienAngelLevel int 29"), Fight.Stage(1));
		for (int n = 0; n <= Character.ItemMultishotLimit; n++)
		{
			// Three pick-ups are rare in a short battle: the kills come from Kill. An item roll is
			// taken once in 3 s (real time) and the hero's kills roll too: a pause holds them off.
			Landed();
			Do("tap GameScene OnDwPause", "wait 3.1");
			// A roll under 5 of 100 is a double shot.
			List<GameObject> drops = Kill(Landed(), r => r < 5);
			Do("tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Resume", "wait 1.1");
			if (n == Character.ItemMultishotLimit)
				Assert.Empty(drops);
			else
			{
				Assert.Equal("DropShotDouble", drops.Single().name);
				WalkTo(drops[0]);
			}
		}
	}

	[Fact]
	public void NoDropFallsWhereAnotherLies()
	{
		Boot(Fight.New(), Fight.Endless);
		GameObject a = Landed(), b = Landed(a);
		// An odd roll over 65 is gold: twice on one spot, then on another.
		Func<int, bool> gold = r => r > 65 && r % 2 == 1;
		Assert.Single(Kill(a, gold));
		Assert.Empty(Kill(a, gold));
		Assert.Single(Kill(b, gold));
	}

	[Fact]
	public void AMapPieceBetweenTheCameraAndTheHeroTurnsHalfSeeThroughUntilHeWalksOn()
	{
		Boot(Fight.New(), Fight.Endless);
		Material pillar = GameObject.Find("Pillar").renderer.material;
		Assert.Equal("Mobile/VertexLit", pillar.shader.name);
		// South, to about 3 units north of the pillar, and back.
		Stick(0, -60);
		Do("wait 1.8");
		Stick(0, 0);
		Assert.Equal("Mobile/Transparent/Vertex Color", pillar.shader.name);
		Assert.Equal(0.5f, pillar.color.a);
		Stick(0, 60);
		Do("wait 1.8");
		Stick(0, 0);
		Assert.Equal("Mobile/VertexLit", pillar.shader.name);
	}

	[Fact]
	public void BattleMusicAndEffectsEachFollowTheirOption()
	{
		foreach (string off in new[] { "OnSoundBgm", "OnSoundEffect" })
		{
			Boot(Fight.New(), "wait 1", "tap UpgradeScene OnUpOptionBtn UI Root (2D)/Camera/Anchor/Panel/TOP/BTN_Option", "wait 0.3",
				"tap UpgradeScene " + off + " false");
			Do(Fight.Endless);
			Until(() => Application.loadedLevelName == "GameSceneGrass", 2);
			Do("wait 0.1", "tap GameScene OnDwPause");
			AudioSource[] sounds = GameObject.Find("GameSound").GetComponents<AudioSource>();
			Assert.Equal(off != "OnSoundBgm", sounds[(int)GameSound.eType.bgm].isPlaying);
			Assert.Equal(off != "OnSoundEffect", sounds[(int)GameSound.eType.btnBase].isPlaying);
		}
	}

	[Fact]
	public void LeavingTheBattleClearsTheScenesStatics()
	{
		Boot(Fight.New(), Fight.Endless);
		Until(() => GameScene.ArrEnemy.Count > 0 && GameScene.ArrDrop.Count > 0, 20);
		Func<object[]> statics = () => new object[] { GameScene.GameSc, GameScene.Player, GameScene.PlayerCtr, GameScene.PlayerSkl,
			GameScene.ImgBlack, ObjectPoolEnemy.enemy, ObjectPoolDrop.drop, CameraControl.NguiAnchorCenter };
		Assert.All(statics(), Assert.NotNull);
		Do("tap GameScene OnDwPause", "tap GameScene OnUpNextScene " + Fight.C + "WIN_Pause/BTN_Left", "wait 1");
		Assert.Equal("UpgradeScene", Application.loadedLevelName);
		// Assert.Null sees a reference kept to a destroyed object, which Unity's == calls null.
		Assert.All(statics(), Assert.Null);
		Assert.Empty(GameScene.ArrEnemy);
		Assert.Empty(GameScene.ArrDrop);
	}

	[Fact]
	public void EndlessSpawningKeepsTheCapAndTheBalanceAndRaisesTheEnemyLevelEveryFiveSteps()
	{
		Boot(Fight.New(), Fight.Endless);
		// The cap: 10 at high quality, else 8, one less on grass; melee and ranged 60 % of it each.
		int cap = (GameScene.IsHighQuality ? 10 : 8) - 1, share = cap * 6 / 10, pass = Character.AppearEnemyNum.Sum(), spawned = 0;
		float held = 0;
		var alive = new List<GameObject>();
		Until(() =>
		{
			List<GameObject> now = GameScene.ArrEnemy.ToList();
			Assert.InRange(now.Count, 0, cap);
			foreach (GameObject e in now.Where(o => !alive.Contains(o)))
			{
				// The five steps make a pass of AppearEnemyNum enemies; the next pass comes a level higher.
				int k = spawned++;
				Assert.Equal(k / pass, Character.EnemyLevel);
				// From a pass's second step on, each enemy comes in a class (a range under 5 is melee, as
				// the game counts) still under its share. The first step has no earlier type to stand in
				// (GameScene.randomEnemy): its own type comes whatever the count (grass: 8 grunts, share 5).
				Func<GameObject, bool> melee = o => o.GetComponent<EnemyControl>().AttackRange < 5;
				if (k % pass >= Character.AppearEnemyNum[0])
					Assert.True(now.Count(o => o != e && melee(o) == melee(e)) < share, $"enemy {k}: its class is full");
			}
			alive = now;
			// His shots kill too slowly for a short session: once the cap has held for a spawn tick
			// (0.55 s), the landed enemies die by a lethal hit of his type through their own SetDamage
			// (paying XP: level-ups are taken).
			held = now.Count == cap ? held + Time.deltaTime : 0;
			if (held > 0.6f)
				foreach (EnemyControl e in alive.Select(o => o.GetComponent<EnemyControl>()).Where(e => e.enabled && !e.IsDead))
					e.SetDamage(GameScene.PlayerCtr.Type, Character.OneKillDmg);
			if (Time.timeScale == 0) TakeLevelUp();
			return spawned > pass + Character.AppearEnemyNum[0] + 5;
		}, 60);
	}

	[Fact]
	public void AnEnemyShotSlowsTheHeroForItsTimeThenNotAgainWhileHeIsImmune()
	{
		Boot(Fight.New(), Fight.Endless);
		// No shot of the first map slows (arrows; bombs slow on later maps), so a mage's ice bolt is
		// fired at him as EnemyControl fires it, with the slow its Start gives it: 60 % of his speed
		// for 0.4 s, then 3 s immune.
		Func<GameObject> shoot = () =>
		{
			var bolt = (GameObject)GameObject.Instantiate(WBSource.GetBall(WBSource.eBall.enemyIceBolt), GameScene.Player.position + Vector3.up, Quaternion.identity);
			bolt.GetComponent<BallEnemy>().setSlowSpeed(60f, 0.4f, 3f);
			return bolt;
		};
		// How far the held joystick moves him in each of n frames.
		Func<int, List<float>> walk = n => Enumerable.Range(0, n).Select(i =>
		{
			float x = GameScene.Player.position.x;
			Do("wait 0.03");
			return GameScene.Player.position.x - x;
		}).ToList();
		Func<float, float, bool> near = (a, b) => Math.Abs(a - b) < 1e-3f;
		Stick(60, 0);
		float full = walk(1)[0];
		shoot();
		List<float> steps = walk(20);
		Assert.All(steps, d => Assert.True(near(d, full) || near(d, full * 0.6f)));
		Assert.InRange(steps.Count(d => near(d, full * 0.6f)) * Engine.FrameTime, 0.4f - Engine.FrameTime, 0.4f + Engine.FrameTime);
		Assert.True(near(steps.Last(), full));
		GameObject again = shoot();
		Assert.All(walk(10), d => Assert.True(near(d, full)));
		Assert.True(again == null, "the second bolt hit him");
		// Once the immunity is over, a bolt slows him again.
		Stick(0, 0);
		Do("wait 2.5");
		Stick(60, 0);
		shoot();
		Assert.Contains(walk(3), d => near(d, full * 0.6f));
	}

	// Nothing in this version places the arrow tower. Placed beyond the dark hero's infernal, out
	// of reach of both, it takes the nearer infernal; kept beside the hero, the infernal out of reach on
	// his other side, it turns to him and shoots its arrow.
	[Fact]
	public void APlacedArrowTowerShootsTheHero()
	{
		Boot(Kit.New(2), Kit.Battle(2).Concat(new[] { "tap GameScene OnDwSkill3", "wait 0.7" }).ToArray());
		Transform bot = GameScene.ArrBot[0].transform;
		Func<Vector3> away = () => (bot.position - GameScene.Player.position).normalized;
		Until(() => Vector3.Distance(bot.position, GameScene.Player.position) > 2, 5);
		TowerControl tower = new GameObject("Tower").AddComponent<TowerControl>();
		tower.AttackRng = 2;
		tower.transform.position = bot.position + away() * 3;
		Do("wait 0.03");
		Until(() =>
		{
			tower.transform.position = GameScene.Player.position - away();
			return GameObject.Find("E_Arrow(Clone)") != null;
		}, 2);
	}

	// A soldier's bomb that flies into the elf's barrier is slowed mid-flight: it goes on along its
	// arc from where it is, at its slower pace, and on at full pace once the barrier ends.
	[Fact]
	public void ASlowedBombGoesOnAlongItsArc()
	{
		Boot(Kit.New(4), Kit.Battle(4).Concat(new[] { "tap GameScene OnDwSkill2", "wait 0.3" }).ToArray());
		Vector3 from = GameScene.Player.position + new Vector3(6, 1, 0);
		var bomb = (GameObject)GameObject.Instantiate(WBSource.GetBall(WBSource.eBall.enemyBomb), from, Quaternion.LookRotation(GameScene.Player.position - from));
		bomb.GetComponent<BallEnemy>().Target = GameScene.Player;
		float y = bomb.transform.position.y;
		Until(() =>
		{
			if (bomb == null) return true;
			Assert.True(Math.Abs(bomb.transform.position.y - y) < 0.3f, "the bomb jumped from " + y + " to " + bomb.transform.position.y);
			y = bomb.transform.position.y;
			return false;
		}, 10);
	}

	[Fact]
	public void APaidPurchaseAddsTheJewelsOfItsTier()
	{
		Boot(new Session(), "wait 1");
		AndroidPurchases.PayForTest("jewel_2");
		AndroidPurchases.PayForTest("unknown");
		Assert.Equal(Character.JewelTier[1], WBSecurity.GetValue(WBSecurity.eInt.jewel));
		Assert.Equal(Character.JewelTier[1].ToString(), GameObject.Find("UI Root (2D)/Camera/Anchor/Panel/TOP/LABEL_Jewel").GetComponent<UILabel>().text);
	}
}

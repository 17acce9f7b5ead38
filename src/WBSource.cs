/*
 * Loads game prefabs from Unity's Resources folder on first request and caches them in static
 * arrays, one array per category, indexed by enum value. Each Get accessor returns the cached
 * entry if it is still live. Otherwise it maps the enum to a resource path in a switch, passes the
 * result (possibly null) through WBUtil.AudioControl, stores it and returns it. Init reads the
 * score effect through GetFx and assigns two scene cameras to it. remove empties every cache, so
 * the next request loads again.
 */
using UnityEngine;

public class WBSource {
	/// <summary>
	/// Keys for three caches at once (base object, "Bam" and "Boom" variants). max is only the
	/// array length (31), so valid indices are 0 to 30.
	/// </summary>
	public enum eBall{
		none,
		enemyBomb,
		enemyIceBolt,
		enemyNoxBomb,
		enemyShadowArrow,
		bowShot,
		bullet,
		axeShot,
		arcaneMissile,
		fireBall,
		iceBolt,
		shuriken,
		darknessBalst,
		plasmaMissile,
		poisonStinger,
		bomb,
		sandWave,
		lightningBolt,
		spearShot,
		archonBeam,
		rocket,
		shadowArrow,
		marble,
		mine,
		poisonMine,
		enemyBeam,
		enemyRocket,
		enemyRocketGuid,
		enemyArrow,
		enemyBullet,
		bossAttack,
		max,
	}
	
	/// <summary>
	/// max (17) sizes the enemy resource cache; passing max itself to GetEnemyRes indexes past the
	/// end and throws.
	/// </summary>
	public enum eEnemyRes{
		a_arrowRanger,
		a_bombDust,
		a_bossSlowAttack,
		a_bossFrisbee,
		a_demonDrop,
		a_demonDropBoom,
		a_drainBall,
		a_swing,
		a_move,
		a_protect,
		f_breakBorn,
		f_critical,
		f_fadeSmog,
		f_warpCylinder,
		f_warpRound,
		f_warpRoundEpic,
		f_warpRoundMetal,
		max,
	}
	
	/// <summary>
	/// max (19) sizes the effect cache; GetFx(eFxs.max) would throw IndexOutOfRangeException at the
	/// cache check.
	/// </summary>
	public enum eFxs{
		bloodBla,
		bloodBlu,
		bloodBro,
		bloodGre,
		bloodRed,
		bloodYel,
		drink,
		flare,
		flareHp,
		iced,
		itemLabel,
		levelUp,
		rankBlink,
		score,
		slow,
		stun,
		ufoShadow,
		upgrade,
		upgradeArm,
		max,
	}

	/// <summary>
	/// Every member is static, so instances carry no state of their own.
	/// </summary>
	public WBSource () {
	}
	
	/// <summary>
	/// Unlike the other caches this one is public, so outside code can read or overwrite entries
	/// directly, bypassing GetBall's loading.
	/// </summary>
	public static GameObject[] _ball = new GameObject[(int)eBall.max];
	/// <summary>
	/// _ballBam and _ballBoom reuse the eBall index space but hold different prefabs than _ball for
	/// the same key.
	/// </summary>
	private static GameObject[] _ballBam = new GameObject[(int)eBall.max]; 
	private static GameObject[] _ballBoom = new GameObject[(int)eBall.max]; 
	private static GameObject[] _enemyRes = new GameObject[(int)eEnemyRes.max]; 
	private static GameObject[] _fxs = new GameObject[(int)eFxs.max]; 
	
	// Initializer
	public static void Init () {
		// Set for score's camera pivot
		UIFollowTarget _uFollowTarget = GetFx( eFxs.score ).GetComponent< UIFollowTarget >();
		// Both cameras are looked up by hierarchy path, so this only works once those objects
		// exist in the loaded scene; a failed Find, or a score prefab without UIFollowTarget, ends
		// in a NullReferenceException.
		_uFollowTarget.gameCamera = GameObject.Find( "CameraPivot/Camera" ).camera;
		_uFollowTarget.uiCamera = GameObject.Find( "UI Root (2D)/Camera" ).camera;
		
	}
	
	// Remove
	public static void remove () {
		// ball
		for( int _i = 0; _i < (int)eBall.max; _i ++ ){
			// The three ball arrays share one length, so a single loop clears all of them.
			_ball[_i] = null;
			_ballBam[_i] = null;
			_ballBoom[_i] = null;
		}
		
		// enemyRes
		for( int _i = 0; _i < (int)eEnemyRes.max; _i ++ ){
			_enemyRes[_i] = null;
		}
		
		// fxs
		for( int _i = 0; _i < (int)eFxs.max; _i ++ ){
			_fxs[_i] = null;
		}
	}
	
	//==============================================
	//	accessor for ball
	//==============================================
	public static GameObject GetBall( eBall ball ){
		// The test uses UnityEngine.Object's bool conversion, so a null slot, or one holding a
		// destroyed object, falls through to a fresh load.
		if( _ball[(int)ball] )return _ball[(int)ball];
		
		GameObject _o = null;
		// Keys with no case here (none, archonBeam, rocket, shadowArrow, marble, mine, poisonMine,
		// bossAttack) take the default branch and yield null.
		switch( ball ){
			case eBall.enemyBomb	:	_o = (GameObject)Resources.Load("BaseAttack/_E_Bomb");	break;
			case eBall.enemyIceBolt	:	_o = (GameObject)Resources.Load("BaseAttack/_E_IceBolt");	break;
			case eBall.enemyNoxBomb	:	_o = (GameObject)Resources.Load("BaseAttack/_E_NoxBomb");	break;
			case eBall.enemyShadowArrow	:	_o = (GameObject)Resources.Load("BaseAttack/_E_ShadowArrow");	break;
			case eBall.bowShot	:	_o = (GameObject)Resources.Load("BaseAttack/A_BowShot");	break;
			case eBall.bullet	:	_o = (GameObject)Resources.Load("BaseAttack/B_Bullet");	break;
			case eBall.axeShot	:	_o = (GameObject)Resources.Load("BaseAttack/D_AxeShot");	break;
			case eBall.arcaneMissile	:	_o = (GameObject)Resources.Load("BaseAttack/E_ArcaneMissile");	break;
			case eBall.fireBall	:	_o = (GameObject)Resources.Load("BaseAttack/F_FireBall");	break;
			case eBall.iceBolt	:	_o = (GameObject)Resources.Load("BaseAttack/I_IceBolt");	break;
			case eBall.shuriken	:	_o = (GameObject)Resources.Load("BaseAttack/J_Shuriken");	break;
			case eBall.darknessBalst	:	_o = (GameObject)Resources.Load("BaseAttack/K_DarknessBlast");	break;
			case eBall.plasmaMissile	:	_o = (GameObject)Resources.Load("BaseAttack/M_PlasmaMissile");	break;
			case eBall.poisonStinger	:	_o = (GameObject)Resources.Load("BaseAttack/N_PoisonStinger");	break;
			case eBall.bomb	:	_o = (GameObject)Resources.Load("BaseAttack/O_Bomb");	break;
			case eBall.sandWave	:	_o = (GameObject)Resources.Load("BaseAttack/R_SandWave");	break;
			case eBall.lightningBolt	:	_o = (GameObject)Resources.Load("BaseAttack/T_LightningBolt");	break;
			case eBall.spearShot	:	_o = (GameObject)Resources.Load("BaseAttack/W_SpearShot");	break;
			case eBall.enemyBeam	:	_o = (GameObject)Resources.Load("BaseAttack/_E_Beam");	break;
			case eBall.enemyRocket	:	_o = (GameObject)Resources.Load("BaseAttack/_E_Rocket");	break;
			case eBall.enemyRocketGuid	:	_o = (GameObject)Resources.Load("BaseAttack/_E_RocketGuid");	break;
			case eBall.enemyArrow	:	_o = (GameObject)Resources.Load("BaseAttack/_E_Arrow");	break;
			case eBall.enemyBullet	:	_o = (GameObject)Resources.Load("BaseAttack/_E_Bullet");	break;
			default:_o = null;	break;
		}
		
		// Runs before caching, so this step is applied once per load rather than on every cache
		// hit.
		WBUtil.AudioControl( _o );
		// A null result is stored too, but the check above treats it as empty, so a key with no
		// prefab runs the switch again on every call.
		_ball[(int)ball] = _o;
		return _o;
	}
	
	public static GameObject GetBallBam( eBall ball ){
		// Same lazy pattern as GetBall, with only five mapped keys; every other eBall value
		// returns null.
		if( _ballBam[(int)ball] )return _ballBam[(int)ball];
		
		GameObject _o = null;
		switch( ball ){
			case eBall.lightningBolt:	_o = (GameObject)Resources.Load("BaseAttack/T_LightningBoltBam");		break;
			case eBall.bullet:	_o = (GameObject)Resources.Load("BaseAttack/B_BulletBam");		break;
			// The ability prefabs (archonBeam, rocket) load from the Ability folder, not
			// BaseAttack.
			case eBall.archonBeam:	_o = (GameObject)Resources.Load("Ability/E_ArchonBeamBam");		break;
			case eBall.rocket:	_o = (GameObject)Resources.Load("Ability/B_RocketBam");		break;
			case eBall.enemyRocket:	_o = (GameObject)Resources.Load("BaseAttack/_E_RocketBam");		break;
			default:_o = null;	break;
		}
		
		WBUtil.AudioControl( _o );
		_ballBam[(int)ball] = _o;
		return _o;
	}
	
	public static GameObject GetBallBoom( eBall ball ){
		// Covers more keys than GetBall, including the ability ones, but has no case for none,
		// enemyShadowArrow or enemyRocketGuid, which return null.
		if( _ballBoom[(int)ball] )return _ballBoom[(int)ball];
		
		GameObject _o = null;
		switch( ball ){
			case eBall.enemyBomb	:	_o = (GameObject)Resources.Load("BaseAttack/_E_BombBoom");	break;
			case eBall.enemyIceBolt	:	_o = (GameObject)Resources.Load("BaseAttack/_E_IceBoltBoom");	break;
			case eBall.enemyNoxBomb	:	_o = (GameObject)Resources.Load("BaseAttack/_E_NoxBombBoom");	break;
			case eBall.bowShot	:	_o = (GameObject)Resources.Load("BaseAttack/A_BowShotBoom");	break;
			case eBall.bullet	:	_o = (GameObject)Resources.Load("BaseAttack/B_BulletBoom");	break;
			case eBall.axeShot	:	_o = (GameObject)Resources.Load("BaseAttack/D_AxeShotBoom");	break;
			case eBall.arcaneMissile	:	_o = (GameObject)Resources.Load("BaseAttack/E_ArcaneMissileBoom");	break;
			case eBall.fireBall	:	_o = (GameObject)Resources.Load("BaseAttack/F_FireBallBoom");	break;
			case eBall.iceBolt	:	_o = (GameObject)Resources.Load("BaseAttack/I_IceBoltBoom");	break;
			case eBall.shuriken	:	_o = (GameObject)Resources.Load("BaseAttack/J_ShurikenBoom");	break;
			case eBall.darknessBalst	:	_o = (GameObject)Resources.Load("BaseAttack/K_DarknessBlastBoom");	break;
			case eBall.plasmaMissile	:	_o = (GameObject)Resources.Load("BaseAttack/M_PlasmaMissileBoom");	break;
			case eBall.poisonStinger	:	_o = (GameObject)Resources.Load("BaseAttack/N_PoisonStingerBoom");	break;
			case eBall.bomb	:	_o = (GameObject)Resources.Load("BaseAttack/O_BombBoom");	break;
			case eBall.sandWave	:	_o = (GameObject)Resources.Load("BaseAttack/R_SandWaveBoom");	break;
			case eBall.lightningBolt	:	_o = (GameObject)Resources.Load("BaseAttack/T_LightningBoltBoom");	break;
			case eBall.spearShot	:	_o = (GameObject)Resources.Load("BaseAttack/W_SpearShotBoom");	break;
			// From here the player ability entries load from the Ability folder; poisonMine maps
			// to N_MineBoom, not O_MineBoom.
			case eBall.rocket			:	_o = (GameObject)Resources.Load("Ability/B_RocketBoom");		break;
			case eBall.shadowArrow		:	_o = (GameObject)Resources.Load("Ability/K_ShadowArrowBoom");	break;
			case eBall.archonBeam		:	_o = (GameObject)Resources.Load("Ability/E_ArchonBeamBoom");	break;
			case eBall.marble			:	_o = (GameObject)Resources.Load("Ability/M_MarbleBoom");		break;
			case eBall.mine				:	_o = (GameObject)Resources.Load("Ability/O_MineBoom");		break;
			case eBall.poisonMine		:	_o = (GameObject)Resources.Load("Ability/N_MineBoom");		break;
			case eBall.enemyBeam		:	_o = (GameObject)Resources.Load("BaseAttack/_E_BeamBoom");	break;
			// Reuses the rocket explosion by recursion: for enemyRocket (26) the inner call fills
			// slot rocket (20) first. The outer call then stores the same object in slot 26, so
			// both keys share one prefab.
			case eBall.enemyRocket		:	_o = GetBallBoom( eBall.rocket );	break;
			case eBall.enemyArrow		:	_o = (GameObject)Resources.Load("BaseAttack/_E_ArrowBoom");	break;
			case eBall.enemyBullet		:	_o = (GameObject)Resources.Load("BaseAttack/_E_BulletBoom");	break;
			// bossAttack has a boom prefab but no GetBall entry.
			case eBall.bossAttack		:	_o = (GameObject)Resources.Load("BaseAttack/_B_AttackBoom");	break;
			default:	_o = null;	break;
		}
		
		WBUtil.AudioControl( _o );
		_ballBoom[(int)ball] = _o;
		return _o;
	}
	
	
	//==============================================
	//	accessor for enemyRes
	//==============================================
	public static GameObject GetEnemyRes( eEnemyRes enemyRes ){
		// Same cache-check, switch, AudioControl and store sequence as the ball accessors, over
		// the _enemyRes array.
		if( _enemyRes[(int)enemyRes] )return _enemyRes[(int)enemyRes];
		
		GameObject _o = null;
		switch( enemyRes ){
			// The a_ and f_ prefixes in the enum match the A_ and F_ prefixes of the resource
			// names under _enemyRes.
			case eEnemyRes.a_arrowRanger	:	_o = (GameObject)Resources.Load("_enemyRes/A_ArrowRanger");	break;
			case eEnemyRes.a_bombDust	:	_o = (GameObject)Resources.Load("_enemyRes/A_BombDust");	break;
			case eEnemyRes.a_bossSlowAttack	:	_o = (GameObject)Resources.Load("_enemyRes/A_BossSlowAttack");	break;
			case eEnemyRes.a_bossFrisbee	:	_o = (GameObject)Resources.Load("_enemyRes/A_BossFrisbee");	break;
			case eEnemyRes.a_demonDrop	:	_o = (GameObject)Resources.Load("_enemyRes/A_DemonDrop");	break;
			case eEnemyRes.a_demonDropBoom	:	_o = (GameObject)Resources.Load("_enemyRes/A_DemonDropBoom");	break;
			case eEnemyRes.a_drainBall	:	_o = (GameObject)Resources.Load("_enemyRes/A_DrainBall");	break;
			case eEnemyRes.a_swing	:	_o = (GameObject)Resources.Load("_enemyRes/A_Swing");	break;
			case eEnemyRes.a_move	:	_o = (GameObject)Resources.Load("_enemyRes/A_Move");	break;
			case eEnemyRes.a_protect	:	_o = (GameObject)Resources.Load("_enemyRes/A_Protect");	break;
			case eEnemyRes.f_breakBorn	:	_o = (GameObject)Resources.Load("_enemyRes/F_BreakBorn");	break;
			case eEnemyRes.f_critical	:	_o = (GameObject)Resources.Load("_enemyRes/F_Critical");	break;
			case eEnemyRes.f_fadeSmog	:	_o = (GameObject)Resources.Load("_enemyRes/F_FadeSmog");	break;
			case eEnemyRes.f_warpCylinder	:	_o = (GameObject)Resources.Load("_enemyRes/F_WarpCylinder");	break;
			case eEnemyRes.f_warpRound	:	_o = (GameObject)Resources.Load("_enemyRes/F_WarpRound");	break;
			case eEnemyRes.f_warpRoundEpic	:	_o = (GameObject)Resources.Load("_enemyRes/F_WarpRoundEpic");	break;
			case eEnemyRes.f_warpRoundMetal	:	_o = (GameObject)Resources.Load("_enemyRes/F_WarpRoundMetal");	break;
			// Every enum value below max has a case, so default is reached only by an out-of-set
			// cast value. Even then the array index above would fail before this point for values
			// of max or higher.
			default:	_o = null;	break;
		}
		WBUtil.AudioControl(_o);
		_enemyRes[(int)enemyRes] = _o;
		return _o;
	}
	
	//==============================================
	//	accessor for fxs
	//==============================================
	public static GameObject GetFx( eFxs fx ){
		// Init depends on this accessor, since the score entry it configures is loaded and cached
		// here.
		if( _fxs[(int)fx] )return _fxs[(int)fx];
		
		GameObject _o = null;
		switch( fx ){
			case eFxs.bloodBla	:	_o = (GameObject)Resources.Load("Fx/BloodBla");	break;
			case eFxs.bloodBlu	:	_o = (GameObject)Resources.Load("Fx/BloodBlu");	break;
			case eFxs.bloodBro	:	_o = (GameObject)Resources.Load("Fx/BloodBro");	break;
			case eFxs.bloodGre	:	_o = (GameObject)Resources.Load("Fx/BloodGre");	break;
			case eFxs.bloodRed	:	_o = (GameObject)Resources.Load("Fx/BloodRed");	break;
			case eFxs.bloodYel	:	_o = (GameObject)Resources.Load("Fx/BloodYel");	break;
			case eFxs.drink	:	_o = (GameObject)Resources.Load("Fx/Drink");	break;
			case eFxs.flare	:	_o = (GameObject)Resources.Load("Fx/Flare");	break;
			case eFxs.flareHp	:	_o = (GameObject)Resources.Load("Fx/FlareHp");	break;
			case eFxs.iced	:	_o = (GameObject)Resources.Load("Fx/Iced");	break;
			case eFxs.itemLabel	:	_o = (GameObject)Resources.Load("Fx/ItemLabel");	break;
			case eFxs.levelUp	:	_o = (GameObject)Resources.Load("Fx/LevelUp");	break;
			case eFxs.rankBlink	:	_o = (GameObject)Resources.Load("Fx/RankBlink");	break;
			// Whichever object is loaded here is the one Init edits, because later calls return
			// this cached reference.
			case eFxs.score	:	_o = (GameObject)Resources.Load("Fx/Score");	break;
			case eFxs.slow	:	_o = (GameObject)Resources.Load("Fx/Slow");	break;
			case eFxs.stun	:	_o = (GameObject)Resources.Load("Fx/Stun");	break;
			case eFxs.ufoShadow	:	_o = (GameObject)Resources.Load("Fx/UfoShadow");	break;
			case eFxs.upgrade	:	_o = (GameObject)Resources.Load("Fx/Upgrade");	break;
			// Resource paths are matched exactly as written, so this lowercase name must match the
			// asset's name as stored.
			case eFxs.upgradeArm:	_o = (GameObject)Resources.Load("Fx/upgradeArm");	break;
			default:	_o = null;	break;
		}
		WBUtil.AudioControl(_o);
		// Once cached, later GetFx calls for the same key return this object without touching
		// Resources again, until remove runs.
		_fxs[(int)fx] = _o;
		return _o;
	}
	
}

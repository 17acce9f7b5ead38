// Hero skills: the kits Nature..Water, cast in a battle as in SkillTests (Kit.Check).
using Xunit;

public class NatureToWaterKitTests
{
	// Nature: entangle roots and hurts; a mine lies, sneak ends. Ninja: shuriken rain; wind blast and
	// smoke cover end. Orc: the time bomb goes off after its beeps; fireworks stun, then end; mines
	// lie. Robo: rockets; the oil and the vehicle form end. Rock: shock wave; each hit on the shield
	// breaks a piece (PlaySpecial), the quake stuns, both end. Thunder: the two bots fight
	// and leave, the ring ends; bolts. Water: the whale; the spear buff and the force field end.
	[Theory]
	[InlineData(8, new[] { "3 0.3 N_Entangle(Clone)=active 1.7 N_EntangleFloor(Clone)=active", "1 0.5 N_Mine(Clone)=active", "2 0.5 N_Sneak(Clone)=active" },
		"N_EntangleFloor(Clone)=missing N_Entangle(Clone)=missing N_Sneak(Clone)=missing")]
	[InlineData(9, new[] { "3 2 J_RainShuriken(Clone)=active", "1 0.5 J_WindBlast(Clone)=active", "2 0.5 J_SmokeCover(Clone)=active" },
		"J_WindBlast(Clone)=missing J_SmokeCover(Clone)=missing")]
	[InlineData(10, new[] { "3 0.5 O_TimeBomb(Clone)=active 2 O_TimeBomb(Clone)=missing", "2 0.6 O_FireWork(Clone)=active 1.5 Stun(Clone)=active", "1 0.5 O_Mine(Clone)=active" },
		"O_FireWork(Clone)=missing Stun(Clone)=missing")]
	[InlineData(11, new[] { "3 0.4 B_Rocket(Clone)=active 0.6", "1 0.6 B_OilBreathFloor(Clone)=active", "2 1 B_Former(Clone)=active" },
		"B_OilBreathFloor(Clone)=missing B_Former(Clone)=missing")]
	[InlineData(12, new[] { "3 1 R_ShockWave(Clone)=active", "2 6 R_ShieldBreak(Clone)=active", "1 1 Stun(Clone)=active" },
		"R_ShieldBase(Clone)=missing Stun(Clone)=missing")]
	[InlineData(13, new[] { "1 3 T_ThunderBot(Clone)=active", "2 0.5 T_LightningRing(Clone)=active", "3 0.5 T_ThunderBolt(Clone)=active" },
		"T_ThunderBot(Clone)=missing T_LightningRing(Clone)=missing")]
	[InlineData(14, new[] { "3 1 W_WhaleAttack(Clone)=active", "1 0.5 W_DeepSeaSpearBuff(Clone)=active", "2 0.5 W_ForceField(Clone)=active" },
		"W_DeepSeaSpearBuff(Clone)=missing W_ForceField(Clone)=missing")]
	public void EachKitsSkillsActOnTheBattleAndEndAfterTheirTime(int hero, string[] casts, string after)
	{
		Kit.Check(hero, casts, after);
	}
}

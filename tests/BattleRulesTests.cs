// Rules the battle job rests on beyond DamageTests: local NPC ids and the lanes a reach hits as the
// boss turns, debuffs that replace one another, the turn's DoT and HoT, heal and weakness
// penalties, the resistance that repeated bad statuses build, the guardian a lane gets, a skill's
// corrections and removal lists, the elements' strengths, an arena join's first-turn waits, and
// damage scale per mark.
using System.Collections.Generic;
using System.Linq;
using Damage;
using LANRIVEX.Tables;
using Xunit;

public class BattleRulesTests
{
	static UnitParameter Unit(byte localNpcId, uint hp, uint maxHp)
	{
		var attributes = new AttributeInfo { MaxHp = maxHp, Atk = 100, Def = 100 };
		return new UnitParameter(localNpcId, hp, attributes, new List<BuffAndDebuffParameter>(), new List<BuffAndDebuffParameter>(), new RelapseResistanceManager());
	}

	static BuffAndDebuffParameter Effect(byte type, byte turns, uint arg1 = 0, uint arg2 = 0)
	{
		return new BuffAndDebuffParameter { EffectType = type, ActionCount = turns, Arg1 = arg1, Arg2 = arg2 };
	}

	[Fact]
	public void LocalIdsMapToLanesAndAReachFollowsTheBossDirection()
	{
		Assert.Equal(1, Util.ToLocalNpcId(1, 0));
		Assert.Equal(5, Util.ToLocalNpcId(2, 1));
		Assert.Equal(9, Util.ToLocalNpcId(3, 2));
		Assert.Equal(new byte[] { 1, 1, 1, 2, 2, 2, 3, 3, 3 }, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }.Select(id => Util.ToLane(id)));
		Assert.True(Unit(9, 1, 1).IsPlayer());
		Assert.True(Unit(10, 1, 1).IsEnemy());

		// Facing ahead: 1 to 3 reach their own lane, 4 all, 5 lanes 1-2, 6 lanes 1-3, 7 lanes 2-3.
		Assert.Equal(new[] { true, false, false, true, true, true, false }, Reach(1, 1));
		Assert.Equal(new[] { false, true, false, true, true, false, true }, Reach(2, 1));
		Assert.Equal(new[] { false, false, true, true, false, true, true }, Reach(3, 1));
		// Turned, lane 1 is taken as 3 (direction 2) or as 2 (direction 3).
		Assert.Equal(Reach(3, 1), Reach(1, 2));
		Assert.Equal(Reach(2, 1), Reach(1, 3));
		Assert.Equal(Reach(1, 1), Reach(2, 2));
		Assert.Equal(Reach(3, 1), Reach(2, 3));
		Assert.Equal(Reach(2, 1), Reach(3, 2));
		Assert.Equal(Reach(1, 1), Reach(3, 3));
		Assert.False(Util.Targetable(4, 4, 1));
	}

	static bool[] Reach(byte lane, byte direction)
	{
		var reached = new bool[7];
		for (byte reach = 1; reach <= 7; reach++) reached[reach - 1] = Util.Targetable(lane, reach, direction);
		return reached;
	}

	[Fact]
	public void SleepAndStunKeepTheLongerAndATauntPerLaneIsReplaced()
	{
		UnitParameter unit = Unit(1, 500, 1000);
		Assert.True(unit.AddDebuff(Effect(62, 3)));
		Assert.False(unit.AddDebuff(Effect(62, 2)));
		Assert.False(unit.IsAttackable());
		Assert.True(unit.AddDebuff(Effect(62, 3, 7)));
		Assert.Single(unit.Debuffs);
		Assert.Equal(7u, unit.Debuffs[0].Arg1);

		// Effect 60 names a unit by its local id: one per lane, whatever the turns left.
		unit.AddDebuff(Effect(60, 3, 4));
		unit.AddDebuff(Effect(60, 1, 6));
		unit.AddDebuff(Effect(60, 1, 7));
		Assert.Equal(new uint[] { 7, 6, 7 }, unit.Debuffs.Select(d => d.Arg1));
		// A fifth debuff drops the oldest, the sleep.
		unit.AddDebuff(Effect(63, 2));
		unit.AddDebuff(Effect(61, 2));
		Assert.Equal(4, unit.Debuffs.Count);
		Assert.False(unit.IsSleep());
		Assert.True(unit.IsStun());
		Assert.True(unit.HasConversion());

		unit.RemoveDebuff(63, 1);
		Assert.True(unit.IsStun());
		unit.RemoveDebuff(63, 2);
		Assert.True(unit.IsAttackable());
		Assert.Throws<System.Exception>(() => unit.AddDebuff(Effect(64, 1)));
	}

	[Fact]
	public void AMaxHpDebuffCutsHpAndRemovingAMaxHpBuffDoesToo()
	{
		UnitParameter unit = Unit(1, 1000, 1000);
		unit.AddDebuff(Effect(120, 2, 400));
		Assert.Equal(600u, unit.MaxHp);
		Assert.Equal(600u, unit.Hp);
		unit.RemoveDebuff(120);
		unit.AddBuff(Effect(100, 2, 500, 500));
		Assert.Equal(1100u, unit.Hp);
		unit.RemoveBuff(100, 1);
		Assert.Equal(1100u, unit.Hp);
		unit.RemoveBuff(100, null, 500);
		Assert.Equal(1000u, unit.Hp);
	}

	[Fact]
	public void ATurnAppliesTheNetDotAndHotNeverKillsAndExpiresEffects()
	{
		UnitParameter unit = Unit(2, 500, 1000);
		unit.AddBuff(Effect(40, 2, 100));
		unit.AddBuff(Effect(101, 1, 50));
		unit.AddDebuff(Effect(10, 2, 50, 5));
		// Two 50% heal penalties leave a quarter of the HoT: 25 healed, 50 dealt.
		unit.AddDebuff(Effect(140, 3, 0, 50));
		unit.AddDebuff(Effect(140, 3, 0, 50));
		Assert.Equal(0.25, unit.HealCorrection);
		Assert.Equal(150u, unit.Atk);

		Assert.Equal(5u, unit.UpdateBuffsAndDebuffs(new DamageInfo(new RelapseResistance())));
		Assert.Equal(475u, unit.Hp);
		Assert.Equal(100u, unit.Atk);
		Assert.Single(unit.Buffs);

		UnitParameter dying = Unit(3, 30, 1000);
		dying.AddDebuff(Effect(20, 2, 100, 9));
		Assert.Equal(9u, dying.UpdateBuffsAndDebuffs(new DamageInfo(new RelapseResistance())));
		Assert.Equal(1u, dying.Hp);
		Assert.Equal(1u, (uint)dying.Debuffs[0].ActionCount);
	}

	[Fact]
	public void WeaknessDownStopsAtHalfAndDotsAreFiledBySide()
	{
		UnitParameter unit = Unit(10, 500, 1000);
		unit.AddDebuff(Effect(141, 2, 20));
		Assert.Equal(0.8, unit.getCalclatedWeaknessDown(), 6);
		unit.AddDebuff(Effect(141, 2, 40));
		Assert.Equal(0.5, unit.getCalclatedWeaknessDown());
		unit.AddDebuff(Effect(69, 2, 3));
		unit.AddDebuff(Effect(69, 2, 4));
		Assert.Equal(7, unit.getSumOfTirednessOfTime());

		var dots = new DotAndHots();
		dots.Add(9, new DotAndHotDamage(10, 10, 0));
		dots.Add(0, new DotAndHotDamage(10, 10, 0));
		dots.Add(10, new DotAndHotDamage(10, 10, 0));
		dots.Add(10, new DotAndHotDamage(20, 10, 0));
		Assert.Equal(new byte[] { 9 }, dots.players.Keys);
		Assert.Equal(new byte[] { 0, 10 }, dots.enemies.Keys);
		Assert.Equal(2, dots.enemies[10].Count);
	}

	[Fact]
	public void OnlyPoisonSleepAndStunBuildResistanceUpTo200()
	{
		var resistance = new RelapseResistanceManager();
		for (int i = 0; i < 5; i++) resistance.Add((byte)eEFFECTTYPE.POISON);
		resistance.Add((byte)eEFFECTTYPE.SLEEP_ON);
		resistance.Add((byte)eEFFECTTYPE.STUN_ON);
		resistance.Add((byte)eEFFECTTYPE.STUN_ON);
		resistance.Add(121);

		Assert.Equal(200, resistance.Get((byte)eEFFECTTYPE.POISON));
		Assert.Equal(50, resistance.Get((byte)eEFFECTTYPE.SLEEP_ON));
		Assert.Equal(100, resistance.Get((byte)eEFFECTTYPE.STUN_ON));
		Assert.Equal(0, resistance.Get(121));
		Assert.Equal(3, resistance.ToHash().Count);
		Assert.Equal(200, RelapseResistance.Increment(180));
	}

	[Fact]
	public void TheLeastUsedGuardianIsChosenAndTheConvertedOneFirstAmongThem()
	{
		var selector = new GuardianSelector(3);
		selector.Register(1, new byte[] { 2, 3 });
		Assert.Equal(3, selector.Select(1, new byte[] { 2, 3 }));
		Assert.Equal(2, selector.Select(1, new byte[] { 2, 3 }));
		Assert.Equal(3, selector.Select(1, new byte[] { 2, 3 }));

		// Counts are kept per lane: lane 2 starts afresh, and no guardian is picked twice before
		// the other has had its turn.
		selector.Register(2, new byte[] { 2, 5 });
		var picks = new[] { selector.Select(2, new byte[] { 2, 5 }), selector.Select(2, new byte[] { 2, 5 }) };
		Assert.Equal(new byte[] { 2, 5 }, picks.OrderBy(p => p));
		Assert.Throws<KeyNotFoundException>(() => selector.Select(3, new byte[] { 2 }));
	}

	[Fact]
	public void ASkillsCorrectionsAndRemovalListsFollowItsEffectType()
	{
		IList<byte> Off(eEFFECTTYPE type) => new SkillParameter { EffectType = (byte)type }.TargetEffectTypes();
		// An all-off skill removes exactly what its partial kinds remove together.
		Assert.Equal(new[] { eEFFECTTYPE.DOT_OFF, eEFFECTTYPE.ABNORMAL_OFF, eEFFECTTYPE.STATUS_DEBUFF_OFF, eEFFECTTYPE.ELEMENT_DEBUFF_OFF }.SelectMany(Off).OrderBy(t => t), Off(eEFFECTTYPE.ALL_DEBUFF_OFF).OrderBy(t => t));
		Assert.Equal(new[] { eEFFECTTYPE.STATUS_BUFF_OFF, eEFFECTTYPE.ELEMENT_BUFF_OFF, eEFFECTTYPE.HOT_OFF }.SelectMany(Off).OrderBy(t => t), Off(eEFFECTTYPE.ALL_BUFF_OFF).OrderBy(t => t));
		Assert.Contains((byte)eEFFECTTYPE.SLEEP_ON, Off(eEFFECTTYPE.ABNORMAL_OFF));
		Assert.Empty(Off(eEFFECTTYPE.DIRECT_DAMAGE));

		var skill = new SkillParameter { EffectType = (byte)eEFFECTTYPE.BLEED, Element = 0 };
		Assert.False(skill.IsElementCorrection());
		skill.Element = 2;
		Assert.True(skill.IsElementCorrection());
		Assert.True(skill.IsWeaknessStatCorrection());
		Assert.False(skill.IsStatusDamageCorrection());
		skill.EffectType = (byte)eEFFECTTYPE.SLEEP_ON;
		Assert.False(skill.IsElementCorrection());
		Assert.True(skill.IsInvalidable());

		// Battle-step marks count as attack, miracle and defence.
		Assert.Equal(new byte[] { 1, 2, 3, 5 }, new byte[] { 21, 22, 23, 5 }.Select(mark => new SkillParameter { MarkCategory = mark }.MarkCategoryForCorrection));
	}

	[Fact]
	public void AnElementIsStrongAgainstExactlyTheElementsWeakToIt()
	{
		// The element correction halves an attack on an element strong against it and raises one on
		// an element weak to it: the two mirror each other, light and dark too.
		var element = typeof(UnitParameter).Assembly.GetType("Damage.Element");
		bool Call(string name, byte src, byte dest) => (bool)element.GetMethod(name).Invoke(null, new object[] { src, dest });
		for (byte src = 1; src <= 5; src++)
			for (byte dest = 1; dest <= 5; dest++)
				Assert.True(Call("IsWeak", dest, src) == Call("IsStrong", src, dest), src + " against " + dest);
	}

	[Fact]
	public void AnArenaJoinAfterTheFirstTurnDoesNotWaitForTheFirstTurnStart()
	{
		var late = new LANRIVEX.Task.CurrentTurnInfo();
		late.Initialize(new LANRIVEX.Protocol.ProtocolArenaResponseRejoinRoom { isFirstTurn = false });
		Assert.True(late.m_IsSendFirstReady);
		Assert.True(late.m_IsPushFirstTurnStartReceive);
		Assert.Equal(1, late.m_CurrentTurn);

		var first = new LANRIVEX.Task.CurrentTurnInfo();
		first.Initialize(new LANRIVEX.Protocol.ProtocolArenaResponseJoinRoom { isFirstTurn = true });
		Assert.True(first.m_IsFirstTurn);
		Assert.False(first.m_IsSendFirstReady);
		Assert.False(first.m_IsPushFirstTurnStartReceive);
	}

	[Fact]
	public void EachMarkCategoryTakesItsOwnDamageScale()
	{
		var scale = new DamageScale { sword = eDAMAGESCALE.TWICE, spear = eDAMAGESCALE.RESIST, smash = eDAMAGESCALE.INVALID };
		Assert.Equal(eDAMAGESCALE.TWICE, scale.getDamageScale(1));
		Assert.Equal(eDAMAGESCALE.RESIST, scale.getDamageScale(2));
		Assert.Equal(eDAMAGESCALE.INVALID, scale.getDamageScale(3));
		Assert.Equal(eDAMAGESCALE.NORMAL, scale.getDamageScale(4));
	}
}

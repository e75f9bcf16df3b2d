// Battle: Damage's rules for a unit in battle, as the battle (OfflineBattleController and the
// server's same rules) apply them: shields, the four-buff limit, stat changes and their caps, and
// what a unit keeps when it falls.
using System.Collections.Generic;
using Damage;
using Xunit;

public class DamageTests
{
	static UnitParameter Player(uint hp, uint maxHp, uint atk)
	{
		var attributes = new AttributeInfo { MaxHp = maxHp, Atk = atk, Def = 100 };
		return new UnitParameter(1, hp, attributes, new List<BuffAndDebuffParameter>(), new List<BuffAndDebuffParameter>(), new RelapseResistanceManager());
	}

	static BuffAndDebuffParameter Effect(byte type, byte turns, uint arg1 = 0, uint arg2 = 0)
	{
		return new BuffAndDebuffParameter { EffectType = type, ActionCount = turns, Arg1 = arg1, Arg2 = arg2 };
	}

	[Fact]
	public void AShieldWithMoreTurnsLeftIsKept()
	{
		UnitParameter unit = Player(800, 1000, 100);
		Assert.True(unit.AddBuff(Effect(72, 3)));
		Assert.False(unit.AddBuff(Effect(72, 2)));
		Assert.True(unit.AddBuff(Effect(72, 3, 50)));
		Assert.Single(unit.Buffs);
		Assert.Equal(50u, unit.Buffs[0].Arg1);
		Assert.True(unit.HasShieldCounter());
	}

	[Fact]
	public void AFifthBuffDropsTheOldestAndAMaxHpBuffHealsWithinTheNewMaximum()
	{
		UnitParameter unit = Player(800, 1000, 100);
		unit.AddBuff(Effect(101, 3, 10));
		unit.AddBuff(Effect(102, 3, 10));
		unit.AddBuff(Effect(101, 3, 20));
		unit.AddBuff(Effect(102, 3, 20));
		Assert.Equal(130u, unit.AttributeInfo.Atk);

		unit.AddBuff(Effect(100, 3, 500, 900));
		Assert.Equal(4, unit.Buffs.Count);
		// The first attack buff (+10) gave way; the heal of 900 stops at the raised maximum.
		Assert.Equal(120u, unit.AttributeInfo.Atk);
		Assert.Equal(1500u, unit.MaxHp);
		Assert.Equal(1500u, unit.Hp);
		Assert.Throws<System.Exception>(() => unit.AddBuff(Effect(3, 1)));
	}

	[Fact]
	public void DebuffsApplyBeforeBuffsAndEachStepIsCapped()
	{
		UnitParameter unit = Player(800, 1000, 99990);
		unit.AddDebuff(Effect(121, 3, 100));
		unit.AddBuff(Effect(101, 3, 200));
		Assert.Equal(99999u, unit.AttributeInfo.Atk);
		// A debuff larger than the stat stops at 1, and the buff is added after it.
		unit.AddDebuff(Effect(121, 3, 200000));
		Assert.Equal(201u, unit.AttributeInfo.Atk);
	}

	[Fact]
	public void AFallenUnitKeepsOnlyItsRebirthShield()
	{
		UnitParameter unit = Player(300, 1000, 100);
		unit.Damaged(500, false);
		Assert.Equal(1u, unit.Hp);
		Assert.True(unit.IsAlive());

		unit.AddBuff(Effect(71, 2));
		unit.AddBuff(Effect(101, 3, 50));
		unit.AddDebuff(Effect(121, 3, 30));
		unit.Damaged(5);
		Assert.True(unit.IsDead());
		Assert.Single(unit.Buffs);
		Assert.True(unit.HasShieldRebirth());
		Assert.Empty(unit.Debuffs);
		Assert.Equal(100u, unit.AttributeInfo.Atk);
	}
}

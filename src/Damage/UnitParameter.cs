/*
 * Tracks one battle unit's HP and its buff and debuff lists, and derives its current stats from an
 * unchanged base copy. Every change to either list goes through AddBuff, AddDebuff, RemoveBuff,
 * RemoveDebuff or UpdateBuffsAndDebuffs, which edit the list and then rebuild AttributeInfo from
 * BaseAttributeInfo. The rebuild applies debuffs first and buffs second, so caps and floors depend
 * on that order. UpdateBuffsAndDebuffs is the per-turn tick: it runs heal-over-time and
 * damage-over-time effects, counts down durations, drops expired entries and applies the net HP
 * change. Death strips every effect except the type 71 buff and resets stats to the base copy.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Damage
{
	/// <summary>
	/// ダメージに関わるユニットの情報
	/// </summary>
	public class UnitParameter
	{
		/** 補正計算で共通に使う区分（DamageScaleの斬・突・打） */
		public const byte CATEGORY_ATTACK = 1;
		public const byte CATEGORY_MIRACLE = 2;
		public const byte CATEGORY_DEFENSE = 3;
		/** 全種族・全属性（補正なし） */
		public const byte SPACES_ALL = 0;
		public const byte ELEMENT_ALL = 0;

		public byte LocalNpcId { get; private set; }
		/// <summary>
		/// Derived stats, rebuilt from BaseAttributeInfo each time a buff or debuff list changes;
		/// the stat getters below read from this one.
		/// </summary>
		public AttributeInfo AttributeInfo { get; private set; }
		/// <summary>
		/// Unbuffed stats given to the constructor; the code here never writes to them, so every
		/// rebuild starts from the same numbers.
		/// </summary>
		public AttributeInfo BaseAttributeInfo { get; private set; }
		public uint Hp { get; private set; }
		/// <summary>
		/// These hold the caller's list objects, so adding or removing effects here also changes
		/// the lists the caller passed in.
		/// </summary>
		public IList<BuffAndDebuffParameter> Buffs { get; set; }
		public IList<BuffAndDebuffParameter> Debuffs { get; set; }
		public RelapseResistanceManager RelapseResistanceManager { get; private set; }

		/// <summary>
		/// Each getter reads the derived AttributeInfo, so the values already include active buffs
		/// and debuffs.
		/// </summary>
		public uint MaxHp { get { return AttributeInfo.MaxHp; } }
		public uint Atk { get { return AttributeInfo.Atk; } }
		public uint Def { get { return AttributeInfo.Def; } }
		public ushort Accuracy { get { return AttributeInfo.Accuracy; } }
		public ushort Evasion { get { return AttributeInfo.Evasion; } }
		public ushort Critical { get { return AttributeInfo.Critical; } }
		public ushort CriticalDamageProbability { get { return AttributeInfo.CriticalDamageProbability; } }
		public ushort Technique { get { return AttributeInfo.Technique; } }
		public ushort Fire { get { return AttributeInfo.Fire; } }
		public ushort Water { get { return AttributeInfo.Water; } }
		public ushort Tree { get { return AttributeInfo.Tree; } }
		public ushort Light { get { return AttributeInfo.Light; } }
		public ushort Dark { get { return AttributeInfo.Dark; } }
		public byte Bleed { get { return AttributeInfo.Bleed; } }
		public byte Poison { get { return AttributeInfo.Poison; } }
		public byte Taunt { get { return AttributeInfo.Taunt; } }
		public byte Conversion { get { return AttributeInfo.Conversion; } }
		public byte Sleep { get { return AttributeInfo.Sleep; } }
		public byte Stun { get { return AttributeInfo.Stun; } }
		public byte Vaporize { get { return AttributeInfo.Vaporize; } }
		public byte Tiredness { get { return AttributeInfo.Tiredness; } }
		public byte TirednessOfTime { get { return AttributeInfo.TirednessOfTime; } }
		public byte StatusDown { get { return AttributeInfo.StatusDown; } }
		public byte ElementDown { get { return AttributeInfo.ElementDown; } }
		public byte VectorTolerance { get { return AttributeInfo.VectorTolerance; } }
		public byte BlockHeal { get { return AttributeInfo.BlockHeal; } }
		public byte WeaknessDown { get { return AttributeInfo.LoweringWeakness; } }

		public UnitParameter(
			byte localNpcId,
			uint hp,
			AttributeInfo attributeInfo,
			IList<BuffAndDebuffParameter> buffs,
			IList<BuffAndDebuffParameter> debuffs,
			RelapseResistanceManager relapseResistanceManager
		)
		{
			this.LocalNpcId = localNpcId;
			this.Hp = hp;
			// Hp is stored as given and is not clamped to MaxHp here.
			this.BaseAttributeInfo = attributeInfo;
			this.Buffs = buffs;
			this.Debuffs = debuffs;
			this.RelapseResistanceManager = relapseResistanceManager;

			// Must run after both lists are assigned, because the rebuild walks Buffs and Debuffs.
			this.UpdateAttributeInfo();
		}

		/// <summary>
		/// 初期状態からバフ、デバフをかけ直す
		/// </summary>
		private void UpdateAttributeInfo()
		{
			// Copies the base first so repeated rebuilds never pile effects onto a stat that
			// already has them. Debuffs run before buffs: with base Atk 99000, debuff 121 of 5000
			// and buff 101 of 10000, the result is 94000 then 99999 (capped); in the other order
			// it would be 99999 then 94999.
			AttributeInfo = BaseAttributeInfo.Duplicate();
			this.ApplyDebuff();
			this.ApplyBuff();
		}

		/// <summary>
		/// バフをパラメーターに反映する。
		/// </summary>
		private void ApplyBuff()
		{
			foreach (var buff in Buffs)
			{
				this.UpdateAttribute(buff.EffectType, buff.Arg1);
			}
		}
		/// <summary>
		/// デバフをパラメーターに反映する。
		/// </summary>
		private void ApplyDebuff()
		{
			foreach (var debuff in Debuffs)
			{
				this.UpdateAttribute(debuff.EffectType, debuff.Arg1);
			}
		}
		/// <summary>
		/// パラメーターを更新する。
		/// </summary>
		/// <param name="effectType">効果タイプ</param>
		/// <param name="arg">効果値</param>
		private void UpdateAttribute(byte effectType, uint arg)
		{
			//強化はMin、弱化はMaxで計算します
			//Maxを考慮しているのは、攻撃力強化が2つ乗っていた時に攻撃力が999で止まる仕様に合わせたためです

			//範囲外
			if((effectType < 100 ||  113 < effectType ) && (effectType < 120 || 133 < effectType))
			{
				// Only codes 100–113 (raises) and 120–133 (drops) change stats; shields, HoT, DoT
				// and all other codes are ignored here.
				return;
			}

			switch (effectType){
				//能力上昇buff
				case 100:
					// Players (ids 1–9) cap max HP at 99999, and any other unit caps it at
					// 16777215.
					AttributeInfo.MaxHp = CompatibleMath.Min(AttributeInfo.MaxHp + arg, this.IsPlayer() ? 99999U : 16777215U);
					break;
				case 101:
				case 150:
					AttributeInfo.Atk = CompatibleMath.Min(AttributeInfo.Atk + arg, 99999U);
					break;
				case 102:
					AttributeInfo.Def = CompatibleMath.Min(AttributeInfo.Def + arg, 99999U);
					break;
				case 103:
					AttributeInfo.Accuracy = (ushort)CompatibleMath.Min(AttributeInfo.Accuracy + arg, 9999U);
					break;
				case 104:
					AttributeInfo.Evasion = (ushort)CompatibleMath.Min(AttributeInfo.Evasion + arg, 9999U);
					break;
				case 105:
					AttributeInfo.Critical = (ushort)CompatibleMath.Min(AttributeInfo.Critical + arg, 9999U);
					break;
				case 106:
					AttributeInfo.CriticalDamageProbability = (ushort)CompatibleMath.Min(AttributeInfo.CriticalDamageProbability + arg, 9999U);
					break;
				case 107:
					AttributeInfo.Technique = (ushort)CompatibleMath.Min(AttributeInfo.Technique + arg, 9999U);
					break;
				// Code 108 is accepted by the range check but changes no stat.
				case 108:
					break;
				case 109:
					AttributeInfo.Fire = (ushort)CompatibleMath.Min(AttributeInfo.Fire + arg, 9999U);
					break;
				case 110:
					AttributeInfo.Water = (ushort)CompatibleMath.Min(AttributeInfo.Water + arg, 9999U);
					break;
				case 111:
					AttributeInfo.Tree = (ushort)CompatibleMath.Min(AttributeInfo.Tree + arg, 9999U);
					break;
				case 112:
					AttributeInfo.Light = (ushort)CompatibleMath.Min(AttributeInfo.Light + arg, 9999U);
					break;
				case 113:
					AttributeInfo.Dark = (ushort)CompatibleMath.Min(AttributeInfo.Dark + arg, 9999U);
					break;
				//能力下降debuff
				case 120:
					// Subtraction is done in long so a large arg goes below zero instead of
					// wrapping as uint, and the result is then floored at 1.
					AttributeInfo.MaxHp = (uint)CompatibleMath.Max((long)AttributeInfo.MaxHp - arg, 1L);
					break;
				case 121:
					AttributeInfo.Atk = (uint)CompatibleMath.Max((long)AttributeInfo.Atk - arg, 1L);
					break;
				case 122:
					AttributeInfo.Def = (uint)CompatibleMath.Max((long)AttributeInfo.Def - arg, 1L);
					break;
				case 123:
					AttributeInfo.Accuracy = (ushort)CompatibleMath.Max((long)AttributeInfo.Accuracy - arg, 1L);
					break;
				case 124:
					AttributeInfo.Evasion = (ushort)CompatibleMath.Max((long)AttributeInfo.Evasion - arg, 1L);
					break;
				case 125:
					AttributeInfo.Critical = (ushort)CompatibleMath.Max((long)AttributeInfo.Critical - arg, 1L);
					break;
				case 126:
					// This stat alone floors at 0; every other lowered stat floors at 1.
					AttributeInfo.CriticalDamageProbability = (ushort)CompatibleMath.Max((long)AttributeInfo.CriticalDamageProbability - arg, 0L);
					break;
				case 127:
					AttributeInfo.Technique = (ushort)CompatibleMath.Max((long)AttributeInfo.Technique - arg, 1L);
					break;
				// Code 128 is accepted by the range check but changes no stat.
				case 128:
					break;
				case 129:
					AttributeInfo.Fire = (ushort)CompatibleMath.Max((long)AttributeInfo.Fire - arg, 1L);
					break;
				case 130:
					AttributeInfo.Water = (ushort)CompatibleMath.Max((long)AttributeInfo.Water - arg, 1L);
					break;
				case 131:
					AttributeInfo.Tree = (ushort)CompatibleMath.Max((long)AttributeInfo.Tree - arg, 1L);
					break;
				case 132:
					AttributeInfo.Light = (ushort)CompatibleMath.Max((long)AttributeInfo.Light - arg, 1L);
					break;
				case 133:
					AttributeInfo.Dark = (ushort)CompatibleMath.Max((long)AttributeInfo.Dark - arg, 1L);
					break;
				default:
					break;
			}
		}

		#region system

		/// <summary>
		/// プロテクトシールドを持っているか
		/// </summary>
		/// <returns>プロテクトシールドの有無</returns>
		public bool HasShieldProtect()
		{
			// Shield codes 70–76 are all checked only against Buffs; 71 is the one Die keeps.
			return HasShield(70);
		}
		/// <summary>
		/// カウンターシールドを持っているか
		/// </summary>
		/// <returns>カウンターシールドの有無</returns>
		public bool HasShieldCounter()
		{
			return HasShield(72);
		}
		/// <summary>
		/// 回復シールドを持っているか
		/// </summary>
		/// <returns>回復シールドの有無</returns>
		public bool HasShieldHeal()
		{
			return HasShield(73);
		}

		/// <summary>
		/// ドットシールドを持っているか
		/// </summary>
		/// <returns>ドットシールドの有無</returns>
		public bool HasShieldDot()
		{
			return HasShield(74);
		}
		/// <summary>
		/// 異常ガードを持っているか
		/// </summary>
		/// <returns>異常ガードの有無</returns>
		public bool HasShieldAbnormal()
		{
			return HasShield(75);
		}
		/// <summary>
		/// スタン耐性を持っているか
		/// </summary>
		/// <returns>スタン耐性の有無</returns>
		public bool HasShieldStun()
		{
			return HasShield(76);
		}
		/// <summary>
		/// 起死回生を持っているか
		/// </summary>
		/// <returns>起死回生の有無</returns>
		public bool HasShieldRebirth()
		{
			return HasShield(71);
		}
		/// <summary>
		/// 指定されたシールドを持っているか
		/// </summary>
		/// <param name="effectType">シールドの種類</param>
		/// <returns>シールドの有無</returns>
		private bool HasShield(byte effectType)
		{
			// Returns true on the first buff with the code, whatever its remaining turns.
			foreach(var buff in Buffs)
			{
				if(buff.EffectType == effectType)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// 転換されているか
		/// </summary>
		/// <returns> 転換されているかどうか </returns>
		public bool HasConversion()
		{
			foreach (var debuff in Debuffs)
			{
				// Code 61 can be held by several debuffs at once (AddDebuff stacks it), and any
				// one of them counts.
				if (debuff.EffectType == 61U)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 指定されたバフの強化倍率を返す
		/// </summary>
		public uint Power(byte effectType)
		{
			// Returns Arg1 of the first matching buff only; returns 0 when none matches.
			foreach(var buff in Buffs)
			{
				if (buff.EffectType == effectType)
				{
					return buff.Arg1;
				}
			}
			return 0;
		}

		/// <summary>
		/// 計算された弱点倍率を返す
		/// </summary>
		public double getCalclatedWeaknessDown()
		{
			var down = 1.0;
			foreach (var debuff in Debuffs)
			{
				if (debuff.EffectType == 141)
				{
					// Each type 141 debuff scales the multiplier, and the result is floored at
					// 0.5: two debuffs with Arg1 30 give 0.7 × 0.7 = 0.49, which becomes 0.5.
					down *= 1 - debuff.Arg1 / 100.0;
				}
			}
			return CompatibleMath.Max(down, 0.5);
		}

		/// <summary>
		/// 疲労度の合計を返す
		/// </summary>
		public byte getSumOfTirednessOfTime()
		{
			byte result = 0;
			foreach(var debuff in Debuffs)
			{
				if (debuff.EffectType == 69)
				{
					// Adds Arg1 of every type 69 debuff, casting back to byte after each addition.
					result = (byte)(result + debuff.Arg1);
				}
			}
			return result;
		}

		/// <summary>
		/// 指定されたEffectTypeのバフに、逆順でアクセスする。
		/// Linqを使いたかったがサーバー側ではLinqが非対応のようだ
		/// </summary>
		/// <param name="effectTypes">バフ</param>
		/// <returns>バフの逆順スタック</returns>
		public Stack<BuffAndDebuffParameter> SelectBuffs(IList<byte> effectTypes)
		{
			var stack = new Stack<BuffAndDebuffParameter>();
			foreach(var buff in Buffs)
			{
				if (effectTypes.Contains(buff.EffectType))
				{
					// Buffs are pushed in list order, so popping returns the most recently added
					// match first.
					stack.Push(buff);
				}
			}
			return stack;
		}
		/// <summary>
		/// 指定されたEffectTypeのデバフに、逆順でアクセスする。
		/// Linqを使いたかったがサーバー側ではLinqが非対応のようだ
		/// </summary>
		/// <param name="effectTypes">デバフ</param>
		/// <returns>デバフの逆順スタック</returns>
		public Stack<BuffAndDebuffParameter> SelectDebuffs(IList<byte> effectTypes)
		{
			var stack = new Stack<BuffAndDebuffParameter>();
			foreach (var debuff in Debuffs)
			{
				if (effectTypes.Contains(debuff.EffectType))
				{
					stack.Push(debuff);
				}
			}
			return stack;
		}

		/// <summary>
		/// バフを付け足す
		/// 優先度を考慮し、パラメーターを更新する
		/// </summary>
		/// <param name="added">バフ</param>
		/// <returns>付け足せたかどうか</returns>
		public bool AddBuff(BuffAndDebuffParameter added)
		{
			// Shield codes 70–76 keep one entry per code: an existing one with more turns left
			// rejects the new one, and otherwise the last matching entry is replaced.
			if(70 <= added.EffectType && added.EffectType <= 76)
			{
				//同じのをチェックする
				//残ターンが長い方を付与する。同じなら上書き
				//同じ種類のシールドがあれば消す
				BuffAndDebuffParameter current = null;
				foreach(var buff in Buffs)
				{
					if (buff.EffectType != added.EffectType)
					{
						continue;
					}
					if (buff.ActionCount > added.ActionCount)
					{
						// Returning before any list change leaves stats and HP untouched when the
						// shield is rejected.
						return false;
					}
					current = buff;
				}
				if (current != null)
				{
					// The old shield is removed before the size check below, so a replacement
					// never pushes out a different buff.
					Buffs.Remove(current);
				}
			}
			else if(added.EffectType == 40 || (100 <= added.EffectType && added.EffectType <= 113))
			{
				//優先度は考慮しない
				//加算するからね
			}
			else
			{
				// Only shields, HoT (40) and stat raises (100–113) may be added; any other code
				// throws and leaves the list unchanged.
				throw new System.Exception("Unknown EffectType " + added.EffectType);
			}

			//最大４つなので、4つ以上なら消す
			if(Buffs.Count >= 4)
			{
				// The list holds at most four entries; index 0 is the oldest one appended, so it
				// is dropped to make room.
				Buffs.RemoveAt(0);
			}
			Buffs.Add(added);
			// The rebuild must come before the heal so the raised MaxHp is in place when Hp is
			// added and clamped.
			this.UpdateAttributeInfo();
			if(added.EffectType == 100)
			{
				// A max HP raise also heals by Arg2, clamped to the new MaxHp by Healed.
				this.Healed(added.Arg2);
			}
			return true;
		}
		
		/// <summary>
		/// バフを解除
		/// </summary>
		/// <param name="effectType"></param>
		/// <param name="actionCount"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		public void RemoveBuff(byte effectType, byte? actionCount = null, uint? arg1 = null, uint? arg2 = null)
		{
			BuffAndDebuffParameter hit = null;
			foreach (var buff in Buffs)
			{
				if (buff.EffectType != effectType)
				{
					continue;
				}
				// Each optional filter is skipped when null; with every filter null the first buff
				// of the code is removed.
				if (actionCount != null && (buff.ActionCount != actionCount || actionCount == null))
				{
					continue;
				}
				if (arg1 != null && (buff.Arg1 != arg1 || arg1 == null))
				{
					continue;
				}
				if (arg2 != null && (buff.Arg2 != arg2 || arg2 == null))
				{
					continue;
				}
				hit = buff;
				// Only the first matching entry is removed, even when several match.
				break;
			}
			if(hit == null)
			{
				return;
			}
			Buffs.Remove(hit);
			this.UpdateAttributeInfo();
			if(effectType == 100)
			{
				// Removing a max HP raise lowers MaxHp, and Healed(0) pulls Hp down to it if
				// needed.
				this.Healed(0);
			}
		}
		/// <summary>
		/// デバフを解除
		/// </summary>
		/// <param name="effectType"></param>
		/// <param name="actionCount"></param>
		/// <param name="arg1"></param>
		/// <param name="arg2"></param>
		public void RemoveDebuff(byte effectType, byte? actionCount = null, uint? arg1 = null, uint? arg2 = null)
		{

			BuffAndDebuffParameter hit = null;
			foreach (var debuff in Debuffs)
			{
				if (debuff.EffectType != effectType)
				{
					continue;
				}
				if (actionCount != null && (debuff.ActionCount != actionCount || actionCount == null))
				{
					continue;
				}
				if (arg1 != null && (debuff.Arg1 != arg1 || arg1 == null))
				{
					continue;
				}
				if (arg2 != null && (debuff.Arg2 != arg2 || arg2 == null))
				{
					continue;
				}
				hit = debuff;
				break;
			}
			if (hit == null)
			{
				return;
			}
			// Only one debuff is removed; after the rebuild, Hp is not re-clamped here.
			Debuffs.Remove(hit);
			this.UpdateAttributeInfo();
		}


		/// <summary>
		/// デバフを付け足す
		/// 優先度を考慮し、パラメーターを更新する
		/// </summary>
		/// <param name="added">デバフ</param>
		/// <returns>付け足せたかどうか</returns>
		public bool AddDebuff(BuffAndDebuffParameter added)
		{
			// DoT (10), code 20 and stat drops (120–133) stack freely, limited only by the
			// four-entry cap.
			if(added.EffectType == 10 || added.EffectType == 20 ||
				(120 <= added.EffectType && added.EffectType <= 133))
			{
				//加算するので、優先度を考慮しない
			}
			else if(added.EffectType == 60)
			{
				BuffAndDebuffParameter current = null;
				foreach(var debuff in Debuffs)
				{
					if (debuff.EffectType != added.EffectType)
					{
						continue;
					}
					// Code 60 keeps one entry per lane: an existing debuff whose Arg1 maps to the
					// same Util.ToLane value is replaced without comparing turns.
					if (Util.ToLane((byte)debuff.Arg1) != Util.ToLane((byte)added.Arg1))
					{
						continue;
					}
					current = debuff;
					break;
				}
				if(current != null)
				{
					Debuffs.Remove(current);
				}
			}
			else if(added.EffectType == 61)
			{
				//4つまで同時に重複できるので、優先度を考慮しない
			}
			else if(added.EffectType == 62 || added.EffectType == 63)
			{
				//一つだけしか強制されないため、優先度を考慮する
				BuffAndDebuffParameter current = null;
				foreach (var debuff in Debuffs)
				{
					if (debuff.EffectType != added.EffectType)
					{
						continue;
					}
					// Codes 62 and 63 compare only against the first matching entry; if it has
					// more turns left, the new one is rejected and nothing changes.
					if (debuff.ActionCount > added.ActionCount)
					{
						return false;
					}
					current = debuff;
					break;
				}
				if (current != null)
				{
					Debuffs.Remove(current);
				}
			}
			else if (added.EffectType == 69 || added.EffectType == 140 || added.EffectType == 141)
			{
				//加算しないため、優先度を考慮しない
			}
			else
			{
				// Any code not listed above throws before the list is touched.
				throw new System.Exception("Unknown EffectType " + added.EffectType);
			}

			//4つ以上ならDebuffsリストからDebuffを消す
			if (Debuffs.Count >= 4)
			{
				// Same four-entry cap as buffs: the oldest appended debuff is dropped first.
				Debuffs.RemoveAt(0);
			}
			Debuffs.Add(added);
			this.UpdateAttributeInfo();
			if(added.EffectType == 120)
			{
				// A max HP drop may leave Hp above the new MaxHp, so Healed(0) clamps it.
				this.Healed(0);
			}
			return true;
		}

		/// <summary>
		/// 全てのdebuffにある回復量調整の割合を返す
		/// </summary>
		public double HealCorrection
		{
			get
			{
				double healCorrection = 1.0;
				foreach (var debuff in Debuffs)
				{
					if (debuff.EffectType == 140)
					{
						// Uses Arg2 of each type 140 debuff: Arg2 25 and Arg2 50 give 0.75 × 0.5 =
						// 0.375.
						healCorrection *= 1 - debuff.Arg2 / 100.0;
					}
				}
				return healCorrection;
			}
		}

		/// <summary>
		/// ターンの更新。
		/// bufffdebuffの更新。行動後に呼ばないとだめだろうな
		/// </summary>
		/// <param name="damageInfo">ダメージ計算時に情報を伝えるためのオブジェクト</param>
		/// <returns>ストップ回復量</returns>
		public uint UpdateBuffsAndDebuffs(DamageInfo damageInfo)
		{
			// Total Arg2 from DoT and code 20 debuffs, returned to the caller and not applied to
			// Hp here.
			uint healForStopDisease = 0;
			// Net HP change for this tick: positive is damage, negative is healing.
			long healOrDamage = 0;

			/* エフェクトタイプ40の実装 */
			var buffsForRemove = new List<BuffAndDebuffParameter>();
			foreach (var buff in Buffs)
			{
				switch (buff.EffectType)
				{
					//HoT
					case 40:
						//補正込みの回復量
						var about = CompatibleMath.Truncate(buff.Arg1 * this.HealCorrection);
						damageInfo.AddDotAndHot(LocalNpcId, about, buff.EffectType, 0);
						healOrDamage -= about;
						break;
					default:
						break;
				}

				// Each buff loses one turn after its effect, so a buff with one turn left still
				// acts on this tick and then expires.
				buff.ActionCount--;
				if (buff.ActionCount <= 0)
				{
					buffsForRemove.Add(buff);
				}
			}

			//ゴミを消す
			foreach (var buffForRemove in buffsForRemove)
			{
				// Expired entries are collected first and removed after the loop, because removing
				// during a foreach over the list is not allowed.
				Buffs.Remove(buffForRemove);
			}

			/* エフェクトタイプ 10 20の実装 */
			var debuffsForRemove = new List<BuffAndDebuffParameter>();
			foreach (var debuff in Debuffs)
			{
				switch (debuff.EffectType)
				{
					//治療省
					case 20:
						// Arg1 counts toward this tick's damage.
						healOrDamage += debuff.Arg1;
						healForStopDisease += debuff.Arg2;
						//ストップダメージのため、ダメージとしての処理はしない
						damageInfo.AddDotAndHot(LocalNpcId, debuff.Arg1, debuff.EffectType, debuff.Arg2);
						break;
					//ドット
					case 10:
						healOrDamage += debuff.Arg1;
						healForStopDisease += debuff.Arg2;
						damageInfo.AddDotAndHot(LocalNpcId, debuff.Arg1, debuff.EffectType, debuff.Arg2);
						break;
					default:
						break;
				}

				debuff.ActionCount--;
				if (debuff.ActionCount <= 0)
				{
					debuffsForRemove.Add(debuff);
				}
			}
			//ゴミを消す
			foreach (var debuffForRemove in debuffsForRemove)
			{
				Debuffs.Remove(debuffForRemove);
			}
			//スキル依存の、ダメージにも回復にも使われるHot/Dotダメージを処理する
			//正数ならdamage負数ならHOT
			if (healOrDamage > 0)
			{
				if(this.IsAlive())
				{
					// Over-time damage never kills (Damaged with deadable false) and is skipped
					// for a unit already at 0 HP.
					Damaged((uint)healOrDamage, false);
				}
			}
			else
			{
				// A net of exactly 0 also comes here and heals 0, which only clamps Hp.
				Healed((uint)-healOrDamage);
			}

			//buffと,debuffが入れ替わっているので、元に戻す
			UpdateAttributeInfo();
			Healed(0);

			return healForStopDisease;
		}

		/// <summary>
		/// ダメージを受けた時にHPを更新する
		/// </summary>
		/// <param name="value">ダメージ</param>
		/// <param name="deadable">死亡可能か</param>
		public void Damaged(uint value, bool deadable = true)
		{
			var afterHp = (long)Hp - value;
			// The floor is 0 when the hit can kill and 1 otherwise. With Hp 30 and value 50,
			// deadable leaves 0 and calls Die, while non-deadable leaves 1.
			Hp = afterHp >= (deadable ? 0 : 1) ? (uint)(afterHp) : (deadable ? (uint)0 : (uint)1);
			if (IsDead())
			{
				// Die resets effects but leaves Hp at 0, so the unit stays dead unless healed
				// later.
				Die();
			}
		}

		/// <summary>
		/// 死んだ時の処理。起死回生を発動させる
		/// </summary>
		private void Die()
		{
			//起死回生を発動させる
			List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
			foreach (var buff in Buffs)
			{
				if (buff.EffectType == 71)
				{
					buffs.Add(buff);
				}
			}
			// Only type 71 buffs survive death, and the lists are replaced with new objects, so
			// the caller's original lists are no longer shared.
			Buffs = buffs;
			Debuffs = new List<BuffAndDebuffParameter>();
			// Stats go back to a plain base copy with no rebuild; since code 71 changes no stat,
			// this matches what a rebuild would give.
			this.AttributeInfo = BaseAttributeInfo.Duplicate();
		}

		/// <summary>
		/// 回復による更新
		/// </summary>
		/// <param name="value">回復量</param>
		public void Healed(uint value)
		{
			// Healing is clamped to the current derived MaxHp, so it must run after any rebuild
			// that changes MaxHp.
			Hp = Hp + value;
			if (Hp > MaxHp)
			{
				Hp = MaxHp;
			}
		}
		#endregion

		#region ability
		public bool IsPlayer()
		{
			// Ids 1–9 are players and every other id is an enemy; this also picks the max HP cap
			// in UpdateAttribute.
			return 1 <= LocalNpcId && LocalNpcId <= 9;
		}

		public bool IsEnemy()
		{
			return !IsPlayer();
		}
		/// <summary>
		/// 生存しているかどうか
		/// </summary>
		public bool IsAlive()
		{
			return Hp != 0;
		}

		public bool IsDead()
		{
			return !IsAlive();
		}
		/// <summary>
		/// 睡眠状態かどうか
		/// </summary>
		/// <returns></returns>
		public bool IsSleep()
		{
			foreach(var debuff in Debuffs)
			{
				// Sleep is debuff code 62 and stun is code 63; AddDebuff keeps at most one of
				// each.
				if(debuff.EffectType == 62)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// スタン状態かどうか
		/// </summary>
		/// <returns></returns>
		public bool IsStun()
		{
			foreach (var debuff in Debuffs)
			{
				if (debuff.EffectType == 63)
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// 適切な攻撃を行えるかどうか
		/// </summary>
		/// <returns>行動できるかどうか</returns>
		public virtual bool IsAttackable()
		{
			// Virtual so that subclasses can add more conditions for acting.
			return IsAlive() && !IsSleep() && !IsStun();
		}

		/// <summary>
		/// ＨＰの割合
		/// </summary>
		public double HpRatio
		{
			get
			{
                // MaxHp is read from the derived stats, so buffs and debuffs that change max HP
                // change this ratio.
                return Hp / (double)MaxHp;
			}
		}
		#endregion

		#region effect column
		public ushort ElementValue(byte element)
		{
			// Elements 1–5 map to the five element stats; any other value returns 1.
			switch(element)
			{
				case 1:
					return AttributeInfo.Fire;
				case 2:
					return AttributeInfo.Water;
				case 3:
					return AttributeInfo.Tree;
				case 4:
					return AttributeInfo.Light;
				case 5:
					return AttributeInfo.Dark;
				default:
					return 1;
			}
		}
		/// <summary>
		/// 指定されたカラムの値を返す
		/// </summary>
		/// <param name="effectType"></param>
		/// <returns></returns>
		public uint EffectColumnValue(byte effectType)
		{
			// Raise and drop codes share one base value: 101 and 121 both return the unbuffed Atk.
			// Codes not listed, including 108 and 128, throw.
			switch (effectType)
			{
				case 100:
					return BaseAttributeInfo.MaxHp;
				case 120:
					return BaseAttributeInfo.MaxHp;
				case 101:
				case 150:
					return BaseAttributeInfo.Atk;
				case 121:
					return BaseAttributeInfo.Atk;
				case 102:
					return BaseAttributeInfo.Def;
				case 122:
					return BaseAttributeInfo.Def;
				case 103:
					return BaseAttributeInfo.Accuracy;
				case 123:
					return BaseAttributeInfo.Accuracy;
				case 104:
					return BaseAttributeInfo.Evasion;
				case 124:
					return BaseAttributeInfo.Evasion;
				case 105:
					return BaseAttributeInfo.Critical;
				case 125:
					return BaseAttributeInfo.Critical;
				case 106:
					return BaseAttributeInfo.CriticalDamageProbability;
				case 126:
					return BaseAttributeInfo.CriticalDamageProbability;
				case 107:
					return BaseAttributeInfo.Technique;
				case 127:
					return BaseAttributeInfo.Technique;
				case 109:
					return BaseAttributeInfo.Fire;
				case 129:
					return BaseAttributeInfo.Fire;
				case 110:
					return BaseAttributeInfo.Water;
				case 130:
					return BaseAttributeInfo.Water;
				case 111:
					return BaseAttributeInfo.Tree;
				case 131:
					return BaseAttributeInfo.Tree;
				case 112:
					return BaseAttributeInfo.Light;
				case 132:
					return BaseAttributeInfo.Light;
				case 113:
					return BaseAttributeInfo.Dark;
				case 133:
					return BaseAttributeInfo.Dark;

				default:
					throw new System.Exception("invalid effectType. " + effectType);
			}
		}
		#endregion
	}
}

/////////////////////////////////////////////////////////////////////////
//
//  ユニットの共通パラメータクラス.
//  プレイヤーだろうが敵だろうが設定する可能性があるパラメータを明文化しておく場所。
//
/////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;

namespace LANRIVEX.Units
{
    /// <summary>
    /// パラメータ.
    /// </summary>
	public class UnitParam
	{
		//HP.
		public UInt32 Hp { get; set; }
		//名前.
		public string Name { get; set; }
		//クラスコード.
		public eCLASS ClassCode{ get; set; }
		//属性パラメータ.
        public UnitAttributes Attributes;

		//地域グループ.
		public Byte RegionGroup { get; protected set; }
		//NPC種別.
		public eNPCTYPE NpcType { get; protected set; }
		//攻撃範囲.
		public eREACHLANE ReachLane { get; protected set; }

		//エネミー専用.

		//属性.
		public Byte Element { get; protected set; }
		//種別.
		public eSPECIES Species { get; protected set; }
		//状態異常種別.
		public eWEAKNESSSTAT WeaknessStat { get; protected set; }
		//ダメージ連結率.
		public Byte DamageSyncRatio { get; protected set; }
		//スリープ回復率.
		public Byte FaintRecover { get; protected set; }
		//ドロップするアイテム数.
		public byte DropNum { get; set; }


		//戦闘中の変化.

		//現在付けてるBUFF.
		public List<Buff> Buffs = new List<Buff>();
		//現在付けてるDeBUFF.
		public List<DeBuff> Debuffs = new List<DeBuff>();

		//CHARA専用
		public eWEAKNESSSTAT NowWeakStat;
		/// <summary>
		/// Tiredness as a byte; LeftTiredRatio divides it by 100, so 40 gives 0.4.
		/// </summary>
		public byte NowTiredness;
		/// <summary>
		/// SetMonsterParam resets this to 0; no other method in this class changes it.
		/// </summary>
		public byte NowFaintTurn;

		/// <summary>
		/// 指定したeffectが付与されているかを返す.
		/// </summary>
		/// <param name="effect">効果の種類.</param>
		public bool IsBuff(eEFFECTTYPE effect)
		{
			// Matches on effect type alone, so a type with several stacked entries also answers
			// true.
			return Buffs.Exists(tmp => tmp.m_effecttype == effect);
		}

		/// <summary>
		/// 指定したeffectが付与されているかを返す.
		/// </summary>
		/// <param name="effect">効果の種類.</param>
		public bool IsDeBuff(eEFFECTTYPE effect)
		{
			return Debuffs.Exists(tmp => tmp.m_effecttype == effect);
		}

		/// <summary>
		/// BUFF・DEBUFFの残りの装填数を取得
		/// </summary>
		public byte LeftBuffs()
		{
			// Active buffs plus debuffs, cast to byte.
			return (byte)(Buffs.Count + Debuffs.Count);
		}

		/// <summary>
		/// プロテクト系BUFF付加.
		/// </summary>
		/// <param name="effect">効果の種類.</param>
		/// <param name="turn">ターン数.</param>
		/// <param name="uncancel">解除不可</param>
		public void AddShield(eEFFECTTYPE effect, byte turn, bool uncancel)
		{
			// Only one existing entry of this effect is checked. If its remaining turns are no
			// more than the new duration it is replaced; otherwise the call does nothing. Example:
			// a shield with 3 turns left ignores a new 2-turn shield but is replaced by a 5-turn
			// one.
			Buff old = Buffs.Find(tmp => tmp.m_effecttype == effect);
			if (old != null)
			{
				if (old.m_turn <= turn)
				{ // かけたのが残りターン数より長いならかけなおす
					Buffs.Remove(old);
				}
				else
				{
					return;
				}
			}

			// With four or more buffs already present, the one at index 0, the earliest added, is
			// dropped before the new one is appended.
			if (Buffs.Count >= 4)
			{
				Buffs.Remove(Buffs[0]);
			}

			Buff newBuff = new Buff();
			newBuff.m_effecttype = effect;
			newBuff.m_turn = turn;
			// Cancelable is the inverse of uncancel; BuffOff and DeBuffOff remove only cancelable
			// entries.
			newBuff.m_cancelable = uncancel ? false : true;

			Buffs.Add(newBuff);
		}

		/// <summary>
		/// 攻撃、回復したら効果が上がるBUFF付加.
		/// </summary>
		/// <param name="effect">効果の種類.</param>
		/// <param name="turn">ターン数.</param>
		/// <param name="isTarget">攻撃回復の効果対象か.</param>
		/// <param name="uncancel">解除不可</param>
		public void AddBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
		{
			// Unlike AddShield there is no duplicate check, so the same effect can appear several
			// times; only the drop of index 0 at four entries applies.
			if (Buffs.Count >= 4)
			{
				Buffs.Remove(Buffs[0]);
			}

			Buff newBuff = new Buff();
			newBuff.m_effecttype = effect;
			newBuff.m_turn = turn;
			newBuff.m_istarget = isTarget;
			newBuff.m_cancelable = uncancel ? false : true;

			Buffs.Add(newBuff);
		}

		/// <summary>
		/// 各種DEBUFF付加.
		/// </summary>
		/// <param name="effect">効果の種類.</param>
		/// <param name="turn">ターン数.</param>
		/// <param name="isTarget">攻撃回復の効果対象か.</param>
		/// <param name="uncancel">解除不可</param>
		public void AddDeBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
		{
			// Only taunt, sleep and stun use the replace-or-keep rule from AddShield; every other
			// debuff type is appended even when already present.
			switch (effect) {
				case eEFFECTTYPE.TAUNT_ON:
				case eEFFECTTYPE.SLEEP_ON:
				case eEFFECTTYPE.STUN_ON:
					DeBuff old = Debuffs.Find(tmp => tmp.m_effecttype == effect);
					if (old != null)
					{
						if (old.m_turn <= turn)
						{ // かけたのが残りターン数より長いならかけなおす
							Debuffs.Remove(old);
						}
						else
						{
							return ;
						}
					}
					break;
			}

			// Same cap as the buff list: at four or more entries, the oldest debuff is dropped
			// first.
			if (Debuffs.Count >= 4)
			{
				Debuffs.Remove(Debuffs[0]);
			}

			DeBuff newDeBuff = new DeBuff();
			newDeBuff.m_effecttype = effect;
			newDeBuff.m_turn = turn;
			newDeBuff.m_istarget = isTarget;
			newDeBuff.m_cancelable = uncancel ? false : true;

			Debuffs.Add(newDeBuff);
		}
		
			/// <summary>
		/// 付与してるBUFFが対象になるかを管理.
		/// </summary>
		public void BuffOff(List<LANRIVEX.Task.CommandSkillShieldInfo> offs)
		{
			// Each entry in offs names an effect type plus a turn count carried in m_damage, and
			// it removes cancelable buffs or debuffs whose type and remaining turns both match.
			// Matches are collected first and removed afterwards because a List cannot change
			// while it is being enumerated.
			List<Buff> del = new List<Buff>();
			foreach(Buff b in Buffs)
			{
				foreach(LANRIVEX.Task.CommandSkillShieldInfo sinfo in offs)
				{
					if(b.m_effecttype == sinfo.m_effecttype && b.m_turn == sinfo.m_damage && b.m_cancelable)
					{
						del.Add(b);
						// Takes the entry out of the caller's list; the break right after it stops
						// the inner loop before its enumerator advances again. Entries that
						// matched nothing stay in offs, and offs still holds them when the method
						// returns.
						offs.Remove(sinfo);
						break;
					}
				}
			}
			foreach(Buff b in del)
			{
				Buffs.Remove(b);
			}
			// Entries still in offs get one more search over the remaining buffs; this pass does
			// not remove them from offs, so the debuff pass can use them too.
			foreach(LANRIVEX.Task.CommandSkillShieldInfo sinfo in offs)
			{
				Buff target = Buffs.Find(tmp => tmp.m_effecttype == sinfo.m_effecttype && tmp.m_turn == sinfo.m_damage && tmp.m_cancelable );
				if(target!=null)Buffs.Remove(target); 
			}

			// Debuffs are matched the same way, using whatever entries the buff passes left in
			// offs.
			List<DeBuff> deldeb = new List<DeBuff>();
			foreach(DeBuff b in Debuffs)
			{
				foreach(LANRIVEX.Task.CommandSkillShieldInfo sinfo in offs)
				{
					if(b.m_effecttype == sinfo.m_effecttype && b.m_turn == sinfo.m_damage && b.m_cancelable)
					{
						deldeb.Add(b);
						offs.Remove(sinfo);
						break;
					}
				}
			}
			foreach(DeBuff b in deldeb)
			{
				Debuffs.Remove(b);
			}
		}

		/// <summary>
		/// 付与してるDEBUFFが対象になるかを管理.
		/// </summary>
		public void DeBuffOff(eEFFECTTYPE effect)
		{
			// Removes only the first cancelable debuff of this type; a non-cancelable one stays
			// even if it matches.
			DeBuff target = Debuffs.Find(tmp => tmp.m_effecttype == effect && tmp.m_cancelable);
			if (target != null)
			{
				Debuffs.Remove(target);
			}
		}

		/// <summary>
		/// 付与してるBUFFが対象になるかを管理.
		/// </summary>
		public void ShieldOff(eEFFECTTYPE effect)
		{
			// Unlike DeBuffOff, this ignores m_cancelable and removes the first buff of the type
			// regardless.
			Buff target = Buffs.Find(tmp => tmp.m_effecttype == effect);
			if (target != null)
			{
				Buffs.Remove(target);
			}
		}

		/// <summary>
		/// Buff情報に変更があるかチェック＆処理.
		/// </summary>
		public void CheckBuff(List<Buff> checks)
		{
			// The incoming list replaces Buffs when its length differs or when any position
			// differs in type, turns or cancelable. m_istarget is not compared, so a change in
			// that flag alone leaves Buffs untouched. Example: the same three effects with turns
			// 2,1,3 against 2,2,3 trigger replacement at index 1.
			bool replacement = false;
			int i = 0;
			if (checks.Count != Buffs.Count) {
				replacement = true;
			}
			else {
				// The counts are equal here, so indexing Buffs[i] in step with checks stays in
				// range.
				foreach (Buff b in checks) {
					if (b.m_effecttype != Buffs[i].m_effecttype) {
						replacement = true;
						break;
					}
					if (b.m_turn != Buffs[i].m_turn) {
						replacement = true;
						break;
					}
					if (b.m_cancelable != Buffs[i].m_cancelable) {
						replacement = true;
						break;
					}
					++i;
				}
			}

			if (replacement) {
				// Clearing and then re-adding keeps the order of checks, which the
				// position-by-position comparison above relies on.
				Buffs.Clear();
				foreach (Buff b in checks) {
					Buffs.Add(b);
				}
			}
		}

		/// <summary>
		/// DeBuff情報に変更があるかチェック＆処理.
		/// </summary>
		public void CheckDeBuff(List<DeBuff> checks)
		{
			bool replacement = false;
			int i = 0;
			// Same comparison and replacement as CheckBuff, applied to the debuff list.
			if (checks.Count != Debuffs.Count) {
				replacement = true;
			}
			else {
				foreach (DeBuff b in checks) {
					if (b.m_effecttype != Debuffs[i].m_effecttype) {
						replacement = true;
						break;
					}
					if (b.m_turn != Debuffs[i].m_turn) {
						replacement = true;
						break;
					}
					if (b.m_cancelable != Debuffs[i].m_cancelable) {
						replacement = true;
						break;
					}
					++i;
				}
			}

			if (replacement) {
				Debuffs.Clear();
				foreach (DeBuff b in checks) {
					Debuffs.Add(b);
				}
			}
		}

		/// <summary>
		/// 堅い状態の数を取得.
		/// </summary>
		public byte GetTiredShieldNum()
		{
			// Counts perfect, counter and stun shields, and each stacked copy counts.
			byte num = 0;
			foreach(Buff b in Buffs)
			{
				if(b.m_effecttype == eEFFECTTYPE.SHIELD_PERFECT || b.m_effecttype == eEFFECTTYPE.SHIELD_COUNTER || b.m_effecttype == eEFFECTTYPE.SHIELD_STUN) ++num;
			}
			return num;
		}
		
		/// <summary>
		/// 矢印の向きをみて適応BUFFの還元対象としてチェック.
		/// </summary>
		public bool IsTargetDeBuff(eEFFECTTYPE effecttype,byte before,out byte after)
		{
			// Scans from index before, skips other effect types and stops at the first debuff of
			// the requested type. It returns true if that debuff is flagged as a target and false
			// otherwise, and sets after past it either way so the caller can resume. Example: with
			// debuffs [A not target, B, A target], asking for A from 0 returns false with after 1;
			// from 1 it skips B and returns true with after 3. If nothing matches, after stays
			// equal to before.
			after = before;
			for(int i = before;i < Debuffs.Count;++i)
			{
				if(effecttype != Debuffs[i].m_effecttype) continue;	// 探してるのじゃないからskip
				if(effecttype == Debuffs[i].m_effecttype && Debuffs[i].m_istarget)
				{
					// 発見
					after = (byte)(i+1);	// 今見つけた場所の次から探してもらうためにserchposを１増やしておく.
					return true;
				}
				after = (byte)(i+1);	// 今見つけた場所の次から探してもらうためにserchposを１増やしておく.
				break;
			}
			return false;
		}

		/// <summary>
		/// BUFFターンを更新する.
		/// </summary>
		public void UpdateBuff()
		{
			// Each buff loses one turn per call; buffs at zero or below afterwards are collected
			// and removed in a second loop, since the list cannot change during foreach.
			List<Buff> del = new List<Buff>();
			foreach (Buff b in Buffs) {
				b.m_turn--;
				TriLogger.LogW("----buf:"+b.m_effecttype+","+b.m_turn);
                if (b.m_turn <= 0)
                {
                    del.Add(b);
                }
            }

            foreach (Buff n in del)
            {
                Buffs.Remove(n);
            }
        }

		/// <summary>
		/// DEBUFFターンを更新する.
		/// </summary>
		public void UpdateDeBuff()
		{
			// Same per-turn countdown and removal, applied to debuffs.
			List<DeBuff> del = new List<DeBuff>();
			foreach (DeBuff d in Debuffs) {
				d.m_turn--;
				TriLogger.LogW("----debuf:"+d.m_effecttype+","+d.m_turn);
                if (d.m_turn <= 0)
                {
                    del.Add(d);
                }
            }
            foreach (DeBuff n in del)
            {
                Debuffs.Remove(n);
            }
        }

		/// <summary>
		/// 復活BUFF以外のBUFFを解除する
		/// </summary>
		public void ClearAllBuff()
		{
			// The rebirth shield is kept so that Rebirth can still find and remove it after Dead
			// has cleared everything else.
			List<Buff> del = new List<Buff>();
			foreach(Buff buff in Buffs)
			{
				if(buff.m_effecttype == eEFFECTTYPE.SHIELD_REBIRTH)
					continue;
				del.Add(buff);
			}
			foreach(Buff buff in del)
			{
				Buffs.Remove(buff);
			}
		}

		/// <summary>
		/// 全DEBUFFを解除する
		/// </summary>
		public void ClearAllDeBuff()
		{
			Debuffs.Clear();
		}

        /// <summary>
        /// 地域かどうか.
        /// </summary>
        public bool IsRegion()
        {
            // Both REGION and REGION_SPARE count as regions.
            if (NpcType == eNPCTYPE.REGION) return true;
            if (NpcType == eNPCTYPE.REGION_SPARE) return true;
            return false;
        }

		/// <summary>
		/// プレイヤーのパラメータ設定.
		/// </summary>
		public void SetPlayerParam(CharacterRecord record)
		{
			// Copies only HP, name, class and attributes; the region, NPC and enemy-only
			// properties keep whatever values they held.
			Hp = record.Hp;
			Name = record.Name;
			ClassCode = record.ClassCode;
			Attributes = record.Attributes;
		}

		public void SetPlayerParam(LANRIVEX.Protocol.ProtocolCharacter record)
		{
			Hp = record.hp;
			Name = record.name;
			ClassCode = (eCLASS)record.classCode;
			// Attributes are built from the protocol's attribute info instead of being taken as an
			// existing object.
			Attributes = new UnitAttributes(record.attributeInfo);
		}

		/// <summary>
		/// プレイヤーのパラメータ設定(チュートリアル用).
		/// </summary>
		public void SetPlayerParam(TutorialPreset preset)
		{
			Hp = preset.max_hp;
			Name = string.Empty;
			// The class comes from the preset id modulo 3: 1 is knight, 2 is healer and 0 is
			// hunter. Example: id 4 gives 1, so KNIGHT; id 6 gives 0, so HUNTER.
			switch(preset.localNpcID % 3){
			case 1: 
				ClassCode = eCLASS.KNIGHT;
				break;
			case 2: 
				ClassCode = eCLASS.HEALER;
				break;
			default:
				ClassCode = eCLASS.HUNTER;
				break;
			}
			Attributes = new UnitAttributes(preset);
		}

		/// <summary>
		/// 敵のパラメータ設定.
		/// </summary>
		public void SetMonsterParam(LANRIVEX.Tables.Npc record)
		{
			// Attributes must be set first, because the next line takes Hp from its max_hp.
			Attributes = new UnitAttributes(record);
			Hp = Attributes.max_hp;
			Name = record.region_name_str_id;
			RegionGroup = record.regionGroup;
			NpcType = record.npcType;
			ReachLane = record.reachLane;
			Element = (Byte)record.element;
			Species = record.species;
			WeaknessStat = eWEAKNESSSTAT.NONE;
			DamageSyncRatio = record.damage_sync_ratio;
			FaintRecover = (Byte)record.faintRecover;

			// Starts the monster with no active weakness state and no faint turns.
			NowWeakStat = eWEAKNESSSTAT.NONE;
			NowFaintTurn = 0;
        }

		///-----------------------------------------------------------------------------
        /// <summary>
        ///  ダメージ値分、HPを減らす.
        ///  ダメージ値が今持ってるHPを越えた場合オーバーキル値を返す.
        /// </summary>
		public UInt32 Damaged(UInt32 damage)
		{
			UInt32 overkill = 0;
			// Returns how far the damage went past HP. Example: with Hp 30, damage 50 gives
			// overkill 20 and Hp 0, while damage 30 takes the else branch and leaves Hp 0 with
			// overkill 0.
			if (damage > Hp){
				overkill = damage - Hp;
				Hp = 0;
			} else {
				Hp = Hp - damage;
			}
			return overkill;
		}

		/// <summary>
        /// HP回復.
		/// 最大HPを越えないようにする
        /// </summary>
		public void Healed(UInt32 healpoint)
        {
            Hp = Hp + healpoint;
			// Caps HP at max_hp; for example, Hp 90 with max 100 and a heal of 25 ends at 100.
			if (Hp > Attributes.max_hp){
				Hp = Attributes.max_hp;
			}
		}
		public float LeftHpRatio()
		{
			// Example: Hp 25 with max_hp 100 gives 0.25.
			return (float)Hp / (float)Attributes.max_hp;
		}

		public float LeftTiredRatio()
		{
			// The field is a byte, so this branch is taken only when it is 0.
			if(NowTiredness <= 0) return 0;
			return (float)NowTiredness/100f;
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		/// ダメージ比率を返す.
		/// </summary>
		public float DamageRatio(uint damage)
		{
			// Zero damage returns 0 without dividing; otherwise the result is damage over max_hp,
			// so 50 against 200 gives 0.25.
			if (damage <= 0)
				return 0;
			return (float)damage / (float)Attributes.max_hp;
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		///	瀕死状態にする(HP0).
		/// </summary>
		public void Dead()
		{
			Hp = 0;
			//状態異常を正常化
			ClearAllBuff();
			ClearAllDeBuff();
		}
		///-----------------------------------------------------------------------------
		/// <summary>
		///	復活(HPわずかに回復して復活BUFFを消す).
		/// </summary>
		public void Rebirth(uint hp, uint maxhp)
		{
			// Overwrites both HP and max_hp, then removes one rebirth shield if present.
			Hp = hp;
			Attributes.max_hp = maxhp;
			Buff rb = Buffs.Find(tmp => tmp.m_effecttype == eEFFECTTYPE.SHIELD_REBIRTH);
			if (rb != null)		Buffs.Remove(rb);
		}
		
		///-----------------------------------------------------------------------------
		/// <summary>
		///	DoT(ダメージオーバータイム)によりHPを減らす.
		///	ダメージ値がHPを越えた場合はHPを1残す.
		/// </summary>
		public UInt32 Dot(UInt32 damage)
		{
			UInt32 overkill = 0;
			// Leaves 1 HP when damage exceeds HP and counts one extra point of overkill. Example:
			// with Hp 30, damage 50 gives Hp 1 and overkill 21; damage of exactly 30 takes the
			// else branch and leaves Hp 0.
			if (damage > Hp){
				overkill = (damage - Hp) + 1;
				Hp = 1;
			} else {
				Hp = Hp - damage;
			}
			return overkill;
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		///	HoT(ヒールオーバータイム)による回復適用.
		/// </summary>
		public void Hot(UInt32 healpoint)
        {
            Hp = Hp + healpoint;
			if (Hp > Attributes.max_hp){
				Hp = Attributes.max_hp;
			}
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		/// ダメージを適用する(HPは1残す).
		/// </summary>
		public void FaintDamaged(uint damage)
		{
			// Like Dot but returns nothing: damage above HP leaves 1, and damage equal to HP
			// leaves 0.
			if (damage > Hp){
				Hp = 1;
			} else {
				Hp = Hp - damage;
			}
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		///	バフ情報をセットする.
		/// </summary>
		public void SetBuffs(IList<Damage.BuffAndDebuffParameter> buffs)
		{
			// Replaces the whole list with new Buff objects built from each parameter, discarding
			// the current turn counts.
			Buffs.Clear();
			foreach (Damage.BuffAndDebuffParameter buff in buffs)
			{
				Buffs.Add(new Buff(buff));
			}
		}

		///-----------------------------------------------------------------------------
		/// <summary>
		///	デバフ情報をセットする.
		/// </summary>
		public void SetDebuffs(IList<Damage.BuffAndDebuffParameter> debuffs)
		{
			// Same full replacement, applied to debuffs.
			Debuffs.Clear();
			foreach (Damage.BuffAndDebuffParameter debuff in debuffs)
			{
				Debuffs.Add(new DeBuff(debuff));
			}
		}
		///-----------------------------------------------------------------------------
		/// <summary>
		///	被ダメが大ダメか判定.
		/// </summary>
		public bool IsHeavyBlow(uint damage)
		{
			// A blow is heavy when the damage reaches 30% of max_hp, truncated to a whole number.
			// Example: max_hp 1000 gives 300, so 300 damage counts; max_hp 15 gives 4.5, truncated
			// to 4.
			return (uint)((float)Attributes.max_hp * 0.3f) <= damage;
		}
	}
}

/*
 * Defines the wire records for skill results in battle: per-effect damage with its shield hits,
 * whole-skill damage grouped by a byte key, a three-field damage tick, guard outcomes, and the
 * shield events end, counter, heal, rebirth and stun. Every class pairs an Unpack that reads
 * fields from a BinaryUnpacker with a Pack that writes them to a BinaryPacker in the same order.
 * Nested records are read by calling the inner type's Unpack, so the stream is consumed in one
 * pass and carries no lengths for skipping. Variable-size parts are a GetVVal count followed by
 * that many entries.
 */
using System.Collections.Generic;
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    /// <summary>
    /// One shield hit inside a damage effect, made of two bytes: actionCount first, then
    /// effectType. ProtocolShieldStun uses the reverse order for the same two names.
    /// </summary>
    public class ProtocolEffectDamageShield
    {
        public byte actionCount;
        public byte effectType;

        public ProtocolEffectDamageShield()
        {
        }

        public void Unpack(BinaryUnpacker unpack)
        {
            actionCount = unpack.GetU8();
            effectType = unpack.GetU8();
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(actionCount);
            pack.PackU8(effectType);
        }
    }

    /// <summary>
    /// Damage from one effect: damage, effectType, actionCount and bossBodyDamage as fixed fields,
    /// then a count and that many two-byte shield records.
    /// </summary>
    public class ProtocolEffectDamage
    {
        public uint damage;
        public byte effectType;
        public byte actionCount;

        public uint bossBodyDamage;
        public List<ProtocolEffectDamageShield> shields;

        public ProtocolEffectDamage()
        {
        }

        public void Unpack(BinaryUnpacker unpack)
        {
            damage = unpack.GetU32();
            effectType = unpack.GetU8();
            actionCount = unpack.GetU8();
            bossBodyDamage = unpack.GetU32();
            // The shield list is created fresh on each Unpack, so a count of zero leaves it empty
            // rather than null and Pack can later call shields.Count on it.
            shields = new List<ProtocolEffectDamageShield>();
            ushort len = unpack.GetVVal();
            for (ushort i = 0; i < len; i++)
            {
                ProtocolEffectDamageShield shield = new ProtocolEffectDamageShield();
                shield.Unpack(unpack);
                shields.Add(shield);
            }
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU32(damage);
            pack.PackU8(effectType);
            pack.PackU8(actionCount);
            pack.PackU32(bossBodyDamage);
            pack.PackVVal((ushort)shields.Count);
            foreach (ProtocolEffectDamageShield shield in shields)
            {
                shield.Pack(pack);
            }
        }

    }

    /// <summary>
    /// A whole skill's damage result: the caster and skill ids, then two maps, mains and subs, each
    /// from a key byte to a list of effect damages. Both maps share the layout written by
    /// PackDictionary and read by UnpackDictionary, with mains always first.
    /// </summary>
    public class ProtocolSkillDamage
    {
        public byte casterLocalNpcId;
        public ushort masterSkillId;
        public Dictionary<byte, List<ProtocolEffectDamage>> mains;
        public Dictionary<byte, List<ProtocolEffectDamage>> subs;

        public ProtocolSkillDamage()
        {
        }

        public void Unpack(BinaryUnpacker unpack)
        {
            casterLocalNpcId = unpack.GetU8();
            masterSkillId = unpack.GetU16();
            mains = new Dictionary<byte, List<ProtocolEffectDamage>>();
            subs = new Dictionary<byte, List<ProtocolEffectDamage>>();
            // mains must be read before subs because the stream has no marker between the two
            // maps.
            UnpackDictionary(unpack, this.mains);
            UnpackDictionary(unpack, this.subs);
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(casterLocalNpcId);
            pack.PackU16(masterSkillId);
            PackDictionary(pack, this.mains);
            PackDictionary(pack, this.subs);
        }
        /// <summary>
        /// Writes a map as its count, then for each key the key byte, the list length and each
        /// entry. For example, {3: [d1, d2]} goes out as count 1, key 3, count 2, d1, d2.
        /// </summary>
        private void PackDictionary(BinaryPacker pack, Dictionary<byte, List<ProtocolEffectDamage>> dict)
        {
            pack.PackVVal((ushort)dict.Count);
            foreach (var pair in dict)
            {
                pack.PackU8(pair.Key);
                pack.PackVVal((ushort)pair.Value.Count);
                foreach (ProtocolEffectDamage damage in pair.Value)
                {
                    damage.Pack(pack);
                }
            }
        }

        private void UnpackDictionary(BinaryUnpacker unpack, Dictionary<byte, List<ProtocolEffectDamage>> dict)
        {
            int dictCount = unpack.GetVVal();
            for (int i = 0; i < dictCount; i++)
            {
                byte key = unpack.GetU8();
                // A repeated key in the stream replaces its list with a new empty one, so entries
                // read earlier under that key are dropped.
                dict[key] = new List<ProtocolEffectDamage>();

                int listCount = unpack.GetVVal();
                for (int j = 0; j < listCount; j++)
                {
                    ProtocolEffectDamage damage = new ProtocolEffectDamage();
                    damage.Unpack(unpack);
                    dict[key].Add(damage);
                }
            }
        }

        /// <summary>
        /// Prints the caster and skill ids, then every mains entry and every subs entry as
        /// [key,[damage,effectType,actionCount,bossBodyDamage]...]. Shields are not shown, and
        /// nothing marks where mains end. For example, mains {2: one effect with 100 damage, type
        /// 1, count 0, body 50} gives [2,[100,1,0,50]].
        /// </summary>
        public override string ToString()
        {
            var s = new System.Text.StringBuilder();
            s.Append("[ProtocolSkillDamage casterLocalNpcId=");
            s.Append(this.casterLocalNpcId);
            s.Append(", masterSkillId=");
            s.Append(this.masterSkillId);
            foreach (var kv in this.mains)
            {
                s.Append("[" + kv.Key + ",");
                foreach (var d in kv.Value)
                {
                    s.Append("[" + d.damage + ",");
                    s.Append(d.effectType + ",");
                    s.Append(d.actionCount + ",");
                    s.Append(d.bossBodyDamage + "]");
                }
                s.Append("]");
            }
            foreach (var kv in this.subs)
            {
                s.Append("[" + kv.Key + ",");
                foreach (var d in kv.Value)
                {
                    s.Append("[" + d.damage + ",");
                    s.Append(d.effectType + ",");
                    s.Append(d.actionCount + ",");
                    s.Append(d.bossBodyDamage + "]");
                }
                s.Append("]");
            }
            s.Append("]");
            return s.ToString();
        }

    }
    /// <summary>
    /// One result holding only damage, effectType and bossBodyDamage, with no actionCount or shield
    /// list, unlike ProtocolEffectDamage.
    /// </summary>
    public class ProtocolDotAndHotDamage
    {
        public uint damage;
        public byte effectType;
        public uint bossBodyDamage;

        public ProtocolDotAndHotDamage() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            damage = unpack.GetU32();
            effectType = unpack.GetU8();
            bossBodyDamage = unpack.GetU32();
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU32(damage);
            pack.PackU8(effectType);
            pack.PackU32(bossBodyDamage);
        }
    }

    /// <summary>
    /// The outcome of one guard effect: success and continue flags, then the guardian's id with its
    /// damage list, then the guarded character's id with its damage list, in that order on the
    /// wire.
    /// </summary>
    public class ProtocolGuardDamagePerEffect
    {
        public bool isSuccess;
        public bool isContinue;
        public byte guardianLocalNpcId;
        public List<ProtocolEffectDamage> guardianDamages;
        public byte guardedLocalNpcId;
        public List<ProtocolEffectDamage> guardedDamages;

        public ProtocolGuardDamagePerEffect() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            this.isSuccess = unpack.GetBool();
            this.isContinue = unpack.GetBool();
            this.guardianLocalNpcId = unpack.GetU8();
            this.guardianDamages = new List<ProtocolEffectDamage>();
            UnpackList(unpack, this.guardianDamages);
            this.guardedLocalNpcId = unpack.GetU8();
            this.guardedDamages = new List<ProtocolEffectDamage>();
            UnpackList(unpack, this.guardedDamages);
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackBool(this.isSuccess);
            pack.PackBool(this.isContinue);
            pack.PackU8(this.guardianLocalNpcId);
            PackList(pack, this.guardianDamages);
            pack.PackU8(this.guardedLocalNpcId);
            PackList(pack, this.guardedDamages);
        }
        /// <summary>
        /// Uses the same count-then-entries layout that ProtocolEffectDamage uses for its shields.
        /// UnpackList appends to the list it is given, which is why Unpack creates each list just
        /// before filling it.
        /// </summary>
        private void PackList(BinaryPacker pack, List<ProtocolEffectDamage> list)
        {
            pack.PackVVal((ushort)list.Count);
            foreach (ProtocolEffectDamage damage in list)
            {
                damage.Pack(pack);
            }
        }

        private void UnpackList(BinaryUnpacker unpack, List<ProtocolEffectDamage> list)
        {
            ushort len = unpack.GetVVal();
            for (ushort i = 0; i < len; i++)
            {
                ProtocolEffectDamage damage = new ProtocolEffectDamage();
                damage.Unpack(unpack);
                list.Add(damage);
            }
        }
        /// <summary>
        /// ProtocolEffectDamage has no ToString override, so each damage entry prints as its type
        /// name.
        /// </summary>
        public override string ToString()
        {
            var s = new System.Text.StringBuilder();
            s.Append("[ProtocolGuardDamage isSuccess=");
            s.Append(this.isSuccess);
            s.Append("isContinue=");
            s.Append(this.isContinue);
            s.Append("guardianLocalNpcId=");
            s.Append(this.guardianLocalNpcId);
            s.Append("guardianDamages=");
            foreach (var p in this.guardianDamages)
            {
                s.Append(p.ToString());
            }
            s.Append("guardedLocalNpcId=");
            s.Append(this.guardedLocalNpcId);
            s.Append("guardedDamages=");
            foreach (var p in this.guardedDamages)
            {
                s.Append(p.ToString());
            }
            return s.ToString();
        }
    }

    /// <summary>
    /// A guard skill's result: the caster and skill ids followed by mains and then subs, each a
    /// counted list of ProtocolGuardDamagePerEffect.
    /// </summary>
    public class ProtocolGuardDamage
    {
        public byte casterLocalNpcId;
        public ushort masterSkillId;
        public List<ProtocolGuardDamagePerEffect> mains;
        public List<ProtocolGuardDamagePerEffect> subs;

        public ProtocolGuardDamage() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            this.casterLocalNpcId = unpack.GetU8();
            this.masterSkillId = unpack.GetU16();
            this.mains = new List<ProtocolGuardDamagePerEffect>();
            this.subs = new List<ProtocolGuardDamagePerEffect>();
            UnpackList(unpack, this.mains);
            UnpackList(unpack, this.subs);
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.casterLocalNpcId);
            pack.PackU16(this.masterSkillId);
            PackList(pack, this.mains);
            PackList(pack, this.subs);
        }
        private void PackList(BinaryPacker pack, List<ProtocolGuardDamagePerEffect> list)
        {
            pack.PackVVal((ushort)list.Count);
            foreach (ProtocolGuardDamagePerEffect guard in list)
            {
                guard.Pack(pack);
            }
        }


        /// <summary>
        /// Each guard entry reads its own two nested damage lists, so entries must be read in
        /// exactly this order to stay aligned with the stream.
        /// </summary>
        private void UnpackList(BinaryUnpacker unpack, List<ProtocolGuardDamagePerEffect> list)
        {
            ushort len = unpack.GetVVal();
            for (int i = 0; i < len; i++)
            {
                ProtocolGuardDamagePerEffect guard = new ProtocolGuardDamagePerEffect();
                guard.Unpack(unpack);
                list.Add(guard);
            }
        }
    }

	/// <summary>
	/// A shield ending on one character, sent as an id byte followed by an effectType byte.
	/// </summary>
	public class ProtocolShieldEnd : IUnpackable
	{
		public byte localNpcId;
		public byte effectType;

		public ProtocolShieldEnd() { }

		public void Unpack(BinaryUnpacker unpack)
		{
			this.localNpcId = unpack.GetU8();
			this.effectType = unpack.GetU8();

		}
		public void Pack(BinaryPacker pack)
		{
			pack.PackU8(this.localNpcId);
			pack.PackU8(this.effectType);
		}
	}
	
	/// <summary>
	/// A counter dealt through a shield: caster and target ids, two u32 values (damage and
	/// bossBodyDamage), then effectType last.
	/// </summary>
	public class ProtocolShieldCounter : IUnpackable
	{
		public byte casterLocalNpcId;
		public byte targetLocalNpcId;
		public uint damage;
        public uint bossBodyDamage;
		public byte effectType;
		
		public ProtocolShieldCounter() { }
		
		public void Unpack(BinaryUnpacker unpack)
		{
			this.casterLocalNpcId = unpack.GetU8();
			this.targetLocalNpcId = unpack.GetU8();
			this.damage = unpack.GetU32();
            this.bossBodyDamage = unpack.GetU32();
			this.effectType = unpack.GetU8();
			
		}
		public void Pack(BinaryPacker pack)
		{
			pack.PackU8(this.casterLocalNpcId);
			pack.PackU8(this.targetLocalNpcId);
			pack.PackU32(this.damage);
			pack.PackU32(this.bossBodyDamage);
			pack.PackU8(this.effectType);
		}
	}
	
	/// <summary>
	/// A heal tied to a shield: the character's id, an amount stored in damage, then
	/// counterLocalNpcId.
	/// </summary>
	public class ProtocolShieldHeal : IUnpackable
	{
		public byte localNpcId;
		public uint damage;
		public byte counterLocalNpcId;
		
		public ProtocolShieldHeal() { }
		
		public void Unpack(BinaryUnpacker unpack)
		{
			this.localNpcId = unpack.GetU8();
			this.damage = unpack.GetU32();
			this.counterLocalNpcId = unpack.GetU8();
			
		}
		public void Pack(BinaryPacker pack)
		{
			pack.PackU8(this.localNpcId);
			pack.PackU32(this.damage);
			pack.PackU8(this.counterLocalNpcId);
		}
	}
	
	/// <summary>
	/// Same layout as ProtocolShieldHeal but with maxHp inserted between damage and
	/// counterLocalNpcId, so the two records cannot be swapped on the wire.
	/// </summary>
	public class ProtocolShieldRebirth : IUnpackable
	{
		public byte localNpcId;
		public uint damage;
        public uint maxHp;
		public byte counterLocalNpcId;
		
		public ProtocolShieldRebirth() { }
		
		public void Unpack(BinaryUnpacker unpack)
		{
			this.localNpcId = unpack.GetU8();
			this.damage = unpack.GetU32();
            this.maxHp = unpack.GetU32();
			this.counterLocalNpcId = unpack.GetU8();
		}
		public void Pack(BinaryPacker pack)
		{
			pack.PackU8(this.localNpcId);
			pack.PackU32(this.damage);
			pack.PackU32(this.maxHp);
			pack.PackU8(this.counterLocalNpcId);
		}
	}

	/// <summary>
	/// A stun from a shield: caster and target ids, then effectType before actionCount, which is
	/// the opposite order from ProtocolEffectDamageShield.
	/// </summary>
	public class ProtocolShieldStun : IUnpackable
	{
		public byte casterLocalNpcId;
		public byte targetLocalNpcId;
		public byte effectType;
		public byte actionCount;

		public ProtocolShieldStun() { }

		public void Unpack(BinaryUnpacker unpack)
		{
			this.casterLocalNpcId = unpack.GetU8();
			this.targetLocalNpcId = unpack.GetU8();
			this.effectType = unpack.GetU8();
			this.actionCount = unpack.GetU8();
			
		}
		public void Pack(BinaryPacker pack)
		{
			pack.PackU8(this.casterLocalNpcId);
			pack.PackU8(this.targetLocalNpcId);
			pack.PackU8(this.effectType);
			pack.PackU8(this.actionCount);
		}
	}
}

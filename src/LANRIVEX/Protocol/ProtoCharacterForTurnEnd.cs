/*
 * Carries one character's state at the end of a turn over the binary protocol: an id byte, current
 * and maximum HP, then a buff list and a debuff list. Unpack and Pack walk the fields in the same
 * order, and each list is written as a count followed by its entries, so the two methods must be
 * changed together to keep the layouts matching.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtoCharacterForTurnEnd
    {
        public byte localNpcId;
        public uint hp;
        public uint maxHp;
        public List<BuffAndDebuffParameter> buffs;
        public List<BuffAndDebuffParameter> debuffs;

        public ProtoCharacterForTurnEnd() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            this.localNpcId = unpack.GetU8();
            this.hp = unpack.GetU32();
            this.maxHp = unpack.GetU32();

            // Both lists are rebuilt on every Unpack, so calling it again on the same object
            // replaces the earlier entries rather than appending to them.
            this.buffs = new List<BuffAndDebuffParameter>();
            this.debuffs = new List<BuffAndDebuffParameter>();

            ushort len = unpack.GetVVal();
            for (ushort i = 0; i < len; i++)
            {
                // Each entry consumes its own bytes through its Unpack before the next one starts,
                // so entries must be read strictly in stream order.
                var buff = new BuffAndDebuffParameter(null);
                buff.Unpack(unpack);
                this.buffs.Add(buff);
            }

            len = unpack.GetVVal();
            for (ushort i = 0; i < len; i++)
            {
                var debuff = new BuffAndDebuffParameter(null);
                debuff.Unpack(unpack);
                this.debuffs.Add(debuff);
            }

        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.localNpcId);
            pack.PackU32(this.hp);
            pack.PackU32(this.maxHp);
            // The count is cast to ushort to match the ushort that GetVVal returns in Unpack; the
            // buff count and its entries come before the debuff count.
            pack.PackVVal((ushort)this.buffs.Count);
            foreach (var buff in this.buffs)
            {
                buff.Pack(pack);
            }
            pack.PackVVal((ushort)this.debuffs.Count);
            foreach (var debuff in this.debuffs)
            {
                debuff.Pack(pack);
            }
        }
        public override string ToString()
        {
            return string.Format("[ProtoCharacterForTurnEnd localNpcId={0}, hp={1}, maxHp={2}, buffs={3}, debuffs={4}]",
                this.localNpcId,
                this.hp,
                this.maxHp,
                this.ToStringBuffAndDebuffParameters(this.buffs),
                this.ToStringBuffAndDebuffParameters(this.debuffs));
        }
        /// <summary>
        /// Joins the entries' ToString output with commas inside brackets: two entries A and B give
        /// "[A,B]" and an empty list gives "[]", since the i != cnt - 1 check leaves out the
        /// separator after the last entry.
        /// </summary>
        private string ToStringBuffAndDebuffParameters(List<BuffAndDebuffParameter> list)
        {
            var s = new System.Text.StringBuilder();
            s.Append("[");
            var cnt = list.Count;
            for (int i = 0; i < cnt; i++)
            {
                s.Append(list[i].ToString());
                if (i != cnt - 1)
                {
                    s.Append(",");
                }
            }
            s.Append("]");
            return s.ToString();
        }
    }
}

/*
 * Reads and writes an enemy's id, its current and maximum hp, a weakness value, and counted buff
 * and debuff lists. Unpack and Pack are virtual so ProtocolEnemyZako can append its own field
 * after these. ProtocolObeliskInfo embeds the base form at the head of its record.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolEnemy
    {
        public byte localNpcId;
        public uint hp;
        public uint maxHp;
        public byte weaknessStat;
        public List<BuffAndDebuffParameter> buffs;
        public List<BuffAndDebuffParameter> debuffs;
        public ProtocolEnemy()
        {
        }
        /// <summary>
        /// Both lists are rebuilt on each call; a count of 0 leaves a list empty.
        /// </summary>
        public virtual void Unpack(BinaryUnpacker unpack)
        {
            this.localNpcId = unpack.GetU8();
            this.hp = unpack.GetU32();
            this.maxHp = unpack.GetU32();
            this.weaknessStat = unpack.GetU8();
            buffs = new List<BuffAndDebuffParameter>();
            debuffs = new List<BuffAndDebuffParameter>();
            var num = unpack.GetVVal();
            for (var i = 0; i < num; i += 1)
            {
                var buff = new BuffAndDebuffParameter(null);
                buff.Unpack(unpack);
                buffs.Add(buff);
            }
            num = unpack.GetVVal();
            for (var i = 0; i < num; i += 1)
            {
                var debuff = new BuffAndDebuffParameter(null);
                debuff.Unpack(unpack);
                debuffs.Add(debuff);
            }
        }
        /// <summary>
        /// Writes in Unpack's order and expects both lists to be non-null; each count goes out as a
        /// ushort.
        /// </summary>
        public virtual void Pack(BinaryPacker pack)
        {
            pack.PackU8(this.localNpcId);
            pack.PackU32(this.hp);
            pack.PackU32(this.maxHp);
            pack.PackU8(this.weaknessStat);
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
        /// <summary>
        /// Buffs and debuffs are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ProtocolEnemy: localNpcId={0}, hp={1}, maxHp={2}, weaknessStat={3}]", this.localNpcId, this.hp, this.maxHp, this.weaknessStat);
        }
    }
}

/*
 * Decodes and encodes one arena turn's damage results: a list of skill damages followed by several
 * maps keyed by a byte id, each holding a list per key or, for guard damage, a single value.
 * UnpackShields and PackShields share one layout for every list-per-key map: a key count, then for
 * each key the key byte, an item count and the items. Unpack rebuilds the DoT and HoT map by hand
 * in that same layout, and Pack writes it back through PackShields. Pack writes the blocks in the
 * exact order Unpack reads them, and ToString reports only the skill damages.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Units;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtocolDamageInfoArena
    {
        public List<ProtocolSkillDamage> commands;
        public Dictionary<byte, List<ProtocolShieldRebirth>> shieldRebirths;
        public Dictionary<byte, List<ProtocolShieldStun>> shieldStuns;
        public Dictionary<byte, List<ProtocolShieldCounter>> shieldCounters;
        public Dictionary<byte, List<ProtocolShieldHeal>> shieldHeals;
        public Dictionary<byte, List<ProtocolShieldEnd>> shieldEnds;
        /// <summary>
        /// One value per key, not a list, so its wire form is the key byte followed by the value,
        /// with no inner count.
        /// </summary>
        public Dictionary<byte, ProtocolGuardDamage> guardDamages;
        /// <summary>
        /// A flat list, because each entry carries its own localNpcId instead of being keyed by it.
        /// </summary>
        public List<ProtocolLocalNpcIdAndEffectDamage> privavanCombos;
        public Dictionary<byte, List<ProtocolDotAndHotDamage>> dotAndHotDamages;
        public Dictionary<byte, List<ProtocolTirednessRecord>> tirednessRecords;

        public ProtocolDamageInfoArena()
        {
        }
        /// <summary>
        /// The read order is skills, five shield maps, guard damage, privavan combos, DoT and HoT
        /// damage, then tiredness. Each block's count is read with GetVVal.
        /// </summary>
        public void Unpack(BinaryUnpacker unpack)
        {
            this.commands = new List<ProtocolSkillDamage>();
            ushort num = unpack.GetVVal();
            for (ushort i = 0; i < num; i += 1)
            {
                var skillDamage = new ProtocolSkillDamage();
                skillDamage.Unpack(unpack);
                this.commands.Add(skillDamage);
            }

            // Each call replaces the field through the ref argument with a freshly built
            // dictionary.
            UnpackShields<ProtocolShieldRebirth>(unpack, ref shieldRebirths);
            UnpackShields<ProtocolShieldStun>(unpack, ref shieldStuns);
            UnpackShields<ProtocolShieldCounter>(unpack, ref shieldCounters);
            UnpackShields<ProtocolShieldHeal>(unpack, ref shieldHeals);
            UnpackShields<ProtocolShieldEnd>(unpack, ref shieldEnds);

            this.guardDamages = new Dictionary<byte, ProtocolGuardDamage>();
            num = unpack.GetVVal();
            for (ushort i = 0; i < num; ++i)
            {
                byte key = unpack.GetU8();
                var value = new ProtocolGuardDamage();
                value.Unpack(unpack);
                // A repeated key overwrites the earlier value, so the map can end up with fewer
                // entries than the count read.
                this.guardDamages[key] = value;
            }
            this.privavanCombos = new List<ProtocolLocalNpcIdAndEffectDamage>();
            num = unpack.GetVVal();
            for (ushort i = 0; i < num; ++i)
            {
                var value = new ProtocolLocalNpcIdAndEffectDamage();
                value.Unpack(unpack);
                this.privavanCombos.Add(value);
            }

            this.dotAndHotDamages = new Dictionary<byte, List<ProtocolDotAndHotDamage>>();
            var count = unpack.GetVVal();
            for (var i = 0; i < count; ++i)
            {
                byte key = unpack.GetU8();
                // Same layout as UnpackShields; a repeated key here replaces the earlier list with
                // a new, empty one before filling it.
                this.dotAndHotDamages[key] = new List<ProtocolDotAndHotDamage>();

                var count2 = unpack.GetVVal();
                for (var k = 0; k < count2; k++)
                {
                    var value = new ProtocolDotAndHotDamage();
                    value.Unpack(unpack);
                    this.dotAndHotDamages[key].Add(value);
                }
            }

            // ProtocolTirednessRecord implements IUnpackable, which lets the generic map reader
            // build these records too.
            UnpackShields<ProtocolTirednessRecord>(unpack, ref tirednessRecords);

            // Builds the ToString text on every unpack so it can be logged.
            TriLogger.LogDebug(ToString());
        }
        /// <summary>
        /// Expects every list and map to be non-null, as Unpack leaves them; each count is cast to
        /// ushort before it is written.
        /// </summary>
        public void Pack(BinaryPacker pack)
        {
            pack.PackVVal((ushort)this.commands.Count);
            foreach (var skillDamage in this.commands)
            {
                skillDamage.Pack(pack);
            }
            PackShields(pack, shieldRebirths, item => item.Pack(pack));
            PackShields(pack, shieldStuns, item => item.Pack(pack));
            PackShields(pack, shieldCounters, item => item.Pack(pack));
            PackShields(pack, shieldHeals, item => item.Pack(pack));
            PackShields(pack, shieldEnds, item => item.Pack(pack));
            pack.PackVVal((ushort)this.guardDamages.Count);
            foreach (var pair in this.guardDamages)
            {
                pack.PackU8(pair.Key);
                pair.Value.Pack(pack);
            }
            pack.PackVVal((ushort)this.privavanCombos.Count);
            foreach (var value in this.privavanCombos)
            {
                value.Pack(pack);
            }
            PackShields(pack, dotAndHotDamages, item => item.Pack(pack));
            PackShields(pack, tirednessRecords, item => item.Pack(pack));
        }
        /// <summary>
        /// The item writer is passed in because Type carries no constraint, so this method cannot
        /// call Pack on an item itself. Example: a map whose only key is 3, holding two items,
        /// writes count 1, byte 3, count 2, then the two items.
        /// </summary>
        public static void PackShields<Type>(BinaryPacker pack, Dictionary<byte, List<Type>> shields, System.Action<Type> packItem)
        {
            pack.PackVVal((ushort)shields.Count);
            foreach (var pair in shields)
            {
                pack.PackU8(pair.Key);
                pack.PackVVal((ushort)pair.Value.Count);
                foreach (var item in pair.Value)
                {
                    packItem(item);
                }
            }
        }

        /// <summary>
        /// The IUnpackable and new() constraints let it construct each item and call its Unpack.
        /// Example: a key count of 2, with key 3 holding one item and key 7 holding zero items,
        /// gives a map where key 7 holds an empty list. A repeated key keeps only the last list
        /// read.
        /// </summary>
        public static void UnpackShields<Type>(BinaryUnpacker unpack, ref Dictionary<byte, List<Type>> shields) where Type : IUnpackable, new()
        {
            shields = new Dictionary<byte, List<Type>>();
            ushort keyCount = unpack.GetVVal();
            for (ushort i = 0; i < keyCount; i += 1)
            {
                byte key = unpack.GetU8();

                var items = new List<Type>();
                ushort itemCount = unpack.GetVVal();
                for (ushort j = 0; j < itemCount; j += 1)
                {
                    var value = new Type();
                    value.Unpack(unpack);
                    items.Add(value);
                }
                shields[key] = items;
            }
        }

        public override string ToString()
        {
            var strBld = new System.Text.StringBuilder();
            strBld.Append("[ProtocolDamageInfoArena]");
            foreach (var item in commands)
            {
                strBld.Append(item.ToString());
                strBld.Append(",");
            }
            return strBld.ToString();
        }
    }
}

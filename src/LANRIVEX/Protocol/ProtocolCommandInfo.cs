/*
 * Reads and writes the commands chosen for a turn. ProtocolCommandInfo holds one
 * ProtoCommandPerCharacter per character, and each of those maps skill positions to ProtocolSkill
 * entries in two tables, commands and shuffles. Each table is encoded as a one-byte count followed
 * by pairs of a position byte and a skill. ProtocolCommandInfo.Unpack reads exactly three
 * per-character blocks back to back, with no leading count.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using System.Text;
using Damage;

namespace LANRIVEX.Protocol
{
    public class ProtoCommandPerCharacter
    {
        public byte localNpcId;

        public Dictionary<eSKILL_POSITION, ProtocolSkill> commands;
        public Dictionary<eSKILL_POSITION, ProtocolSkill> shuffles;

        public ProtoCommandPerCharacter()
        {
        }

        public void Unpack(BinaryUnpacker unpack)
        {
            // If the stream repeats a position, the later skill overwrites the earlier one, so the
            // dictionary can end up with fewer entries than the count said.
            commands = new Dictionary<eSKILL_POSITION, ProtocolSkill>();
            localNpcId = unpack.GetU8();
            byte count = unpack.GetU8();
            for (byte i = 0; i < count; ++i)
            {
                eSKILL_POSITION pos = (eSKILL_POSITION)unpack.GetU8();
                var skill = new ProtocolSkill();
                skill.Unpack(unpack);
                commands[pos] = skill;
            }
            shuffles = new Dictionary<eSKILL_POSITION, ProtocolSkill>();
            count = unpack.GetU8();
            for (byte i = 0; i < count; ++i)
            {
                eSKILL_POSITION pos = (eSKILL_POSITION)unpack.GetU8();
                var skill = new ProtocolSkill();
                skill.Unpack(unpack);
                shuffles[pos] = skill;
            }
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackU8(localNpcId);
            // Counts are written as single bytes to match GetU8 in Unpack. Pairs go out in
            // dictionary enumeration order, which Unpack does not depend on because it keys each
            // skill by its position byte.
            pack.PackU8((byte)commands.Count);
            foreach (var command in commands)
            {
                pack.PackU8((byte)command.Key);
                command.Value.Pack(pack);
            }
            pack.PackU8((byte)shuffles.Count);
            foreach (var shuffle in shuffles)
            {
                pack.PackU8((byte)shuffle.Key);
                shuffle.Value.Pack(pack);
            }
        }

        public override string ToString()
        {
            // Shows only the LEFT and RIGHT entries of commands and prints None for a missing one;
            // shuffles are not included.
            return string.Format("[ProtoCommandPerCharacter localNpcId={0} left={1}, right={2}]", this.localNpcId, this.commands.ContainsKey(eSKILL_POSITION.LEFT)? this.commands[eSKILL_POSITION.LEFT].ToString():"None", this.commands.ContainsKey(eSKILL_POSITION.RIGHT)? this.commands[eSKILL_POSITION.RIGHT].ToString():"None");
        }
    }

    public class ProtocolCommandInfo
    {
        public List<ProtoCommandPerCharacter> commands;

        public ProtocolCommandInfo() { }

        public void Unpack(BinaryUnpacker unpack)
        {
            commands = new List<ProtoCommandPerCharacter>();
            // The count is fixed at three and nothing is read for it. Pack writes every list entry
            // with no count, so a list holding anything other than three characters would not read
            // back the same.
            for (int i = 0; i < 3; ++i)
            {
                var command = new ProtoCommandPerCharacter();
                command.Unpack(unpack);
                commands.Add(command);
                TriLogger.Log("command:" + command.ToString());
            }
        }
        public void Pack(BinaryPacker pack)
        {
            foreach (var command in commands)
            {
                command.Pack(pack);
            }
        }

        public override string ToString() 
        {
            var s = new System.Text.StringBuilder();
            s.Append("[ProtoCommanInfo: ");
            foreach (var c in commands)
            {
                s.Append(c.ToString());
                s.Append(",");
            }
            s.Append("]");
            return s.ToString();
        }

    }
}

/*
 * Team turn-end record: a faint flag, the three lanes' targets and skills, the bet info and the
 * kill info, written and read in that order. The constructor creates the nested parts so they
 * start non-null, and Unpack replaces each one with a freshly read object.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeamTurnEnd
    {
        public bool isFaintOccurred;
        public ProtocolTargetAndSkills targetAndSkills;
        public ProtocolBetInfo betInfo;
        public ProtocolKillInfo killInfo;
        public ProtocolTeamTurnEnd()
        {
            this.targetAndSkills = new ProtocolTargetAndSkills();
            this.betInfo = new ProtocolBetInfo();
            this.killInfo = new ProtocolKillInfo();
        }
        public void Pack(BinaryPacker pack)
        {
            pack.PackBool(this.isFaintOccurred);
            this.targetAndSkills.Pack(pack);
            this.betInfo.Pack(pack);
            this.killInfo.Pack(pack);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.isFaintOccurred = unpack.GetBool();
            this.targetAndSkills = new ProtocolTargetAndSkills();
            this.targetAndSkills.Unpack(unpack);
            this.betInfo = new ProtocolBetInfo();
            this.betInfo.Unpack(unpack);
            this.killInfo = new ProtocolKillInfo();
            this.killInfo.Unpack(unpack);
        }
    }
}

/*
 * Battle-end record for a team: the three-lane MVP flags followed by a kill byte. The constructor
 * creates mvp so Pack can run before Unpack.
 */
using LANRIVEX.Units;

namespace LANRIVEX.Protocol
{
    public class ProtocolTeamBattleEnd
    {
        public ProtocolTeamMvp mvp;
        public byte kill;
        public ProtocolTeamBattleEnd()
        {
            this.mvp = new ProtocolTeamMvp();
        }
        public void Pack(BinaryPacker pack)
        {
            this.mvp.Pack(pack);
            pack.PackU8(this.kill);
        }
        public void Unpack(BinaryUnpacker unpack)
        {
            this.mvp = new ProtocolTeamMvp();
            this.mvp.Unpack(unpack);
            this.kill = unpack.GetU8();
        }
    }
}

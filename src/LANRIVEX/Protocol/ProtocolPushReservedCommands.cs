/*
 * Wraps a single ProtocolCommands payload for the reserved-command push. Pack stamps the id and
 * hands the whole body to the commands object, and Unpack replaces it with a freshly unpacked
 * instance.
 */
namespace LANRIVEX.Protocol
{
    ///　Server　→　Client (予約コマンド通知) 
    public class ProtocolPushReservedCommands : ProtocolBase
    {

        public ProtocolCommands commands;

        public ProtocolPushReservedCommands()
        {
            this.commands =  new ProtocolCommands();
        }

        public ProtocolPushReservedCommands(byte[] pd) : base(pd)
        {

        }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {

            this.pid = (ushort) PID.PushReservedCommands;

            this.commands.Pack(pack);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.commands = new ProtocolCommands();
            this.commands.Unpack(unpack);
        }

        public override string ToString ()
        {
            // Needs commands to be non-null, which holds after the default constructor or after
            // Unpack.
            return string.Format ("[PushCommands commands={0}]",commands.ToString());
        }
    }
}

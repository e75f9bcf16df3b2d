/*
 * Holds an error code and debug text and serializes them as two strings, code first. It is not a
 * ProtocolBase message and has no pid to stamp.
 */
namespace LANRIVEX.Protocol
{
    public class ProtocolRpcError
    {
        public string code;
        public string debug;

        public ProtocolRpcError()
        {
        }

        public void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            pack.PackString(this.code);
            pack.PackString(this.debug);
        }

        public void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.code = unpack.GetString();
            this.debug = unpack.GetString();
        }
    }
}

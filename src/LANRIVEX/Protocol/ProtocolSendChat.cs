/*
 * Carries one chat message string, written with PackString and read back with GetString. After the
 * id is stamped, the string is the whole body.
 */
namespace LANRIVEX.Protocol
{
    /// <summary>
    /// チャットメッセージ送受信
    ///    サーバー→クライアント
    /// </summary>
    public class ProtocolSendChat : ProtocolBase
    {
        public string message;

        public ProtocolSendChat() { }
        public ProtocolSendChat(byte[] pd) : base(pd) { }

        public override void Pack(LANRIVEX.Units.BinaryPacker pack)
        {
            this.pid = (ushort)PID.SendChat;
            pack.PackString(message);
        }

        public override void Unpack(LANRIVEX.Units.BinaryUnpacker unpack)
        {
            this.message = unpack.GetString();
        }
    }
}

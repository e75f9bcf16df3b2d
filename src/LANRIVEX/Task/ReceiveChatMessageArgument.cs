/*
 * Holds a received chat message with its lane byte and time value.
 */
namespace LANRIVEX.Task
{
    public class ReceiveChatMessageArgument
    {
        public byte lane;
        public string message;
        public uint time;

        public ReceiveChatMessageArgument(byte lane, string message, uint time)
        {
            this.lane = lane;
            this.message = message;
            this.time = time;
        }
    }
}

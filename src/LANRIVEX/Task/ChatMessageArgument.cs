/*
 * Bundles an outgoing chat message with the sender's name, appearance codes and message type; the
 * receiver friend-code list starts empty and can only be filled after construction.
 */
using System.Collections.Generic;


namespace LANRIVEX.Task
{
	/// チャットメッセージの送信データ
	public class ChatMessageArgument
	{
		public string message;
		public string name;
		public uint hairCode;
		public uint faceCode;
		public eCHAT_MESSAGE_TYPE type;
        public List<string> receiver_friend_codes;

        public ChatMessageArgument(string message, string name, uint hairCode, uint faceCode, eCHAT_MESSAGE_TYPE type)
		{
			this.message = message;
			this.name = name;
			this.hairCode = hairCode;
			this.faceCode = faceCode;
			this.type = type;
            this.receiver_friend_codes = new List<string>();
		}
	}
}

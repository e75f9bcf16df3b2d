/*
 * A lobby chat message counts as empty when it has no friend code or its Unix Time is more than 30
 * seconds behind the game clock.
 */
namespace LANRIVEX.Task
{
	public class LobbyVisibleChatMessageData : ChatMessageData
	{
		public LobbyVisibleChatMessageData(eCHAT_MESSAGE_TYPE type, string friend_code, string name, uint hairCode, uint faceCode, string message, uint time)
			: base(type, friend_code, name, hairCode, faceCode, message, time)
		{
		}

		public bool IsEmpty()
		{
			return string.IsNullOrEmpty(this.FriendCode)
				|| (G.gameDateTime.Now - this.Time.UnixTimeToDateTime()).TotalSeconds > 30.0;
		}
	}
}

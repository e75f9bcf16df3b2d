/*
 * Wraps the room id passed when entering a chat room.
 */
namespace LANRIVEX.Task
{
	/// チャットの入室時に渡すパラメータ
	public class ChatJoinRoomArgument
	{
		public uint roomId;		// 入室するルームID
		
		public ChatJoinRoomArgument( uint roomId )
		{
			this.roomId = roomId;
		}
	}
}

/*
 * Plain data holder for one battle chat message and its sender's appearance codes.
 */
namespace LANRIVEX.Task
{
	public class BattleChatMessageArgument
	{	
		public string friendCode;
		public string name;
		public uint hairCode;
		public uint faceCode;
		public string message;
		public uint time;
	}
}

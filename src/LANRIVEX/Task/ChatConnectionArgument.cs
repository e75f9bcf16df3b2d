/*
 * Carries the host, port and channel id needed to open a chat connection.
 */
namespace LANRIVEX.Task
{
	/// チャットの接続時に渡すパラメータ
	public class ChatConnectionArgument
	{
		public string host;		// 接続サーバーURL
		public int port;		// 接続ポート番号
		public uint channelId;	// チャンネルID
		public ChatConnectionArgument( string host, int port, uint channelId )
		{
			this.host = host;
			this.port = port;
			this.channelId = channelId;
		}
	}
}

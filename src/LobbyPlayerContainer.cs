/// <summary>
/// ロビーに立つプレイヤー・NPCの表示切り替え(チャットタスク宛てのメッセージ)
/// </summary>
public static class LobbyPlayerContainer
{
	/// <summary>
	/// Both ids are ushort, so they must stay within 0 to 65535.
	/// </summary>
	public const ushort MESSAGE_ID_SHOW_LOBBYPLAYER = 10400;
	public const ushort MESSAGE_ID_SHOW_LOBBYNPC = 10401;
}

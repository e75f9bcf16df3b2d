/// <summary>
/// ボタン押下からの画面遷移中に送るメッセージ
/// </summary>
public static class UIButtonSequence
{
	/// <summary>ヘッダー・フッターへ: ロビーの読み込み表示(bool)</summary>
	public const ushort MESSAGE_ID_SHOW_LOBBYLOAD = 20030;
}

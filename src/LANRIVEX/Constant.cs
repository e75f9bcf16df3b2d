namespace LANRIVEX
{
	/// <summary>
	/// バトルで使う定数
	/// </summary>
	public static class Constant
	{
		/// <summary>
		/// 自分のパーティーのキャラクターのLocalNpcID（レーン1の3枠: 騎士、僧侶、狩人の順。Damage.Util.ToLocalNpcIdと同じ）
		/// </summary>
		public const byte KNIGHT_LOCAL_NPCID = 1;
		public const byte HEALER_LOCAL_NPCID = 2;
		public const byte HUNTER_LOCAL_NPCID = 3;

		/// <summary>
		/// ウィンドウが開く時の効果音
		/// </summary>
		public const ushort JINGLE_ID_WINDOW_OPEN = AUDIO.SE_UI.SE_CO_UI_MOVE_INSIDE_SCREEN;
	}
}

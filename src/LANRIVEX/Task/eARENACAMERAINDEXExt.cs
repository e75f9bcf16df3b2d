/*
 * Maps each arena camera index to a fixed Japanese label for that camera moment, such as spawn,
 * target selection, skill attacks, obelisk breaks, faint, combo, character swap and win or lose.
 * Any value without a case returns "?" rather than throwing.
 */
namespace LANRIVEX.Task
{
	public static class eARENACAMERAINDEXExt
	{
		/// <summary>
		/// Extension method, so it is called as index.Description(). The labels are literal strings
		/// and do not come from a table.
		/// </summary>
		public static string Description(this eARENACAMERAINDEX eCameraIndex)
		{
			switch (eCameraIndex) 
			{
			case eARENACAMERAINDEX.DEFAULT: 
				return "デフォルト";
			case eARENACAMERAINDEX.SPAWN:
				return "プレイヤー登場";
			case eARENACAMERAINDEX.TARGET:
				return "ターゲット選択";
			case eARENACAMERAINDEX.COMMAND:
				return "コマンド入力";
			case eARENACAMERAINDEX.SUPPORTSKILL:
				return "攻撃(支援系スキル全般)";
			case eARENACAMERAINDEX.ATTACKSKILL:
				return "攻撃(直接攻撃など)";
			case eARENACAMERAINDEX.BREAK_ALLY:
				return "オベリスク部位破壊(味方)";
			case eARENACAMERAINDEX.BREAK_ENEMY:
				return "オベリスク部位破壊(敵)";
			case eARENACAMERAINDEX.FAINT_SUCCESS_ALLY:
				return "気絶(味方)";
			case eARENACAMERAINDEX.FAINT_SUCCESS_ENEMY:
				return "気絶(敵)";
			case eARENACAMERAINDEX.PRIVAVANKCOMBO_SUCCESS:
				return "トライリンクコンボ(成功)";
			case eARENACAMERAINDEX.PRIVAVANKCOMBO_MISS:
				return "トライリンクコンボ(失敗)";
			case eARENACAMERAINDEX.ALLDIE:
				return "プレイヤー完全撃破（敵）";
			case eARENACAMERAINDEX.PERFECTBREAK:
				return "オベリスク完全撃破（敵）";
			case eARENACAMERAINDEX.CHANGECHARACTER_ENEMY:
				return "入れ替わり演出ー敵";
			case eARENACAMERAINDEX.JUDGMENT:
				return "判定撃破";
			case eARENACAMERAINDEX.WIN:
				return "勝利(味方)";
			case eARENACAMERAINDEX.LOSE:
				return "敗北(味方)";
			case eARENACAMERAINDEX.LIKE:
				return "いいね演出";
			case eARENACAMERAINDEX.CHANGECHARACTER_ALLY:
				return "入れ替わり演出ー味方";
			case eARENACAMERAINDEX.PERFECT_LOSE:
				return "オベリスク完全撃破とプレイヤー完全撃破（味方）";
			// Catches enum values that have no case, including out-of-range casts, so callers
			// always get a non-null string.
			default:
				return "?";
			}
		}
	}
}

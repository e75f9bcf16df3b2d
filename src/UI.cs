/*
 * Static resource paths and child names for battle UI, grouped by panel in nested classes.
 */
using UnityEngine;

public static class UI {
	private static string BATTLE_PATH = "UI/Battle/Component";
	/// <summary>
	/// バトルで利用するUIのディクショナリ
	/// </summary>
	public static class BATTLE {
		/// <summary>
		/// 前座ボス登場ウェイトUI
		/// </summary>
		public static class PNL_STARTBOSSWAIT {
			public static string PANEL = BATTLE_PATH + "/Pnl_StartBossWait";
		}
		/// <summary>
		/// バトルゲームオーバーUI
		/// </summary>
		public static class PNL_GAMEOVER {
			public static string PANEL = BATTLE_PATH + "/Pnl_GameOver";
		}
		public static class PNL_NONELAYOUT {
			public static string PANEL = BATTLE_PATH + "/Pnl_NoneLayout";
			/// <summary>
			/// Unlike the panel entries, GRP_TARGETS and GRP_DAMAGES are bare names without the
			/// component path prefix.
			/// </summary>
			public static string GRP_TARGETS = "Grp_Targets";
			public static string GRP_TARGETMARKER = BATTLE_PATH + "/Grp_TargetMarker";
			public static string GRP_DAMAGES = "Grp_Damages";
		}
	}
}

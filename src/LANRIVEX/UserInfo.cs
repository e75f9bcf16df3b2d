using System;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX
{
	namespace Controller
	{
		/// <summary>
		/// Display and identity data for one battle participant, with defaults set for an unset
		/// user.
		/// </summary>
		public class UserInfo
		{
			/// <summary>
			/// ユーザーネーム
			/// </summary>
			public string username;

			/// <summary>
			/// レベル
			/// </summary>
			public byte level;

			/// <summary>
			/// 合計戦闘力
			/// </summary>
			public UInt32 totalPower;

			/// <summary>
			/// レーン
			/// </summary>
			public eLANETYPE lane;
			/// <summary>
			/// UI lane kept separately from the battle lane; both start as NONE.
			/// </summary>
			public eUILANE uilane;

			/// <summary>
			/// プレイヤーがNPC判定か
			/// </summary>
			public bool isNpc;

			/// <summary>
			/// 本人判定
			/// </summary>
			public bool isMine;

			/// <summary>
			/// フレンドコード
			/// </summary>
			public string friendcode;

            public LANRIVEX.Tables.eCLASS leader;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public UserInfo()
			{
				this.username = string.Empty;
				// Level starts at 1, not 0, while power starts at 0.
				this.level = 1;
				this.totalPower = 0;
				this.lane = eLANETYPE.NONE;
				this.uilane = eUILANE.NONE;
				this.isNpc = false;
				this.isMine = false;
				this.friendcode = string.Empty;
                this.leader = eCLASS.NONE;
			}
		}
	}
}

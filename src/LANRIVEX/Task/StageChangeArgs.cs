/*
 * Bundles what a stage move needs: stage and room IDs, encounter and drop counts, battle start
 * data, server address and port, lane, chat and in-progress flags, arena group and inheritance
 * data. Each constructor fills the fields from one source: explicit IDs, a battle start record, a
 * training API response, a boss battle record or a queue entry. Fields that source does not supply
 * are left zero, empty, null, NONE or false.
 */
namespace LANRIVEX.Task {

	/// <summary>ステージ移動時の引数</summary>
	public class StageChangeArgs {
		public ushort				m_stageid;				//	ステージID
		public uint					m_roomid;				//	ルームID
		public byte					m_encountnum;			//	エンカウント数
		public byte					m_dropnum1;				//	ドロップ成功数
		public byte					m_dropnum2;				//	ドロップ失敗数
		public LANRIVEX.Api.BattleStartInfo		m_battleStartInfo;	//	バトル情報
		public bool					m_isBattleProgress;		//	バトル途中か
		public string				m_ipaddress;			//	IPアドレス
		public ushort				m_port;					//	ポート
		public LANRIVEX.Units.eLANETYPE	m_lane;					//	レーン情報
		public bool					m_isTryChatConnect;		//	チャットの接続を行うか
		/// <summary>
		/// Only the QueueInfo constructor assigns this; every other constructor leaves it at the
		/// default 0.
		/// </summary>
		public int					m_arenaGroupId;
		public LANRIVEX.Protocol.ProtocolInheritance	inheritanceInfo;	// 引継ぎ情報
		public bool					m_isPortalMatching;		// ポータル経由マッチング

		/// <summary>
		/// Keeps the whole battleStartInfo and takes the room ID from it; the server address stays
		/// empty, the port 0 and the lane NONE.
		/// </summary>
		public StageChangeArgs( ushort stageid, LANRIVEX.Api.BattleStartInfo battleStartInfo ) {
			this.m_stageid			= stageid;
			// In the default unchecked context this cast does no range check, so a RoomId of -1
			// would be stored as 4294967295.
			this.m_roomid			= (uint)battleStartInfo.RoomId;
			this.m_encountnum		= 0;
			this.m_dropnum1			= 0;
			this.m_dropnum2			= 0;
			this.m_battleStartInfo	= battleStartInfo;
			this.m_isBattleProgress = false;
			this.m_ipaddress		= string.Empty;
			this.m_port				= 0;
			this.m_lane 			= LANRIVEX.Units.eLANETYPE.NONE;		// なし
			this.m_isTryChatConnect	= false;
			this.inheritanceInfo	= null;
			this.m_isPortalMatching = false;
		}

		/// <summary>
		/// Plain stage and room pair with no battle data, counts or connection details.
		/// </summary>
		public StageChangeArgs( ushort stageid, uint roomid ) {
			this.m_stageid			= stageid;
			this.m_roomid			= roomid;
			this.m_encountnum		= 0;
			this.m_dropnum1			= 0;
			this.m_dropnum2			= 0;
			this.m_battleStartInfo	= null;
			this.m_isBattleProgress = false;
			this.m_ipaddress		= string.Empty;
			this.m_port				= 0;
			this.m_lane 			= LANRIVEX.Units.eLANETYPE.NONE;		// なし
			this.m_isTryChatConnect	= false;
			this.inheritanceInfo	= null;
			this.m_isPortalMatching = false;
		}

		// 引継ぎ戦用
		public StageChangeArgs( ushort stageid, uint roomid, byte encountnum, byte dropnum1, byte dropnum2, LANRIVEX.Protocol.ProtocolInheritance inheritance ) {
			// Carries the encounter and drop counts and inheritance data forward for an inherited
			// battle, while every connection field stays unset.
			this.m_stageid			= stageid;
			this.m_roomid			= roomid;
			this.m_encountnum		= encountnum;
			this.m_dropnum1			= dropnum1;
			this.m_dropnum2			= dropnum2;
			this.m_battleStartInfo	= null;
			this.m_isBattleProgress = false;
			this.m_ipaddress		= string.Empty;
			this.m_port				= 0;
			this.m_lane 			= LANRIVEX.Units.eLANETYPE.NONE;		// なし
			this.m_isTryChatConnect	= false;
			this.inheritanceInfo	= inheritance;
			this.m_isPortalMatching = false;
		}

		/// <summary>
		/// Reads the BattleStartBoss record inside the training API response and marks the battle
		/// as in progress. Unlike the BattleStartBoss constructor, it leaves both drop counts at 0
		/// and chat off.
		/// </summary>
		public StageChangeArgs( LANRIVEX.Api.ApiBattleStartTraining api ) {
			LANRIVEX.Api.BattleStartBoss data	= api.ApiResponse.Value.BattleStartBoss;

			this.m_stageid			= (ushort)data.MasterStageId;
			this.m_roomid			= (uint)data.RoomId;
			this.m_encountnum		= 0;
			this.m_dropnum1			= 0;
			this.m_dropnum2			= 0;
			this.m_battleStartInfo	= null;
			this.m_isBattleProgress	= true;
			this.m_ipaddress		= data.IpAddress;
			// Unchecked, this keeps only the low 16 bits, so a Port of 70000 becomes 4464.
			this.m_port				= (ushort)data.Port;
			// An enum cast does not check that Lane is a defined member, so any integer is stored
			// as is.
			this.m_lane				= (LANRIVEX.Units.eLANETYPE)data.Lane;
			this.m_isTryChatConnect	= false;
			this.inheritanceInfo	= null;
			this.m_isPortalMatching = false;
		}

		/// <summary>
		/// Same source record as the training constructor, but it also copies both drop counts, and
		/// flag decides whether a chat connection is attempted.
		/// </summary>
		public StageChangeArgs( LANRIVEX.Api.BattleStartBoss data, bool flag=false ) {
			this.m_stageid			= (ushort)data.MasterStageId;
			this.m_roomid			= (uint)data.RoomId;
			this.m_encountnum		= 0;
			this.m_dropnum1			= (byte)data.DropNum1;
			this.m_dropnum2			= (byte)data.DropNum2;
			this.m_battleStartInfo	= null;
			this.m_isBattleProgress	= true;
			this.m_ipaddress		= data.IpAddress;
			this.m_port				= (ushort)data.Port;
			this.m_lane				= (LANRIVEX.Units.eLANETYPE)data.Lane;
			this.m_isTryChatConnect	= flag;
			this.inheritanceInfo	= null;
			this.m_isPortalMatching = false;
		}

		/// <summary>
		/// The arena ID fills m_stageid and the room ID stays 0. isRejoin sets both the in-progress
		/// flag and the chat-connect flag.
		/// </summary>
		public StageChangeArgs( LANRIVEX.Api.QueueInfo queueInfo, bool isRejoin=false ) {
			this.m_stageid			= (ushort)queueInfo.MasterArenaId;
			this.m_roomid			= 0;
			this.m_encountnum		= 0;
			this.m_dropnum1			= 0;
			this.m_dropnum2			= 0;
			this.m_battleStartInfo	= null;
			this.m_isBattleProgress	= isRejoin;
			this.m_ipaddress		= queueInfo.IpAddress;
			this.m_port				= (ushort)queueInfo.Port;
			this.m_lane				= LANRIVEX.Units.eLANETYPE.NONE;
			this.m_isTryChatConnect	= isRejoin;
			this.m_arenaGroupId		= queueInfo.GroupId;
			this.inheritanceInfo	= null;
			this.m_isPortalMatching = false;
		}

	}
}

/*
 * Wraps a ClientSock connection and turns its raw byte chunks into protocol messages. Each message
 * is a length header, a protocol id header, then that many payload bytes. OnRecvData parses with a
 * state machine kept in fields, so a header or payload split across chunks resumes on the next
 * call. Complete payloads go to OnRecvProtocol with their id. Socket state changes are forwarded
 * to the stage task as messages 2 to 5.
 */
using System;
using LANRIVEX.Units;


namespace LANRIVEX.Protocol
{
	/// <summary>
	/// サーバーとの接続管理
	/// </summary>
	public class ServerPear
	{
		/// <summary>
		/// The HALF states mean the first byte of a two-byte header ended a chunk and its second
		/// byte is still due.
		/// </summary>
		private enum eRECVSTATE : byte
		{
			DATALEN,
			DATALENHALF,
			PID,
			PIDHALF,
			DATA,
		};

		// ソケットのラッピング
		private ClientSock tcp ;

		// 接続ID
		public int connectID ;

		//　プロトコル受信コールバック
		public DelivaryProtocol OnRecvProtocol ;

		/// <summary>
		/// Parser state kept between calls. recvedData counts the filled bytes of recvData.
		/// recvHalf holds header bytes for GetVVal and is reused for both the length and the id.
		/// </summary>
		private eRECVSTATE recvState ;
		private ushort recvPid ;
		private byte[] recvData ;
		private int recvedData ;
		private byte[] recvHalf = new byte[2] ;

		// コンストラクタ
		public ServerPear(){
			tcp = new ClientSock( new ClientSock.DlgRecvPacket(OnRecvData), new ClientSock.DlgChangeState(OnChangeState) );
			
		}

		// 接続しているか（ハンドシェイク後に真）
		public bool IsConnected
		{
			get
			{
				return tcp.IsConnected ;
			}
		}

		// 送信中か（ハンドシェイク後に真）
		public bool IsSend
		{
			get
			{
				return tcp.IsSend ;
			}
		}

		#region ClientSock コールバック
		private void OnChangeState( ClientSock.eState newState )
		{
			switch( newState )
			{
			case ClientSock.eState.Connecting:
				// 状態を初期化
				recvState = eRECVSTATE.DATALEN ;
				// 接続開始
				G.taskScheduler.SendMessage( Task.TaskType.StageTask, (ushort)2, null ) ;
				break ;
			case ClientSock.eState.Handshaking:
				// ハンドシェイク開始
				G.taskScheduler.SendMessage( Task.TaskType.StageTask, 3, null ) ;
				break ;
			case ClientSock.eState.Connected:
				// 接続完了
				G.taskScheduler.SendMessage( Task.TaskType.StageTask, 4, null ) ;
				break ;
			case ClientSock.eState.Disconnected:
				// 切断
				G.taskScheduler.SendMessage( Task.TaskType.StageTask, 5, null ) ;
				break ;
			}
		}
		#endregion

		#region 送受信処理
		/// <summary>
		/// 送信処理
		/// </summary>
		public void Send( ProtocolBase pb )
		{
			// Messages sent while not connected are dropped, not queued.
			if( !tcp.IsConnected )
			{
				return ;
			}
			tcp.Send( pb ) ;
		}

		/// <summary>
		/// 受信処理
		/// </summary>
		private void OnRecvData( byte[] data )
		{
			int index = 0 ;
			while( true )
			{
				switch( recvState )
				{
				case eRECVSTATE.DATALEN:
					recvedData = 0 ;
					recvHalf[0] = data[index++] ;
					// A first byte of 128 or more marks a two-byte header; below that the byte is
					// the value itself, so 5 means a five-byte payload.
					if( recvHalf[0] >= 128 )
					{
						if( data.Length >= index+1 )
						{
							recvHalf[1] = data[index++] ;
							recvData = new byte[BinaryUnpacker.GetVVal( recvHalf )] ;
							recvState = eRECVSTATE.PID ;
						}
						else
						{
							recvState = eRECVSTATE.DATALENHALF ;
						}
					}
					else
					{
						recvData = new byte[recvHalf[0]] ;
						recvState = eRECVSTATE.PID ;
					}
					break ;
				case eRECVSTATE.DATALENHALF:
					recvHalf[1] = data[index++] ;
					recvData = new byte[BinaryUnpacker.GetVVal( recvHalf )] ;
					recvState = eRECVSTATE.PID ;
					break ;
				case eRECVSTATE.PID :
					recvHalf[0] = data[index++] ;
					if( recvHalf[0] >= 128 )
					{
						if( data.Length >= index+1 )
						{
							recvHalf[1] = data[index++] ;
							recvPid = BinaryUnpacker.GetVVal( recvHalf ) ;
							recvState = eRECVSTATE.DATA ;
						}
						else
						{
							recvState = eRECVSTATE.PIDHALF ;
						}
					}
					else
					{
						recvPid = recvHalf[0] ;
						recvState = eRECVSTATE.DATA ;
					}
					break ;
				case eRECVSTATE.PIDHALF :
					recvHalf[1] = data[index++] ;
					recvPid = BinaryUnpacker.GetVVal( recvHalf ) ;
					recvState = eRECVSTATE.DATA ;
					break ;
				case eRECVSTATE.DATA :
					// Copies only the bytes still owed to this payload; any later bytes start the
					// next message. Example: a 10-byte payload with 4 filled and 8 left in the
					// chunk takes 6 and leaves 2.
					if( (data.Length-index) >= recvData.Length-recvedData )
					{
						Buffer.BlockCopy( data, index, recvData, recvedData, recvData.Length-recvedData ) ;
						index += (recvData.Length-recvedData) ;
						if( OnRecvProtocol != null )
						{
							OnRecvProtocol( recvPid, recvData ) ;
						}
						recvData = null ;
						recvState = eRECVSTATE.DATALEN ;
					}
					else
					{
						Buffer.BlockCopy( data, index, recvData, recvedData, data.Length-index ) ;
						recvedData += (data.Length-index) ;
						index += (data.Length-index) ;
					}
					break ;
				default:
					break;
				}
				
				// Stops once the chunk is used up, leaving recvState where parsing must resume.
				if( (data.Length-index) <= 0 )
				{
					break;
				}
			}
		}
		#endregion

		// サーバーへ接続
		public bool Conenct( string ipaddr, ushort port, ushort timeout )
		{
			return tcp.StartConnect( ipaddr, port, timeout ) ;
		}

		// 切断
		public void Disconnect()
		{
			// ソケットの切断
			tcp.Disconnect() ;
		}

		// 時間経過
		public void tick()
		{
			if( !tcp.IsConnected )
			{
				return ;
			}
			tcp.Tick() ;
		}

		// 再接続
		public bool Reconnect()
		{
			return tcp.StartReconnect() ;
		}
	}
}

/*
 * Runs one TCP client connection as a state machine that advances only when the owner calls Tick.
 * StartConnect or StartReconnect begins an asynchronous connect, and Tick runs whichever handler
 * OnTick holds for the current eState. Apart from the constructor, SetSocketStatus is the only
 * place that changes state; it also swaps that handler and raises the state-change callback.
 * Connecting moves to Handshaking once the connect succeeds, Handshaking moves straight to
 * Connected, and Connected sends periodic pings and passes every received chunk to the receive
 * callback. Disconnect only requests Closing, and the socket is actually closed on the next Tick.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using LANRIVEX;
using LANRIVEX.Units;

///-----------------------------------------------------------------------------
/// <summary>
/// Client専用ソケット通信クラス.
/// </summary>
public class ClientSock
{
    /// <summary>
    /// Lifecycle states; each one has a matching OnTick_ handler, which SetSocketStatus selects.
    /// </summary>
    public enum eState : byte
    {
        Disconnected = 0,   // 通信を開始していない状態
        Connecting,         // TCPコネクションを取得する前の状態.
        Handshaking,        // handshake.
        Connected,          // Connect.
        Closing             // 切断処理中.
    }

	private delegate void DlgExec();
    /// <summary>
    /// Handler for the current state; Tick calls it, and SetSocketStatus replaces it on every state
    /// change.
    /// </summary>
    private DlgExec OnTick;
	
    private TcpClient socket;           // コネクション情報.
    /// <summary>
    /// Result of BeginConnect; OnTick_Connecting polls it and OnTick_Closing passes it to
    /// EndConnect.
    /// </summary>
    private IAsyncResult async;			

    private string ipaddr;              // ＩＰｏｒホスト名.
    private UInt16 port;                // ポート名.
    private eState state;               // 状態.

    /// <summary>
    /// Absolute deadline in DateTime ticks of 100 ns each; StartConnect shows the conversion from
    /// milliseconds.
    /// </summary>
    private Int64 timeout;              // タイムアウト（System.DateTime）.
    private UInt16 connecttimeout;      // タイムアウト（ミリ秒）.
	/// <summary>
	/// Time of the next keep-alive; the handshake step sets it, and each ping pushes it forward.
	/// </summary>
	private DateTime nextPing;
	private float PING_INTERVAL = 15f;  // 次にpingを送る時間(秒)

    /// <summary>
    /// Each Read fills at most these 512 bytes, and the receive callback gets raw stream pieces, so
    /// one packet may arrive over several callbacks or share a callback with the next packet.
    /// </summary>
    private byte[] recvBuf = new byte[512];     // レシーブバッファ.

    ///-------------------------------------------------------------------------
    /// <summary>
    /// ステータス変更通知処理.
    /// </summary>
    public delegate void DlgChangeState(ClientSock.eState newState);

    ///-------------------------------------------------------------------------
    /// <summary>
    /// Packetメッセージ通知処理.
    /// </summary>
    public delegate void DlgRecvPacket(byte[] data);
	
	private event DlgChangeState OnChangeState;	//	状態が変更された
    /// <summary>
    /// Both callbacks come from the constructor; OnTick_Connected calls OnRecvData without a null
    /// check.
    /// </summary>
    private event DlgRecvPacket OnRecvData;		//	パケットを受信した

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	構築.
    /// </summary>
    public ClientSock(DlgRecvPacket drp, DlgChangeState dcs)
    {
        state = eState.Disconnected;
		
        OnTick = OnTick_Disconnected;
        OnChangeState = dcs;
        OnRecvData = drp;
    }
	
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	接続中:true.
    /// </summary>
    public bool IsConnected
    {
        // True in every state except Disconnected, including Connecting and Closing, so it does
        // not mean data can be sent; IsSend answers that.
        get { return state != eState.Disconnected; }
    }
	

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	送信可能:true
    /// </summary>
    public bool IsSend
    {
        get { return state == eState.Connected; }
    }
	
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	サーバー接続開始.
    /// </summary>
    public bool StartConnect(string ipaddr, UInt16 port, UInt16 connecttimeout)
    {
        // A second call while a connection is opening, open or closing is refused.
        if (state != eState.Disconnected)
            return false;
		
        this.ipaddr = ipaddr;
        this.port = port;
        this.connecttimeout = connecttimeout;
		
        // Milliseconds times 10000 gives ticks; for example, 5000 ms puts the deadline 50,000,000
        // ticks after now.
        timeout = DateTime.Now.Ticks + ((int)this.connecttimeout * 10000L);

        try
        {
            // The address family comes from a DNS lookup; any exception here, including one from
            // the lookup, returns false and leaves the state Disconnected.
            socket = new TcpClient(GetAddressFamily(ipaddr));
            async = socket.BeginConnect(this.ipaddr, this.port, null, this);
        }
        catch (Exception)
        {
            return false;
        }

        SetSocketStatus(eState.Connecting);

        return true;
    }
	
	///-----------------------------------------------------------------------------
	/// <summary>
	///	AddressFamilyを取得.
	/// </summary>
	private System.Net.Sockets.AddressFamily GetAddressFamily(string ipaddr)
	{
		// Prefers IPv6 when any resolved address is IPv6, and otherwise falls back to IPv4,
		// including when nothing resolves.
		System.Net.IPAddress[] addrs = Dns.GetHostAddresses(ipaddr);

		if ((addrs == null) || (addrs.Length == 0))
		{
			return System.Net.Sockets.AddressFamily.InterNetwork;
		}

		foreach(IPAddress addr in addrs)
		{
			if (addr.AddressFamily == AddressFamily.InterNetworkV6)
			{
				return AddressFamily.InterNetworkV6;
			}
		}
		
		return System.Net.Sockets.AddressFamily.InterNetwork;
	}
	

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	サーバー再接続開始.
	///	Publishメッセージはクリアしない.
    /// </summary>
	public bool StartReconnect()
	{
        // Reuses the host, port and timeout stored by the last StartConnect, so StartConnect must
        // have run first.
        if (state != eState.Disconnected)
            return false;
		
        timeout = DateTime.Now.Ticks + ((int)this.connecttimeout * 10000L);
		
        try
        {
            socket = new TcpClient(GetAddressFamily(ipaddr));
            async = socket.BeginConnect(this.ipaddr, this.port, null, this);
        }
        catch (Exception)
        {
            return false;
        }
		
        SetSocketStatus(eState.Connecting);
		
        return true;
    }
	
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	お届け物をパッキング＆送り先情報を付加&送信.
    /// </summary>
    public bool Send(LANRIVEX.Protocol.ProtocolBase pb)
    {
        // 梱包用に類された情報を圧縮.
        BinaryPacker packer = new BinaryPacker();
        // Pack assigns pb.pid, which is why pid is read only after this call.
        pb.Pack(packer);
        
		// pack情報を取得
        pb.data = packer.GetBuffer();

        // 送り先情報を付加して送信
        return Send(pb.pid, pb.data, 0);
    }

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	サーバーへ送信する
    /// </summary>
    public bool Send(UInt16 pid, byte[] packet, Int32 packetOffset)
    {
        // Sends only in Connected; in every other state the packet is dropped with a warning.
        if (state != eState.Connected)
        {
            ErrorLog("SendError. NoCareer.");
            return false;
        }
		
        // An offset past the end gives a negative size and is rejected; an offset equal to the
        // length sends a header with size 0.
        Int32 size = packet.Length - packetOffset;
		
        if (size < 0)
        {
            ErrorLog("SendError. PacketOffsetError");
            return false;
        }
		
        // 通信ストリームを取得
        NetworkStream ns;
        try
        {
            ns = socket.GetStream();
            if (!ns.CanWrite)
                throw new System.ApplicationException("NetworkStreamが掴めませんでした");
        }
        catch (Exception)
        {
            // Failing to get a writable stream goes straight to Closing, which the next Tick
            // carries out.
            SetSocketStatus(eState.Closing);
            return false;
        }
		
		
        // 手紙の宛先情報を作成
        BinaryPacker headerpack = new BinaryPacker();
        // The header holds the body size and then the pid, both written with PackVVal, and it is
        // placed before the body in one buffer so a single Write sends the whole frame.
        headerpack.PackVVal((UInt16)(size));        // packetサイズ
        headerpack.PackVVal(pid);                   // pid も付加
		
		byte[] hd;
		byte[] all;
		
        try
        {
            hd = headerpack.GetBuffer();
            all = new byte[(hd.Length + size)];
			
            // 梱包用の情報と本体情報を結合して塊にして一つのデータに.
            // 本体情報をコピー
			System.Buffer.BlockCopy(hd, 0, all, 0, hd.Length);
			System.Buffer.BlockCopy(packet, packetOffset, all, hd.Length, size);
			
            // 送信.
            ns.Write(all, 0, all.Length);
        }
        catch (Exception)
        {
            // A write failure requests Closing through Disconnect.
            Disconnect();
            return false;
        }
		
		return true;
    }
	
	private void ErrorLog(string msg)
	{
		TriLogger.LogWarning(msg);
	}

    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	ソケットクローズ要求.
    /// </summary>
    public void Disconnect()
    {
        // Only requests closing; OnTick_Closing closes the socket on the next Tick.
        if (state != eState.Disconnected)
            SetSocketStatus(eState.Closing);
    }
	
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	Pendして呼ばれる.
    /// </summary>
    public void Tick()
    {
        // The owner must call this repeatedly; nothing else in this class advances the state
        // machine.
        OnTick();
    }
	
    ///-----------------------------------------------------------------------------
    /// <summary>
    ///	ソケットの状態を変更.
    /// </summary>
    private void SetSocketStatus(eState state)
    {
        this.state = state;
        switch (state)
        {
            case eState.Connecting:
                OnTick = OnTick_Connecting;
                break;
            case eState.Closing:
                OnTick = OnTick_Closing;
                break;
            case eState.Connected:
                OnTick = OnTick_Connected;
                break;
            case eState.Disconnected:
                OnTick = OnTick_Disconnected;
                break;
            case eState.Handshaking:
                OnTick = OnTick_Handshaking;
                break;
			default:
				ErrorLog("StateType Error");
				break;
        }

        // Raised after the handler swap, so a callback that calls back into this object sees the
        // new state.
        if (OnChangeState != null)
            OnChangeState(state);
    }
	
	///-----------------------------------------------------------------------------
	/// <summary>
	///	接続待ち.
	/// </summary>
	private void OnTick_Connecting()
	{
		// Nothing is checked until BeginConnect completes. After that, a connected socket moves
		// on; otherwise the state stays Connecting until the deadline passes and then becomes
		// Disconnected.
		if (!async.IsCompleted)
			return ;

		if (socket.Connected)
		{
			SetSocketStatus(eState.Handshaking);
		}
		else if (DateTime.Now.Ticks > timeout)
		{
			SetSocketStatus(eState.Disconnected);
			//サーバーに接続できません
		}
		
		return ;
	}
	
	///-----------------------------------------------------------------------------
	/// <summary>
	///	切断処理.
	/// </summary>
	private void OnTick_Closing()
	{
		// If no socket exists, this returns without changing state.
		if (socket == null)
			return ;
		
		if (socket.Connected)
		{
			socket.EndConnect(async);
			socket.Close();
		}

		// A new receive buffer replaces the old one before the state returns to Disconnected,
		// where StartReconnect can be called again.
		recvBuf = new byte[512];
		SetSocketStatus(eState.Disconnected);
		
		return ;
	}
	
	///-----------------------------------------------------------------------------
	/// <summary>
	///	接続中の送受信.
	/// </summary>
	private void OnTick_Connected()
	{
		if (!socket.Connected)
		{
			Disconnect();
			//サーバーと接続できませんでした
			return ;
		}

		// Sends a ProtocolSendCheck every PING_INTERVAL seconds while connected; because nextPing
		// is set at handshake, the first ping goes out one interval after connecting.
		if (DateTime.Now >= nextPing)
		{
			LANRIVEX.Protocol.ProtocolSendCheck pc = new LANRIVEX.Protocol.ProtocolSendCheck();
			Send(pc);
			nextPing = DateTime.Now.AddSeconds(PING_INTERVAL);
		}
		
		NetworkStream ns;
		try
		{
			ns = socket.GetStream();
		}
		catch (Exception)
		{
			Disconnect();
			return ;
		}
		
		// Drains every byte available at this moment within one Tick.
		while (ns.DataAvailable)
		{
			int size;
			try
			{
				size = ns.Read(recvBuf, 0, recvBuf.Length);
			}
			catch (Exception)
			{
				Disconnect();
				return ;
			}

			if (size > 0)
			{
				// Copies the bytes out because the next Read reuses recvBuf.
				byte[] sendingData = new byte[size];
				System.Buffer.BlockCopy(recvBuf, 0, sendingData, 0, size);
				OnRecvData(sendingData);
				continue;
			}
			else if (size == 0)
			{
				// A zero-byte read requests Closing; the loop still ends once no more data is
				// available.
				Disconnect();
			}
		}
		
		return ;
	}
	
	///-----------------------------------------------------------------------------
	/// <summary>
	///	未接続.
	/// </summary>
	private void OnTick_Disconnected()
	{
		return ;
	}

	///-----------------------------------------------------------------------------
	/// <summary>
	///	ハンドシェイク.
	/// </summary>
	private void OnTick_Handshaking()
	{
		// No data is exchanged here; this step only schedules the first ping and moves to
		// Connected on the same Tick.
		nextPing = DateTime.Now.AddSeconds(PING_INTERVAL);
   		SetSocketStatus(eState.Connected);
		return ;
	}
}

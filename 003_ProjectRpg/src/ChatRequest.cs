using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Timers;
using ChatProtocol;
using Common.Util;
using ProtoBuf.Meta;

/// <summary>
/// 채팅 서버 요청 패킷 프로토콜
/// </summary>
internal class ChatRequest : Singleton<ChatRequest>, ITcpClientConnectionReceiver
{
	private const int HeaderSize = 4;	// 패킷 전체 길이, 커맨드
	private const int PacketLengthSize = 2;
	private const int CommandSize = 2;

	private const int KeepAliveInterval = 30;

	private DateTime m_lastKeepAliveTime;

	/// <summary>
	/// 연결 되었을 때 호출되는 이벤트.
	/// </summary>
	public event Action OnConnectedAction;

	/// <summary>
	/// 연결이 끊어졌을 때 호출되는 이벤트.
	/// </summary>
	public event Action OnDisconnectedAction;

	/// <summary>
	/// 서버에 연결할 수 없을 때 호출되는 이벤트.
	/// </summary>
	public event Action<SocketError> OnCantConnectAction;

	/// <summary>
	/// 에러가 발생했을 때 호출되는 이벤트.
	/// </summary>
	public event Action<SocketError> OnErrorAction;

	#region 채팅 프로토콜 처리

	/// <summary>
	/// 로그인 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResLogin)]
	public event Action<ChatPkResLogin> OnChatPkResLogin;

	/// <summary>
	/// 서버 채널에 입장 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResEnterChannel)]
	public event Action<ChatPkResEnterChannel> OnChatPkResEnterChannel;

	/// <summary>
	/// 서버 채널에서 퇴장 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResLeaveChannel)]
	public event Action<ChatPkResLeaveChannel> OnChatPkResLeaveChannel;

	/// <summary>
	/// 서버 채널을 이동할 때 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResMoveChannel)]
	public event Action<ChatPkResMoveChannel> OnChatPkResMoveChannel;

	/// <summary>
	/// 길드 채널에 입장하기 전 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResEnterGuildChannel)]
	public event Action<ChatPkResEnterGuildChannel> OnChatPkResEnterGuildChannel;

	/// <summary>
	/// 길드 채널 퇴장 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResLeaveGuildChannel)]
	public event Action<ChatPkResLeaveGuildChannel> OnChatPkResLeaveGuildChannel;
	
	/// <summary>
	/// 채팅 내용 전송 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.NotifyMessage)]
	public event Action<ChatPkNotifyMessage> OnChatPkNotifyMessage;

	/// <summary>
	/// 기 채팅 내용 리스트 전송 시 서버 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.NotifyMessageList)]
	public event Action<ChatPkNotifyMessageList> OnChatPkNotifyMessageList;
	
	/// <summary>
	/// 채팅 KeepAlive 리퀘스트 응답을 처리한다.
	/// </summary>
	[PacketCommand(ChatPacketCommand.ResKeepAlive)]
	public event Action OnChatPkResKeepAlive;

	public event Action<TimeSpan> OnResCheckLatency;
	#endregion

	private DateTime m_keepAliveSendTime =DateTime.MinValue;
	private TcpClientConnection m_connection;

	/// <summary>
	/// 채팅 서버에 접속되었는가
	/// </summary>
	public bool IsConnected
	{
		get
		{
			if (m_connection == null)
			{
				return false;
			}
			return m_connection.IsConnected();
		}
	}

	// 채팅 서버에 로그인 되었는가
	public bool IsLogin { get; private set; }

	public TimeSpan Latency;

	/// <summary>
	/// 생성자
	/// </summary>
	public ChatRequest()
	{
		m_connection = new TcpClientConnection(this);
		// Default handlers are subscribed first so IsLogin and Latency are updated before outside
		// subscribers run.
		OnChatPkResLogin += OnDefaultChatPkResLogin;
		OnChatPkResKeepAlive+= OnDefaultChatPkResKeepAlive;
	}

	/// <summary>
	/// 서버에 연결한다.
	/// </summary>
	/// <param name="ip">IP</param>
	/// <param name="port">Port</param>
	/// <returns>true/false</returns>
	public bool Connect(string ip, int port)
	{
		// Throws FormatException for a malformed address string, before any connection attempt.
		IPAddress address = IPAddress.Parse(ip);

		return m_connection.Connect(address, port);
	}

	/// <summary>
	/// 서버에서 접속을 끊는다.
	/// </summary>
	public void Disconnect()
	{
		m_connection.Disconnect();
	}

	public void OnConnect()
	{
		if (OnConnectedAction != null)
		{
			OnConnectedAction();
		}
	}

	public void OnCantConnect(SocketError errCode)
	{
		if (OnCantConnectAction != null)
		{
			OnCantConnectAction(errCode);
		}
	}

	public void OnRecv(ReadableQueue queue)
	{
		while (true)
		{
			if (queue.Size() < PacketLengthSize)
			{
				break;
			}

			byte[] SizeBuffer = new byte[PacketLengthSize];
			queue.Peek(ref SizeBuffer, PacketLengthSize);
			// Wire frame is [UInt16 total length][UInt16 command][encrypted body], where total
			// length counts the whole frame including itself. The length is only peeked here so a
			// partial frame stays in the queue until the rest arrives.
			int totalLength = BitConverter.ToUInt16(SizeBuffer, 0);

			// 패킷 길이는 헤더(길이, 커맨드)보다 작을 수 없다. 스트림이 어긋났으므로 연결을 끊는다.
			if (totalLength < HeaderSize)
			{
				Disconnect();
				break;
			}

			if (queue.Size() >= totalLength)
			{
				// Skip the length, then read command plus body. For a 20-byte frame that is 18
				// bytes, command first.
				queue.Seek(PacketLengthSize);
				int remainLength = totalLength - PacketLengthSize;

				byte[] body = new byte[remainLength];
				queue.Read(ref body, remainLength);

				DispatchPacket(body, remainLength);
			}
			else
			{
				break;
			}
		}
	}

	private void OnDefaultChatPkResLogin(ChatPkResLogin chatPkResLogin)
	{
		if (chatPkResLogin.Result == ChatPacketResultCode.SUCCESS)
		{
			IsLogin = true;
		}
	}
	private void OnDefaultChatPkResKeepAlive()
	{
		// Round-trip time of the last keep-alive. Clearing the send time lets Update schedule the
		// next one.
		Latency = DateTime.Now - m_keepAliveSendTime;
		m_keepAliveSendTime = DateTime.MinValue;
		if (OnResCheckLatency != null)
		{
			OnResCheckLatency(Latency); 
		}
	}

	public void OnDisconnect()
	{
		// Login and keep-alive state reset so a reconnect must log in again before keep-alives
		// resume.
		IsLogin = false;
		Latency = TimeSpan.Zero;
		m_keepAliveSendTime = DateTime.MinValue;
		if (OnDisconnectedAction != null)
		{
			OnDisconnectedAction();
		}
	}

	public void OnError(SocketError errCode)
	{
		if (OnErrorAction != null)
		{
			OnErrorAction(errCode);
		}
	}

	// 채팅서버에 로그인한다.
	public void Login(ChatPkReqLogin packet)
	{
		Send(ChatPacketCommand.ReqLogin, packet);
	}

	public void LoginTest(ChatPkReqLoginTest packet)
	{
		Send(ChatPacketCommand.ReqLoginTest,packet);
	}

	public void EnterChannel(ChatPkReqEnterChannel packet)
	{
		Send(ChatPacketCommand.ReqEnterChannel, packet);
	}

	public void LeaveChannel()
	{
		Send<object>(ChatPacketCommand.ReqLeaveChannel, null);
	}

	public void MoveChannel(ChatPkReqMoveChannel packet)
	{
		Send(ChatPacketCommand.ReqMoveChannel, packet);
	}

	public void SendChatMessage(ChatPkReqMessage packet)
	{
		Send(ChatPacketCommand.ReqMessage, packet);
	}

	public void EnterGuildChannel(ChatPkReqEnterGuildChannel packet)
	{
		Send(ChatPacketCommand.ReqEnterGuildChannel, packet);
	}

	public void LeaveGuildChannel()
	{
		Send<object>(ChatPacketCommand.ReqLeaveGuildChannel, null);
	}

	public void SendKeepAlive()
	{
		Send<object>(ChatPacketCommand.ReqKeepAlive, null);
		// The send time is set after the send, so DispatchPacket will not see it as outstanding
		// until this returns. MinValue means no keep-alive is pending.
		m_keepAliveSendTime = DateTime.Now;
	}

	#region 패킷 전송, 수신 처리
	/// <summary>
	/// 패킷을 보낸다.
	/// </summary>
	/// <typeparam name="T">패킷 형식</typeparam>
	/// <param name="command">패킷 커맨드</param>
	/// <param name="packet">보낼 패킷</param>
	/// <returns>true/false</returns>
	private bool Send<T>(ChatPacketCommand command, T packet)
	{
		MemoryStream memoryStream = new MemoryStream();
		if (packet != null)
		{
			ProtocolSerializer serializer = new ProtocolSerializer();
			serializer.Serialize(memoryStream, packet);
		}

		// 패킷 헤더 합쳐 보내기
		byte[] Payload;
		if (memoryStream.Length > 0)
		{
			byte[] EncryptedData = AESEncrypt.Encode(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);		
			Payload = new byte[EncryptedData.Length + HeaderSize];
			Buffer.BlockCopy(EncryptedData, 0, Payload, HeaderSize, EncryptedData.Length);
		}
		else
		{
			// A packet with no body is sent as a bare 4-byte header.
			Payload = new byte[4];
		}

		// Only the low 2 bytes of the int length are copied, which on a little-endian host gives
		// the UInt16 length. Frames over 65535 bytes cannot be expressed.
		Buffer.BlockCopy(BitConverter.GetBytes(Payload.Length), 0, Payload, 0, PacketLengthSize);
		Buffer.BlockCopy(BitConverter.GetBytes((UInt16)command), 0, Payload, PacketLengthSize, CommandSize);

		
		return m_connection.Send(Payload, Payload.Length);
	}

	// 수신된 패킷을 각각 처리할 곳에 전달한다.
	// buffer : 패킷
	// size : 패킷 사이즈
	private void DispatchPacket(byte[] buf, int size)
	{
		// 패킷 커맨드 확인
		ChatPacketCommand command = (ChatPacketCommand)BitConverter.ToUInt16(buf, 0);

		// 커맨드에 해당하는 처리 핸들러 찾기
		EventInfo eventInfo = typeof(ChatRequest).GetEvents().FirstOrDefault(e => e.GetCustomAttributes(typeof(PacketCommandAttribute), false)
			.OfType<PacketCommandAttribute>().Any(a => a.Command == command));
		if (eventInfo == null)
		{
			return;
		}

		try
		{
			// 바이트 배열을 객체로 변환 후 이벤트 핸들러 호출
			FieldInfo field = GetType().GetField(eventInfo.Name, BindingFlags.Instance | BindingFlags.NonPublic);
			if (field == null)
			{
				return;
			}

			// If nothing is subscribed the field is null and the cast yields null. The Method
			// access below then throws and is logged by the catch.
			MulticastDelegate multiDelegate = (MulticastDelegate)field.GetValue(this);

			MemoryStream memoryStream;
			
			if (size > PacketLengthSize)
			{
				// Decrypt only after the 2 command bytes. A frame of exactly 4 bytes carries no
				// body, and the handler gets an empty stream instead.
				buf = AESEncrypt.Decode(buf, 2, size - 2);
				memoryStream = new MemoryStream(buf.ToArray());			
			}
			else
			{
				memoryStream = new MemoryStream();
			}

			object packet = null;
			// 이벤트 핸들러에 파라미터가 있다면 패킷 객체를 만들어 넣어준다.
			if (multiDelegate.Method.GetParameters().Count() > 0)
			{
				ProtocolSerializer serializer = new ProtocolSerializer();
				packet = serializer.Deserialize(memoryStream, null, multiDelegate.Method.GetParameters()[0].ParameterType);
			}

			// Each subscriber is invoked in turn. An exception from one stops the remaining ones
			// and is only logged.
			foreach (Delegate del in multiDelegate.GetInvocationList())
			{
				del.Method.Invoke(del.Target, packet != null ? new object[] { packet } : new object[0]);
			}
		}
		catch (Exception e2)
		{
			DalnoTix.LogError(e2.Message, true);
			DalnoTix.LogError(e2.InnerException, true);
		}
	} // DispatchPacket()

	#endregion

	private void Update()
	{
		// Drives the connection's polling. Callbacks such as OnRecv and OnDisconnect are expected
		// to run from here on this thread.
		m_connection.FixedUpdate();

		if (IsLogin)
		{
			DateTime currentTime = DateTime.Now;
			// With no keep-alive pending, one is sent once more than 30 seconds have passed since
			// the last one.
			if (m_keepAliveSendTime == DateTime.MinValue)
			{
				if ((currentTime - m_lastKeepAliveTime).TotalSeconds > KeepAliveInterval)
				{
					m_lastKeepAliveTime = currentTime;
					SendKeepAlive();
				}
			}
			else if ((currentTime - m_keepAliveSendTime).TotalSeconds > KeepAliveInterval)
			{
				Disconnect();
			}
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		m_connection.Disconnect();
	}
}

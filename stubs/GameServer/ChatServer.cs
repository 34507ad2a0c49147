// Stand-in for the game's chat server: TCP on 127.0.0.1, framed as ChatRequest and TcpClientConnection speak.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ChatProtocol;
using Common.Util;

namespace GameServer
{
    /// <summary>
    /// Frame: [UInt16 LE total length][UInt16 LE ChatPacketCommand][AES(protobuf(packet))]; an empty packet is the bare
    /// 4-byte header. A message goes to everyone in the sender's channel (World) or guild channel (Guild), the sender too.
    /// </summary>
    public sealed class ChatServer
    {
        const int HeaderSize = 4;
        const int RecentGuildMessages = 20;

        sealed class Member
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public bool IsLogin;
            public string Nickname;
            public long Uid;
            public int ChannelId;
            public long GuildUid;
        }

        readonly List<Member> m_members = new List<Member>();
        readonly Dictionary<long, List<ChatPkNotifyMessage>> m_guildMessages = new Dictionary<long, List<ChatPkNotifyMessage>>();
        TcpListener m_listener;

        public int Port { get; private set; }

        public void Start(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
            System.Threading.Tasks.Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            var listener = m_listener;
            m_listener = null;
            if (listener != null) listener.Stop();
            lock (m_members)
            {
                foreach (var s in m_members) s.Client.Close();
                m_members.Clear();
            }
        }

        async System.Threading.Tasks.Task AcceptLoop()
        {
            var listener = m_listener;
            while (listener != null)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (Exception) { break; }
                client.NoDelay = true;
                var member = new Member { Client = client, Stream = client.GetStream() };
                lock (m_members) m_members.Add(member);
                _ = System.Threading.Tasks.Task.Run(() => ReadLoop(member));
            }
        }

        async System.Threading.Tasks.Task ReadLoop(Member member)
        {
            var header = new byte[HeaderSize];
            try
            {
                while (true)
                {
                    if (!await ReadExactly(member.Stream, header, HeaderSize)) break;
                    int length = BitConverter.ToUInt16(header, 0);
                    if (length < HeaderSize) break;
                    var command = (ChatPacketCommand)BitConverter.ToUInt16(header, 2);
                    var body = new byte[length - HeaderSize];
                    if (!await ReadExactly(member.Stream, body, body.Length)) break;
                    lock (m_members) Dispatch(member, command, body);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException) { }
            catch (Exception e) { Console.Error.WriteLine("chat server: " + e); }
            lock (m_members) m_members.Remove(member);
            member.Client.Close();
        }

        static async System.Threading.Tasks.Task<bool> ReadExactly(NetworkStream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = await stream.ReadAsync(buffer, read, count - read).ConfigureAwait(false);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        void Dispatch(Member s, ChatPacketCommand command, byte[] body)
        {
            switch (command)
            {
                case ChatPacketCommand.ReqLogin:
                {
                    var req = Read<ChatPkReqLogin>(body);
                    Login(s, req.Nickname, req.Uid);
                    break;
                }
                case ChatPacketCommand.ReqLoginTest:
                {
                    var req = Read<ChatPkReqLoginTest>(body);
                    Login(s, req.Nickname, req.Uid);
                    break;
                }
                case ChatPacketCommand.ReqKeepAlive:
                    Send(s, ChatPacketCommand.ResKeepAlive, null);
                    break;
                case ChatPacketCommand.ReqEnterChannel:
                case ChatPacketCommand.ReqMoveChannel:
                {
                    // Channel 0 (none asked for yet) means the first channel.
                    int channelId = command == ChatPacketCommand.ReqEnterChannel ? Read<ChatPkReqEnterChannel>(body).ChannelId : Read<ChatPkReqMoveChannel>(body).ChannelId;
                    if (!s.IsLogin) break;
                    s.ChannelId = Math.Max(1, channelId);
                    if (command == ChatPacketCommand.ReqEnterChannel) Send(s, ChatPacketCommand.ResEnterChannel, new ChatPkResEnterChannel { ChannelId = s.ChannelId });
                    else Send(s, ChatPacketCommand.ResMoveChannel, new ChatPkResMoveChannel { ChannelId = s.ChannelId });
                    break;
                }
                case ChatPacketCommand.ReqLeaveChannel:
                    s.ChannelId = 0;
                    Send(s, ChatPacketCommand.ResLeaveChannel, new ChatPkResLeaveChannel());
                    break;
                case ChatPacketCommand.ReqEnterGuildChannel:
                {
                    var req = Read<ChatPkReqEnterGuildChannel>(body);
                    if (!s.IsLogin) break;
                    s.GuildUid = req.GuildUid;
                    Send(s, ChatPacketCommand.ResEnterGuildChannel, new ChatPkResEnterGuildChannel());
                    List<ChatPkNotifyMessage> recent;
                    var list = new ChatPkNotifyMessageList { Type = ChatType.Guild };
                    if (m_guildMessages.TryGetValue(s.GuildUid, out recent)) list.MessageList.AddRange(recent);
                    Send(s, ChatPacketCommand.NotifyMessageList, list);
                    break;
                }
                case ChatPacketCommand.ReqLeaveGuildChannel:
                    s.GuildUid = 0;
                    Send(s, ChatPacketCommand.ResLeaveGuildChannel, new ChatPkResLeaveGuildChannel());
                    break;
                case ChatPacketCommand.ReqMessage:
                {
                    var req = Read<ChatPkReqMessage>(body);
                    if (!s.IsLogin) break;
                    var message = new ChatPkNotifyMessage { Type = req.Type == ChatType.Guild ? ChatType.Guild : ChatType.World, Sender = s.Nickname, Message = req.Message };
                    IEnumerable<Member> to;
                    if (message.Type == ChatType.Guild)
                    {
                        if (s.GuildUid == 0) break;
                        to = m_members.Where(o => o.IsLogin && o.GuildUid == s.GuildUid);
                        List<ChatPkNotifyMessage> recent;
                        if (!m_guildMessages.TryGetValue(s.GuildUid, out recent)) m_guildMessages[s.GuildUid] = recent = new List<ChatPkNotifyMessage>();
                        recent.Add(message);
                        if (recent.Count > RecentGuildMessages) recent.RemoveAt(0);
                    }
                    else
                    {
                        if (s.ChannelId == 0) break;
                        to = m_members.Where(o => o.IsLogin && o.ChannelId == s.ChannelId);
                    }
                    foreach (var o in to.ToList()) Send(o, ChatPacketCommand.NotifyMessage, message);
                    break;
                }
                default:
                    Console.Error.WriteLine("chat server: unknown command " + command);
                    break;
            }
        }

        void Login(Member s, string nickname, long uid)
        {
            s.IsLogin = true;
            s.Nickname = nickname;
            s.Uid = uid;
            Send(s, ChatPacketCommand.ResLogin, new ChatPkResLogin());
        }

        static T Read<T>(byte[] body)
        {
            var plain = body.Length == 0 ? body : AESEncrypt.Decode(body, 0, body.Length);
            return (T)new ProtocolSerializer().Deserialize(new MemoryStream(plain), null, typeof(T));
        }

        static void Send(Member s, ChatPacketCommand command, object packet)
        {
            byte[] payload = new byte[0];
            if (packet != null)
            {
                var stream = new MemoryStream();
                new ProtocolSerializer().Serialize(stream, packet);
                if (stream.Length > 0) payload = AESEncrypt.Encode(stream.GetBuffer(), 0, (int)stream.Length);
            }
            var frame = new byte[HeaderSize + payload.Length];
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)frame.Length), 0, frame, 0, 2);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)command), 0, frame, 2, 2);
            Buffer.BlockCopy(payload, 0, frame, HeaderSize, payload.Length);
            try { s.Stream.Write(frame, 0, frame.Length); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }
    }
}

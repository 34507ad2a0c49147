// Stand-in for the game's HTTP server: takes GameRequest's form posts on 127.0.0.1 and answers as GameRequest.ProcessPacket reads.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Common.Util;
using Protocol;

namespace GameServer
{
    /// <summary>
    /// POST /{controller}/{method} with the form fields ver, seq, accountuid, accountkey and body (each base64 of AES).
    /// The reply body is AES(protobuf(response)) [+ AES(protobuf(PkNotifyInfo)) from the NOTIFYOFFSET header on];
    /// a failure of the request itself answers an empty body with a HeaderErrorCode name in the GAMESERVERERROR header.
    /// </summary>
    public sealed class GameHttpServer
    {
        readonly GameState m_state;
        public GameState State { get { return m_state; } }
        readonly Func<int> m_chatPort;
        HttpListener m_listener;

        public int Port { get; private set; }

        public GameHttpServer(GameState state, Func<int> chatPort)
        {
            m_state = state;
            m_chatPort = chatPort;
        }

        /// <summary>Port 0 takes a free port (HttpListener needs a number, so one is picked and tried, a few times).</summary>
        public void Start(int port)
        {
            for (int attempt = 0; ; attempt++)
            {
                int tryPort = port != 0 ? port : FreePort();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
                try
                {
                    listener.Start();
                }
                catch (HttpListenerException)
                {
                    listener.Close();
                    if (port != 0 || attempt >= 5) throw;
                    continue;
                }
                m_listener = listener;
                Port = tryPort;
                break;
            }
            System.Threading.Tasks.Task.Run(Loop);
        }

        public void Stop()
        {
            var listener = m_listener;
            m_listener = null;
            if (listener != null) listener.Close();
        }

        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async System.Threading.Tasks.Task Loop()
        {
            var listener = m_listener;
            while (listener != null && listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { break; }
                _ = System.Threading.Tasks.Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            // One request a connection: HttpListener drops a kept connection idle for 15 s, losing a request sent on it just then.
            response.KeepAlive = false;
            try
            {
                string form;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                byte[] body;
                string notifyOffset;
                var error = Answer(context.Request.Url.AbsolutePath.Trim('/'), HttpUtility.ParseQueryString(form), out body, out notifyOffset);
                if (error != null)
                {
                    response.AddHeader("GAMESERVERERROR", error.Value.ToString());
                    body = new byte[0];
                }
                else if (notifyOffset != null)
                {
                    response.AddHeader("NOTIFYOFFSET", notifyOffset);
                }
                response.StatusCode = 200;
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game server: " + e);
                try { response.StatusCode = 500; } catch (Exception) { }
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        /// <summary>Null with the reply bytes, or the header error to answer.</summary>
        HeaderErrorCode? Answer(string path, NameValueCollection form, out byte[] reply, out string notifyOffset)
        {
            reply = null;
            notifyOffset = null;
            var route = GameHandlers.Find(path);
            if (route == null)
            {
                Console.Error.WriteLine("game server: no handler for " + path);
                return HeaderErrorCode.GameServerError;
            }
            // The client sends its version with every request.
            if (string.IsNullOrEmpty(form["ver"])) return HeaderErrorCode.InvalidVersion;
            object request = null;
            long uid = 0, seq = 0;
            string key = null;
            try
            {
                if (route.RequestType != null)
                {
                    var bodyField = form["body"];
                    request = string.IsNullOrEmpty(bodyField) ? Activator.CreateInstance(route.RequestType) : Decode(bodyField, route.RequestType);
                }
                if (route.IsHeader)
                {
                    var uidBytes = Convert.FromBase64String(form["accountuid"]);
                    uid = BitConverter.ToInt64(AESEncrypt.Decode(uidBytes, 0, uidBytes.Length), 0);
                    var keyBytes = Convert.FromBase64String(form["accountkey"]);
                    key = Encoding.UTF8.GetString(AESEncrypt.Decode(keyBytes, 0, keyBytes.Length));
                    seq = long.Parse(form["seq"]);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("game server: bad request to " + path + ": " + e.Message);
                return route.IsHeader && string.IsNullOrEmpty(form["accountuid"]) ? HeaderErrorCode.InvalidSession : HeaderErrorCode.GameServerError;
            }

            object response;
            var call = new Call { State = m_state, ChatPort = m_chatPort() };
            lock (m_state)
            {
                if (route.IsHeader)
                {
                    var account = m_state.FindByUid(uid);
                    if (account == null || account.Key != key || account.IsWithdrawn) return HeaderErrorCode.InvalidSession;
                    // A resend repeats the last seq; only an older one is refused.
                    if (seq < account.LastSeq) return HeaderErrorCode.InvalidSeq;
                    account.LastSeq = seq;
                    call.Account = account;
                }
                response = route.Handle(call, request);
            }

            var first = Encode(response);
            if (call.Notify == null)
            {
                reply = first;
                return null;
            }
            var second = Encode(call.Notify);
            reply = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, reply, 0, first.Length);
            Buffer.BlockCopy(second, 0, reply, first.Length, second.Length);
            notifyOffset = first.Length.ToString();
            return null;
        }

        static object Decode(string field, Type type)
        {
            var bytes = Convert.FromBase64String(field);
            var plain = AESEncrypt.Decode(bytes, 0, bytes.Length);
            return new ProtocolSerializer().Deserialize(new MemoryStream(plain), null, type);
        }

        static byte[] Encode(object packet)
        {
            var stream = new MemoryStream();
            new ProtocolSerializer().Serialize(stream, packet);
            return AESEncrypt.Encode(stream.GetBuffer(), 0, (int)stream.Length);
        }
    }
}

// Stand-in for the game's server: starts and stops its HTTP game server and its chat server together, in this process.
namespace GameServer
{
    public static class GameServerHost
    {
        static GameHttpServer s_http;
        static ChatServer s_chat;

        public static int HttpPort { get { return s_http == null ? 0 : s_http.Port; } }
        public static int ChatPort { get { return s_chat == null ? 0 : s_chat.Port; } }
        /// <summary>The state the running server keeps (lock it to read or change it).</summary>
        public static GameState State { get { return s_http == null ? null : s_http.State; } }

        /// <summary>Listens on 127.0.0.1; a port of 0 takes a free one (read it back from HttpPort/ChatPort). State starts empty.</summary>
        public static void Start(int httpPort, int chatPort)
        {
            Stop();
            s_chat = new ChatServer();
            s_chat.Start(chatPort);
            s_http = new GameHttpServer(new GameState(), () => ChatPort);
            s_http.Start(httpPort);
        }

        public static void Stop()
        {
            if (s_http != null) s_http.Stop();
            if (s_chat != null) s_chat.Stop();
            s_http = null;
            s_chat = null;
        }
    }
}

using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>
    /// A player in the game as a job test needs one: the tables loaded, a new account logged in on the server
    /// stand-in (GameServerFixture), a player registered, and the player info taken in by the game's AccountController.
    /// </summary>
    public static class PlayerSession
    {
        /// <summary>Runs frames until the reply has come. It fails only once both 20000 frames and 30 s have passed: what
        /// the game does in frames counts in frames, what the server answers in time, and a machine shared with other
        /// builds runs either late. The failure names the screens open then and their texts.</summary>
        public static T Await<T>(Func<T> reply) where T : class
        {
            var clock = Stopwatch.StartNew();
            for (int frame = 0; reply() == null; frame++)
            {
                if (frame >= 20000 && clock.Elapsed >= TimeSpan.FromSeconds(30))
                    Assert.Fail("not done after 20000 frames and 30 s" + OnScreen());
                RunFrame();
                Thread.Sleep(1);
            }
            return reply();
        }

        /// <summary>What a wait that ran out saw: whether a request still awaited its answer, and the screens open with their texts.</summary>
        internal static string OnScreen()
        {
            return "; request awaiting its answer: " + Singleton<GameRequest>.Instance.IsWait + "; open: " + string.Join(", ",
                UnityEngine.Object.FindObjectsOfType<BaseUI>().Where(ui => ui.gameObject.activeInHierarchy).Select(ui => ui.GetType().Name + " " + string.Join(" / ",
                    ui.GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)))));
        }

        static readonly Stopwatch s_requestClock = new Stopwatch();
        static double s_requestGameTime;

        /// <summary>Runs one frame. The game gives up on a server answer after BuildFlag.GameServerTimeOut seconds of its own
        /// time, which fast frames (a fixed step, a battle's speed) run far ahead of the clock: while a request is out, the
        /// game's time is kept from running more than half of that ahead of the real time the answer has taken, so a late
        /// answer on a busy machine is waited for and not timed out.</summary>
        internal static void RunFrame()
        {
            GameRequest request = Singleton<GameRequest>.Instance;
            if (request != null && request.IsWait)
            {
                s_requestClock.Start();
                while (s_requestGameTime - s_requestClock.Elapsed.TotalSeconds > BuildFlag.GameServerTimeOut / 2) Thread.Sleep(1);
            }
            else
            {
                s_requestClock.Reset();
                s_requestGameTime = 0;
            }
            EngineLoop.RunFrame();
            s_requestGameTime += Time.deltaTime;
        }

        /// <summary>Runs frames until the condition holds (see Await).</summary>
        public static void Until(Func<bool> condition)
        {
            Await(() => condition() ? "" : null);
        }

        /// <summary>Runs frames until GameRequest has nothing in flight for a few frames (its queue runs between replies).</summary>
        public static void Settle()
        {
            int idle = 0;
            Until(() => (idle = Singleton<GameRequest>.Instance.IsWait ? 0 : idle + 1) >= 5);
        }

        /// <summary>Starts the game as the program does (examples/StartGame): the start scene, the title's touch, the
        /// platform's sign-in with the account given, the nickname for a new player, and the village, loaded.</summary>
        public static void StartGame(string account, string nickname)
        {
            Environment.SetEnvironmentVariable("PROJECTRPG_TEST_ACCOUNT", account);
            global::Program.FillSceneTable();
            UnityEngine.SceneManagement.SceneManager.LoadSceneNow(SceneName.InitScene.ToString());
            Run("click TouchArea");
            Until(() => Found("InputButton") || Found("VillageUI"));
            if (Found("InputButton"))
            {
                Run("click InputButton");
                Run("keys " + nickname);
                Run("click EnterButton");
            }
            Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == SceneName.VillageScene.ToString() && !Singleton<LoadingManager>.Instance.IsWorking && Found("VillageUI"));
            Settle();
        }

        /// <summary>Runs one of the start's commands (click, press, pointer, tap, keys, ...) once its object is active and no
        /// request awaits its answer (the game's waiting indicator holds the player's touches meanwhile, and a request
        /// sent then is dropped).</summary>
        public static void Run(string command)
        {
            string[] words = command.Split(' ');
            Until(() => !Singleton<GameRequest>.Instance.IsWait && (words[0] == "keys" || words[0] == "frames" || Found(words[1].Split('#')[0])));
            Assert.True(global::Program.Run(command));
            RunFrame();
        }

        /// <summary>An active GameObject of that name, or an active component of that class.</summary>
        public static bool Found(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Component>().Any(c => c.gameObject.activeInHierarchy && (c.gameObject.name == name || c.GetType().Name == name));
        }

        /// <summary>The UI root the start scene makes from its prefab; the prefab (an asset the project lacks) holds one root object a layer.</summary>
        public static void OpenUiRoot()
        {
            var prefab = (GameObject)Resources.Load<UnityEngine.Object>(typeof(UIManager).Name);
            prefab.GetComponent<UIManager>().UILayerInfos = ((UILayer[])Enum.GetValues(typeof(UILayer))).Where(layer => layer != UILayer.None).Select(layer =>
            {
                var root = new GameObject(layer.ToString());
                root.transform.SetParent(prefab.transform);
                return new UIManager.UILayerInfo { Layer = layer, RootObject = root };
            }).ToArray();
            ResourceLoader.InstantiatePrefab(typeof(UIManager).Name);
        }

        public static void LoadTables()
        {
            GameData gameData = Singleton<GameData>.Instance;
            if (gameData.InitDone) return;
            gameData.StartCoroutine(gameData.Initialize());
            Until(() => gameData.InitDone);
        }

        /// <summary>Logs a new account in and lets the game take in its player info, as the start scene does; returns the server's player.</summary>
        public static Player Start(string nickname)
        {
            if (UIManager.Instance == null) OpenUiRoot();
            Singleton<TimeScaleManager>.Instance.Initialize();
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            Singleton<GameOptionInfo>.Instance.Initialize();
            Singleton<PlatformManager>.Instance.Init();
            Singleton<PlayerInfo>.Instance.Initialzie();
            LoadTables();
            Singleton<VillageInfoManager>.Instance.Initialize();
            Singleton<ScenarioManager>.Instance.InitializeAsync();
            long uid;
            var info = LogIn(nickname + Guid.NewGuid().ToString("N"), "key", accountUid => nickname + accountUid, out uid);
            bool ready = false;
            var accounts = new AccountController();
            accounts.OnActionReadyToGoVillage += () => ready = true;
            accounts.OnResPlayerInfo(info);
            Assert.True(ready);
            Settle();
            lock (GameServerHost.State) return GameServerHost.State.FindByUid(uid).Player;
        }

        /// <summary>Creates the account (the server keeps an existing one), logs it in, registers its player with the
        /// nickname made from the account's uid when the server has none, and returns its player info.</summary>
        internal static PkResPlayerInfo LogIn(string id, string key, Func<long, string> nickname, out long accountUid)
        {
            var request = Singleton<GameRequest>.Instance;
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            PkResPlayerInfo info = null;
            Action<PkResCreateAccount> onCreated = r => created = r;
            Action<PkResLogin> onLogin = r => login = r;
            Action<PkResRegisterPlayer> onRegistered = r => registered = r;
            Action<PkResPlayerInfo> onInfo = r => info = r;
            request.OnResCreateAccount += onCreated;
            request.OnResLogin += onLogin;
            request.OnResRegisterPlayer += onRegistered;
            request.OnResPlayerInfo += onInfo;
            try
            {
                request.CreateAccountTest(new PkReqCreateAccount { AccountId = id, AccountKey = key });
                Await(() => created);
                request.Login(new PkReqLogin { Id = id, AccountKey = key });
                Assert.Equal(PacketResultCode.Success, Await(() => login).Result);
                accountUid = login.Uid;
                request.GetPlayerInfo(new PkReqPlayerInfo());
                if (Await(() => info).Result == PacketResultCode.NoData)
                {
                    info = null;
                    request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = nickname(login.Uid) }, false);
                    Assert.Equal(PacketResultCode.Success, Await(() => registered).Result);
                    request.GetPlayerInfo(new PkReqPlayerInfo());
                    Await(() => info);
                }
                Assert.Equal(PacketResultCode.Success, info.Result);
                return info;
            }
            finally
            {
                request.OnResCreateAccount -= onCreated;
                request.OnResLogin -= onLogin;
                request.OnResRegisterPlayer -= onRegistered;
                request.OnResPlayerInfo -= onInfo;
            }
        }
    }
}

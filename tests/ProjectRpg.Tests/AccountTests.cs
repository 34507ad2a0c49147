/*
 * Runs the start and account flows of the client against the shared game server: the terms,
 * refused nicknames, long terms text, custom account creation and login, a wrong-key login, the
 * bought nickname change and the server list. The constructor and Dispose reset the engine loop
 * and the singletons around every test. Helpers find UI parts by GameObject name and wire an
 * AccountController to the GameRequest singleton. Tests drive the screens through PlayerSession
 * commands or by invoking button events, then poll with Until and Await for the result. Handlers
 * added to the singleton are removed again in finally blocks.
 */
using System;
using System.Linq;
using GameServer;
using ProjectRpg;
using Protocol;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ProjectRpg.Tests.GameServerTests;

namespace ProjectRpg.Tests
{
    /// <summary>Account jobs of the start: the terms, a custom account and its login, the server list.</summary>
    [Collection("GameServer")]
    public sealed class AccountTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test: the
        /// engine loop is cleared and given a 1/30 fixed step, the UI root is opened, and the
        /// singletons and tables are loaded again.
        /// </summary>
        public AccountTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 1f / 30f;
            PlayerSession.OpenUiRoot();
            Singleton<NetEventErrorHandler>.Instance.Initialize();
            Singleton<GameOptionInfo>.Instance.Initialize();
            Singleton<PlayerInfo>.Instance.Initialzie();
            Singleton<SystemStringDataBox>.Instance.LoadSystemStringData();
            PlayerSession.LoadTables();
        }

        /// <summary>
        /// Undoes the constructor's fixed step and deletes the saved server name, so a server
        /// picked in one test is not left for the next.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.Reset();
            EngineLoop.FixedStep = 0f;
            PlayerPrefs.DeleteKey(GameOptionInfo.OptionServerName);
        }

        /// <summary>
        /// Single throws unless exactly one component of type T, inactive ones included, has that
        /// GameObject name, so a renamed or duplicated part fails the test here.
        /// </summary>
        static T Find<T>(Component ui, string name) where T : Component
        {
            return ui.GetComponentsInChildren<T>(true).Single(c => c.gameObject.name == name);
        }

        /// <summary>Waits for a refusal's dialog: the one dialog open (shown or hidden by another), showing that string's message.</summary>
        internal static void AssertOnlyDialog(StringID message)
        {
            PlayerSession.Until(() => PlayerSession.Found("SystemDialog"));
            // Single over the dialogs not closed fails when two are open, which is how this checks
            // for the one dialog.
            var dialog = UIManager.Instance.GetComponentsInChildren<SystemDialog>(true).Single(d => !d.IsClosedUI);
            string text = GameData.Instance.GetString(message);
            // Without this, a missing string would give empty text and could match an empty Text.
            Assert.NotEmpty(text);
            Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == text);
        }

        /// <summary>Types the text into the screen's input field and touches its enter button.</summary>
        static void Enter(Component ui, string text)
        {
            // The screen must hold exactly one input field, active or not, or Single throws.
            ui.GetComponentsInChildren<InputField>(true).Single().text = text;
            Find<Button>(ui, "EnterButton").onClick.Invoke();
        }

        /// <summary>The login of the id and key the player info holds, as the start's account controller makes it.</summary>
        static AccountController LoginController(Action onNoPlayer)
        {
            // The handlers go onto the GameRequest singleton, so each caller removes OnResLogin
            // and OnResPlayerInfo in its finally. Removing accounts.OnResLogin there matches these
            // delegates, because delegate equality compares target and method.
            var request = Singleton<GameRequest>.Instance;
            var accounts = new AccountController();
            accounts.OnActionEventNoExistPlayerInfo += onNoPlayer;
            Action<PkResLogin> onLogin = accounts.OnResLogin;
            Action<PkResPlayerInfo> onInfo = accounts.OnResPlayerInfo;
            request.OnResLogin += onLogin;
            request.OnResPlayerInfo += onInfo;
            return accounts;
        }

        /// <summary>The start scene on a clean engine, as the program loads it, up to its title or its terms.</summary>
        static void LoadStartScene(string account)
        {
            EngineLoop.Reset();
            // The account name is set as an environment variable before the scene table is filled
            // and the init scene is loaded at once.
            Environment.SetEnvironmentVariable("PROJECTRPG_TEST_ACCOUNT", account);
            global::Program.FillSceneTable();
            UnityEngine.SceneManagement.SceneManager.LoadSceneNow(SceneName.InitScene.ToString());
        }

        [Fact]
        public void TermsComeBeforeTheTouchAtTheFirstStartUntilBothAreAgreed()
        {
            // With the agreed key deleted the start must show the terms. The finally block sets
            // the key to 1 and saves it, so later tests start past the terms whether this one
            // passes or fails.
            PlayerPrefs.DeleteKey(InitScene.TermsAgreedKey);
            try
            {
                LoadStartScene("terms");
                PlayerSession.Until(() => PlayerSession.Found("TermsUI"));
                var service = Find<Toggle>(UnityEngine.Object.FindObjectOfType<TermsUI>(), "TermsServiceAgreeToggle");
                PlayerSession.Run("click TermsServiceAgreeToggle");
                // Thirty frames with only one toggle on: the terms must stay, the title must not
                // appear, and the first toggle must still be usable.
                for (int i = 0; i < 30; i++) EngineLoop.RunFrame();
                Assert.True(PlayerSession.Found("TermsUI"));
                Assert.False(PlayerSession.Found("TouchArea"));
                Assert.True(service.enabled);

                // both agreed: the toggles lock, the screen closes after its short delay, the title takes the touch
                PlayerSession.Run("click TermsPersonalAgreeToggle");
                Assert.False(service.enabled);
                PlayerSession.Until(() => PlayerSession.Found("TouchArea"));
                Assert.False(PlayerSession.Found("TermsUI"));

                // the next start goes straight to the title
                PlayerPrefs.Reload();
                LoadStartScene("terms");
                PlayerSession.Until(() => PlayerSession.Found("TouchArea"));
                Assert.False(PlayerSession.Found("TermsUI"));
            }
            finally
            {
                PlayerPrefs.SetInt(InitScene.TermsAgreedKey, 1);
                PlayerPrefs.Save();
            }
        }

        [Fact]
        public void NicknamesOfTheBanListOrOfAWrongLengthAreRefusedWithTheirMessage()
        {
            // A fresh account name each run, so this test's account has no player yet.
            LoadStartScene("nick" + Guid.NewGuid().ToString("N").Substring(0, 8));
            PlayerSession.Run("click TouchArea");
            // Two names are refused as words that may not be used, and one, two characters long,
            // for its length; each name goes through the whole loop on the same screen.
            foreach (var refused in new[] { new { Name = "admin1", Message = StringID.UiAlertPopupNotUseWord }, new { Name = "a bad name", Message = StringID.UiAlertPopupNotUseWord }, new { Name = "ab", Message = StringID.UiAlertPopupNickNameCreationInvisibility } })
            {
                PlayerSession.Run("click InputButton");
                PlayerSession.Run("keys " + refused.Name);
                var dialog = PlayerSession.Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
                string message = GameData.Instance.GetString(refused.Message);
                Assert.NotEmpty(message);
                Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text == message);
                PlayerSession.Run("click ButtonOk");
                PlayerSession.Run("click EnterButton");
                // After the refusal and OK, entering must send nothing, so GameRequest is not left
                // waiting.
                Assert.False(Singleton<GameRequest>.Instance.IsWait);
            }
        }

        [Fact]
        public void LongTermsAreSplitAcrossTextsWithNoLineLost()
        {
            // The prefab and the terms are read from a temporary data root holding only
            // TermsUI.xml and the two terms files. The finally block restores the root and deletes
            // the folder.
            string root = Resources.DataRoot;
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "terms" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Prefabs"));
            try
            {
                System.IO.File.Copy(System.IO.Path.Combine(root, "Prefabs", "TermsUI.xml"), System.IO.Path.Combine(folder, "Prefabs", "TermsUI.xml"));
                // Longer than one text holds: 4000 lines of 11 characters.
                var lines = Enumerable.Range(0, 4000).Select(i => "Line " + i.ToString("D5")).ToArray();
                // Both languages get the long file, so it is read whichever of the two the screen
                // loads.
                foreach (var language in new[] { "Korean", "English" })
                    System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "TermsService" + language + ".txt"), string.Join(Environment.NewLine, lines));
                Resources.DataRoot = folder;

                var terms = UIManager.Instance.LoadUI<TermsUI>();
                var texts = terms.transform.Find("Main/TermsServiceScrollRect/Content").GetComponentsInChildren<Text>(true);
                // The text is 4000 × 10 characters plus 3999 newlines: 43999 characters with a
                // one-character newline, or 47998 with two. Under 16250 per text, either size
                // takes three texts.
                Assert.Equal(3, texts.Length);
                Assert.All(texts, t => Assert.True(t.text.Length < 16250));
                // Joining the texts and splitting at newlines must give every line once and in
                // order. RemoveEmptyEntries lets an extra newline added at a cut pass.
                Assert.Equal(lines, string.Concat(texts.Select(t => t.text)).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                Resources.DataRoot = root;
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CustomAccountIsCreatedAndLogsInWithoutAPlayerYet()
        {
            // A unique id per run, so the account is new on the shared server.
            string id = "custom" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var request = Singleton<GameRequest>.Instance;
            PkResCreateAccount created = null;
            Action<PkResCreateAccount> onCreated = r => created = r;
            request.OnResCreateAccount += onCreated;
            string noPlayer = null;
            // The no-player callback stores a non-null value, which is what Await waits for.
            var accounts = LoginController(() => noPlayer = "nickname");
            try
            {
                // The custom account screen hands its id over; it is made with the id as its key, then logged in.
                var screen = UIManager.Instance.LoadUI<CreateCustomAccountUI>();
                // The handler sends the id as both account id and key, which the asserts after the
                // answer check.
                screen.OnActionClickEnterButton += text => request.CreateAccountTest(new PkReqCreateAccount { AccountId = text, AccountKey = text });
                Enter(screen, id);
                Await(() => created);
                Assert.Equal(PacketResultCode.Success, created.Result);
                Assert.Equal(id, created.AccountId);
                Assert.Equal(id, created.AccountKey);
                screen.DestroyUI();

                Singleton<PlayerInfo>.Instance.SetAccount(created.AccountId, created.AccountKey);
                accounts.ReqLogin();
                Await(() => noPlayer);
                long uid;
                // The server state is read under its lock, as in the other tests. The client's uid
                // must equal the one the server stored for this id.
                lock (GameServerHost.State) uid = GameServerHost.State.FindById(id).Uid;
                Assert.Equal(uid, request.AccountUid);
                Assert.Equal(id, request.AccountId);
            }
            finally
            {
                // The handlers are removed even when an assert fails, since the GameRequest
                // singleton outlives the test.
                request.OnResCreateAccount -= onCreated;
                request.OnResLogin -= accounts.OnResLogin;
                request.OnResPlayerInfo -= accounts.OnResPlayerInfo;
            }
        }

        [Fact]
        public void LoginWithAWrongKeyShowsTheLoginError()
        {
            string id = "keyed" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The account is stored with key "other", while the login below sends the id as its
            // key, so the server refuses it.
            lock (GameServerHost.State) GameServerHost.State.CreateAccount(id, "other");
            var request = Singleton<GameRequest>.Instance;
            var accounts = LoginController(() => { });
            try
            {
                // The login screen takes the id, used as its key too; the screen closes on enter.
                var screen = UIManager.Instance.LoadUI<LoginUI>();
                screen.OnActionClickEnterButton += text =>
                {
                    Singleton<PlayerInfo>.Instance.SetAccount(text, text);
                    accounts.ReqLogin();
                };
                Enter(screen, id);
                Assert.True(screen.IsClosedUI);

                string alert = Singleton<SystemStringDataBox>.Instance.GetString(SystemStringID.SystemMessageAlertLoginError);
                var dialog = Await(() => UnityEngine.Object.FindObjectsOfType<SystemDialog>().FirstOrDefault(d => d.gameObject.activeInHierarchy));
                // The dialog text is the login error message, a newline, and then text naming the
                // NoData result code.
                Assert.Contains(dialog.GetComponentsInChildren<Text>(), t => t.text.StartsWith(alert + "\n") && t.text.Contains(PacketResultCode.NoData.ToString()));
                // A refused login leaves the uid at 0.
                Assert.Equal(0L, request.AccountUid);
            }
            finally
            {
                request.OnResLogin -= accounts.OnResLogin;
                request.OnResPlayerInfo -= accounts.OnResPlayerInfo;
            }
        }

        [Fact]
        public void NicknameChangeIsBoughtInTheRubyShopAndRefusedWithoutItsRubies()
        {
            EngineLoop.Reset();
            PlayerSession.StartGame("renamer" + Guid.NewGuid().ToString("N").Substring(0, 8), "Renamer");
            var player = Singleton<PlayerInfo>.Instance;
            // Read before buying: price is the store item's cash cost.
            int cash = player.Cash, price = GameData.Instance.GetShopData(ShopDataID.StoreChangeNickname).PaymentTypeCash;
            string name = "Renamed" + Guid.NewGuid().ToString("N").Substring(0, 5);
            PlayerSession.Run("press WealthInfoUI OnClickChargetGold");
            // The first name is bought; the second, "Unpaid", must be refused because the first
            // purchase left less cash than the price.
            foreach (string nickname in new[] { name, "Unpaid" })
            {
                // the shop's item opens the change screen; the server charges the price with the new name
                MetaTests.BuyShopItem(ShopDataID.StoreChangeNickname);
                PlayerSession.Run("click InputButton");
                PlayerSession.Run("keys " + nickname);
                PlayerSession.Run("click EnterButton");
                if (nickname == name)
                {
                    PlayerSession.Until(() => player.Nickname == name);
                    Assert.Equal(cash - price, player.Cash);
                    // This makes the second round short of rubies. Cash minus price below price
                    // means the start cash was at least the price and under twice it, for example
                    // 150 with a price of 100 leaves 50.
                    Assert.True(player.Cash < price);
                    PlayerSession.Run("click ButtonOk");
                }
            }
            AssertOnlyDialog(StringID.UiAlertPopupCashLack);
            // The refused attempt leaves name and cash as the first purchase set them.
            Assert.Equal((name, cash - price), (player.Nickname, player.Cash));
            Assert.False(PlayerSession.Found("CreatePlayerUI"));
            // the dialog declined and the shop closed, so that a later test's shop opens (the shop's open flag outlives the engine's reset)
            PlayerSession.Run("click ButtonNo");
            PlayerSession.Run("press ShopUI OnClickBtnBack");
        }

        [Fact]
        public void ServerListFromTheInfoTabKeepsTheServerWhenNoneIsPicked()
        {
            EngineLoop.Reset();
            PlayerSession.StartGame("servers", "Servers");
            var options = Singleton<GameOptionInfo>.Instance;
            // The saved server before the list opens, compared after OK.
            string server = options.ServerName;
            PlayerSession.Run("press VillageUI OnClickGameOption");
            PlayerSession.Run("click InfoTabToggle");
            PlayerSession.Run("press InfoTabUI OnClickServerOption");
            var list = UnityEngine.Object.FindObjectsOfType<ServerListUI>().Single();
            var common = list.transform.Find("CommonGroup").gameObject;
            var onlyOk = list.transform.Find("OnlyOkGroup").gameObject;
            // By default the back button shows, so the common group is active and the OK-only
            // group hidden.
            Assert.True(common.activeSelf);
            Assert.False(onlyOk.activeSelf);

            // Without the back button only the OK group shows.
            list.SetBackBtnActive(false);
            Assert.False(common.activeSelf);
            Assert.True(onlyOk.activeSelf);

            // Nothing picked: OK closes without asking to restart, and the saved server stays.
            PlayerSession.Run("click OkButton");
            Assert.True(list.IsClosedUI);
            Assert.Equal(server, options.ServerName);
            // No active dialog means no restart was asked for.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<SystemDialog>(), d => d.gameObject.activeInHierarchy);
        }
    }
}

/*
 * Drives the arena, tournament, friends' arena, guild and shop features against the in-process
 * game server in two ways. Screen tests start a game session with PlayerSession and act through
 * the start's commands (press, click, keys), waiting on what the screens show. Request tests sign
 * in with SocialTests and call GameRequest or the managers directly, subscribing a handler before
 * each request and awaiting the reply it stores. FightArena and RunGuildDungeon start and end
 * matches through the game's own requests but fight them on a BattleTests processor with no scene.
 * GameServerHost.State is shared with the server and is read or changed here only under its lock.
 */
using System;
using System.Linq;
using GameLogic;
using ProjectRpg;
using Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The arena's defence records, replays, friends and tournament, and the guild dungeon, through the game's managers against the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class SocialMoreTests : IDisposable
    {
        /// <summary>
        /// Built on the same server fixture; this class adds no setup of its own, so the
        /// SocialTests constructor and its Dispose are what run around each test here.
        /// </summary>
        readonly SocialTests m_social;

        public SocialMoreTests(GameServerFixture server)
        {
            m_social = new SocialTests(server);
        }

        public void Dispose()
        {
            m_social.Dispose();
        }

        /// <summary>
        /// Forwards to SocialTests.Await. The class constraint means the reply function returns
        /// null until the answer has come, so a handler usually stores a response into a local that
        /// starts as null.
        /// </summary>
        static T Await<T>(Func<T> reply) where T : class { return SocialTests.Await(reply); }

        /// <summary>Starts the game for the account at the arena's opening (the level and cleared dungeon of BuildingDatas'
        /// VillageArena, standing in for the clears that bring it: PlayToArena plays them, some seconds an account, in the
        /// tests of the arena's own opening and of an attack played back; the others start here), and opens the arena from its building.</summary>
        static void StartAtArena(string account)
        {
            // The account is logged in and registered first so that the server holds a player
            // whose level and clears can be raised below. The nickname function returns the
            // account itself, so the player's nickname equals the account name, which later steps
            // look for in list rows.
            EngineLoop.Reset();
            // The key passed is what Egls.EglsActivity.AccountUid gives for this account. The out
            // uid is discarded, since the player is found again by its id under the lock.
            PlayerSession.LogIn(account, Egls.EglsActivity.AccountUid(account), uid => account, out _);
            // The building table is read on the next line, so the tables must be in; LoadTables
            // returns at once when they already are.
            PlayerSession.LoadTables();
            var arena = Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageArena);
            // The server state is shared with the server's own handling, so it is changed only
            // while holding its lock.
            lock (GameServer.GameServerHost.State)
            {
                var player = GameServer.GameServerHost.State.FindById(account).Player;
                // Math.Max only raises, never lowers. A new player at level 1 with an
                // OpenUserLevel of 5 becomes 5, while an account already at 8 keeps 8, so accounts
                // that played further (as in the replay test) are untouched.
                player.Info.Lv = Math.Max(player.Info.Lv, arena.OpenUserLevel);
                // The dungeon id is cast to int to compare with the player's last cleared dungeon,
                // again keeping the higher one.
                player.LastClearDungeon = Math.Max(player.LastClearDungeon, (int)arena.OpenDungeonID);
            }
            // The loop is reset again so the game starts from scratch and takes in the player info
            // the server now holds, with the raised level and clear.
            EngineLoop.Reset();
            // StartGame copes with both cases: it types the nickname only when a nickname screen
            // appears, otherwise it goes straight to the village.
            PlayerSession.StartGame(account, account);
            // The arena is opened by calling Select on the VillageArena component, as a touch on
            // the building would. Settle then waits until no request has been in flight for
            // several frames.
            PlayerSession.Run("press VillageArena Select");
            PlayerSession.Settle();
        }

        /// <summary>Starts the game for a new account, skips its tutorial and plays the world map to the arena's opening (the first
        /// dungeon once, the second to level 5, on auto), then opens the arena from its building.</summary>
        static void PlayToArena(string account)
        {
            // A fresh loop, so the previous account's session leaves no screens or state behind.
            EngineLoop.Reset();
            PlayerSession.StartGame(account, account);
            // The skip button of the tutorial asks for confirmation, answered with ButtonYes
            // before the requests it sends are settled.
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Settle();
            // The target is the arena building's OpenUserLevel from the tables, so the play stops
            // once the arena opens for this player.
            PlayToLevel(Singleton<GameData>.Instance.GetBuildingData(BuildingID.VillageArena).OpenUserLevel);
            PlayerSession.Run("press VillageArena Select");
            PlayerSession.Settle();
        }

        /// <summary>From the village, wins the first world's first dungeon once, then the second, on auto, until the player has that level.</summary>
        static void PlayToLevel(int level)
        {
            // The loop runs while the level is short or fewer than two spots were played, so the
            // first and second dungeons are always each won once. Math.Min maps spot 0 to the
            // first dungeon and every later spot to the second. If the level is reached after the
            // fourth win, the spots run 0, 1, 2, 3 and win dungeons 0, 1, 1, 1.
            for (int spot = 0; Singleton<PlayerInfo>.Instance.Level < level || spot < 2; spot++)
                MetaTests.WinDungeon(Math.Min(spot, 1));
        }

        /// <summary>Closes the defence screen the arena opens for a player with no defence deck, leaving the deck as it is.</summary>
        static void CloseDefenceScreen()
        {
            // DestroyUI closes the screen directly, so no deck is saved and no confirmation is
            // asked.
            PlayerSession.Run("press ArenaDefenceUI DestroyUI");
        }

        /// <summary>Picks the opponent by that command, puts the first heroes of the list into the attack deck on the deck screen and runs
        /// the match on auto to its result screen; gives the number of enemies the deck screen showed.</summary>
        static int AttackOnAuto(string choose = "press ArenaEnemyListBoxtUI OnClickArenaBattle", int heroes = 1)
        {
            // The choose command picks the opponent; the default presses the battle button of an
            // ArenaEnemyListBoxtUI row, whichever one the start's command finds.
            PlayerSession.Run(choose);
            // Waits for both the deck screen and a non-empty enemy list, so that the count on the
            // next line is read from the filled list.
            PlayerSession.Until(() => PlayerSession.Found("SelectBattleCharacterUI") && Singleton<BattleInfo>.Instance.GetArenaBattleInfo().GetEnemyGameCharacterInfoList().Count > 0);
            int enemies = Singleton<BattleInfo>.Instance.GetArenaBattleInfo().GetEnemyGameCharacterInfoList().Count;
            // Heroes are put into the empty attack deck and the match is run on auto to its result.
            for (int hero = 0; hero < heroes; hero++) PlayerSession.Run("press SelectBattleCharacterListItemUI#" + hero + " OnClickItem");
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            // Auto can only be switched on once the battle scene exists and its battle is active,
            // so both are waited for.
            PlayerSession.Until(() => UnityEngine.Object.FindObjectOfType<BattleScene>() != null && Singleton<BattleInfo>.Instance.IsActiveBattle);
            BattleSceneTests.AutoOn(UnityEngine.Object.FindObjectOfType<BattleScene>());
            // The battle runs on auto with no further commands until the result screen is up.
            PlayerSession.Until(() => PlayerSession.Found("BattleResultUI"));
            return enemies;
        }

        /// <summary>Taps through the match's result to the arena's result panel.</summary>
        static void ToArenaResult()
        {
            // At most five taps, stopping as soon as the arena's result panel is found. If it has
            // not appeared by then, the next command that needs it waits and fails with the
            // screens listed.
            for (int tap = 0; tap < 5 && !PlayerSession.Found("ArenaResultUI"); tap++)
                PlayerSession.Run("press BattleResultUI OnClickUI");
        }

        /// <summary>Taps through the match's result to the arena's result panel, and from it back to the arena screen the battle scene reopens.</summary>
        static void BackToArena()
        {
            ToArenaResult();
            // The panel's button leaves the battle scene; the arena screen is waited for and its
            // requests settled before the caller continues.
            PlayerSession.Run("press ArenaResultUI OnClickArenaResult");
            PlayerSession.Until(() => PlayerSession.Found("ArenaUI"));
            PlayerSession.Settle();
        }

        /// <summary>Waits for the system dialog showing that string (with its arguments), and closes it.</summary>
        internal static void Dialog(StringID id, params object[] args)
        {
            // The table string is formatted with the given arguments, so the dialog is matched on
            // its complete text, for instance a name or a level filled in.
            string text = string.Format(Singleton<GameData>.Instance.GetString(id), args);
            // Fails at once when the table gives no text for the id.
            Assert.False(string.IsNullOrEmpty(text));
            Func<bool> shown = () => UnityEngine.Object.FindObjectsOfType<SystemDialog>().Any(d => d.gameObject.activeInHierarchy && d.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == text));
            // After the dialog shows, OK is clicked as long as a dialog with that text is still
            // active, so repeated copies of the same notice are all closed.
            PlayerSession.Until(shown);
            while (shown()) PlayerSession.Run("click ButtonOk");
        }

        /// <summary>On the defence screen the arena opens for a player with no defence deck, saves the first hero alone as the defence.</summary>
        static void SaveOneHeroDefence()
        {
            PlayerSession.Until(() => PlayerSession.Found("ArenaDefCharSlotUI"));
            // Pressing the slot selects the first hero offered on the defence screen.
            PlayerSession.Run("press ArenaDefCharSlotUI OnSelectSlot");
            PlayerSession.Run("press ArenaDefenceUI OnClickReady");
            // Ready asks for confirmation through this dialog. After it is closed, the defence
            // screen is destroyed as long as it stays open, and the deck's save is settled.
            Dialog(StringID.UiAlertPopupArenaDefenceConfirm);
            while (PlayerSession.Found("ArenaDefenceUI")) PlayerSession.Run("press ArenaDefenceUI DestroyUI");
            PlayerSession.Settle();
        }

        /// <summary>
        /// Single throws when the row has no Text of that name or more than one, so a changed
        /// layout fails here and not with a wrong number.
        /// </summary>
        static string RowText(Component row, string name) { return row.GetComponentsInChildren<UnityEngine.UI.Text>().Single(t => t.name == name).text; }

        [Fact]
        public void ArenaOpensFromItsBuildingOnTheDefenceDeckThenFightsTheOtherPlayersDefenceToTheRowsScore()
        {
            // Sets the engine loop's fixed step for the auto battles this test runs.
            // PlayerSession.RunFrame adds each frame's Time.deltaTime to the game time it keeps
            // from running ahead of a request's real time.
            EngineLoop.FixedStep = 1f / 30f;
            // Two accounts named by SocialTests.Unique from these prefixes; the enemy is set up
            // first so it is already an opponent when the other account reaches the arena.
            string me = SocialTests.Unique("am");
            string enemy = SocialTests.Unique("ae");
            // With no defence deck yet the arena opens its defence screen; an empty deck is refused, one hero is saved.
            StartAtArena(enemy);
            // The defence screen opens by itself because this account has no defence deck yet.
            PlayerSession.Until(() => PlayerSession.Found("ArenaDefCharSlotUI"));
            // Ready on an empty deck is refused with this notice, closed before the single hero is
            // saved.
            PlayerSession.Run("press ArenaDefenceUI OnClickReady");
            Dialog(StringID.UiAlertPopupArenaDefenceDecNo);
            SaveOneHeroDefence();
            // The defence deck is checked on the game's side after the save.
            Assert.False(Singleton<GameCharacterManager>.Instance.GetDeckInfo(DeckType.ArenaDefence).IsEmpty());
            // This account takes the full route to the arena (tutorial skip and dungeon wins),
            // unlike the enemy, whose level was raised on the server.
            PlayToArena(me);
            CloseDefenceScreen();
            PlayerSession.Run("press ArenaUI OnClickEnemyToggle");
            PlayerSession.Settle();
            // The other account is an opponent; its row promises the score and honour of a win, and its one defending hero is fought.
            var row = UnityEngine.Object.FindObjectsOfType<ArenaEnemyListBoxtUI>().Single(r => r.gameObject.activeInHierarchy && r.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == enemy));
            // int.Parse throws if the row's texts are not plain numbers.
            int gain = int.Parse(RowText(row, "gainArenaScore")), honor = int.Parse(RowText(row, "gainHonorPoint"));
            // Two heroes are put into the attack deck. The deck screen must show exactly one
            // enemy, the one hero the enemy saved as its defence.
            Assert.Equal(1, AttackOnAuto("press " + BattleSceneTests.Named(row) + " OnClickArenaBattle", 2));
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
            // Taps on the result reach the arena's result panel, which shows the server's new score and the honour won: the row's figures.
            ToArenaResult();
            var shown = UnityEngine.Object.FindObjectOfType<ArenaResultUI>().GetComponentsInChildren<UnityEngine.UI.Text>();
            // Both accounts are new and start at StartArenaScore, so the panel's score is that
            // plus the row's gain. With a start of 1000 and a gain of 20, the panel shows 1020.
            Assert.Contains(shown, t => t.text == (GameServer.SocialState.StartArenaScore + gain).ToString());
            Assert.Contains(shown, t => t.name == "GainHonorPoint" && t.text == "+" + honor);
            // The defender loses what the attacker gained: in the same case its server score is
            // 980.
            lock (GameServer.GameServerHost.State)
                Assert.Equal(GameServer.SocialState.StartArenaScore - gain, GameServer.GameServerHost.State.Social.ScoreOf(GameServer.GameServerHost.State.FindById(enemy).Player.PlayerUid));
            // The new account had no honour before, so its honour equals the figure its row
            // promised.
            Assert.Equal(honor, Singleton<PlayerInfo>.Instance.HonorPoint);

            // Back on the arena (its defence screen closed again), the first win-count bonus, reached, is paid by its row once; the next
            // button shows its wins.
            BackToArena();
            // The arena screen reopens its defence screen since this account still has no defence
            // deck; it is closed without saving.
            CloseDefenceScreen();
            var bonus = Singleton<GameData>.Instance.GetArenaBonusData(ArenaBonusID.ArenaBonus01);
            // After one win the win count must equal the first bonus's required victories.
            Assert.Equal(bonus.RequireVictory, Singleton<ArenaInfoManager>.Instance.WinNum);
            string wins = Singleton<GameData>.Instance.GetArenaBonusData(ArenaBonusID.ArenaBonus02).RequireVictory.ToString();
            // The second reward button shows the victories its bonus needs, read from the tables.
            Assert.Contains(UnityEngine.Object.FindObjectOfType<ArenaRewardUI>().transform.Find("Reward2").GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text == wins);
            int cash = Singleton<PlayerInfo>.Instance.Cash;
            PlayerSession.Run("press ArenaRewardUI OnClickReward1");
            // RewardNum counts the bonuses paid; it reaches 1 once the first one is taken.
            PlayerSession.Until(() => Singleton<ArenaInfoManager>.Instance.RewardNum == 1);
            // The first bonus pays cash of its RewardItemValue.
            Assert.Equal(cash + bonus.RewardItemValue, Singleton<PlayerInfo>.Instance.Cash);
            PkResArenaWinReward again = null;
            Singleton<GameRequest>.Instance.OnResArenaWinReward += res => again = res;
            // The same reward is asked for again straight through GameRequest; the server answers
            // AlreadyAction, so a bonus is paid only once.
            Singleton<GameRequest>.Instance.RecvArenaWinReward();
            Assert.Equal(PacketResultCode.AlreadyAction, Await(() => again).Result);
        }

        [Fact]
        public void AttackOnTheDefenceIsPlayedBackFromTheDefendersListToTheSameEnd()
        {
            EngineLoop.FixedStep = 1f / 30f;
            // Both accounts play the full route and save a one-hero defence, so each is an
            // opponent to the other.
            string defender = SocialTests.Unique("rd"), attacker = SocialTests.Unique("ra");
            PlayToArena(defender);
            SaveOneHeroDefence();
            PlayToArena(attacker);
            SaveOneHeroDefence();
            PlayerSession.Run("press ArenaUI OnClickEnemyToggle");
            PlayerSession.Settle();
            // The attacker fights the first enemy row on auto, and the match's result is kept from
            // its view.
            AttackOnAuto();
            var end = Singleton<BattleInfo>.Instance.Result;

            // The defender fights a match of its own, then finds the attack in its defence list on the arena screen the match
            // reopens and plays it back to its end.
            EngineLoop.Reset();
            // The defender's level and clears already meet the arena's opening, so StartAtArena
            // only starts the game and opens the arena here.
            StartAtArena(defender);
            PlayerSession.Run("press ArenaUI OnClickEnemyToggle");
            PlayerSession.Settle();
            // The attack deck is empty again for this session, so AttackOnAuto's single hero is
            // chosen for the defender's own match.
            AttackOnAuto();
            BackToArena();
            PlayerSession.Run("press ArenaUI OnClickDefenceToggle");
            // The replay button is pressed on the first defence row the command finds; the
            // defender has been attacked once.
            PlayerSession.Run("press ArenaDefenseListBoxtUI OnClickReplayBtn");
            // Replay mode and the replay's own result screen are both waited for before the result
            // is read.
            PlayerSession.Until(() => Singleton<BattleInfo>.Instance.IsReplayMode && PlayerSession.Found("BattleResultArenaReplayUI"));
            // The played-back match must end as the recorded one did, since the replay repeats the
            // same match.
            Assert.Equal(end, Singleton<BattleInfo>.Instance.Result);
        }

        [Fact]
        public void ArenaRankingsListTheServersTopPlayersAndTheRewardsListTheGrades()
        {
            string me = SocialTests.Unique("ar");
            // The account's level is raised on the server, so the arena opens without playing
            // dungeons.
            StartAtArena(me);
            CloseDefenceScreen();
            PlayerSession.Run("press ArenaUI OnClickRankingToggle");
            // The rows the list's view holds show the server's top players, the first at rank 1.
            PlayerSession.Until(() => UnityEngine.Object.FindObjectsOfType<ArenaRankingListBoxtUI>().Any(r => r.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == "1")));
            string[] players;
            // Every server account that has a player is collected under the lock; rankings can
            // hold any of them, including accounts of other tests.
            lock (GameServer.GameServerHost.State)
                players = GameServer.GameServerHost.State.Accounts.Where(a => a.Player != null).Select(a => a.Player.Nickname).ToArray();
            // Each ranking row in view must show one of those nicknames, so no row is empty or
            // filled from elsewhere.
            Assert.All(UnityEngine.Object.FindObjectsOfType<ArenaRankingListBoxtUI>(), r => Assert.Contains(r.GetComponentsInChildren<UnityEngine.UI.Text>(), t => players.Contains(t.text)));
            PlayerSession.Run("press ArenaUI OnClickRewardToggle");
            PlayerSession.Settle();
            var grades = UnityEngine.Object.FindObjectsOfType<ArenaRewardListBoxUI>();
            Assert.NotEmpty(grades);
            // Each reward grade row must show at least one non-empty text.
            Assert.All(grades, g => Assert.Contains(g.GetComponentsInChildren<UnityEngine.UI.Text>(), t => t.text.Length > 0));
        }

        [Fact]
        public void TournamentIsJoinedOnItsTabAndItsRivalFoughtFromThere()
        {
            EngineLoop.FixedStep = 1f / 30f;
            string me = SocialTests.Unique("at");
            StartAtArena(me);
            CloseDefenceScreen();
            PlayerSession.Run("press ArenaUI OnClickRivalToggle");
            // Joining is done on the tournament tab; the rival's info screen appears once the join
            // has been answered.
            PlayerSession.Run("press ArenaTournamentUI OnClickJoinTournament");
            PlayerSession.Until(() => PlayerSession.Found("ArenaTournamentEnemyInfoUI"));
            // A joined tournament holds a rival from the rival table, so its id is no longer 0.
            Assert.NotEqual(0, Singleton<ArenaInfoManager>.Instance.GetArenaTournamentInfo().RivalDataId);
            // The rival's deck comes from the tables, so the deck screen must list at least one
            // enemy.
            Assert.True(AttackOnAuto("press ArenaTournamentUI OnClickBattleTournament") > 0);
        }

        /// <summary>Opens the guild's creation tab from the village and names the guild there.</summary>
        static void NameOnCreationTab(string guildName)
        {
            PlayerSession.Run("press VillageUI OnClickGuildButton");
            // The true argument is passed to the tab's handler with the press command.
            PlayerSession.Run("press GuildUI OnClickGuildCreateTab true");
            PlayerSession.Settle();
            PlayerSession.Run("press guildNameInputFieldUI OnClickInputButton");
            // The name is typed into the input field; the confirmation dialog of an accepted name
            // is closed after it.
            PlayerSession.Run("keys " + guildName);
            Dialog(StringID.UiAlertPopupGuildMakingNameOK);
        }

        /// <summary>Starts the game for a new account past its tutorial; founding the guild on its creation screen is refused below the
        /// tables' level (NeedLevelForCreateGuild), so it plays the first world to that level and founds it there; gives the gold before it.</summary>
        internal static int FoundOnItsScreen(string master, string guildName)
        {
            EngineLoop.Reset();
            PlayerSession.StartGame(master, master);
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Settle();
            // The level is a float constant from the tables; it fills the refusal's text as it
            // stands and is cast to int for the play.
            float level = Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.NeedLevelForCreateGuild);
            NameOnCreationTab(guildName);
            // The first try is made below the needed level, so the server or screen refuses it
            // with the guide's dialog naming the level.
            PlayerSession.Run("press GuildCreateTabUI OnClickCreateGuild");
            Dialog(StringID.UiGuildFoundationGuide, level);
            // The guild screen is closed so PlayToLevel starts from the village.
            PlayerSession.Run("press GuildUI DestroyUI");
            PlayerSession.Settle();
            PlayToLevel((int)level);
            // Gold is read after the play and before the founding, so the caller can compare it
            // with the gold after the founding's cost.
            int gold = Singleton<PlayerInfo>.Instance.Gold;
            NameOnCreationTab(guildName);
            PlayerSession.Run("press GuildCreateTabUI OnClickCreateGuild");
            // The founding has succeeded once the guild manager reports a joined guild.
            PlayerSession.Until(() => Singleton<GuildManager>.Instance.IsJoinedGuild);
            PlayerSession.Settle();
            return gold;
        }

        [Fact]
        public void GuildIsFoundedOnItsScreenForTheTablesGoldAndLearnsTheSlotsSkill()
        {
            string master = SocialTests.Unique("gf");
            int gold = FoundOnItsScreen(master, SocialTests.Unique("Found"));
            // The founding must cost exactly the tables' GoldCostForCreateGuild, cast from its
            // float.
            Assert.Equal(gold - (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GoldCostForCreateGuild), Singleton<PlayerInfo>.Instance.Gold);
            var guilds = Singleton<GuildManager>.Instance;

            // The day's attendance earns the guild its skill points; the master learns the skill of the slot.
            PlayerSession.Run("click AttendanceButton");
            // The attendance flag on the guild info is waited for, since the skill's learning
            // needs the points it brings.
            PlayerSession.Until(() => guilds.MyGuildInfo.IsAttendance);
            PlayerSession.Run("press GuildUI OnClickGuildSkillTab true");
            PlayerSession.Run("press GuildSkillSlotMemberMaxUp OnClickLearnGuildSkill");
            PlayerSession.Run("press GuildSkillPopupUI OnClickReqLearnSkill");
            // Learning is confirmed by the popup; the skill level reaches 1.
            PlayerSession.Until(() => guilds.GetGuildSkillLv(GuildSkillID.GuildMemberMaxUp) == 1);
        }

        /// <summary>Starts the game for a new account past its tutorial and asks to join the guild found by its name on the guild
        /// screen's find tab (first searching with no name, which the guide's dialog refuses, if asked).</summary>
        static void ApplyOnItsScreen(string account, string guildName, bool emptySearchFirst = false)
        {
            EngineLoop.Reset();
            PlayerSession.StartGame(account, account);
            PlayerSession.Run("press BasicTutorialSkipUI OnClickSkipButton");
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Run("press VillageUI OnClickGuildButton");
            // Each new account opens the find tab straight from the village after skipping the
            // tutorial.
            PlayerSession.Run("press GuildUI OnClickGuildFindTab true");
            if (emptySearchFirst)
            {
                // The search with an empty field is refused by the guide's dialog, closed before
                // the name is typed.
                PlayerSession.Run("press GuildFindTabUI OnClickSearchGuild");
                Dialog(StringID.UiGuildFindGuildSearchingInputGuide);
            }
            PlayerSession.Run("press findGuildInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys " + guildName);
            PlayerSession.Run("press GuildFindTabUI OnClickSearchGuild");
            // The join button of the found guild's info is pressed; the request's success shows in
            // the manager's list of asked guilds.
            PlayerSession.Run("press GuildInfoUI OnClickJoinGuild");
            PlayerSession.Until(() => Singleton<GuildManager>.Instance.GetReqJoinGuildList().Any(g => g.Name == guildName));
        }

        /// <summary>The start's name (NAME#N) of the active guild member row showing that player's name.</summary>
        static string RowOf(string player)
        {
            // Combines MemberRow with BattleSceneTests.Named so the row can be pressed by the
            // start's command.
            return BattleSceneTests.Named(MemberRow(player));
        }

        static GuildMemberListItemUI MemberRow(string player)
        {
            // First active row with a Text equal to the player's name; First throws when no such
            // row is shown.
            return UnityEngine.Object.FindObjectsOfType<GuildMemberListItemUI>().First(r => r.gameObject.activeInHierarchy && r.GetComponentsInChildren<UnityEngine.UI.Text>().Any(t => t.text == player));
        }

        [Fact]
        public void GuildApplicantsAreTakenOrRefusedAndMembersNamedBanishedOrLeaveOnTheGuildScreen()
        {
            // Three applicants and a guild name, all made unique, so rows and searches find only
            // this test's players.
            string master = SocialTests.Unique("bm"), p = SocialTests.Unique("bp"), q = SocialTests.Unique("bq"), r = SocialTests.Unique("br"), guildName = SocialTests.Unique("Ban");
            FoundOnItsScreen(master, guildName);
            // Only p tries the empty search first, so the refusal is checked once.
            ApplyOnItsScreen(p, guildName, true);
            ApplyOnItsScreen(q, guildName);
            ApplyOnItsScreen(r, guildName);

            // The master takes p and q and refuses r on the applicant tab, names p sub-master from its row's class drop-down
            // on the member tab, then banishes q after its question.
            EngineLoop.Reset();
            PlayerSession.StartGame(master, master);
            var guilds = Singleton<GuildManager>.Instance;
            PlayerSession.Run("press VillageUI OnClickGuildButton");
            PlayerSession.Settle();
            // The applicant tab lists p, q and r; rows are pressed by the name the row of each
            // applicant gets.
            PlayerSession.Run("press GuildUI OnClickGuildApplicantTab true");
            PlayerSession.Run("press " + RowOf(p) + " OnClickOk");
            // Each acceptance is waited for in the member count before the next press, as the rows
            // of the list change after each answer.
            PlayerSession.Until(() => guilds.GuildMemberNum == 2);
            PlayerSession.Run("press " + RowOf(q) + " OnClickOk");
            PlayerSession.Until(() => guilds.GuildMemberNum == 3);
            PlayerSession.Run("press " + RowOf(r) + " OnClickCancel");
            // The refusal of r empties the applicant list.
            PlayerSession.Until(() => guilds.ApplicantMemberNum == 0);
            PlayerSession.Run("press GuildUI OnClickGuildMemberTab true");
            PlayerSession.Settle();
            PlayerSession.Run("press GuildMemberTabUI OnClickManage");
            // The manage mode shows a class drop-down in p's row; its item with Index 1 is the one
            // pressed to name p sub-master.
            PlayerSession.Run("press " + BattleSceneTests.Named(MemberRow(p).GetComponentsInChildren<SimpleDropDownItemUI>().Single(i => i.Index == 1)) + " OnClickItem");
            // The confirmation dialog is formatted with p's name.
            Dialog(StringID.UiAlertPopupGuildSubMasterDesignation, p);
            PlayerSession.Until(() => guilds.GetGuildSubMasterMembers().Any(m => m.Name == p));
            PlayerSession.Run("press GuildMemberTabUI OnClickManage");
            // Banish mode is switched on; q's row is then pressed through its OnClickCancel
            // handler and the deportation question, formatted with q's name, is answered.
            PlayerSession.Run("press GuildMemberTabUI OnClickBanish");
            PlayerSession.Run("press " + RowOf(q) + " OnClickCancel");
            Dialog(StringID.UiAlertPopupGuildDeportation, q);
            // Two members remain after the banishment: the master and p.
            PlayerSession.Until(() => guilds.GuildMemberNum == 2);

            // p leaves from the member tab after its question, and the rejoin wait keeps it from asking again.
            EngineLoop.Reset();
            PlayerSession.StartGame(p, p);
            // The guild manager is taken again after the restart, for the new session's state.
            guilds = Singleton<GuildManager>.Instance;
            PlayerSession.Run("press VillageUI OnClickGuildButton");
            PlayerSession.Settle();
            PlayerSession.Run("press GuildUI OnClickGuildMemberTab true");
            PlayerSession.Run("press GuildMemberTabUI OnClickLeave");
            // Leaving asks a question answered with ButtonYes.
            PlayerSession.Run("click ButtonYes");
            PlayerSession.Until(() => !guilds.IsJoinedGuild);
            PlayerSession.Settle();
            PlayerSession.Run("press GuildUI OnClickGuildFindTab true");
            PlayerSession.Run("press findGuildInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys " + guildName);
            PlayerSession.Run("press GuildFindTabUI OnClickSearchGuild");
            PlayerSession.Run("press GuildInfoUI OnClickJoinGuild");
            // The refusal's text is formatted with the tables' GuildReJoinTimeLimit as a whole
            // number and 24.
            Dialog(StringID.UiAlertPopupGuildJoinTimeLimit, (int)Singleton<GameData>.Instance.GetConstantValue(FloatConstantID.GuildReJoinTimeLimit), 24);
        }

        /// <summary>Saves the player's first deck (its first heroes, if fewer) as the deck of that type, as the deck screen does, and signs in again.</summary>
        internal static PkResPlayerInfo SaveDeck(string name, DeckType type, int heroes = 3)
        {
            // SignIn gives the player's info; its first deck supplies the heroes.
            var info = SocialTests.SignIn(name);
            PkResUpdateDeck saved = null;
            Action<PkResUpdateDeck> onSaved = res => saved = res;
            Singleton<GameRequest>.Instance.OnResUpdateDeck += onSaved;
            var deck = info.DeckList[0];
            // Slots beyond the hero count are sent as 0. With heroes = 1 only Slot1 is kept, with
            // 2 Slot1 and Slot2, with 3 or more all three.
            Singleton<GameRequest>.Instance.UpdateDeck(new PkReqUpdateDeck { DeckInfo = new PkDeckInfo { Type = (int)type, Slot1 = deck.Slot1, Slot2 = heroes > 1 ? deck.Slot2 : 0, Slot3 = heroes > 2 ? deck.Slot3 : 0 } });
            Assert.Equal(PacketResultCode.Success, Await(() => saved).Result);
            Singleton<GameRequest>.Instance.OnResUpdateDeck -= onSaved;
            // Signs in again so the returned info, and the game's state, hold the saved deck.
            return SocialTests.SignIn(name);
        }

        /// <summary>Starts an arena match as the arena screen does, fights it on a battle processor as the battle scene does,
        /// and ends it as the scene reports it; gives the replay the processor recorded.</summary>
        static byte[] FightArena(ArenaMatchType matchType, long enemyUid, long defenceUid, out PkResEndArenaMatch ended)
        {
            var request = Singleton<GameRequest>.Instance;
            var battleInfo = Singleton<BattleInfo>.Instance;
            bool deckShown = false;
            Action onDeck = () => deckShown = true;
            battleInfo.OnActionResArenaEnemyDeckInfo += onDeck;
            // Only a rival match takes the tournament's rival id; every other type passes 0.
            int rival = matchType == ArenaMatchType.Rival ? Singleton<ArenaInfoManager>.Instance.GetArenaTournamentInfo().RivalDataId : 0;
            battleInfo.SelectArenaBattle(matchType, enemyUid, rival, defenceUid);
            // A rival's deck comes from the rival table at once; a player's is asked for.
            SocialTests.AwaitTrue(() => deckShown || matchType == ArenaMatchType.Rival);
            battleInfo.OnActionResArenaEnemyDeckInfo -= onDeck;

            PkResStartArenaMatch started = null;
            PkResEndArenaMatch end = null;
            Action<PkResStartArenaMatch> onStart = res => started = res;
            Action<PkResEndArenaMatch> onEnd = res => end = res;
            request.OnResStartArenaMatch += onStart;
            request.OnResEndArenaMatch += onEnd;
            // The arena's start request is sent as the battle starter sends it for the arena
            // dungeon, and the answer is stored into BattleInfo before the fight.
            BattleStarter.ReqBattleStart(DungeonID.DungeonArena);
            Assert.Equal(PacketResultCode.Success, Await(() => started).Result);
            battleInfo.SetArenaInfo(started);

            var arena = battleInfo.GetArenaBattleInfo();
            var fight = new BattleTests.Battle();
            // The processor is set up with the player's deck and academy techniques, the enemy's
            // from the arena info, and whether it is a rival match.
            Assert.True(fight.Processor.InitializeArenaBattle(battleInfo.GetDeckGameCharacterDatas(), arena.GetEnemyGameCharacterDatas(), battleInfo.GetAcademyTechnicDatas(), arena.GetEnemyAcademyTechnicDatas(), battleInfo.IsRivalMatch()));
            // AI mode plays both sides, so the fight runs to its end without input.
            fight.Processor.SetAIMode(true);
            Assert.True(fight.Run());
            // Each fallen hero is told to the battle info by its position, as the stage's commands do.
            var fighters = (ChrData[])fight.Log.All("OnStageStart").Single()[1];
            foreach (var defeated in fight.Log.All("OnDefeat"))
            {
                // Each defeat is logged with the fighter's handle as its first argument; the
                // handle is matched back to the fighter to get its side and position.
                var chr = fighters.Single(f => f.Handle == (int)defeated[0]);
                battleInfo.CharacterDie(chr.IsEnemy, chr.Position);
            }
            // A logged clear is a win, otherwise a logged draw is a draw, and anything else is a
            // defeat.
            var result = fight.Log.Calls.Contains("OnBattleClear") ? BattleInfo.BattleResultType.Win : fight.Log.Calls.Contains("OnBattleDraw") ? BattleInfo.BattleResultType.Draw : BattleInfo.BattleResultType.Defeat;
            byte[] replay = fight.Processor.GetReplayArray();
            // The match is ended with the dungeon key from the start's answer, the result, the
            // kill order read from the arena info after the CharacterDie calls, and the recorded
            // replay.
            request.EndArenaMatch(new PkReqEndArenaMatch { MatchKey = battleInfo.DungeonKey, BattleResult = (int)result, KillOrderList = arena.KillOrderList.ToList(), ReplayData = replay });
            ended = Await(() => end);
            request.OnResStartArenaMatch -= onStart;
            request.OnResEndArenaMatch -= onEnd;
            return replay;
        }

        [Fact]
        public void ArenaAttackIsKeptForTheDefenderWhoTakesRevenge()
        {
            string defender = SocialTests.Unique("dd"), attacker = SocialTests.Unique("da");
            // Only the defender's uid is kept; its defence deck is what the attack fights.
            long defenderUid = SaveDeck(defender, DeckType.ArenaDefence).PlayerUid;
            // The attacker also gets a defence deck, since the defender's revenge later fights it.
            SaveDeck(attacker, DeckType.ArenaDefence);
            long attackerUid = SaveDeck(attacker, DeckType.ArenaAttack).PlayerUid;
            PkResEndArenaMatch ended;
            byte[] replay = FightArena(ArenaMatchType.Normal, defenderUid, 0, out ended);
            Assert.NotEmpty(replay);
            // A score change above zero is taken as a win for the attacker.
            bool won = ended.MyChangedScore > 0;

            // The defender's list holds the attack (its replay is played back from the start in its own test).
            SocialTests.SignIn(defender);
            var arena = Singleton<ArenaInfoManager>.Instance;
            bool listed = false;
            arena.OnActionResArenaDefenceList += () => listed = true;
            Singleton<GameRequest>.Instance.GetArenaDefenceList();
            SocialTests.AwaitTrue(() => listed);
            // The defender has been attacked once, so its defence list holds a single record.
            var record = arena.GetArenaDefenceInfoList().Single();
            Assert.Equal(attackerUid, record.EnemyUid);
            Assert.Equal(attacker, record.Nickname);
            // The defence succeeded exactly when the attack was not won.
            Assert.Equal(!won, record.IsSuccessDefence);
            // No revenge flag is set before a revenge is fought.
            Assert.False(record.IsSuccessRevenge || record.IsFailRevenge || record.IsDrawRevenge);

            // A revenge ends on the record it answers and keeps no record of its own.
            SaveDeck(defender, DeckType.ArenaAttack);
            // A revenge names the attacker and the defence record it answers by its uid.
            FightArena(ArenaMatchType.Revenge, attackerUid, record.DefenceUid, out ended);
            Assert.Equal(ArenaMatchType.Revenge, ended.ArenaMatchType);
            bool revengeWon = ended.MyChangedScore > 0;
            listed = false;
            Singleton<GameRequest>.Instance.GetArenaDefenceList();
            SocialTests.AwaitTrue(() => listed);
            // The list still holds one record, the one answered, whose revenge flags now follow
            // the revenge's outcome.
            record = arena.GetArenaDefenceInfoList().Single();
            Assert.Equal(revengeWon, record.IsSuccessRevenge);
            Assert.Equal(!revengeWon, record.IsFailRevenge);
        }

        /// <summary>Signs in and founds a guild as the guild creation screen does, once its own guild info is in.</summary>
        static GuildManager CreateGuild(string master, string guildName)
        {
            // SocialTests.Founder is called for the master before the guild sign-in.
            SocialTests.Founder(master);
            var guilds = SocialTests.SignInToGuild(master);
            // The guild's name is passed twice with the fixed values the creation screen's request
            // takes here.
            guilds.ReqCreateGuild(guildName, guildName, 1, 1, 0, 0);
            // Waits for the new guild with its one member and for no request in flight, so the
            // caller starts from a settled state.
            SocialTests.AwaitTrue(() => guilds.GuildMemberNum == 1 && !Singleton<GameRequest>.Instance.IsWait);
            return guilds;
        }

        /// <summary>A guild dungeon run: chosen on the guild dungeon screen, started as the battle starter sends it, fought on a
        /// battle processor and ended as the battle scene reports it.</summary>
        static PkResEndGuildDungeon RunGuildDungeon(DungeonID dungeonId)
        {
            var request = Singleton<GameRequest>.Instance;
            var battleInfo = Singleton<BattleInfo>.Instance;
            // The dungeon is chosen with its table data, as the guild dungeon screen does.
            battleInfo.SelectGuildDungeonBattle(Singleton<GameData>.Instance.GetDungeonData(dungeonId));
            PkResStartGuildDungeon started = null;
            Action<PkResStartGuildDungeon> onStart = res => started = res;
            request.OnResStartGuildDungeon += onStart;
            BattleStarter.ReqBattleStart(dungeonId);
            Assert.Equal(PacketResultCode.Success, Await(() => started).Result);
            battleInfo.SetGuildDungeonInfo(started);
            // The mode must have become the guild dungeon's after the start's answer is taken in.
            Assert.Equal(BattleMode.GuildDungeon, battleInfo.BattleMode);

            var fight = new BattleTests.Battle();
            // The processor is set up for the guild dungeon with the player's deck and techniques
            // and no summoned creature.
            Assert.True(fight.Processor.InitializeGuildDungeon(battleInfo.DungeonID, battleInfo.GetDeckGameCharacterDatas(), battleInfo.GetAcademyTechnicDatas(), SummonedCreatureID.None, 0));
            fight.Processor.SetAIMode(true);
            Assert.True(fight.Run());
            // The damage set is the total dealt to the boss enemies; it is then read back from the
            // battle info and sent with the end.
            battleInfo.GuildDungeonBattleInfo.SetDamage(fight.Processor.GetTotalBossEnemyDamage());
            long damage = battleInfo.GuildDungeonBattleInfo.Damage;
            PkResEndGuildDungeon ended = null;
            Action<PkResEndGuildDungeon> onEnd = res => ended = res;
            request.OnResEndGuildDungeon += onEnd;
            request.EndGuildDungeon(new PkReqEndGuildDungeon { DungeonKey = battleInfo.DungeonKey, Damage = damage });
            Assert.Equal(PacketResultCode.Success, Await(() => ended).Result);
            request.OnResStartGuildDungeon -= onStart;
            // The handlers are removed only after both answers, so each one stores a single reply.
            request.OnResEndGuildDungeon -= onEnd;
            return ended;
        }

        [Fact]
        public void GuildDungeonRunScoresItsDamageForTheMemberAndTheGuild()
        {
            string name = SocialTests.Unique("gd");
            var guilds = CreateGuild(name, SocialTests.Unique("Raiders"));
            var request = Singleton<GameRequest>.Instance;

            PkResGuildDungeonInfo dungeon = null;
            request.OnResGuildDungeonInfo += res => dungeon = res;
            request.GetGuildDungeonInfo();
            Assert.Equal(PacketResultCode.Success, Await(() => dungeon).Result);
            // A new guild can play its dungeon and starts at the first guild dungeon.
            Assert.True(dungeon.IsEnablePlay);
            Assert.Equal(DungeonID.GuildDungeonL01W01D01, (DungeonID)dungeon.DungeonId);
            int tickets = dungeon.RemainTicket;

            var battleInfo = Singleton<BattleInfo>.Instance;
            PkResEndGuildDungeon ended = RunGuildDungeon((DungeonID)dungeon.DungeonId);
            Assert.Equal(BattleMode.GuildDungeon, battleInfo.BattleMode);
            long damage = battleInfo.GuildDungeonBattleInfo.Damage;
            Assert.True(damage > 0);
            int point = ended.RewardGuildShopPoint;
            // The shop points are the damage divided by 100, capped at 100, with integer division.
            // Damage of 2345 gives 23 points; 25000 or more gives 100.
            Assert.Equal(Math.Min(100, damage / 100), point);
            // A second handler is added that stores later end replies, since RunGuildDungeon
            // removed its own.
            request.OnResEndGuildDungeon += res => ended = res;
            // The same run is not counted twice.
            ended = null;
            // The same dungeon key is sent again and answered with NoData, so neither the damage
            // nor the points are counted twice.
            request.EndGuildDungeon(new PkReqEndGuildDungeon { DungeonKey = battleInfo.DungeonKey, Damage = damage });
            Assert.Equal(PacketResultCode.NoData, Await(() => ended).Result);

            dungeon = null;
            request.GetGuildDungeonInfo();
            Await(() => dungeon);
            // The run used one ticket.
            Assert.Equal(tickets - 1, dungeon.RemainTicket);
            // The guild is new and this is its only run, so today's, the week's and the member's
            // damage all equal this run's.
            Assert.Equal(damage, dungeon.MyTodayDamage);
            Assert.Equal(damage, dungeon.WeeklyTotalDamage);

            PkResGuildDungeonMemberInfoList members = null;
            PkResGuildDungeonRankingList guildRanking = null;
            PkResGuildDungeonIndividualRankingList ranking = null;
            request.OnResGuildDungeonMemberInfoList += res => members = res;
            request.OnResGuildDungeonRankingList += res => guildRanking = res;
            request.OnResGuildDungeonIndividualRankingList += res => ranking = res;
            request.GetGuildDungeonMemberInfoList();
            Assert.Equal(damage, Await(() => members).MemberDungeonInfoList.Single().WeeklyTotalDamage);
            request.GetGuildDungeonRankingList();
            // The guild ranking must hold this guild once, at the rank the dungeon info reported.
            var mine = Await(() => guildRanking).GuildDungeonRankingInfoList.Single(g => g.Uid == guilds.GuildUID);
            Assert.Equal(dungeon.Ranking, mine.Ranking);
            Assert.Equal(damage, mine.TotalDamage);
            request.GetGuildDungeonIndividualRankingList();
            Await(() => ranking);
            Assert.Equal(damage, ranking.MyTotalDamage);
            // MyRanking is 1-based, hence the index minus 1 into the ranker list.
            Assert.Equal(name, ranking.RankerList[ranking.MyRanking - 1].Nickname);

            SocialTests.SignIn(name);
            // Signing in again loads the player's points from the server, which must equal the
            // points the end reported.
            Assert.Equal(point, Singleton<PlayerInfo>.Instance.GuildShopPoint);
        }
        /// <summary>Asks the tournament state as the tournament screen does.</summary>
        static ArenaTournamentInfo Tournament()
        {
            var arena = Singleton<ArenaInfoManager>.Instance;
            arena.ReqGetArenaTournament();
            // The tournament info counts as in only once it is valid after the answer.
            SocialTests.AwaitTrue(() => arena.GetArenaTournamentInfo().IsValid);
            return arena.GetArenaTournamentInfo();
        }

        static ArenaTournamentInfo Join()
        {
            var arena = Singleton<ArenaInfoManager>.Instance;
            PkResJoinArenaTournament joined = null;
            Action<PkResJoinArenaTournament> onJoined = res => joined = res;
            Singleton<GameRequest>.Instance.OnResJoinArenaTournament += onJoined;
            // The join's reply is awaited through GameRequest's event, whatever its result; the
            // caller checks the join through the returned info.
            arena.ReqJoinTournament();
            Await(() => joined);
            Singleton<GameRequest>.Instance.OnResJoinArenaTournament -= onJoined;
            return arena.GetArenaTournamentInfo();
        }

        [Fact]
        public void TournamentIsJoinedForCashAndAWonRivalMatchBringsTheNextRival()
        {
            string name = SocialTests.Unique("tn");
            SaveDeck(name, DeckType.ArenaAttack);
            // A new account starts outside the tournament.
            Assert.False(Tournament().isJoin);
            int cash = Singleton<PlayerInfo>.Instance.Cash;
            var tournament = Join();
            Assert.True(tournament.isJoin);
            // The first rival of a join is RivalCha11, and the tournament runs for more than 23
            // hours from the join.
            Assert.Equal((int)ArenaRivalID.RivalCha11, tournament.RivalDataId);
            Assert.True(tournament.RemainTime > TimeSpan.FromHours(23));
            SocialTests.SignIn(name);
            // Signing in again gives the cash after the join, checked here as 50 below the cash
            // before.
            Assert.Equal(cash - 50, Singleton<PlayerInfo>.Instance.Cash);

            // The won rival match pays its row's rewards and leaves the arena's score and record alone.
            PkResEndArenaMatch ended;
            FightArena(ArenaMatchType.Rival, 0, 0, out ended);
            Assert.Equal(ArenaMatchType.Rival, ended.ArenaMatchType);
            Assert.Equal((int)ArenaRivalID.RivalCha11, ended.RivalDataId);
            var rival = Singleton<GameData>.Instance.GetArenaRivalData(ArenaRivalID.RivalCha11);
            // The rival's first reward count is paid as honour and its second as cash on top of
            // the cash after the join.
            Assert.Equal(rival.RewardItemNum01, ended.RewardResultInfo.UpdatePlayerInfo.HonorPoint);
            Assert.Equal(cash - 50 + rival.RewardItemNum02, ended.RewardResultInfo.UpdatePlayerInfo.Cash);
            // A rival match leaves the arena score at its start value.
            Assert.Equal(0, ended.MyChangedScore);
            Assert.Equal(GameServer.SocialState.StartArenaScore, ended.MyNewScore);
            // The won match moves the tournament on to RivalCha12.
            Assert.Equal((int)ArenaRivalID.RivalCha12, Tournament().RivalDataId);

            // A second join while in is refused; someone without the cash to join stays out.
            Assert.True(Join().isJoin);
            string poor = SocialTests.Unique("tp");
            SocialTests.SignIn(poor);
            var arena = Singleton<ArenaInfoManager>.Instance;
            // Six enemy-list refreshes run before the join; the last assertion checks that the
            // account then holds under 50 cash.
            for (int i = 0; i < 6; i++)
            {
                bool refreshed = false;
                Action onRefresh = () => refreshed = true;
                arena.OnActionResRefreshArenaEnemyList += onRefresh;
                arena.ReqRenewalEnemyList(false);
                // The handler is added and removed around each refresh so each wait sees only its
                // own answer.
                SocialTests.AwaitTrue(() => refreshed);
                arena.OnActionResRefreshArenaEnemyList -= onRefresh;
            }
            Join();
            Assert.False(Tournament().isJoin);
            Assert.True(Singleton<PlayerInfo>.Instance.Cash < 50);
        }

        [Fact]
        public void ArenaWinRewardsComeInTheirRowsOrderEachOnceItsWinsAreReached()
        {
            string name = SocialTests.Unique("wr");
            // The enemy saves a defence of a single hero.
            long enemyUid = SaveDeck(SocialTests.Unique("we"), DeckType.ArenaDefence, 1).PlayerUid;
            SaveDeck(name, DeckType.ArenaAttack);
            var arena = Singleton<ArenaInfoManager>.Instance;
            int rewarded = 0;
            // Counts the manager's win-reward answers, to wait for each payment separately.
            arena.OnActionResArenaWinReward += () => rewarded++;
            PkResArenaWinReward reply = null;
            Singleton<GameRequest>.Instance.OnResArenaWinReward += res => reply = res;
            PkResEndArenaMatch ended;
            // Two wins: the first bonus (one win) pays its 20 rubies; the second (three wins) is refused.
            for (int i = 0; i < 2; i++) FightArena(ArenaMatchType.Normal, enemyUid, 0, out ended);
            int cash = Singleton<PlayerInfo>.Instance.Cash;
            Singleton<GameRequest>.Instance.RecvArenaWinReward();
            // Cash is read before the request and compared after the manager's answer.
            SocialTests.AwaitTrue(() => rewarded == 1);
            Assert.Equal(cash + 20, Singleton<PlayerInfo>.Instance.Cash);
            reply = null;
            // The next reward is asked for before its wins are reached, and refused with
            // AlreadyAction.
            Singleton<GameRequest>.Instance.RecvArenaWinReward();
            Assert.Equal(PacketResultCode.AlreadyAction, Await(() => reply).Result);

            // The third win brings the second bonus: 5,000 gold.
            FightArena(ArenaMatchType.Normal, enemyUid, 0, out ended);
            // Gold is taken from the third match's reward info, so the gold the match itself paid
            // is not mistaken for the bonus.
            int gold = ended.RewardResultInfo.UpdatePlayerInfo.Gold;
            Singleton<GameRequest>.Instance.RecvArenaWinReward();
            SocialTests.AwaitTrue(() => rewarded == 2);
            // Two bonuses have now been paid, in the order of their rows.
            Assert.Equal(2, arena.RewardNum);
            Assert.Equal(gold + 5000, Singleton<PlayerInfo>.Instance.Gold);
        }

        [Fact]
        public void FriendsArenaListsFriendsAndAFriendlyMatchMovesNoScore()
        {
            string a = SocialTests.Unique("fa"), b = SocialTests.Unique("fb");
            long aUid = SaveDeck(a, DeckType.ArenaDefence).PlayerUid;
            long bUid = SaveDeck(b, DeckType.ArenaAttack).PlayerUid;
            // SocialTests.BefriendAndGift makes a and b friends; b is the account signed in
            // afterwards, with its attack deck.
            SocialTests.BefriendAndGift(a, b, aUid, bUid);

            var arena = Singleton<ArenaInfoManager>.Instance;
            bool listed = false;
            arena.OnActionResArenaFriendList += () => listed = true;
            Singleton<GameRequest>.Instance.GetArenaFriendList();
            SocialTests.AwaitTrue(() => listed);
            // The friend list holds a alone, at the starting arena score.
            var friend = arena.GetArenaFriendInfoList().Single();
            Assert.Equal(aUid, friend.FriendUid);
            Assert.Equal(GameServer.SocialState.StartArenaScore, friend.Score);
            // The user info for a friend match is found by uid and gives a's nickname.
            Assert.Equal(a, arena.GetArenaUserInfo(aUid, ArenaMatchType.Friend).name);

            PkResEndArenaMatch ended;
            FightArena(ArenaMatchType.Friend, aUid, 0, out ended);
            Assert.Equal(ArenaMatchType.Friend, ended.ArenaMatchType);
            // A friendly match changes neither side's score.
            Assert.Equal(0, ended.MyChangedScore);
            Assert.Equal(GameServer.SocialState.StartArenaScore, ended.MyNewScore);
            Assert.Equal(GameServer.SocialState.StartArenaScore, ended.EnemyNewScore);
        }

        [Fact]
        public void GuildMissionsEarnTheGuildExpUpToTheirJoinsAndItsLevelFollowsTheTable()
        {
            string master = SocialTests.Unique("gx"), enemy = SocialTests.Unique("ge");
            // The enemy only needs to exist with a uid to be fought.
            long enemyUid = SocialTests.SignIn(enemy).PlayerUid;
            var guilds = CreateGuild(master, SocialTests.Unique("Exp"));
            var info = SocialTests.SignIn(master);
            var request = Singleton<GameRequest>.Instance;
            var deck = info.DeckList[0];

            // Three guild dungeon entries count two joins of the mission; five arena battles count all five of theirs.
            PkResStartGuildDungeon entered = null;
            // The handler stays for all three entries; each loop step clears the reply first so
            // each wait sees its own answer.
            request.OnResStartGuildDungeon += res => entered = res;
            for (int i = 0; i < 3; i++)
            {
                entered = null;
                // Guild dungeon entries are only started, never ended; the mission counts the
                // starts.
                request.StartGuildDungeon(new PkReqStartGuildDungeon { DungeonId = (int)DungeonID.GuildDungeonL01W01D01, DeckInfo = deck });
                Assert.Equal(PacketResultCode.Success, Await(() => entered).Result);
            }
            PkResStartArenaMatch started = null;
            PkResEndArenaMatch ended = null;
            request.OnResStartArenaMatch += res => started = res;
            request.OnResEndArenaMatch += res => ended = res;
            for (int i = 0; i < 5; i++)
            {
                started = null;
                ended = null;
                request.StartArenaMatch(new PkReqStartArenaMatch { ArenaMatchType = ArenaMatchType.Normal, EnemyUid = enemyUid, DeckInfo = deck });
                // Each match is ended as a defeat as soon as its start answers, with its match key
                // and no fight.
                request.EndArenaMatch(new PkReqEndArenaMatch { MatchKey = Await(() => started).MatchKey, BattleResult = (int)BattleInfo.BattleResultType.Defeat });
                Await(() => ended);
            }

            // 2 x 30 + 5 x 10 = 110: level 2 (the first level needs 100), 10 over, and its member count.
            guilds = SocialTests.SignInToGuild(master);
            var data = Singleton<GameData>.Instance;
            Assert.Equal(2, guilds.MyGuildInfo.GuildLv);
            Assert.Equal(110 - data.GetNeedExpOfGuildLevel(1), guilds.MyGuildInfo.Exp);
            Assert.Equal(data.GuildLevelDataList.Single(l => l.ID == GuildLevelID.GuildLevel_02).MaxGulidMemberCount, guilds.MyGuildInfo.MaxGuildMember);
            // The master's own earned experience is the full 110, as all the joins were its.
            Assert.Equal(110, guilds.GetGuildMemberInfo(info.PlayerUid).GainGuildExp);
        }

        [Fact]
        public void TopGuildsAreRankedByLevelThenMembers()
        {
            string master = SocialTests.Unique("tg"), member = SocialTests.Unique("tm"), guildName = SocialTests.Unique("Top");
            // The member signs in first so its uid exists for the acceptance.
            long memberUid = SocialTests.SignIn(member).PlayerUid;
            var guilds = CreateGuild(master, guildName);
            // A second guild with a single member, made by another master.
            long loneUid = CreateGuild(SocialTests.Unique("tl"), SocialTests.Unique("Lone")).GuildUID;
            // The member applies to the first guild through SocialTests.Apply; the master then
            // signs in again to accept.
            SocialTests.Apply(member, guildName);
            guilds = SocialTests.SignInToGuild(master);
            guilds.ReqAcceptJoinGuild(memberUid);
            SocialTests.AwaitTrue(() => guilds.GuildMemberNum == 2);

            PkResTopGuildList top = null;
            Singleton<GameRequest>.Instance.OnResTopGuildList += res => top = res;
            Singleton<GameRequest>.Instance.GetTopGuildList();
            var list = Await(() => top).GuildRankingInfoList;
            var mine = list.Single(g => g.Uid == guilds.GuildUID);
            // Both guilds are new; the one with two members must rank above the lone one.
            Assert.True(mine.Ranking < list.Single(g => g.Uid == loneUid).Ranking);
            // Ranks must run 1, 2, 3 and on in the list's order, with no gap or repeat.
            Assert.Equal(Enumerable.Range(1, list.Count), list.Select(g => g.Ranking));
        }

        [Fact]
        public void GuildDungeonIsFoughtFromItsScreenAndItsPointsBuyFromTheGuildShop()
        {
            EngineLoop.FixedStep = 1f / 30f;
            string master = SocialTests.Unique("gs");
            FoundOnItsScreen(master, SocialTests.Unique("Shop"));
            var player = Singleton<PlayerInfo>.Instance;
            // The amount of the guild shop's stone is kept, to see the bought one arrive and the
            // refused buy leave it unchanged.
            var stones = ItemInventory.Instance.MoonStoneInventory;
            int owned = stones.GetAmount(MoonStoneID.MysteryMoonStone);
            // The shop's row shows its product; with no points yet the server refuses it.
            PlayerSession.Run("press GuildUI OnClickGuildShopTab true");
            Assert.Contains(UnityEngine.Object.FindObjectOfType<ShopItemListBoxUI>().GetComponentsInChildren<UnityEngine.UI.Text>(),
                t => t.text == Singleton<GameData>.Instance.GetString(StringID.ProductNameGuildShopMysteryMoonstone));
            // The buy is tried with no points; every system dialog is closed after the refusal.
            PlayerSession.Run("press ShopItemListBoxUI OnClickBtnBuy");
            PlayerSession.Run("press ShopBuyItemInfoUI OnClickBtnBuy");
            PlayerSession.Until(() => PlayerSession.Found("SystemDialog"));
            while (PlayerSession.Found("SystemDialog")) PlayerSession.Run("click ButtonOk");
            Assert.Equal(owned, stones.GetAmount(MoonStoneID.MysteryMoonStone));

            // The guild dungeon from its screen, on auto to its result, pays the guild shop's points.
            PlayerSession.Run("press GuildUI OnClickOpenGuildDungeonButton");
            // The dungeon screen's ticket count is waited for before the join is pressed.
            PlayerSession.Until(() => Singleton<GuildManager>.Instance.GuildDungeonTicket > 0);
            PlayerSession.Run("press GuildDungeonUI OnClickJoinDungeonButton");
            PlayerSession.Settle();
            PlayerSession.Run("press SelectBattleCharacterUI OnClickStartButton");
            PlayerSession.Until(() => UnityEngine.Object.FindObjectOfType<BattleScene>() != null && Singleton<BattleInfo>.Instance.IsActiveBattle);
            BattleSceneTests.AutoOn(UnityEngine.Object.FindObjectOfType<BattleScene>());
            PlayerSession.Until(() => PlayerSession.Found("GuildDungeonResultUI"));
            // The result screen's button leads back to the village; its loading finishes before
            // the points are read.
            PlayerSession.Run("press BattleResultUI OnClickGoToVillageButton");
            PlayerSession.Until(() => PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking);
            PlayerSession.Settle();
            int point;
            lock (GameServer.GameServerHost.State)
                point = GameServer.GameServerHost.State.FindById(master).Player.Info.GuildShopPoint;
            // The server's points must reach at least 10, which the second buy needs.
            Assert.True(point >= 10);
            // The buy's answer brings the points the server holds after the run and the price.
            PlayerSession.Run("press VillageUI OnClickGuildButton");
            PlayerSession.Run("press GuildUI OnClickGuildShopTab true");
            PlayerSession.Run("press ShopItemListBoxUI OnClickBtnBuy");
            PlayerSession.Run("press ShopBuyItemInfoUI OnClickBtnBuy");
            PlayerSession.Until(() => stones.GetAmount(MoonStoneID.MysteryMoonStone) == owned + 1);
            // The buy's answer leaves the points 10 below the server's figure after the run.
            Assert.Equal(point - 10, player.GuildShopPoint);
        }

        [Fact]
        public void HonorShopSellsForTheHonorOfArenaWins()
        {
            string name = SocialTests.Unique("hs");
            SaveDeck(name, DeckType.ArenaAttack);
            // Joining the tournament makes the rival matches possible.
            Join();
            var player = Singleton<PlayerInfo>.Instance;
            PkResEndArenaMatch ended;
            for (int i = 0; i < 2; i++)
            {
                FightArena(ArenaMatchType.Rival, 0, 0, out ended);
                // Each rival match reports gold as a reward.
                Assert.True(ended.RewardGold > 0);
            }
            SocialTests.SignIn(name);
            // Two rival wins leave 20 honour, read after signing in again.
            Assert.Equal(20, player.HonorPoint);

            var shop = Singleton<ShopManager>.Instance;
            int bought = 0;
            // Counts honour shop answers, so the wait ends on the first purchase.
            shop.OnResBuyHonorShop += () => bought++;
            int ap = player.ActionPoint;
            shop.ReqBuyShopItem((int)ShopDataID.StoreHonorActionPoint);
            SocialTests.AwaitTrue(() => bought == 1);
            Assert.Equal(0, player.HonorPoint);
            // The purchase spends all 20 honour and adds 60 action points.
            Assert.Equal(ap + 60, player.ActionPoint);

            PkResShopBuy refused = null;
            Singleton<GameRequest>.Instance.OnResShopBuy += res => refused = res;
            shop.ReqBuyShopItem((int)ShopDataID.StoreHonorActionPoint);
            // The second purchase is refused for lack of honour, a single dialog with that notice
            // shows, and the action points stay.
            Assert.Equal(PacketResultCode.NotEnoughHonerPoint, Await(() => refused).Result);
            AccountTests.AssertOnlyDialog(StringID.UiAlertPopupHonerPointLack);
            Assert.Equal(ap + 60, player.ActionPoint);
        }
        /// <summary>Asks the heroes used in a dungeon as the ranking screen asks for its world's dungeons.</summary>
        static PkTopDungeonUseCharacterInfo HeroesUsed(DungeonID dungeonId)
        {
            PkResTopDungeonUseCharacterInfo res = null;
            Action<PkResTopDungeonUseCharacterInfo> onRes = r => res = r;
            Singleton<GameRequest>.Instance.OnResTopDungeonUseCharacterInfo += onRes;
            // The dungeon id is added to the request's list with a collection initializer; the
            // answer must hold exactly one entry.
            Singleton<GameRequest>.Instance.GetTopDungeonUseCharacterInfo(new PkReqTopDungeonUseCharacterInfo { DungeonId = { (int)dungeonId } });
            Await(() => res);
            Singleton<GameRequest>.Instance.OnResTopDungeonUseCharacterInfo -= onRes;
            return res.TopDungeonUseCharacterInfoList.Single();
        }

        static int Uses(PkTopDungeonUseCharacterInfo info, ChrID id)
        {
            // CharacterIdList and UseNumList run in parallel; a hero absent from the list counts 0
            // uses.
            int at = info.CharacterIdList.IndexOf((int)id);
            return at < 0 ? 0 : info.UseNumList[at];
        }

        [Fact]
        public void HeroesUsedAreCountedFromTheDecksThatClearADungeon()
        {
            // A new account's first deck is used for the clear.
            var info = SocialTests.SignIn(SocialTests.Unique("hu"));
            var before = HeroesUsed(DungeonID.DungeonW01L01D01);
            var request = Singleton<GameRequest>.Instance;
            PkResEnterDungeon entered = null;
            PkResLeaveDungeon left = null;
            request.OnResEnterDungeon += r => entered = r;
            request.OnResLeaveDungeon += r => left = r;
            request.EnterDungeon(new PkReqEnterDungeon { DungeonId = (int)DungeonID.DungeonW01L01D01, DeckInfo = info.DeckList[0] });
            Assert.Equal(PacketResultCode.Success, Await(() => entered).Result);
            // The dungeon is left as cleared with the key from the entry, so its deck counts as
            // used.
            request.LeaveDungeon(new PkReqLeaveDungeon { DungeonId = (int)DungeonID.DungeonW01L01D01, DungeonKey = entered.DungeonKey, IsClear = true });
            Assert.Equal(PacketResultCode.Success, Await(() => left).Result);

            var after = HeroesUsed(DungeonID.DungeonW01L01D01);
            // The deck adds three uses in all: two to the knight and one to the mage.
            Assert.Equal(before.TotalUseNum + 3, after.TotalUseNum);
            Assert.Equal(Uses(before, ChrID.HeroKnight) + 2, Uses(after, ChrID.HeroKnight));
            Assert.Equal(Uses(before, ChrID.HeroMage) + 1, Uses(after, ChrID.HeroMage));
            // Each count is compared with the next; the list must not increase. For 5, 3, 3, 1 the
            // pairs are 5-3, 3-3 and 3-1, all true; for 2, 4 it fails.
            Assert.True(after.UseNumList.Zip(after.UseNumList.Skip(1), (x, y) => x >= y).All(ok => ok));
        }
        [Fact]
        public void GuildSkillIsLearnedWithAttendancePointsUpToTheGuildsLevel()
        {
            string master = SocialTests.Unique("gk");
            var guilds = CreateGuild(master, SocialTests.Unique("Skill"));
            // A new guild starts with room for 20 members.
            Assert.Equal(20, guilds.MaxGuildMemberNum);
            int? sp = null;
            PacketResultCode? result = null;
            // The handler stores the points left and the result code of each level-up answer.
            guilds.OnActionResGuildSkillLevelUp += (points, code) => { sp = points; result = code; };
            guilds.ReqGuildSkillLevelUp(GuildSkillID.GuildMemberMaxUp);
            SocialTests.AwaitTrue(() => result.HasValue);
            // With no points yet, the level-up is refused and the skill stays at 0.
            Assert.Equal(PacketResultCode.NotEnoughAbilityPoint, result.Value);
            Assert.Equal(0, guilds.GetGuildSkillLv(GuildSkillID.GuildMemberMaxUp));

            // The day's attendance earns the guild its points, seen in the guild's info.
            PacketResultCode? attended = null;
            guilds.OnActionResGuildAttendance += code => attended = code;
            guilds.ReqGuildAttendance();
            SocialTests.AwaitTrue(() => attended.HasValue);
            // Signing in again loads the guild's info from the server, where the attendance gave
            // 10 skill points.
            guilds = SocialTests.SignInToGuild(master);
            Assert.Equal(10, guilds.MyGuildInfo.GuildSkillPoint);

            result = null;
            guilds.ReqGuildSkillLevelUp(GuildSkillID.GuildMemberMaxUp);
            SocialTests.AwaitTrue(() => result.HasValue);
            Assert.Equal(PacketResultCode.Success, result.Value);
            // The first level spends all 10 points and raises the member limit to 25.
            Assert.Equal(0, sp);
            Assert.Equal(1, guilds.GetGuildSkillLv(GuildSkillID.GuildMemberMaxUp));
            Assert.Equal(25, guilds.MaxGuildMemberNum);

            // The second level wants a guild of level 2.
            result = null;
            guilds.ReqGuildSkillLevelUp(GuildSkillID.GuildMemberMaxUp);
            SocialTests.AwaitTrue(() => result.HasValue);
            // The second level is refused with Rejected; signing in again confirms the level and
            // limit are unchanged on the server.
            Assert.Equal(PacketResultCode.Rejected, result.Value);
            guilds = SocialTests.SignInToGuild(master);
            Assert.Equal(1, guilds.GetGuildSkillLv(GuildSkillID.GuildMemberMaxUp));
            Assert.Equal(25, guilds.MyGuildInfo.MaxGuildMember);
        }
        [Fact]
        public void InvitesCountAndTheirRewardsComeByMail()
        {
            string name = SocialTests.Unique("iv");
            SocialTests.SignIn(name);
            var friends = Singleton<FriendManager>.Instance;
            var mails = Singleton<MailController>.Instance;
            bool listed = false;
            mails.OnActionResMailList += () => listed = true;

            // As the platform's invite reports one friend invited each time.
            for (int i = 1; i <= 3; i++)
            {
                Singleton<GameRequest>.Instance.InviteFriend(new PkReqInviteFriend());
                // AwaitTrue returns within the iteration, so the captured loop variable is the
                // current count when it is checked: the invite count reaches 1, 2 and 3 in turn.
                SocialTests.AwaitTrue(() => friends.FriendInviteNum == i);
            }
            // The mail list is asked from the manager's last mail uid.
            Singleton<GameRequest>.Instance.GetMailList(new PkReqMailList { LastMailUid = mails.LastMailUid });
            SocialTests.AwaitTrue(() => listed);
            var rewards = mails.GetMailList().Where(m => m.Type == (int)MailType.InviteReward).OrderBy(m => m.MailUid).ToList();
            // Ordered by uid, the invite reward mails give 50 and then 100, both as cash.
            Assert.Equal(new[] { 50, 100 }, rewards.Select(m => m.GiftCount));
            Assert.All(rewards, m => Assert.Equal(ItemType.Cash, m.GiftType));

            friends.ReqFriendList();
            SocialTests.AwaitTrue(() => friends.IsResFriendList);
            // The friend list's answer keeps the invite count at 3.
            Assert.Equal(3, friends.FriendInviteNum);
        }
    }
}

using System;
using System.Linq;
using GameLogic;
using ProjectRpg;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>The arena's defence records, replays, friends and tournament, and the guild dungeon, through the game's managers against the server stand-in.</summary>
    [Collection("GameServer")]
    public sealed class SocialMoreTests : IDisposable
    {
        readonly SocialTests m_social;

        public SocialMoreTests(GameServerFixture server)
        {
            m_social = new SocialTests(server);
        }

        public void Dispose()
        {
            m_social.Dispose();
        }

        static T Await<T>(Func<T> reply) where T : class { return SocialTests.Await(reply); }

        /// <summary>Saves the player's first deck as the deck of that type, as the deck screen does, and signs in again.</summary>
        static PkResPlayerInfo SaveDeck(string name, DeckType type)
        {
            var info = SocialTests.SignIn(name);
            PkResUpdateDeck saved = null;
            Action<PkResUpdateDeck> onSaved = res => saved = res;
            Singleton<GameRequest>.Instance.OnResUpdateDeck += onSaved;
            var deck = info.DeckList[0];
            Singleton<GameRequest>.Instance.UpdateDeck(new PkReqUpdateDeck { DeckInfo = new PkDeckInfo { Type = (int)type, Slot1 = deck.Slot1, Slot2 = deck.Slot2, Slot3 = deck.Slot3 } });
            Assert.Equal(PacketResultCode.Success, Await(() => saved).Result);
            Singleton<GameRequest>.Instance.OnResUpdateDeck -= onSaved;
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
            battleInfo.SelectArenaBattle(matchType, enemyUid, 0, defenceUid);
            SocialTests.AwaitTrue(() => deckShown);
            battleInfo.OnActionResArenaEnemyDeckInfo -= onDeck;

            PkResStartArenaMatch started = null;
            PkResEndArenaMatch end = null;
            Action<PkResStartArenaMatch> onStart = res => started = res;
            Action<PkResEndArenaMatch> onEnd = res => end = res;
            request.OnResStartArenaMatch += onStart;
            request.OnResEndArenaMatch += onEnd;
            BattleStarter.ReqBattleStart(DungeonID.DungeonArena);
            Assert.Equal(PacketResultCode.Success, Await(() => started).Result);
            battleInfo.SetArenaInfo(started);

            var arena = battleInfo.GetArenaBattleInfo();
            var fight = new BattleTests.Battle();
            Assert.True(fight.Processor.InitializeArenaBattle(battleInfo.GetDeckGameCharacterDatas(), arena.GetEnemyGameCharacterDatas(), battleInfo.GetAcademyTechnicDatas(), arena.GetEnemyAcademyTechnicDatas(), false));
            fight.Processor.SetAIMode(true);
            Assert.True(fight.Run());
            var result = fight.Log.Calls.Contains("OnBattleClear") ? BattleInfo.BattleResultType.Win : fight.Log.Calls.Contains("OnBattleDraw") ? BattleInfo.BattleResultType.Draw : BattleInfo.BattleResultType.Defeat;
            byte[] replay = fight.Processor.GetReplayArray();
            request.EndArenaMatch(new PkReqEndArenaMatch { MatchKey = battleInfo.DungeonKey, BattleResult = (int)result, KillOrderList = arena.KillOrderList.ToList(), ReplayData = replay });
            ended = Await(() => end);
            request.OnResStartArenaMatch -= onStart;
            request.OnResEndArenaMatch -= onEnd;
            return replay;
        }

        [Fact]
        public void ArenaAttackIsKeptWithItsReplayForTheDefenderWhoWatchesAndTakesRevenge()
        {
            string defender = SocialTests.Unique("dd"), attacker = SocialTests.Unique("da");
            long defenderUid = SaveDeck(defender, DeckType.ArenaAttack).PlayerUid;
            long attackerUid = SaveDeck(attacker, DeckType.ArenaAttack).PlayerUid;
            PkResEndArenaMatch ended;
            byte[] replay = FightArena(ArenaMatchType.Normal, defenderUid, 0, out ended);
            Assert.NotEmpty(replay);
            bool won = ended.MyChangedScore > 0;

            // The defender's list holds the attack; its row asks for the replay, which the battle plays back.
            SocialTests.SignIn(defender);
            var arena = Singleton<ArenaInfoManager>.Instance;
            bool listed = false, replaying = false;
            arena.OnActionResArenaDefenceList += () => listed = true;
            arena.OnActionPlayArenaReplay += () => replaying = true;
            Singleton<GameRequest>.Instance.GetArenaDefenceList();
            SocialTests.AwaitTrue(() => listed);
            var record = arena.GetArenaDefenceInfoList().Single();
            Assert.Equal(attackerUid, record.EnemyUid);
            Assert.Equal(attacker, record.Nickname);
            Assert.Equal(!won, record.IsSuccessDefence);
            Assert.False(record.IsSuccessRevenge || record.IsFailRevenge || record.IsDrawRevenge);
            var row = ResourceLoader.InstantiatePrefab(typeof(ArenaDefenseListBoxtUI).Name).GetComponent<ArenaDefenseListBoxtUI>();
            row.SetUpArenaDefenceInfo(record);
            row.OnClickReplayBtn();
            SocialTests.AwaitTrue(() => replaying);
            var battleInfo = Singleton<BattleInfo>.Instance;
            Assert.True(battleInfo.IsReplayMode);
            Assert.Equal(replay, battleInfo.ReplayData);
            var player = new BattleProcessor();
            var replayed = new BattleTests.Battle(player);
            player.InitializeReplay(replayed.Log.Receiver);
            Assert.True(player.StartReplay(battleInfo.ReplayData, true));
            replayed.Continue();
            Assert.Equal(won, replayed.Log.Calls.Contains("OnBattleClear"));

            // A revenge ends on the record it answers and keeps no record of its own.
            SaveDeck(defender, DeckType.ArenaAttack);
            FightArena(ArenaMatchType.Revenge, attackerUid, record.DefenceUid, out ended);
            Assert.Equal(ArenaMatchType.Revenge, ended.ArenaMatchType);
            bool revengeWon = ended.MyChangedScore > 0;
            listed = false;
            Singleton<GameRequest>.Instance.GetArenaDefenceList();
            SocialTests.AwaitTrue(() => listed);
            record = arena.GetArenaDefenceInfoList().Single();
            Assert.Equal(revengeWon, record.IsSuccessRevenge);
            Assert.Equal(!revengeWon, record.IsFailRevenge);
        }

        [Fact]
        public void GuildDungeonRunScoresItsDamageForTheMemberAndTheGuild()
        {
            string name = SocialTests.Unique("gd");
            var guilds = SocialTests.SignInToGuild(name);
            guilds.ReqCreateGuild(SocialTests.Unique("Raiders"), "raid", 1, 1, 0, 0);
            SocialTests.AwaitTrue(() => guilds.IsJoinedGuild && guilds.GuildMemberNum == 1);
            var request = Singleton<GameRequest>.Instance;

            PkResGuildDungeonInfo dungeon = null;
            request.OnResGuildDungeonInfo += res => dungeon = res;
            request.GetGuildDungeonInfo();
            Assert.Equal(PacketResultCode.Success, Await(() => dungeon).Result);
            Assert.True(dungeon.IsEnablePlay);
            Assert.Equal(DungeonID.GuildDungeonL01W01D01, (DungeonID)dungeon.DungeonId);
            int tickets = dungeon.RemainTicket;

            // Chosen on the guild dungeon screen and started as the battle starter sends it.
            var battleInfo = Singleton<BattleInfo>.Instance;
            battleInfo.SelectGuildDungeonBattle(Singleton<GameData>.Instance.GetDungeonData((DungeonID)dungeon.DungeonId));
            PkResStartGuildDungeon started = null;
            request.OnResStartGuildDungeon += res => started = res;
            BattleStarter.ReqBattleStart((DungeonID)dungeon.DungeonId);
            Assert.Equal(PacketResultCode.Success, Await(() => started).Result);
            battleInfo.SetGuildDungeonInfo(started);
            Assert.Equal(BattleMode.GuildDungeon, battleInfo.BattleMode);

            var fight = new BattleTests.Battle();
            Assert.True(fight.Processor.InitializeGuildDungeon(battleInfo.DungeonID, battleInfo.GetDeckGameCharacterDatas(), battleInfo.GetAcademyTechnicDatas(), SummonedCreatureID.None, 0));
            fight.Processor.SetAIMode(true);
            Assert.True(fight.Run());
            battleInfo.GuildDungeonBattleInfo.SetDamage(fight.Processor.GetTotalBossEnemyDamage());
            long damage = battleInfo.GuildDungeonBattleInfo.Damage;
            Assert.True(damage > 0);
            PkResEndGuildDungeon ended = null;
            request.OnResEndGuildDungeon += res => ended = res;
            request.EndGuildDungeon(new PkReqEndGuildDungeon { DungeonKey = battleInfo.DungeonKey, Damage = damage });
            Assert.Equal(PacketResultCode.Success, Await(() => ended).Result);
            int point = ended.RewardGuildShopPoint;
            Assert.Equal(Math.Min(100, damage / 100), point);
            // The same run is not counted twice.
            ended = null;
            request.EndGuildDungeon(new PkReqEndGuildDungeon { DungeonKey = battleInfo.DungeonKey, Damage = damage });
            Assert.Equal(PacketResultCode.NoData, Await(() => ended).Result);

            dungeon = null;
            request.GetGuildDungeonInfo();
            Await(() => dungeon);
            Assert.Equal(tickets - 1, dungeon.RemainTicket);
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
            var mine = Await(() => guildRanking).GuildDungeonRankingInfoList.Single(g => g.Uid == guilds.GuildUID);
            Assert.Equal(dungeon.Ranking, mine.Ranking);
            Assert.Equal(damage, mine.TotalDamage);
            request.GetGuildDungeonIndividualRankingList();
            Await(() => ranking);
            Assert.Equal(damage, ranking.MyTotalDamage);
            Assert.Equal(name, ranking.RankerList[ranking.MyRanking - 1].Nickname);

            SocialTests.SignIn(name);
            Assert.Equal(point, Singleton<PlayerInfo>.Instance.GuildShopPoint);
        }
    }
}

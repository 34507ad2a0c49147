using System;
using System.Linq;
using GameServer;
using Protocol;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("GameServer")]
    public sealed class CharactersTests : IDisposable
    {
        static int s_accounts;

        readonly Account m_account;

        /// <summary>A new account with a registered player; Load fills the game's managers from it.</summary>
        public CharactersTests(GameServerFixture server)
        {
            EngineLoop.Reset();
            TableDataTests.InitializedGameData();
            var request = Singleton<GameRequest>.Instance;
            string id = "chars" + (++s_accounts);
            PkResCreateAccount created = null;
            PkResLogin login = null;
            PkResRegisterPlayer registered = null;
            request.OnResCreateAccount += r => created = r;
            request.OnResLogin += r => login = r;
            request.OnResRegisterPlayer += r => registered = r;
            request.CreateAccountTest(new PkReqCreateAccount { AccountId = id, AccountKey = id + "-key" });
            GameServerTests.Await(() => created);
            request.Login(new PkReqLogin { Id = id, AccountKey = id + "-key" });
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => login).Result);
            request.RegisterPlayer(new PkReqRegisterPlayer { Nickname = id }, false);
            Assert.Equal(PacketResultCode.Success, GameServerTests.Await(() => registered).Result);
            m_account = GameServerHost.State.FindById(id);
        }

        /// <summary>Changes what the server keeps of the player (before Load), as play would have.</summary>
        void Seed(Action<Player> change)
        {
            lock (GameServerHost.State) change(m_account.Player);
        }

        /// <summary>A character out of every deck, for materials.</summary>
        long Spare(ChrID id, int rank = 1, int level = 1)
        {
            long uid = 0;
            Seed(p =>
            {
                var character = new PkCharacterInfo { Uid = GameServerHost.State.NextUid(), CharacterId = (int)id, Rank = rank, Lv = level };
                character.SkillLvList.AddRange(new[] { 1, 1 });
                p.Characters.Add(character.Uid, character);
                uid = character.Uid;
            });
            return uid;
        }

        /// <summary>The player info, into the managers of this part as the login step puts it.</summary>
        PkResPlayerInfo Load()
        {
            var request = Singleton<GameRequest>.Instance;
            PkResPlayerInfo info = null;
            request.OnResPlayerInfo += r => info = r;
            request.GetPlayerInfo(new PkReqPlayerInfo());
            GameServerTests.Await(() => info);
            Player.SetGold(info.PlayerInfo.Gold);
            Player.SetCash(info.PlayerInfo.Cash);
            Singleton<EquipmentController>.Instance.Initialize(info.EquipItemList);
            Characters.Initialize(info.CharacterList, info.DeckList, info.CharacterSlotNum, info.RepresentativeCharacterUid,
                info.GuildRepresentativeCharacterUid, info.StorageCharacterList, info.CharacterStorageSlotNum);
            Singleton<SummonedCreatureManager>.Instance.Initialize(info.SummonedCreatureInfoList);
            Singleton<TrainingCenterManager>.Instance.Initialize(info.TrainingSlotInfoList);
            return info;
        }

        /// <summary>Runs frames until the game has had its reply.</summary>
        static void Until(Func<bool> done)
        {
            GameServerTests.Await(() => done() ? "done" : null);
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static GameCharacterManager Characters { get { return Singleton<GameCharacterManager>.Instance; } }
        static PlayerInfo Player { get { return Singleton<PlayerInfo>.Instance; } }

        [Fact]
        public void LevelUpSpendsGoldAndMaterialsAndRaisesTheLevel()
        {
            long a = Spare(ChrID.HeroMage, 1, 5), b = Spare(ChrID.HeroKnight, 1, 5);
            var info = Load();
            long target = info.RepresentativeCharacterUid;
            var passDown = Characters.PassDownController;
            PacketResultCode? result = null;
            passDown.OnActionResultPassDown += (code, uid, victims, skills, great) => result = code;
            int slot;
            Assert.Equal(GameResultCode.Success, passDown.TrySetTargetSlot(target));
            Assert.Equal(GameResultCode.Success, passDown.TrySetVictimSlot(a, out slot));
            Assert.Equal(GameResultCode.Success, passDown.TrySetVictimSlot(b, out slot));
            int cost = passDown.GetCost(), level, exp;
            passDown.CalculateResult(out level, out exp);
            int gold = Player.Gold;

            Assert.True(passDown.ReqPassDown());
            Until(() => result != null);

            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(gold - cost, Player.Gold);
            var character = Characters.GetCharacterInfo(target);
            Assert.Equal(2, character.Level);
            Assert.Equal(level, character.Level);
            Assert.Equal(exp, character.Exp);
            Assert.Null(Characters.GetCharacterInfo(a));
            Assert.Null(Characters.GetCharacterInfo(b));
        }
    }
}

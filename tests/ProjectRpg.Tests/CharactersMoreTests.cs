using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace ProjectRpg.Tests
{
    // The characters part's second round: altar, equipment, hero pieces, refinery, book, board and popular characters.
    public sealed partial class CharactersTests
    {
        /// <summary>The altar's mage entry, from the village's building.</summary>
        static void OpenTheMagesAltar()
        {
            Tap(BuildingID.VillageHeroAltar);
            PressOn<HeroAltarSlotItemUI>(s => s.CharacterData.ID == ChrID.HeroMage, "OnClickItem");
        }

        [Fact]
        public void AltarFusesItsHeroFromTheChosenSacrifices()
        {
            Start();
            var altarData = Singleton<GameData>.Instance.GetAltarData(ChrID.HeroMage);
            // A new account's knights are not yet at the mage's birth rank's max level and strengthened to it: refused.
            OpenTheMagesAltar();
            Press("HeroAltarUI OnClickSummonHero");
            SocialMoreTests.Dialog(StringID.UiPopupHeroAltarHeroLackNotice);
            Press("HeroAltarUI OnClickClose");

            // Played to the max level, strengthened by the mage; then the altar takes it.
            long knight = PlayToMaxLevel(), mage = Characters.GetInventoryCharacterInfos(ChrID.HeroMage).Single().UID;
            OpenBox("OnToggleChangedGrowthUI");
            Press("CharacterGrowthUI OnToggleChangedStrengthenUI true");
            PickTarget(knight, Characters.StrengthenController.TargetUID);
            Pick(mage);
            StrengthenAndCloseTheEffect();
            Press("CharacterBoxUI OnClickCloseButton");
            int gold = Player.Gold;
            OpenTheMagesAltar();
            // The slot's picker lists the copies that qualify; choosing one closes it.
            PressOn<HeroAltarInfoSlotItemUI>(s => s.CharacterData != null && s.CharacterData.ID == ChrID.HeroKnight, "OnClickItem");
            Press("SelectSacrificeSlotItemUI OnClickItem");
            Press("HeroAltarUI OnClickSummonHero");
            Until(() => Characters.GetInventoryCharacterInfos(ChrID.HeroMage).Any());

            Assert.Equal(gold - altarData.GoldCost, Player.Gold);
            Assert.Null(Characters.GetCharacterInfo(knight));
            var fused = Characters.GetInventoryCharacterInfos(ChrID.HeroMage).Single();
            Assert.Equal(Singleton<GameData>.Instance.GetCharacterData(ChrID.HeroMage).BirthRank, fused.Rank);
            Assert.Equal(1, fused.Level);
        }

        [Fact]
        public void ASacrificeNeedsTheFusedHerosRankAtMaxLevelAndStrengthenedToIt()
        {
            TableDataTests.InitializedGameData();
            // For a rank 3 hero: rank 3 at its max level (30) strengthened to 3, or any higher rank as it is.
            Assert.True(HeroAltarUtil.IsEnoughToSacrifice(Hero(1, 3, 30, 3), 3));
            Assert.False(HeroAltarUtil.IsEnoughToSacrifice(Hero(2, 3, 29, 3), 3));
            Assert.False(HeroAltarUtil.IsEnoughToSacrifice(Hero(3, 3, 30, 2), 3));
            Assert.False(HeroAltarUtil.IsEnoughToSacrifice(Hero(4, 2, 20, 2), 3));
            Assert.True(HeroAltarUtil.IsEnoughToSacrifice(Hero(5, 4, 1, 0), 3));
            Assert.False(HeroAltarUtil.IsEnoughToSacrifice(null, 3));

            // The tooltip names the first want, in the order rank, level, strengthen; it asks a higher rank for them too.
            Assert.Equal(HeroAltarUtil.SacrificeResult.EnoughAll, HeroAltarUtil.GetSacrificeResult(Hero(1, 3, 30, 3), 3));
            Assert.Equal(HeroAltarUtil.SacrificeResult.NotEnoughRank, HeroAltarUtil.GetSacrificeResult(Hero(4, 2, 20, 2), 3));
            Assert.Equal(HeroAltarUtil.SacrificeResult.NotEnoughLevel, HeroAltarUtil.GetSacrificeResult(Hero(2, 3, 29, 0), 3));
            Assert.Equal(HeroAltarUtil.SacrificeResult.NotEnoughStrengthen, HeroAltarUtil.GetSacrificeResult(Hero(3, 3, 30, 2), 3));
            Assert.Equal(HeroAltarUtil.SacrificeResult.NotEnoughLevel, HeroAltarUtil.GetSacrificeResult(Hero(5, 4, 1, 0), 3));
            Assert.Equal(HeroAltarUtil.SacrificeResult.NotExist, HeroAltarUtil.GetSacrificeResult(null, 3));
        }

        [Fact]
        public void MultiEnchantStepsUntilTheGoldRunsOut()
        {
            long item = FirstEquipmentUid();
            PlayerSession.LoadTables();
            var data = Singleton<GameData>.Instance;
            Seed(p => p.Info.Gold = data.GetEnchantCost(1, 1) + data.GetEnchantCost(2, 1));
            Start();
            var equipment = Equipment.GetEquipmentInfo(item);
            PacketResultCode? result = null;
            List<PkResEnchantEquipment> steps = null;
            Equipment.OnActionResultEquipmentStrengthenMulti += (code, list, uid, enchanted) => { result = code; steps = list; Assert.Equal(item, uid); Assert.True(enchanted); };

            // The enchant screen's many-at-once button asks for five steps.
            OpenWeapons();
            PickItem(item);
            Press("CharacterEquipmentInfoPopupUI OnClickStrengthenButton");
            Press("EquipmentStrengthenUI OnClickMultiStrengthenButton");
            Until(() => result != null);

            // Two steps paid; the rest are not made.
            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(new[] { 1, 2 }, steps.Select(st => st.EnchantNum));
            Assert.Equal(2, equipment.StrengthenLevel);
            Assert.Equal(0, Player.Gold);
            Assert.False(Equipment.IsWaitResponse);
        }

        [Fact]
        public void ThirtyHeroPiecesAndTheirGoldSummonTheirHero()
        {
            var piece = HeroPieceID.TwingkleLightPiece;
            Start();
            var data = Singleton<GameData>.Instance.HeroPieceDataList.Single(d => d.ID == piece);
            var pieces = Singleton<ItemInventory>.Instance.HeroPieceInventory;

            // A dungeon won completes the daily mission that pays thirty of them, claimed on the mission screen.
            EngineLoop.FixedStep = 0.1f;
            MetaTests.WinDungeon();
            Press("VillageUI OnClickChallengeMissionButton");
            PressOn<MissionListItemUI>(m => m.MissionID == (int)DailyMissionID.DailyMissionID02 && m.MissionState == ClientQuestState.Complete, "OnClickMissionStateButton");
            Until(() => pieces.GetHeroPieceInfo(piece) != null && pieces.GetHeroPieceInfo(piece).Amount == data.HeroGetCount);
            Press("ChallengeMissionUI OnClickBackButton");
            int count = Characters.InventoryCharacterCount, gold = Player.Gold;

            // Enough pieces give the summon screen a tab of their own; the summon button then uses them.
            Tap(BuildingID.VillageHeroSummonSquare);
            PressOn<SummonHeroListBoxUI>(tab => tab.HeroPieceID == piece, "OnClickTab");
            Press("SummonHeroUI OnClickSummon");
            Until(() => Characters.InventoryCharacterCount > count);

            Assert.Equal(0, pieces.GetHeroPieceInfo(piece) == null ? 0 : pieces.GetHeroPieceInfo(piece).Amount);
            Assert.Equal(gold - data.HeroGetGold, Player.Gold);
            Assert.Contains(Characters.GetInventoryCharacterInfos(data.HeroID), c => Characters.IsNewCharacter(c.UID));
        }

        [Fact]
        public void TheSpecialSummonListsItsHeroesUntilTheDayEnds()
        {
            Start();
            Tap(BuildingID.VillageHeroSummonSquare);
            // The first tap asks the server; once it has answered, the next opens the list.
            Press("SummonHeroUI OnClickSpecialHeroList");
            Until(() => !Singleton<GameRequest>.Instance.IsWait);
            Press("SummonHeroUI OnClickSpecialHeroList");

            var list = UIManager.Instance.GetOpenedUI<ExSummonUI>();
            // A week a row.
            Assert.Equal(3, list.GetComponentsInChildren<ExSummonListItemUI>().Length);
            Assert.Equal(DateTime.UtcNow.Date.AddDays(1).DayOfYear, Singleton<GameOptionInfo>.Instance.SpecialGachaNextExpireDay);
        }

        [Fact]
        public void TheBookCountsTheHeroesHeldOfEachElement()
        {
            Spare(ChrID.HeroKnightAwk);
            Spare(ChrID.EnemySlime);
            Start();
            // The box's book button.
            OpenBox("OnToggleChangedInfoUI");
            Press("CharacterBoxUI OnClickCollectionButton");
            var counts = UIManager.Instance.GetOpenedUI<CharacterBookUI>().GetComponentsInChildren<Text>();
            // The book opens on fire: the knight and its awakened form; the water toggle switches to the mage (the slime is
            // no hero of the book).
            Until(() => !Singleton<GameRequest>.Instance.IsWait && counts.Any(t => t.text.Contains("(2/2)")));
            PlayerSession.Run("click WaterToggle");
            Until(() => !Singleton<GameRequest>.Instance.IsWait && counts.Any(t => t.text.Contains("(1/1)")));
        }

        [Fact]
        public void TheBookSwitchedBeforeItsCountCameCountsTheElementSwitchedTo()
        {
            Spare(ChrID.HeroKnightAwk);
            Start();
            OpenBox("OnToggleChangedInfoUI");
            Press("CharacterBoxUI OnClickCollectionButton");
            var book = UIManager.Instance.GetOpenedUI<CharacterBookUI>();
            var data = Singleton<GameData>.Instance;
            // Water is chosen while fire's count is still on its way (a touch before the waiting indicator shows).
            Until(() => book.IsCompleteOpen && Singleton<GameRequest>.Instance.IsWait);
            Assert.True(global::Program.Run("click WaterToggle"));
            PlayerSession.Settle();
            Assert.Contains(book.GetComponentsInChildren<Text>(), t => t.text == data.GetElementalTypeString(ElementalType.Water) + " (1/1)");
            // Fire kept its own count.
            PlayerSession.Run("click FireToggle");
            PlayerSession.Settle();
            Assert.Contains(book.GetComponentsInChildren<Text>(), t => t.text == data.GetElementalTypeString(ElementalType.Fire) + " (2/2)");
        }

        /// <summary>The dimension gate's all-day dungeon won on auto from the deck screen (its deck filled from the list the first time).</summary>
        static void WinAllday()
        {
            PkResLeaveDungeon left = null;
            Singleton<GameRequest>.Instance.OnResLeaveDungeon += r => left = r;
            Press("SelectBattleCharacterUI OnClickStartButton");
            BattleSceneTests.AutoOn(BattleSceneTests.RunUntil(() => Singleton<BattleInfo>.Instance.IsActiveBattle ? UnityEngine.Object.FindObjectOfType<BattleScene>() : null));
            BattleSceneTests.RunUntil(() => left);
            BattleSceneTests.RunUntil(() => BattleSceneTests.Active<BattleResultUI>());
            Assert.Equal(BattleInfo.BattleResultType.Win, Singleton<BattleInfo>.Instance.Result);
        }

        [Fact]
        public void TheAlldayDungeonsStonesAreRefinedAndAwakenTheKnight()
        {
            Seed(p =>
            {
                p.ScenarioId = (int)ScenarioID.Scenario01_1001;
                p.LastClearDungeon = (int)DungeonID.DungeonW01L01D02;
                p.World.ClearRewardIds.Add((int)WorldClearRewardID.WorldClearRewardSet1);
            });
            long knight = Start();
            EngineLoop.FixedStep = 0.1f;
            var stones = Singleton<ItemInventory>.Instance.AwakenMaterialInventory;

            // The all-day dungeon's reward row gives ten fire stones a win: won, then won again by the result's retry.
            Press("VillageUI OnClickBattleStartButton");
            Press("TotalWorldMapUI OnClickDimentionGateButton");
            Press("AlldayToggle OnToggleValueChanged true");
            Press("DimensionDungeonListItemUI OnClickBattleButton");
            Press("SelectBattleCharacterListItemUI#0 OnClickItem");
            Press("SelectBattleCharacterListItemUI#1 OnClickItem");
            WinAllday();
            Assert.Equal(10, stones.GetAmount(AwakenMaterialID.FireMagicStone01));
            Press("BattleResultUI OnClickRetryButton");
            WinAllday();
            Assert.Equal(20, stones.GetAmount(AwakenMaterialID.FireMagicStone01));
            Press("BattleResultUI OnClickGoToVillageButton");
            BattleSceneTests.RunUntil(() => PlayerSession.Found("VillageUI") && !Singleton<LoadingManager>.Instance.IsWorking ? "" : null);
            PlayerSession.Settle();

            // The refinery: ten stones and the constants table's gold make one of the next grade, and its effect ends in the notice.
            int gold = Player.Gold;
            Tap(BuildingID.VillageRefinery);
            Press("FireMagicStone01 OnClickItem");
            Press("RefineryUI OnClickRefine");
            Confirm();
            SocialMoreTests.Dialog(StringID.UiPopupRefineryResultNotice);
            Assert.Equal(gold - 1000, Player.Gold);
            Assert.Equal(10, stones.GetAmount(AwakenMaterialID.FireMagicStone01));
            Assert.Equal(1, stones.GetAmount(AwakenMaterialID.FireMagicStone02));
            Press("RefineryUI OnClickCloseUI");

            // The box's awakening tab: the knight takes its awakened form for three stones and the refined one.
            var awaken = Characters.AwakenController;
            PacketResultCode? result = null;
            awaken.OnActionResultAwakening += (code, info) => result = code;
            OpenBox("OnToggleChangedAwakeningUI");
            Pick(knight);
            Assert.True(awaken.IsEnoughAwakenMaterial);
            Press("CharacterAwakeningUI OnClickAwakeningButton");
            Confirm();
            Until(() => result != null);
            Assert.Equal(PacketResultCode.Success, result);
            Assert.Equal(ChrID.HeroKnightAwk, Characters.GetCharacterInfo(knight).CharacterID);
            Assert.Equal(7, stones.GetAmount(AwakenMaterialID.FireMagicStone01));
            Assert.Equal(0, stones.GetAmount(AwakenMaterialID.FireMagicStone02));
            // Once awakened, there is nothing left to awaken.
            Assert.Equal(CharacterAwaken.AwakeningState.Completed, awaken.State);
        }

        /// <summary>Presses the test scene's button (by its handler), then runs frames until the server has answered.</summary>
        static void Answered(string handler)
        {
            bool answered = false;
            Action<bool> onResponse = wait => answered = true;
            Singleton<GameRequest>.Instance.OnResponse += onResponse;
            Press("TestScene " + handler);
            Until(() => answered);
            Singleton<GameRequest>.Instance.OnResponse -= onResponse;
        }

        /// <summary>Types the command into the test scene's console and runs it.</summary>
        static void Console(string command)
        {
            PlayerSession.Run("type CommandField " + command);
            Answered("OnClickCommandExecute");
        }

        [Fact]
        public void TheTestScenesConsoleModifiesAndTakesApartItems()
        {
            // The test scene, started by name as the start does (it keeps its account.txt in the working folder).
            string work = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "console-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            try
            {
                global::Program.FillSceneTable();
                SceneManager.LoadSceneNow("TestScene");
                PlayerSession.Run("frames 1");
                foreach (var button in new[] { "CreateAccount", "Login", "RegisterPlayer", "PlayerInfo" })
                    Answered("OnClick" + button);
                // Its first item, and the wooden sword of the second dungeon's first clear.
                foreach (var dungeon in new[] { DungeonID.DungeonW01L01D01, DungeonID.DungeonW01L01D02 })
                {
                    PlayerSession.Run("type DungeonInputField " + (int)dungeon);
                    Answered("OnClickEnterDungeon");
                    Answered("OnClickLeaveDungeon");
                }
                Player player;
                lock (GameServerHost.State) player = GameServerHost.State.FindByUid(Singleton<GameRequest>.Instance.AccountUid).Player;
                long[] items = player.Equipments.Keys.ToArray();
                Assert.Equal(2, items.Length);

                foreach (long item in items) Console("modifyequip " + item);
                // A character's uid among the items: nothing is taken apart.
                Console("disassembleequip " + items[0] + " " + player.RepresentativeCharacterUid);
                lock (GameServerHost.State) Assert.All(items, item => Assert.Equal(1, player.Equipments[item].ModificationNum));
                Console("disassembleequip " + string.Join(" ", items));
                lock (GameServerHost.State) Assert.Empty(player.Equipments);
            }
            finally { Directory.SetCurrentDirectory(work); Directory.Delete(dir, true); }
        }

        [Fact]
        public void TheBoxsSortDropDownOrdersItsHeroesByLevel()
        {
            // By rank the rank 2 hero would lead.
            long high = Spare(ChrID.HeroMage, 1, 7), mid = Spare(ChrID.HeroMage, 1, 4);
            Spare(ChrID.HeroMage, 2, 1);
            Start();
            PlayerSession.Run("press VillageUI OnClickCharacterBoxButton");
            // Its labels are the string table's, in the game's language.
            var data = Singleton<GameData>.Instance;
            Assert.Equal(data.GetString(StringID.UiChaManageArrayRank), GameObject.Find("SortTypeDropDown").GetComponentsInChildren<Text>().First(t => t.name == "selectedItemLabel").text);
            Press("SortTypeDropDown OnClickDropButton");
            Press("SortLevel OnClickItem");

            var rows = UnityEngine.Object.FindObjectsOfType<CharacterBoxUI.CharacterBoxCharacterListItemUI>().Where(i => i.gameObject.name == ListItem && i.UID != 0).OrderBy(i => i.transform.GetSiblingIndex()).Select(i => i.UID).ToList();
            Assert.Equal(new[] { high, mid }, rows.Take(2));
            Assert.Equal(data.GetString(StringID.UiChaManageArrayLevel), GameObject.Find("SortTypeDropDown").GetComponentsInChildren<Text>().First(t => t.name == "selectedItemLabel").text);
        }

        [Fact]
        public void PopularHeroesAreRankedByHowManyPlayersHoldThem()
        {
            Start();
            Press("VillageUI OnClickFavoriteRangking");
            var popular = UIManager.Instance.GetOpenedUI<FavoriteRankUI>();
            Until(() => popular.GetComponentsInChildren<FavoriteRankingListItemUI>().Length > 0);
            Until(() => !Singleton<GameRequest>.Instance.IsWait);

            // Every player starts with the knight and the mage, so they lead (a tie goes by id); fewer hold any other hero.
            var rows = popular.GetComponentsInChildren<FavoriteRankingListItemUI>().Select(r => r.GetComponentsInChildren<Text>().First().text).ToList();
            var data = Singleton<GameData>.Instance;
            Assert.Equal(new[] { ChrID.HeroKnight, ChrID.HeroMage }.Select(id => data.GetString(data.GetCharacterData(id).Name)), rows.Take(2));
        }

        /// <summary>Posts the text on the hero's board for the player signed in, as the board's input sends it.</summary>
        static void PostOnBoard(ChrID hero, string text)
        {
            PkResCharacterBoardWrite written = null;
            Action<PkResCharacterBoardWrite> onWritten = r => written = r;
            Singleton<GameRequest>.Instance.OnResCharacterBoardWrite += onWritten;
            Singleton<GameRequest>.Instance.WriteCharacterBoard(new PkReqCharacterBoardWrite { CharacterId = (int)hero, Content = text });
            Assert.Equal(PacketResultCode.Success, PlayerSession.Await(() => written).Result);
            Singleton<GameRequest>.Instance.OnResCharacterBoardWrite -= onWritten;
        }

        [Fact]
        public void ABoardSortedAgainBeforeItsListCameListsItInTheNewOrder()
        {
            // Another player's post on the mage's board, then this player's, who recommends the other's: the first leads by
            // recommendations, the second by date.
            string other = "writer" + Guid.NewGuid().ToString("N").Substring(0, 8);
            PlayerSession.LogIn(other, other + "-key", uid => other, out _);
            PostOnBoard(ChrID.HeroMage, "Older");
            EngineLoop.Reset();
            Start();
            PostOnBoard(ChrID.HeroMage, "Newer");
            PkResCharacterBoardList listed = null;
            PkResCharacterBoardRecommend recommended = null;
            Action<PkResCharacterBoardList> onListed = r => listed = r;
            Action<PkResCharacterBoardRecommend> onRecommended = r => recommended = r;
            Singleton<GameRequest>.Instance.OnResCharacterBoardList += onListed;
            Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend += onRecommended;
            Singleton<GameRequest>.Instance.GetCharacterBoardList(new PkReqCharacterBoardList { CharacterId = (int)ChrID.HeroMage, ListType = CharacterBoardListType.Latest });
            var posts = PlayerSession.Await(() => listed).ContentList;
            long older = posts.Single(c => c.Content == "Older").ContentUid, newer = posts.Single(c => c.Content == "Newer").ContentUid;
            Singleton<GameRequest>.Instance.RecommandCharacterBoard(new PkReqCharacterBoardRecommend { ContentUid = older });
            Assert.Equal(PacketResultCode.Success, PlayerSession.Await(() => recommended).Result);
            Singleton<GameRequest>.Instance.OnResCharacterBoardList -= onListed;
            Singleton<GameRequest>.Instance.OnResCharacterBoardRecommend -= onRecommended;

            // The mage's board, from the info tab; its sort is switched to the latest while its first list is on its way
            // (a touch before the waiting indicator shows).
            OpenBox("OnToggleChangedInfoUI");
            Pick(Characters.GetInventoryCharacterInfos(ChrID.HeroMage).Single().UID);
            Press("CharacterInfoUI OnClickCharacterDebateButton");
            var board = UIManager.Instance.GetOpenedUI<CharacterBoardUI>();
            Until(() => board.IsCompleteOpen && Singleton<GameRequest>.Instance.IsWait);
            Assert.True(global::Program.Run("press CharacterBoardUI OnClickAlignBtn"));
            PlayerSession.Settle();

            // The recommended post heads the list as the best one, then the posts follow by date.
            var rows = board.GetComponentInChildren<CharacterBoardList>().GetComponentsInChildren<CharacterBoardListBoxUI>()
                .Where(r => r.ContentUid != 0).OrderBy(r => r.transform.GetSiblingIndex()).Select(r => r.ContentUid);
            Assert.Equal(new[] { older, newer, older }, rows);
        }

        [Fact]
        public void APostOnAHerosBoardIsListedThere()
        {
            long knight = Start();
            // The info tab's board button, for the knight.
            OpenBox("OnToggleChangedInfoUI");
            Pick(knight);
            Press("CharacterInfoUI OnClickCharacterDebateButton");
            var board = UIManager.Instance.GetOpenedUI<CharacterBoardUI>();
            // The board asks for its list once its opening has ended; asked while a post is still out, that request is dropped.
            Until(() => board.IsCompleteOpen && !Singleton<GameRequest>.Instance.IsWait);

            // The board's input: the keyboard opens, the text is typed and sent; the board then lists its posts again.
            Press("CustomInputFieldUI OnClickInputButton");
            PlayerSession.Run("keys Holds the line");
            var list = board.GetComponentInChildren<CharacterBoardList>();
            Until(() => list.GetComponentsInChildren<Text>().Any(t => t.text == "Holds the line"));
            Assert.Equal(1, list.ItemCount);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameLogic;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("Engine")]
    public class BattleTests : IDisposable
    {
        public BattleTests()
        {
            TableDataTests.InitializedGameData();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static GameCharacterData Hero(ChrID id, int slot, int level = 10, params SkillID[] skills)
        {
            return new GameCharacterData
            {
                ChrID = id, DeckSlotIndex = slot, IsLeader = slot == 0, Rank = 3, Level = level,
                CharacterEquipmentDatas = new CharacterEquipmentData[0],
                SkillInfos = skills.Select((s, i) => new GameSkillInfo { SlotIndex = i, SkillID = s, Lv = 1 }).ToArray(),
            };
        }

        static GameCharacterData[] Deck(int level = 10)
        {
            return new[]
            {
                Hero(ChrID.HeroKnight, 0, level, SkillID.KnightSlash, SkillID.KnightCrossCut),
                Hero(ChrID.HeroMage, 1, level, SkillID.MageFireBolt, SkillID.MageMeteor),
            };
        }

        [Fact]
        public void DungeonBattleIsClearedWithDamageAndDefeatsInBetween()
        {
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, Deck(), new AcademyTechnicData[0],
                SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None));
            battle.Run();
            System.IO.File.WriteAllLines("/tmp/btest-log.txt", battle.Log.Calls.Select((c, i) => c + " " + string.Join(" ", battle.Log.Args[i].Select(a => a is Array ar ? "[" + ar.Length + "]" : Convert.ToString(a)))));

            Assert.Equal("OnBattleClear", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            Assert.Equal(2, battle.Log.Count("OnStageStart"));
            Assert.Equal(4, battle.Log.Count("OnDefeat"));
            Assert.True(battle.Log.Count("OnDamage") >= 4);
        }

        [Fact]
        public void DungeonBattleIsFailedWhenTheDeckFalls()
        {
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D02, new[] { Hero(ChrID.EnemySlime, 0, 1, SkillID.SlimeTackle) },
                new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None));
            battle.Run();
            Dump(battle);

            Assert.Equal("OnBattleFail", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            Assert.Equal(new object[] { 0 }, battle.Log.All("OnDefeat").Last());
            Assert.Contains(battle.Log.All("OnDamage"), a => (int)a[0] == 0);
        }

        [Fact]
        public void PlayerUsesAChosenSkillOnAChosenTarget()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, Deck(), new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None);
            SkillStatus[] knightSkillsAfter = null;
            var choose = battle.ChooseSkill;
            battle.ChooseSkill = (skills, owner) =>
            {
                if (owner != 0)
                    return choose(skills, owner);
                if (skills[1].IsEnable)
                    return Tuple.Create(SkillID.KnightCrossCut, 11);
                knightSkillsAfter = knightSkillsAfter ?? skills;
                return choose(skills, owner);
            };
            battle.Run();

            object[] knightUse = battle.Log.All("OnUseSkill").First(a => (int)a[0] == 0);
            Assert.Equal(11, knightUse[1]);
            Assert.Equal(1, knightUse[2]);
            Assert.Contains(battle.Log.All("OnDamage"), a => (int)a[0] == 0 && (int)a[1] == 11);
            Assert.False(knightSkillsAfter[1].IsEnable);
            Assert.True(knightSkillsAfter[1].RemainCoolTime > 0);
        }

        [Fact]
        public void AIModePlaysThePlayerTurnsAtTheAutoTarget()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D01, Deck(), new AcademyTechnicData[0], SummonedCreatureID.None, 0, ChrID.None, TrialFloorLevelID.None);
            battle.Processor.SetAIMode(true);
            battle.Processor.SetAutoTargetHandle(11);
            battle.Run();

            Assert.Equal(0, battle.Log.Count("OnTurnReadyStart"));
            Assert.Equal(11, battle.Log.All("OnUseSkill").First(a => (int)a[0] < 10)[1]);
            Assert.Equal("OnBattleClear", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
        }

        [Fact]
        public void SummonedCreatureStrikesAndAFailedBattleIsRevivedThenGivenUp()
        {
            var battle = new Battle();
            battle.Processor.InitializeBattle(DungeonID.DungeonW01L01D02, new[] { Hero(ChrID.EnemySlime, 0, 1, SkillID.SlimeTackle) },
                new AcademyTechnicData[0], SummonedCreatureID.MountainSpirits, 1, ChrID.None, TrialFloorLevelID.None);
            battle.Processor.StartBattle(true);
            battle.Continue(until: () => battle.Log.Count("OnTurnReadyStart") > 0);
            Assert.True(battle.Processor.SummonCreature());
            battle.Continue();
            Dump(battle);

            int summon = battle.Log.Calls.IndexOf("OnProcessSummonStart");
            Assert.True(summon >= 0);
            Assert.Contains(battle.Log.Calls.Skip(summon).TakeWhile(c => c != "OnProcessSummonEnd"), c => c == "OnDamage");
            Assert.Equal("OnBattleFail", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));

            int heard = battle.Log.Calls.Count;
            Assert.True(battle.Processor.BattleRevive());
            Assert.Equal("OnBattleRevive", battle.Log.Calls.Last(c => c.StartsWith("OnBattle")));
            battle.Continue(until: () => battle.Log.Calls.Skip(heard).Contains("OnUseSkill"));
            Assert.Contains(battle.Log.All("OnTurnReadyStart"), a => (int)a[0] == 0);

            battle.Processor.GiveUpBattle();
            Assert.Equal("OnBattleGiveUp", battle.Log.Calls.Last());
        }

        [Fact]
        public void ArenaBattleEndsWithOneDeckDefeated()
        {
            var battle = new Battle();
            Assert.True(battle.Processor.InitializeArenaBattle(Deck(12), Deck(8), new AcademyTechnicData[0], new AcademyTechnicData[0], false));
            battle.Processor.SetAIMode(true);
            battle.Run();
            Dump(battle);

            ChrData[] fighters = (ChrData[])battle.Log.All("OnStageStart").Single()[1];
            Assert.Equal(new[] { 0, 1, 10, 11 }, fighters.Select(c => c.Handle).OrderBy(h => h));
            string end = battle.Log.Calls.Last(c => c.StartsWith("OnBattle"));
            int[] fallen = end == "OnBattleClear" ? new[] { 10, 11 } : new[] { 0, 1 };
            Assert.Equal(fallen, battle.Log.All("OnDefeat").Select(a => (int)a[0]).Where(h => fallen.Contains(h)).OrderBy(h => h));
            Assert.Contains(battle.Log.All("OnUseSkill"), a => (int)a[0] >= 10);
        }

        [Fact]
        public void RecordedArenaBattlePlaysBackTheSameEvents()
        {
            var battle = new Battle();
            battle.Processor.InitializeArenaBattle(Deck(12), Deck(8), new AcademyTechnicData[0], new AcademyTechnicData[0], false);
            battle.Processor.SetAIMode(true);
            battle.Run();
            byte[] replay = battle.Processor.GetReplayArray();

            var player = new BattleProcessor();
            var replayed = new Battle(player);
            player.InitializeReplay(replayed.Log.Receiver);
            Assert.True(player.StartReplay(replay, true));
            replayed.Continue();

            Assert.Equal(battle.Log.Calls, replayed.Log.Calls);
            Assert.Equal(battle.Log.All("OnDamage").Select(a => string.Join(" ", a)), replayed.Log.All("OnDamage").Select(a => string.Join(" ", a)));
        }

        static void Dump(Battle battle, string name = null)
        {
            System.IO.File.WriteAllLines("/tmp/btest-" + (name ?? new System.Diagnostics.StackFrame(1).GetMethod().Name) + ".txt", battle.Log.Calls.Select((c, i) => c + " " + string.Join(" ", battle.Log.Args[i].Select(a => a is Array ar ? "[" + ar.Length + "]" : Convert.ToString(a)))));
        }

        // Drives a BattleProcessor as the battle scene does, answering each phase when its event is heard.
        class Battle
        {
            public readonly BattleProcessor Processor;
            public readonly EventLog Log = EventLog.Create();
            public Func<SkillStatus[], int, Tuple<SkillID, int>> ChooseSkill;

            public Battle(int seed = 7)
            {
                Processor = new BattleProcessor();
                Processor.Initialize(Log.Receiver);
                RandomGenerator.Initialize(RandomType.Basic, seed);
                ChooseSkill = (skills, owner) => Tuple.Create(skills.First(s => s.IsEnable).Id, Log.AliveFoes(owner).First());
            }

            public Battle(BattleProcessor replayProcessor)
            {
                Processor = replayProcessor;
                ChooseSkill = (skills, owner) => Tuple.Create(skills.First(s => s.IsEnable).Id, Log.AliveFoes(owner).First());
            }

            public bool Run(int maxUpdates = 20000, Func<bool> until = null)
            {
                Processor.StartBattle(false);
                return Continue(maxUpdates, until);
            }

            public bool Continue(int maxUpdates = 20000, Func<bool> until = null)
            {
                for (int i = 0; i < maxUpdates; ++i)
                {
                    if (until != null ? until() : Log.IsOver)
                        return true;
                    Answer();
                    Processor.Update();
                }
                return false;
            }

            void Answer()
            {
                while (Log.Pending.Count > 0)
                {
                    string call = Log.Pending.Dequeue();
                    switch (call)
                    {
                        case "OnStageStart": Processor.NotifyProcessStartStageFinished(); break;
                        case "OnPreTurnEnd": Processor.NotifyProcessPreTurnFinished(); break;
                        case "OnProcessTurnEnd": Processor.NotifyProcessTurnFinished(); break;
                        case "OnPostTurnEnd": Processor.NotifyProcessPostTurnFinished(); break;
                        case "OnProcessSummonEnd": Processor.NotifyProcessSummonFinished(); break;
                        case "OnTurnReadyStart":
                            var choice = ChooseSkill(Log.ReadySkills, Log.ReadyOwner);
                            if (choice != null)
                                Processor.UseSkill(choice.Item1, choice.Item2);
                            break;
                    }
                }
            }
        }

        // Hears every receiver call, keeps who is alive and queues the calls the driver answers.
        public class EventLog : DispatchProxy
        {
            static readonly string[] Answered = { "OnStageStart", "OnPreTurnEnd", "OnProcessTurnEnd", "OnPostTurnEnd", "OnProcessSummonEnd", "OnTurnReadyStart" };
            public readonly List<string> Calls = new List<string>();
            public readonly List<object[]> Args = new List<object[]>();
            public readonly Queue<string> Pending = new Queue<string>();
            public readonly Dictionary<int, int> Hp = new Dictionary<int, int>();
            public SkillStatus[] ReadySkills;
            public int ReadyOwner;

            public static EventLog Create()
            {
                return (EventLog)(object)Create<IBattleProcessorEventReceiver, EventLog>();
            }

            public IBattleProcessorEventReceiver Receiver { get { return (IBattleProcessorEventReceiver)(object)this; } }

            public bool IsOver { get { return Calls.Any(c => c == "OnBattleClear" || c == "OnBattleFail" || c == "OnBattleGiveUp" || c == "OnBattleDraw"); } }

            public int Count(string call) { return Calls.Count(c => c == call); }

            public IEnumerable<object[]> All(string call) { return Calls.Select((c, i) => c == call ? Args[i] : null).Where(a => a != null); }

            public IEnumerable<int> AliveFoes(int handle)
            {
                return Hp.Where(h => h.Value > 0 && (h.Key >= 10) != (handle >= 10)).Select(h => h.Key).OrderBy(h => h);
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                Calls.Add(method.Name);
                Args.Add(args);
                switch (method.Name)
                {
                    case "OnStageStart":
                        foreach (ChrData chr in (ChrData[])args[1])
                            Hp[chr.Handle] = chr.Hp;
                        break;
                    case "OnDamage": Hp[(int)args[1]] = Math.Max(0, Hp[(int)args[1]] - (int)args[2]); break;
                    case "OnDefeat": Hp[(int)args[0]] = 0; break;
                    case "OnRevive": Hp[(int)args[0]] = (int)args[1]; break;
                    case "OnTurnReadyStart": ReadyOwner = (int)args[0]; ReadySkills = (SkillStatus[])args[1]; break;
                }
                if (Answered.Contains(method.Name))
                    Pending.Enqueue(method.Name);
                return null;
            }
        }
    }
}

/*
 * Checks that the game's data tables load from the XML files under Resources.DataRoot, both
 * through GameData's coroutine-driven initialization and directly through XmlSerializer. Each
 * loading test starts a coroutine on a singleton and then runs EngineLoop frames by hand until
 * that singleton's done flag turns true. Tests that change shared state, such as the language,
 * DataRoot or the log callback, put it back afterwards. Dispose also resets the language and the
 * engine loop, so the next test in the Engine collection starts from the same point.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests never share the
    /// singletons or EngineLoop at the same time.
    /// </summary>
    [Collection("Engine")]
    public class TableDataTests : IDisposable
    {
        /// <summary>
        /// Runs after every test and sets the language back to the current language type, undoing
        /// any switch a test made.
        /// </summary>
        public void Dispose()
        {
            LanguageInfo.LanguageType = LanguageInfo.GetCurrentLanguageType();
            EngineLoop.Reset();
        }

        /// <summary>
        /// Starts GameData.Initialize as a coroutine and runs up to 20000 frames with at least 1 ms
        /// between them, so it waits roughly 20 seconds or more. It stops as soon as InitDone is
        /// set, and the assert fails the test if loading never finishes. The missing-table test
        /// also uses it after pointing DataRoot at another folder.
        /// </summary>
        internal static GameData InitializedGameData()
        {
            GameData gameData = Singleton<GameData>.Instance;
            Assert.NotNull(gameData);
            gameData.StartCoroutine(gameData.Initialize());
            // The tables load partly on worker threads; frames are spaced a little so they can finish.
            for (int frame = 0; frame < 20000 && !gameData.InitDone; ++frame)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
            Assert.True(gameData.InitDone);
            return gameData;
        }

        [Fact]
        public void GameDataInitializesFromTheShippedTables()
        {
            GameData gameData = InitializedGameData();

            // Follows links between tables: the character row names a model, and that model row
            // names the skill in Skill1.
            CharacterData knight = gameData.GetCharacterData(ChrID.HeroKnight);
            Assert.NotNull(knight);
            Assert.Equal(ModelDataID.ModelKnight, knight.ModelDataID);
            Assert.Equal(SkillID.KnightSlash, gameData.GetModelData(knight.ModelDataID).Skill1);

            SkillData meteor = gameData.GetSkillData(SkillID.MageMeteor);
            Assert.NotNull(meteor);
            Assert.Equal(SkillType.ActiveSkill, meteor.SkillType);
            Assert.Equal(EffectTargetType.EnemyAll, meteor.EffectElements[0].TargetType);

            DungeonLevelData level = gameData.GetDungeonLevelData(DungeonID.DungeonW01L01D02);
            Assert.Equal(2, level.StageDatas.Length);

            // GetString reads LanguageInfo.LanguageType at call time, so the same StringID gives
            // different text after the switch; Dispose restores the language.
            LanguageInfo.LanguageType = GameLanguageType.Korean;
            Assert.Equal("기사", gameData.GetString(StringID.ChrNameHeroKnight));
            LanguageInfo.LanguageType = GameLanguageType.English;
            Assert.Equal("Knight", gameData.GetString(StringID.ChrNameHeroKnight));
        }

        [Fact]
        public void AMissingTableIsReportedByGameDatasCheckAndTheOthersStillLoad()
        {
            // Copies every shipped XML except StringDatas.xml into a new temp folder, so the
            // loader finds exactly one table missing; the GUID folder name keeps runs from
            // colliding.
            string shipped = Resources.DataRoot, root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            foreach (string file in Directory.GetFiles(shipped, "*.xml"))
                if (Path.GetFileName(file) != "StringDatas.xml") File.Copy(file, Path.Combine(root, Path.GetFileName(file)));
            var errors = new System.Collections.Generic.List<string>();
            // Records every logged line; the lock is needed because tables load partly on worker
            // threads, so the callback can run off the test thread.
            Application.RegisterLogCallback((text, stack, type) => { lock (errors) errors.Add(text); });
            try
            {
                Resources.DataRoot = root;
                GameData gameData = InitializedGameData();
                Assert.Null(gameData.StringDatas);
                // The missing table is reported only through the log, while StringDatas stays null
                // and the other tables, such as the skills, still load.
                Assert.Contains("[TTLog](Error) : Not Found StringDatas (ScriptableObject).", errors);
                Assert.NotNull(gameData.GetSkillData(SkillID.MageMeteor));
            }
            finally
            {
                // The callback and DataRoot are restored before the folder is deleted, so later
                // tests read the shipped tables again.
                Application.RegisterLogCallback(null);
                Resources.DataRoot = shipped;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void SystemStringsLoadFromTheShippedFile()
        {
            SystemStringDataBox box = Singleton<SystemStringDataBox>.Instance;
            box.StartCoroutine(box.LoadSystemStringDataAsync());
            for (int frame = 0; frame < 20000 && !box.IsInit; ++frame)
            {
                EngineLoop.RunFrame();
                Thread.Sleep(1);
            }
            Assert.True(box.IsInit);

            LanguageInfo.LanguageType = GameLanguageType.English;
            Assert.Equal("OK", box.GetString(SystemStringID.UiCommonOk));
            LanguageInfo.LanguageType = GameLanguageType.Korean;
            Assert.Equal("확인", box.GetString(SystemStringID.UiCommonOk));
        }

        [Fact]
        public void ASystemStringAskedForBeforeAnyLoadAnswersEmptyInsteadOfWaitingForever()
        {
            // nothing has loaded the strings: the lookup gives up on the asking thread instead of spinning on it
            SystemStringDataBox box = Singleton<SystemStringDataBox>.Instance;
            Assert.False(box.IsInit);
            // Runs the lookup on a pool thread and gives it 5 seconds; a lookup that blocked
            // waiting for a load would fail the Wait, and the expected answer is an empty string.
            var lookup = System.Threading.Tasks.Task.Run(() => box.GetString(SystemStringID.UiCommonOk));
            Assert.True(lookup.Wait(5000));
            Assert.Equal(string.Empty, lookup.Result);
        }

        [Fact]
        public void EveryShippedTableRoundTripsThroughXmlSerializer()
        {
            string[] files = Directory.GetFiles(Resources.DataRoot, "*.xml");
            int tables = 0;
            foreach (string file in files)
            {
                // Looks up a type in the game assembly with the same name as the file; files with
                // no such type, or whose type is not a GameDataBase, are skipped and not counted.
                Type type = typeof(GameData).Assembly.GetType(Path.GetFileNameWithoutExtension(file));
                if (type == null || !typeof(GameDataBase).IsAssignableFrom(type))
                    continue;
                var serializer = new XmlSerializer(type);
                object table;
                using (var stream = File.OpenRead(file))
                    table = serializer.Deserialize(stream);
                var text = new StringWriter();
                serializer.Serialize(text, table);
                object again = serializer.Deserialize(new StringReader(text.ToString()));

                foreach (FieldInfo field in type.GetFields())
                {
                    // Only array fields marked with XmlElement hold the rows. Comparing their
                    // lengths after a deserialize, serialize and deserialize pass shows that no
                    // row was dropped. A null array counts as zero rows.
                    if (!field.FieldType.IsArray || !field.IsDefined(typeof(XmlElementAttribute), false))
                        continue;
                    var rows = (Array)field.GetValue(table);
                    var rowsAgain = (Array)field.GetValue(again);
                    Assert.Equal(rows?.Length ?? 0, rowsAgain?.Length ?? 0);
                }
                tables++;
            }
            // At least 90 tables must match, so a wrong DataRoot or renamed types cannot make the
            // loop pass by skipping every file.
            Assert.True(tables >= 90);
        }

        [Fact]
        public void ADuplicatedIdKeepsTheFirstRow()
        {
            const string xml =
                "<SkillDatas>" +
                "<SkillData Id=\"KnightSlash\" SkillType=\"ActiveSkill\" SkillTargetType=\"Enemy\" CoolTime=\"1\" />" +
                "<SkillData Id=\"KnightSlash\" SkillType=\"ActiveSkill\" SkillTargetType=\"Enemy\" CoolTime=\"2\" />" +
                "</SkillDatas>";
            // Both rows carry the Id KnightSlash, one with CoolTime 1 and one with CoolTime 2.
            var skills = (SkillDatas)new XmlSerializer(typeof(SkillDatas)).Deserialize(new StringReader(xml));

            skills.CreateData();

            // Both rows stay in ArrayDatas, yet the id lookup built by CreateData answers CoolTime
            // 1, the first row's value.
            Assert.Equal(2, skills.ArrayDatas.Length);
            Assert.Equal(1, skills.GetData(SkillID.KnightSlash).CoolTime);
        }
    }
}

using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace ProjectRpg.Tests
{
    [Collection("Engine")]
    public class TableDataTests : IDisposable
    {
        public void Dispose()
        {
            LanguageInfo.LanguageType = LanguageInfo.GetCurrentLanguageType();
            EngineLoop.Reset();
        }

        static GameData InitializedGameData()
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

            Assert.NotNull(gameData.GetCharacterData(ChrID.SecretEnemyAwk));
            Assert.NotNull(gameData.GetSkillData(SkillID.Non));
        }
    }
}

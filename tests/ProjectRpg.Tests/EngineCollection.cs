using System;
using UnityEngine;
using Xunit;

// The Unity stand-in is one global engine: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectRpg.Tests
{
    // Tests that run frames or touch PlayerPrefs.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
        // Every run starts on a data folder of its own (no PlayerPrefs left by an earlier run), as a player who
        // agreed the terms at an earlier start; the terms' own test clears it.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void TermsAgreedAtAnEarlierStart()
        {
            Environment.SetEnvironmentVariable("PROJECTRPG_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ProjectRpgTests-" + Guid.NewGuid().ToString("N")));
            PlayerPrefs.SetInt(InitScene.TermsAgreedKey, 1);
            PlayerPrefs.Save();
        }
    }
}

using Xunit;

// The Unity stand-in is one global engine: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectRpg.Tests
{
    // Tests that run frames or touch PlayerPrefs.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}

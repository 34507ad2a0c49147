using Xunit;

namespace ProjectRpg.Tests
{
    // The Unity stand-in is one global engine: tests that run frames or touch PlayerPrefs run one at a time.
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}

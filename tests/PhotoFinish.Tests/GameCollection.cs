using Xunit;

// The game keeps static singletons: its tests run one at a time.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection
{
}

namespace Synergy.Task.Tests;

/// <summary>
/// One running service for all tests that call it; they run one after another, since the
/// projection rebuild reads and clears the whole read view.
/// </summary>
[CollectionDefinition(Name)]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
    public const string Name = "service";
}

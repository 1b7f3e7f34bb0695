namespace Synergy.Task.Domain.ValueObjects;

/// <summary>
/// Number shown to users as task_no, such as TSK-20261214-3FA9C1: the UTC creation date and six
/// random hex digits, so two tasks made in the same second differ. ToString gives the stored form
/// that the string constructor reads back.
/// </summary>
public record TaskNumber(string Value)
{
    public TaskNumber()
        : this($"TSK-{DateTime.UtcNow:yyyyMMdd}-{Guid.NewGuid().ToString("N")[..6].ToUpperInvariant()}")
    {
    }

    public override string ToString() => Value;
}

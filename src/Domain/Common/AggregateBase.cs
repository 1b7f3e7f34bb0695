using System.Reflection;

namespace Synergy.Task.Domain.Common;

/// <summary>
/// Base of the event-sourced aggregates: keeps the events that the aggregate's public methods
/// recorded, and rebuilds state by replaying stored events through its private Apply overloads.
/// </summary>
public abstract class AggregateBase
{
    private readonly List<object> _changes = new();

    public Guid Id { get; protected set; }

    /// <summary>
    /// Events recorded since the aggregate was made or replayed, in the order they were raised.
    /// </summary>
    public IReadOnlyList<object> Changes => _changes;

    protected void AddChange(object @event) => _changes.Add(@event);

    /// <summary>
    /// Applies each stored event through the Apply overload that takes its type, without recording
    /// it as a new change; an event with no such overload changes nothing.
    /// </summary>
    public void Replay(IEnumerable<object> events)
    {
        foreach (var @event in events)
        {
            GetType()
                .GetMethod("Apply", BindingFlags.Instance | BindingFlags.NonPublic, new[] { @event.GetType() })
                ?.Invoke(this, new[] { @event });
        }
    }
}

using Marten;
using Synergy.Task.Domain.Aggregate;
using Synergy.Task.Domain.Common;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// The steps that the command handlers share: rebuilding a task from its event stream, and
/// appending the events that an aggregate recorded to its stream.
/// </summary>
public static class AdhocTaskSessionExtensions
{
    /// <summary>
    /// Replays the stream whose id is the task id; throws InvalidOperationException when that
    /// stream has no events, which the controller answers as not found.
    /// </summary>
    public static async System.Threading.Tasks.Task<AdhocTaskAggregateRoot> LoadAdhocTaskAsync(
        this IQuerySession session, Guid taskId, CancellationToken cancellationToken)
    {
        var events = await session.Events.FetchStreamAsync(taskId, token: cancellationToken);
        if (events.Count == 0)
            throw new InvalidOperationException($"Adhoc task {taskId} not found");

        var task = new AdhocTaskAggregateRoot();
        task.Replay(events.Select(e => e.Data));
        return task;
    }

    public static async System.Threading.Tasks.Task AppendChangesAsync(
        this IDocumentSession session, AggregateBase aggregate, CancellationToken cancellationToken)
    {
        session.Events.Append(aggregate.Id, aggregate.Changes.ToArray());
        await session.SaveChangesAsync(cancellationToken);
    }
}

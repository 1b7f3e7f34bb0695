/*
 * Appends each reassignment message to the event stream keyed by its TaskId, commits, then logs
 * the old and new assignee; AdhocTaskProjection copies only NewAssigneeId into AssignedTo.
 */
using MassTransit;
using System.Data;
using Marten;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskAssignedConsumer : IConsumer<AdhocTaskAssigned>
{
    private readonly IDocumentStore _store;

    public AdhocTaskAssignedConsumer(IDocumentStore store) => _store = store;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskAssigned> context)
    {
        await using var session = _store.LightweightSession(IsolationLevel.ReadCommitted);
        // OldAssigneeId is stored with the event, but the projection never reads it.
        session.Events.Append(context.Message.TaskId, context.Message);
        
        await session.SaveChangesAsync();

        Console.WriteLine(
            $"Task assigned for TaskId: {context.Message.TaskId} from {context.Message.OldAssigneeId} to {context.Message.NewAssigneeId}");
    }
} 
